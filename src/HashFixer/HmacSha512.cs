/*
 * Turns arrays, array slices, MemoryStreams, stream ranges, files and file ranges into 64-byte
 * HMAC-SHA512 digests. Each variant gathers its bytes and calls ComputeHash on the one HMACSHA512
 * stored in Hash, which resets after every call. The parameterless constructor gives that
 * HMACSHA512 a random key, so only digests from the same HmacSha512 object can be compared.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class HmacSha512
    {
		private HMACSHA512 Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HmacSha512()
		{
			Hash = new HMACSHA512();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// The checked cast rejects offsets above int.MaxValue with OverflowException. Offset
			// plus Length past the array end throws in ComputeHash.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Rewinds so the full contents are hashed. The reader's Close closes the passed-in
            // stream as well.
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
			// ReadBytes may return fewer than Length bytes at the end of the stream, shortening
			// the hashed input.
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
            // Read-only access with FileShare.Read. The FileStream is closed through the reader.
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
			// Any byte above 0x7F decodes as '?'. Malformed input throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
