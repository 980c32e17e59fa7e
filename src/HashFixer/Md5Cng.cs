/*
 * Computes 16-byte MD5 digests with MD5Cng over an array, an array slice, a MemoryStream, a stream
 * range, a file or a file range. Each method ends in ComputeHash on the instance in Hash, which
 * resets between calls. MD5 takes no key, so the same bytes give the same digest from any Md5Cng
 * object.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class Md5Cng
    {
		private MD5Cng Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Md5Cng()
		{
			Hash = new MD5Cng();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] Bytes)
		{
			return Hash.ComputeHash(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			// An Offset above int.MaxValue fails the checked cast with OverflowException.
			// Out-of-bounds slices throw in ComputeHash.
			return Hash.ComputeHash(Bytes, checked((int)Offset), Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Rewinds so the whole stream is hashed. Close on the reader also closes the stream
            // passed in.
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
			// If the range reaches past the end, ReadBytes returns fewer bytes and the digest
			// covers just those.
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
            // The file is opened for reading only and stays readable by others. Closing the reader
            // closes it.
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
			// ASCII turns bytes above 0x7F into '?'. Invalid Base64 throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
