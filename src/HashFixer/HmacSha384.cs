/*
 * Hashes byte sources with HMAC-SHA384 and returns 48-byte digests. The sources are a full array,
 * a slice, a MemoryStream read from its start, a stream range, a whole file or a file range. Each
 * method ends in ComputeHash on the single HMACSHA384 instance in Hash, which resets between
 * calls. That instance was built without arguments and so carries a random key, so digests from
 * separate HmacSha384 objects differ.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class HmacSha384
    {
		private HMACSHA384 Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HmacSha384()
		{
			Hash = new HMACSHA384();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// The checked conversion throws OverflowException for an Offset over int.MaxValue.
			// Out-of-range slices make ComputeHash throw.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Resetting Position to 0 means the whole buffer is hashed. Closing the reader
            // disposes the caller's stream too.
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
			// A range past the end yields fewer than Length bytes, and those are what get hashed.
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
            // Opened for reading with FileShare.Read. The reader's Close also closes the file
            // handle.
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
			// Bytes over 0x7F come back as '?'. A bad Base64 string raises FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
