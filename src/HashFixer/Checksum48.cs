/*
 * Computes a 48-bit additive checksum, summing every byte modulo 2^48 and returning six bytes with
 * the most significant first on a little-endian machine. The public methods differ only in where
 * bytes come from: an array range, a whole stream, a MemoryStream range, a whole file or a file
 * range, and each passes them to Compute.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum48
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
					// 281474976710655 is 2^48 - 1; masking after each addition keeps sum within 48
					// bits, e.g. 2^48 - 1 plus 3 becomes 2.
					sum = (sum + b) & 281474976710655L;
					index++;
				}
				Bytes = BitConverter.GetBytes(sum);
				// Trimming the eight little-endian bytes to six drops the two high bytes, which
				// the mask has already made zero.
				Array.Resize<byte>(ref Bytes, 6);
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
				// A negative Length throws ArgumentOutOfRangeException; a Length of zero returns
				// an empty array, whose checksum is six zero bytes.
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
				// Closing the reader also closes Stream, so a caller must not use it after this
				// call.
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
			// FileMode.Open throws if the file doesn't exist rather than creating it.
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
