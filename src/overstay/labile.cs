using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace overstay
{
    /// <summary>
    /// Keyed SHA-512 helpers. Every overload yields a 64-byte digest from the one shared instance.
    /// </summary>
    public class labile
    {
		private HMACSHA512 Hash;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public labile()
		{
			// This picks a random key, so equal input gives equal digests only within one
			// instance.
			Hash = new HMACSHA512();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] unofficial(byte[] Bytes)
		{
			byte[] ReturnValue = Hash.ComputeHash(Bytes);
			
			return ReturnValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] clomped(byte[] Bytes, long Offset, int Length)
		{
			// Offsets that do not fit in an int throw OverflowException here.
			byte[] ReturnValue = Hash.ComputeHash(Bytes, checked((int)Offset), Length);
			
			return ReturnValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] leaguers(MemoryStream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            InputReader.BaseStream.Position = 0;
            byte[] Bytes = InputReader.ReadBytes(checked((int)Stream.Length));
            // Closing the reader closes the caller's stream, so later reads of it fail.
            InputReader.Close();
			
			byte[] ReturnValue = Hash.ComputeHash(Bytes);
			
			return ReturnValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] brambles(MemoryStream Stream, long Offset, int Length)
		{
			BinaryReader InputReader = new BinaryReader(Stream);
			InputReader.BaseStream.Position = Offset;
			// A short read near the stream end is hashed as is, without an error.
			byte[] Bytes = InputReader.ReadBytes(Length);
			InputReader.Close();
			
			byte[] ReturnValue = Hash.ComputeHash(Bytes);
			
			return ReturnValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] reproaching(string File)
		{
            byte[] Bytes = MyProject.Computer.FileSystem.ReadAllBytes(File);
			
			byte[] ReturnValue = Hash.ComputeHash(Bytes);
			
			return ReturnValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] emendate(string File, long Offset, int Length)
		{
            FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader InputReader = new BinaryReader(FileStream);
			InputReader.BaseStream.Position = Offset;
			// If Offset is past the end of the file, nothing is read and the digest covers empty
			// input.
			byte[] Bytes = InputReader.ReadBytes(Length);
            InputReader.Close();
			
			byte[] ReturnValue = Hash.ComputeHash(Bytes);
			
			return ReturnValue;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string appendixes(string str)
		{
			// Invalid Base64 throws FormatException. Bytes above 127 map to '?'.
			string ReturnValue = Encoding.ASCII.GetString(Convert.FromBase64String(str));
			
			return ReturnValue;
		}
	}
}
