/*
 * Computes a 32-bit CRC that shifts left, consuming each byte most significant bit first through
 * the lookup table crctab. It starts from all ones and applies no final inversion. The range,
 * stream and file overloads only gather bytes and pass them to Compute, which returns the four CRC
 * bytes highest first.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
namespace Mpeg2Crc
{
	public partial class Crc32Mpeg2
	{
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			uint crc = 0xffffffffu;
			
			foreach (byte b in bytes)
			{
				// crc >> 24 and b are each at most 255, so the table index stays within 0..255.
				// Shifting left by 8 drops the byte just folded in.
				crc = (crc << 8) ^ crctab[(int)((crc >> 24) ^ b)];
			}
			
			// On a little-endian host GetBytes gives the low byte first, so reversing yields
			// big-endian order: 0x12345678 becomes 12 34 56 78. An empty input returns FF FF FF
			// FF.
			bytes = BitConverter.GetBytes(crc);
			Array.Reverse(bytes);
			
			return bytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeBytes(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream stream = new MemoryStream(Bytes);
			var binaryreader = new BinaryReader(stream);
			
			// An offset at or past the end reads nothing, which gives FF FF FF FF.
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			stream.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			binaryreader.BaseStream.Position = 0;
			
			// checked makes a stream longer than int.MaxValue bytes throw OverflowException
			// instead of wrapping to a wrong count.
			var bytes = binaryreader.ReadBytes(checked((int)Stream.Length));
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			var bytes = Microsoft.VisualBasic.FileIO.FileSystem.ReadAllBytes(File);
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			var binaryreader = new BinaryReader(FileStream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(Length);
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		
		
		

	}
}
