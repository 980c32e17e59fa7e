/*
 * Computes HMAC-SHA1 digests (20 bytes) over different inputs: a byte array, a slice of an array,
 * a whole MemoryStream, part of a stream, a whole file or part of a file. Every entry point ends
 * in a ComputeHash call on the same Hash field, and that call resets after each use, so calls on
 * one object don't affect each other. The parameterless HMACSHA1 constructor picks a random key,
 * so two HmacSha1 objects give different digests for the same bytes.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class HmacSha1
    {
		private HMACSHA1 Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HmacSha1()
		{
			Hash = new HMACSHA1();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// The checked cast throws OverflowException when Offset is above int.MaxValue. A range
			// that runs past the array end makes ComputeHash throw.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Rewinding to 0 hashes the whole stream wherever the caller left its position.
            // Closing the reader also closes the caller's stream.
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
			// ReadBytes returns fewer bytes when the range runs past the end, and the digest then
			// covers only those bytes.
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
            // FileShare.Read lets other readers open the file meanwhile. The Close below also
            // releases this FileStream.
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
			// Under ASCII, decoded bytes above 0x7F become '?'. Malformed Base64 throws
			// FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
