/*
 * Computes a 32-bit additive checksum by summing every byte and letting the total wrap modulo
 * 2^32, returned as four bytes with the high byte first on a little-endian machine. The other
 * methods pick bytes from an array range, a whole stream, a MemoryStream range, a whole file or a
 * file range, and all feed Compute.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum32
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			uint sum = 0u;
			byte b;
			checked
			{
				int index = 0;
				while (index < Information.UBound(Bytes) + 1)
				{
					b = Bytes[index];
					// sum + b is computed in a wider type and the unchecked cast to uint keeps the
					// low 32 bits, so 0xFFFFFFFF plus 1 wraps to 0 instead of throwing inside the
					// surrounding checked block; the all-ones mask leaves the value unchanged.
					sum = unchecked((uint)(sum + b & ulong.MaxValue));
					index++;
				}
				Bytes = BitConverter.GetBytes(sum);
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
				// Setting a negative Position throws ArgumentOutOfRangeException before anything
				// is read.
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
				binaryReader.BaseStream.Position = Offset;
				// Reading starts at Offset and leaves the position after the bytes read; closing
				// the reader then closes the caller's MemoryStream, so it can't be read again.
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
			// FileShare.Read lets other readers open the file meanwhile but not writers; closing
			// the reader releases the file.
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
