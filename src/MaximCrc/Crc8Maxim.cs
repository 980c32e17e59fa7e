/*
 * Computes an 8-bit CRC by a right-shifting loop that takes one bit at a time. The overloads
 * accept an array, an array range, a stream, a stream range, a file or a file range. Each overload
 * only collects the requested bytes and passes them to Compute, so all of them share the
 * polynomial and initial value set in the constructor. A static helper turns Base64 text into an
 * ASCII string and is separate from the CRC.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace MaximCrc
{
	public class Crc8Maxim
	{
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crc8Maxim()
		{
			// 140 is 0x8C, the bit-reversed form of 0x31. It is XORed in after a right shift, so
			// each byte is consumed least significant bit first.
			CRC_Polynomial = 140;
			CRC_InitialValue = 0;
		}
		
		private byte CRC_Polynomial;
		private byte CRC_InitialValue;
		//Checksum Calc
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte Compute(byte[] Bytes)
		{
			int ByteLength;
			byte BitTest;
			byte checksum;
			byte Item;
			int x;
			
			checksum = CRC_InitialValue;
			
			for (ByteLength = 0; ByteLength <= Bytes.Length - 1; ByteLength++)
			{
				Item = Bytes[ByteLength];
				
				for (x = 0; x <= 7; x++)
				{
					// The feedback bit is the low bit of the data XOR the register. Both shift
					// right, and the polynomial is folded in if that bit was set. Example: byte
					// 0x01 starting from 0 gives 0x8C after the first bit and 0x5E after all
					// eight. An empty array returns the initial value 0.
					BitTest = (byte)(1 & (Item ^ checksum));
					
					checksum = (byte)(checksum / 2 & 255);
					Item = (byte)(Item / 2 & 255);
					
					if (BitTest != 0)
					{
						checksum = (byte)(checksum ^ CRC_Polynomial);
					}
				}
			}
			
			return checksum;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ComputeBytes(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream stream = new MemoryStream(Bytes);
			var binaryreader = new BinaryReader(stream);
			
			// If Offset plus Length runs past the end, ReadBytes returns only the bytes that
			// exist, so the CRC covers a shorter range.
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			stream.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ComputeStream(Stream Stream)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			// The stream must be seekable and is always read from its start, whatever its current
			// position. Closing the reader also closes the caller's stream.
			binaryreader.BaseStream.Position = 0;
			
			var bytes = binaryreader.ReadBytes(checked((int)Stream.Length));
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ComputeFile(string File)
		{
			var bytes = Microsoft.VisualBasic.FileIO.FileSystem.ReadAllBytes(File);
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte ComputeFileRange(string File, long Offset, int Length)
		{
			FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			var binaryreader = new BinaryReader(FileStream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		
		
		
		//Decode
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
