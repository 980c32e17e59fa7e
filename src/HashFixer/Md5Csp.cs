/*
 * Computes 16-byte MD5 digests through MD5CryptoServiceProvider over an array, a slice, a
 * MemoryStream, a stream range, a whole file or a file range. Every variant copies its bytes and
 * calls ComputeHash on the provider in Hash, which resets after each call. MD5 is unkeyed, so
 * equal inputs give equal digests from any Md5Csp instance.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class Md5Csp
    {
		private MD5CryptoServiceProvider Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Md5Csp()
		{
			Hash = new MD5CryptoServiceProvider();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// The checked cast throws OverflowException when Offset is over int.MaxValue. A slice
			// past the array end makes ComputeHash throw.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Starting at 0 hashes the full stream whatever the caller's position was. The
            // reader's Close also closes the stream.
            InputReader.BaseStream.Position = 0;
            byte[] Bytes = InputReader.ReadBytes(checked((int)Stream.Length));
            InputReader.Close();
			
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(MemoryStream Stream, long Offset, int Length)
		{
			BinaryReader InputReader = new BinaryReader(Stream);
			InputReader.BaseStream.Position = Offset;
			// ReadBytes stops at the end of the stream, so a range running past it hashes fewer
			// than Length bytes.
			byte[] Bytes = InputReader.ReadBytes(Length);
			InputReader.Close();
			
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
            byte[] Bytes = MyProject.Computer.FileSystem.ReadAllBytes(File);
			
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
            // Read-only with FileShare.Read. Closing the reader also closes the file.
            FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader InputReader = new BinaryReader(FileStream);
			InputReader.BaseStream.Position = Offset;
			byte[] Bytes = InputReader.ReadBytes(Length);
            InputReader.Close();
			
			return Hash.ComputeHash(Bytes);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// Bytes above 0x7F decode as '?'. Malformed Base64 throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
