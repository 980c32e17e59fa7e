/*
 * Computes a 32-bit CRC with polynomial 0x04C11DB7, most significant bit first from a zero
 * register. It then feeds the input length into the CRC and inverts the result. The constructor
 * fills crctab once per instance, and every Compute call reads it. The range, stream and file
 * overloads only gather bytes for Compute. A static helper decodes Base64 text to ASCII.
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
namespace PosixCrc
{
	public class Crc32Posix
	{
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crc32Posix()
		{
			crctab = new uint[256];
			
			for (uint i = 0; i < 256; i++)
			{
				// Each entry is the register after byte i, placed in the top byte, goes through
				// eight polynomial steps. For i = 1, seven plain shifts reach 0x80000000 and the
				// eighth gives 0x04C11DB7, so crctab[1] equals the polynomial.
				uint entry = i << 24;
				
				for (int bit = 0; bit < 8; bit++)
				{
					entry = (entry & 0x80000000u) != 0 ? (entry << 1) ^ Polynomial : entry << 1;
				}
				
				crctab[i] = entry;
			}
		}

		private const uint Polynomial = 0x04C11DB7u;
		private uint[] crctab;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			uint crc = 0u;
			
			int len = bytes.Length;
			
			
			foreach (byte b in bytes)
			{
				crc = (crc << 8) ^ crctab[(int)((crc >> 24) ^ b)];
			}
			
			// The length is appended least significant byte first, using only as many bytes as it
			// needs. For example, 300 (0x12C) feeds 0x2C and then 0x01, and an empty input appends
			// nothing.
			while (len > 0)
			{
				byte b = (byte)(len & 0xFF);
				
				
				len = len >> 8;
				
				crc = (crc << 8) ^ crctab[(int)((crc >> 24) ^ b)];
				
			}
			
			// The register is inverted before the bytes are put in big-endian order (on
			// little-endian hosts), so an empty input gives FF FF FF FF.
			bytes = BitConverter.GetBytes(~crc);
			Array.Reverse(bytes);
			
			return bytes;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeBytes(byte[] Bytes, long Offset, int UIength)
		{
			MemoryStream stream = new MemoryStream(Bytes);
			var binaryreader = new BinaryReader(stream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(UIength);
			
			binaryreader.Close();
			stream.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			// Only the whole stream from position 0 is hashed. The stream must be seekable, and it
			// is closed together with the reader.
			binaryreader.BaseStream.Position = 0;
			
			var bytes = binaryreader.ReadBytes(checked((int)Stream.Length));
			
			binaryreader.Close();
			
			return Compute(bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int UIength)
		{
			System.IO.BinaryReader binaryreader = new System.IO.BinaryReader(Stream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(UIength);
			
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
		public byte[] ComputeFileRange(string File, long Offset, int UIength)
		{
			FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			var binaryreader = new BinaryReader(FileStream);
			
			binaryreader.BaseStream.Position = Offset;
			
			var bytes = binaryreader.ReadBytes(UIength);
			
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
