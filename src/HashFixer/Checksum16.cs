/*
 * Computes a 16-bit additive checksum: every byte is added up, the total wraps modulo 65536, and
 * the result comes back as a two-byte array. Each other public entry point only gathers bytes from
 * an array slice, a stream, a MemoryStream slice, a file or a file slice, and hands them to
 * Compute, so they all share one arithmetic.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum16
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			ushort sum = 0;
			byte b;
			int index = 0;
			// UBound is the last index, so this bound is the array length; an empty array skips
			// the loop and yields two zero bytes.
			while (index < checked(Information.UBound(Bytes) + 1))
			{
				b = Bytes[index];
				// Masking keeps the total in 16 bits: bytes 0x80 and 0x90 give 0x110, and 0xFFFF
				// plus 1 wraps to 0.
				sum = (ushort)((sum + b) & 65535);
				index++;
			}
			Bytes = BitConverter.GetBytes(sum);
			// BitConverter writes in machine order; on a little-endian machine reversing puts the
			// high byte first, so 0x0110 returns {0x01, 0x10}.
			Array.Reverse(Bytes);
			return Bytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memoryStream = new MemoryStream(Bytes);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			binaryReader.BaseStream.Position = Offset;
			// ReadBytes returns fewer bytes when Offset plus Length passes the end, and the
			// checksum then covers only what was read.
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			memoryStream.Close();
			return Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			// Seeking to zero makes the whole stream count whatever its current position; the
			// stream must be seekable, and closing the reader also closes the caller's stream.
			binaryReader.BaseStream.Position = 0L;
			byte[] bytes = binaryReader.ReadBytes(checked((int)Stream.Length));
			binaryReader.Close();
			return Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeMemoryStream(MemoryStream Stream, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			return Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			byte[] bytes = tormetro_world_cup_hash_fixer.My.MyProject.Computer.FileSystem.ReadAllBytes(File);
			return Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			FileStream fileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			return Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
