/*
 * Computes a 40-bit additive checksum: each byte is added, the total is kept modulo 2^40, and five
 * bytes are returned. The range, stream, memory-stream, file and file-range methods only collect
 * bytes for Compute. Only the two methods that take a caller's stream build their readers with
 * leaveOpen set, so that stream stays usable afterward.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum40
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
					// 1099511627775 is 2^40 - 1, so sum never passes 40 bits and the long addition
					// can't overflow; 0xFFFFFFFFFF plus 1 wraps to 0.
					sum = (sum + b) & 1099511627775L;
					index++;
				}
				Bytes = BitConverter.GetBytes(sum);
				// GetBytes on a long gives eight bytes; on a little-endian machine the first five
				// are the low 40 bits, which the reverse then puts high byte first.
				Array.Resize<byte>(ref Bytes, 5);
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
				memoryStream.Close();
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			checked
			{
				// leaveOpen is true, so closing the reader leaves the caller's stream open.
				BinaryReader binaryReader = new BinaryReader(Stream, Encoding.UTF8, true);
				binaryReader.BaseStream.Position = 0L;
				byte[] bytes = binaryReader.ReadBytes((int)Stream.Length);
				binaryReader.Close();
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeMemoryStream(MemoryStream Stream, long Offset, int Length)
		{
			// The stream's position is left just past the bytes read, so a caller reusing the
			// stream must reposition it.
			BinaryReader binaryReader = new BinaryReader(Stream, Encoding.UTF8, true);
			checked
			{
				binaryReader.BaseStream.Position = Offset;
				byte[] bytes = binaryReader.ReadBytes(Length);
				binaryReader.Close();
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			// The whole file is loaded into memory at once, so its size is limited by available
			// memory and the maximum array length.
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
