/*
 * Produces 32-byte HMAC-SHA256 digests from an array, an array slice, a MemoryStream, a stream
 * range, a file or a file range. All paths copy their bytes and pass them to the one HMACSHA256
 * held in Hash. ComputeHash starts fresh on each call. The parameterless constructor draws a
 * random key, so digests only match when they come from the same HmacSha256 object.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class HmacSha256
    {
		private HMACSHA256 Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HmacSha256()
		{
			Hash = new HMACSHA256();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// Offsets beyond int.MaxValue fail the checked cast with OverflowException. Offset
			// plus Length must stay within Bytes or ComputeHash throws.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // The stream is read from its start, not its current position. Closing the reader
            // closes the stream, so the caller can't reuse it.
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
			// With Offset near the end, ReadBytes returns a short array and the digest covers only
			// what was read.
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
            // The file is opened read-only and others may still read it. Closing the reader closes
            // this FileStream.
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
			// Non-ASCII bytes decode as '?'. Invalid Base64 throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
