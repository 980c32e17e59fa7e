/*
 * Computes a 32-bit shift-and-XOR hash over bytes and returns it as four bytes. The wrappers first
 * collect the input from an array slice, a stream, a stream range, a file or a file range. The
 * class holds no state, so each wrapper only copies bytes and hands them to Compute. Streams
 * passed in must support seeking, because Position and Length are used, and they are closed along
 * with their reader.
 */
using System.Runtime.CompilerServices;
using System.IO;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class JsHash
    {
		
		[MethodImpl(MethodImplOptions.NoInlining), System.Diagnostics.DebuggerNonUserCode()]
		public JsHash()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
            // Starting value. For an empty array the loop never runs, and this value comes back as
            // the bytes 4E 67 C6 A7 on little-endian hardware.
            uint hash = 1315423911;
            unchecked
            {
                // For each byte: hash ^= (hash << 5) + byte + (hash >> 2). Inside unchecked the
                // shift and add wrap modulo 2^32 instead of throwing.
                foreach (byte c in bytes)
                    hash ^= (hash << 5) + (uint)c + (hash >> 2);
                bytes = BitConverter.GetBytes(hash);
                // BitConverter writes in host order. Reversing puts the most significant byte
                // first on little-endian machines. Reassigning bytes changes only the local
                // parameter and leaves the caller's array as it was.
                Array.Reverse(bytes);
                return bytes;
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
            MemoryStream MemoryStream = new MemoryStream(Bytes);
            BinaryReader InputReader = new BinaryReader(MemoryStream);
            // An Offset past the end of Bytes yields an empty slice, so the result is the starting
            // value. A range running past the end is shortened.
            InputReader.BaseStream.Position = Offset;
            byte[] Bytes2 = InputReader.ReadBytes(Length);
            InputReader.Close();
            MemoryStream.Close();
            // checked covers only this block's own expressions. Arithmetic inside Compute still
            // wraps.
            checked
            {
                return Compute(Bytes2);
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            // Reads from the start whatever the caller's position was. The checked cast throws for
            // streams longer than int.MaxValue. Close also closes Stream.
            InputReader.BaseStream.Position = 0;
            byte[] Bytes = InputReader.ReadBytes(checked((int)Stream.Length));
            InputReader.Close();
			
            checked
            {
                return Compute(Bytes);
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			BinaryReader InputReader = new BinaryReader(Stream);
			InputReader.BaseStream.Position = Offset;
			byte[] Bytes = InputReader.ReadBytes(Length);
			InputReader.Close();
			
            checked
            {
                return Compute(Bytes);
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
            byte[] Bytes = MyProject.Computer.FileSystem.ReadAllBytes(File);
			
			return Compute(Bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
            // Opened read-only with FileShare.Read. Closing the reader releases the file.
            FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader InputReader = new BinaryReader(FileStream);
			InputReader.BaseStream.Position = Offset;
			byte[] Bytes = InputReader.ReadBytes(Length);
            InputReader.Close();
			
            checked
            {
                return Compute(Bytes);
            }
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// Bytes above 0x7F become '?'. Invalid Base64 throws FormatException.
			return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
