/*
 * Computes a 64-bit additive checksum by summing every byte into an unsigned 64-bit total,
 * returned as eight bytes with the high byte first on a little-endian machine. The other methods
 * take bytes from an array range, a stream, a MemoryStream range, a file or a file range and hand
 * them to Compute.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace HashFixer
{
	public class Checksum64
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			ulong sum = 0uL;
			byte b;
			checked
			{
				int index = 0;
				while (index < Information.UBound(Bytes) + 1)
				{
					b = Bytes[index];
					// No mask is needed: an array holds at most about 2^31 bytes of at most 255
					// each, far below ulong.MaxValue, so the checked addition cannot overflow.
					sum = sum + b;
					index++;
				}
				Bytes = BitConverter.GetBytes(sum);
				// The eight bytes fill a ulong exactly, so nothing is trimmed before reversing; a
				// total of 300 returns {0, 0, 0, 0, 0, 0, 0x01, 0x2C}.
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
				BinaryReader binaryReader = new BinaryReader(Stream);
				binaryReader.BaseStream.Position = 0L;
				// The length is taken from the stream itself, so the whole stream from position
				// zero is read in one call.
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
				return Compute(bytes);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// Static and independent of the checksum methods; invalid Base64 throws
			// FormatException and bytes above 127 decode as '?'.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
