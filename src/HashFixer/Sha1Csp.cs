/*
 * Produces 20-byte SHA-1 digests from arrays, array ranges, memory streams or files through a
 * single SHA1CryptoServiceProvider held for the object's lifetime. Each non-array overload reads
 * the wanted bytes into a buffer and hashes that. Because all calls share one provider, calls must
 * not run concurrently on one instance. FromBase64 decodes Base64 to ASCII text.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace HashFixer
{
	public class Sha1Csp
	{
		private SHA1CryptoServiceProvider Hash;

		public Sha1Csp()
		{
			Hash = new SHA1CryptoServiceProvider();
		}

		// Methods
		public byte[] HashBytes(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		public byte[] HashBytes(byte[] Bytes, long Offset, int Length)
		{
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		public byte[] HashStream(MemoryStream Stream)
		{
			BinaryReader reader = new BinaryReader(Stream);
			reader.BaseStream.Position = 0L;
			byte[] data = reader.ReadBytes(checked((int)Stream.Length));
			reader.Close();
			return Hash.ComputeHash(data);
		}

		public byte[] HashStream(MemoryStream Stream, long Offset, int Length)
		{
			BinaryReader reader = new BinaryReader(Stream);
			reader.BaseStream.Position = Offset;
			byte[] data = reader.ReadBytes(Length);
			reader.Close();
			return Hash.ComputeHash(data);
		}

		public byte[] HashFile(string File)
		{
			return Hash.ComputeHash(System.IO.File.ReadAllBytes(File));
		}

		public byte[] HashFile(string File, long Offset, int Length)
		{
			BinaryReader reader = new BinaryReader(new FileStream(File, FileMode.Open, FileAccess.Read));
			reader.BaseStream.Position = Offset;
			// ReadBytes stops at end of file, so an offset or length past the end hashes fewer
			// bytes, possibly none, rather than failing.
			byte[] data = reader.ReadBytes(Length);
			reader.Close();
			return Hash.ComputeHash(data);
		}

		public static string FromBase64(string str)
		{
			return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
