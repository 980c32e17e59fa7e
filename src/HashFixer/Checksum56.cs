/*
 * Computes a 56-bit additive checksum: byte values are added, the running total is kept modulo
 * 2^56, and seven bytes are returned. ComputeRange, ComputeStream, ComputeMemoryStream,
 * ComputeFile and ComputeFileRange only gather input and call Compute, and the methods given a
 * caller's stream close it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum56
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			long sum = 0L;
			byte b;
			checked
			{
				int index = 0;
				while (index < Information.UBound(Bytes) + 1)
				{
					b = Bytes[index];
					// 72057594037927935 is 2^56 - 1, so sum stays below 2^56 and the checked long
					// addition cannot overflow.
					sum = (sum + b) & 72057594037927935L;
					index++;
				}
				Bytes = BitConverter.GetBytes(sum);
				// Seven bytes hold 56 bits; on a little-endian machine they are the low seven, so
				// a total of 0x0102 returns {0, 0, 0, 0, 0, 0x01, 0x02} after the reverse.
				Array.Resize<byte>(ref Bytes, 7);
				Array.Reverse(Bytes);
				return Bytes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memoryStream = new MemoryStream(Bytes);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			checked
			{
				binaryReader.BaseStream.Position = Offset;
				byte[] bytes = binaryReader.ReadBytes(Length);
				binaryReader.Close();
				// Both reader and stream can be closed before hashing, since ReadBytes has already
				// returned its bytes in a new array.
				memoryStream.Close();
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			checked
			{
				BinaryReader binaryReader = new BinaryReader(Stream);
				binaryReader.BaseStream.Position = 0L;
				byte[] bytes = binaryReader.ReadBytes((int)Stream.Length);
				binaryReader.Close();
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeMemoryStream(MemoryStream Stream, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			checked
			{
				// Offset counts from the start of the stream, not from its current position.
				binaryReader.BaseStream.Position = Offset;
				byte[] bytes = binaryReader.ReadBytes(Length);
				binaryReader.Close();
				return Compute(bytes);
			}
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
			checked
			{
				binaryReader.BaseStream.Position = Offset;
				byte[] bytes = binaryReader.ReadBytes(Length);
				binaryReader.Close();
				// If the file is shorter than Offset plus Length, only the bytes up to its end are
				// summed.
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
