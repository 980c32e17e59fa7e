/*
 * Computes a 32-bit shift-and-add hash over bytes from an array, a stream or a file, and returns
 * it as four bytes. Every overload first gathers the chosen bytes into one array and then calls
 * ComputeHash(byte[]), which does the mixing. FromBase64 is a separate helper that turns Base64
 * text into an ASCII string.
 */
using System;
using System.IO;

namespace HashFixer
{
	public class Sdbm
	{
		// Methods
		public byte[] ComputeHash(byte[] bytes)
		{
			uint hash = 0u;
			foreach (byte value in bytes)
			{
				// Each byte is added to hash*65599 (hash<<6 plus hash<<16 minus hash), wrapping
				// modulo 2^32; for example, bytes 0x41,0x42 give 65, then 66+4160+4259840-65 =
				// 4264001.
				hash = unchecked(value + (hash << 6) + (hash << 16) - hash);
			}
			byte[] result = BitConverter.GetBytes(hash);
			Array.Reverse(result);
			return result;
		}

		public byte[] ComputeHash(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memory = new MemoryStream(Bytes);
			BinaryReader reader = new BinaryReader(memory);
			reader.BaseStream.Position = Offset;
			byte[] data = reader.ReadBytes(Length);
			reader.Close();
			memory.Close();
			return ComputeHash(data);
		}

		public byte[] ComputeHash(Stream Stream)
		{
			BinaryReader reader = new BinaryReader(Stream);
			reader.BaseStream.Position = 0L;
			byte[] data = reader.ReadBytes(checked((int)Stream.Length));
			reader.Close();
			return ComputeHash(data);
		}

		public byte[] ComputeHash(Stream Stream, long Offset, int Length)
		{
			BinaryReader reader = new BinaryReader(Stream);
			reader.BaseStream.Position = Offset;
			byte[] data = reader.ReadBytes(Length);
			reader.Close();
			return ComputeHash(data);
		}

		public byte[] ComputeFileHash(string File)
		{
			return ComputeHash(System.IO.File.ReadAllBytes(File));
		}

		public byte[] ComputeFileHash(string File, long Offset, int Length)
		{
			FileStream file = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader reader = new BinaryReader(file);
			reader.BaseStream.Position = Offset;
			byte[] data = reader.ReadBytes(Length);
			reader.Close();
			return ComputeHash(data);
		}

		public static string FromBase64(string str)
		{
			return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
