/*
 * Computes 8-byte MACTripleDES codes over an array, an array slice, a MemoryStream, a stream
 * range, a file or a file range. All routes reach ComputeHash on the single MACTripleDES in Hash,
 * which starts fresh on each call. The parameterless MACTripleDES constructor generates a random
 * key, so codes from separate MacTripleDes objects don't match for the same input.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class MacTripleDes
    {
		private MACTripleDES Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MacTripleDes()
		{
			Hash = new MACTripleDES();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// The checked cast throws OverflowException when Offset exceeds int.MaxValue. Slices
			// beyond the array end throw in ComputeHash.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Reads from position 0 so the entire stream is covered. Closing the reader also
            // closes the caller's stream.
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
			// Near the end of the stream, ReadBytes returns a short array, and only those bytes
			// are hashed.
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
            // FileShare.Read allows concurrent readers. The Close below also closes this
            // FileStream.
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
			// Bytes outside 0–0x7F decode as '?'. A bad Base64 string raises FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
