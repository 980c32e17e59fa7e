/*
 * Computes a 32-bit hash built from multiplies and right-shift XORs over four-byte little-endian
 * blocks, and returns it as four bytes. The wrappers gather input from an array slice, a stream, a
 * stream range, a file or a file range, and always pass seed 0. Compute keeps no state between
 * calls. Streams must allow seeking because Position and Length are set or read, and they are
 * closed together with their reader.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;

using System;
using tormetro_world_cup_hash_fixer.My;

namespace HashFixer
{
    public class Murmur1ZeroSeed
    {
		
		[MethodImpl(MethodImplOptions.NoInlining), System.Diagnostics.DebuggerNonUserCode()]
		public Murmur1ZeroSeed()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes, uint seed = 0)
		{
            // This multiplier is used in every multiply step. Inside unchecked, the uint products
            // keep only their low 32 bits.
            const uint multiplier = 3332679571;
            int remaining = bytes.Length;
            int index = 0;
            uint hash;
            unchecked
            {
                // Multiplication binds tighter than XOR, so the start value is seed ^ (length *
                // multiplier), cut to 32 bits. For an empty input with seed 0 this is 0, and every
                // later multiply and shift-XOR leaves 0 unchanged, so the result is four zero
                // bytes.
                hash = (uint)((long)seed ^ remaining * (long)multiplier);
                while (remaining >= 4)
                {
                    // Builds the block from bytes index to index+3 with the first byte lowest. The
                    // top byte can make block negative, but adding through long and casting back
                    // to uint gives the same low 32 bits as an unsigned add.
                    int block = (bytes[index] & 255) | ((bytes[index + 1] & 255) << 8) | ((bytes[index + 2] & 255) << 16) | ((bytes[index + 3] & 255) << 24);
                    hash = (uint)((long)hash + block);
                    hash *= multiplier;
                    hash ^= hash >> 16;
                    index += 4;
                    remaining -= 4;
                }
                // remaining is now 0 to 3. With 3 left, case 2 adds the third byte shifted by 16,
                // then falls to case 1 for the second shifted by 8, then case 0 adds the first
                // byte and mixes once. With 0 left, -1 matches no case and the tail is skipped.
                // For example, 5 input bytes give one block and then case 0 for the fifth.
                switch (remaining - 1)
                {
                    case 0:
                        hash += bytes[index];
                        hash *= multiplier;
                        hash ^= hash >> 16;
                        break;
                    case 1:
                        hash += (uint)(bytes[index + 1] << 8);
                        goto case 0;
                    case 2:
                        hash += (uint)(bytes[index + 2] << 16);
                        goto case 1;
                }
                // Final mixing is applied to every input, including ones with no tail bytes.
                hash *= multiplier;
                hash ^= hash >> 10;
                hash *= multiplier;
                hash ^= hash >> 17;
            }
            bytes = BitConverter.GetBytes(hash);
            // BitConverter uses host order. Reversing puts the most significant byte first on
            // little-endian machines. Only the local parameter is reassigned, so the caller's
            // array is unchanged.
            Array.Reverse(bytes);
            return bytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
            MemoryStream MemoryStream = new MemoryStream(Bytes);
            BinaryReader InputReader = new BinaryReader(MemoryStream);
            // An Offset past the array end gives an empty slice. A range running over the end is
            // shortened.
            InputReader.BaseStream.Position = Offset;
            byte[] Bytes2 = InputReader.ReadBytes(Length);
            InputReader.Close();
            MemoryStream.Close();
            checked
            {
                // checked does not reach into Compute, so its arithmetic still wraps. The seed is
                // always 0 here.
                return Compute(Bytes2, 0);
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
            BinaryReader InputReader = new BinaryReader(Stream);
            InputReader.BaseStream.Position = 0;
            // Reads from position 0. The checked cast throws for a stream longer than
            // int.MaxValue, and closing the reader closes Stream.
            byte[] Bytes = InputReader.ReadBytes(checked((int)Stream.Length));
            InputReader.Close();
			
            checked
            {
                return Compute(Bytes, 0);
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
                return Compute(Bytes, 0);
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
            byte[] Bytes = MyProject.Computer.FileSystem.ReadAllBytes(File);
			
			return Compute(Bytes, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
            // Opened read-only with FileShare.Read. The reader's Close releases the file.
            FileStream FileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader InputReader = new BinaryReader(FileStream);
			InputReader.BaseStream.Position = Offset;
			byte[] Bytes = InputReader.ReadBytes(Length);
            InputReader.Close();
			
            checked
            {
                return Compute(Bytes, 0);
            }
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// Bytes above 0x7F decode as '?'. Invalid Base64 throws FormatException.
			return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
