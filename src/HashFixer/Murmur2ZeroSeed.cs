/*
 * Hashes a byte array to a 4-byte value with the same block-scramble, tail and final steps as
 * Murmur2MaxSeed, but every compute method here passes seed 0. Compute does the arithmetic, and
 * the range, stream and file methods only turn their input into a byte array for it.
 */
using tormetro_world_cup_hash_fixer.My;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace HashFixer
{
    /// <summary>
    /// Computes a 4-byte check value with Compute. Every entry point passes seed 0, so values from
    /// this class only match values computed with that seed.
    /// </summary>
    public class Murmur2ZeroSeed
    {
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public Murmur2ZeroSeed()
        {
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes, uint seed = 0)
        {
            uint hash;
            uint index;
            uint remaining;
            uint multiplier = 0x5bd1e995;
            uint shift = 0x18;
            unchecked
            {
                remaining = (uint)bytes.Length;
                // With seed 0 the start is just the length; empty input starts at 0, the final
                // steps keep it at 0, and the result is 00 00 00 00.
                hash = seed ^ remaining;
                index = 0;
                while (remaining >= 4)
                {
                    // Little-endian packing: bytes 01 02 03 04 form the block 0x04030201.
                    int block = bytes[index + 0] & 0xff;
                    block |= (bytes[index + 1] & 0xff) << 8;
                    block |= (bytes[index + 2] & 0xff) << 0x10;
                    block |= (bytes[index + 3] & 0xff) << 24;
                    block *= (int)multiplier;
                    // The shift runs on the uint view so zeros fill the top; an int shift of a
                    // negative block would copy the sign bit.
                    block ^= (int)((uint)block >> (int)shift);
                    block *= (int)multiplier;
                    hash *= multiplier;
                    hash = hash ^ ((uint)block);
                    index += 4;
                    remaining -= 4;
                }
                // A uint remaining of 0 makes remaining - 1 wrap to uint.MaxValue, so no case
                // runs; leftovers of 1 to 3 reach cases 0 to 2.
                switch (remaining - 1)
                {
                    case 0:
                        hash = (uint)(hash ^ (bytes[index + 0] & 0xff));
                        hash *= multiplier;
                        break;

                    case 1:
                        hash = (uint)(hash ^ ((bytes[index + 1] & 0xff) << 8));
                        goto case 0;

                    case 2:
                        hash = (uint)(hash ^ ((bytes[index + 2] & 0xff) << 0x10));
                        // Three leftover bytes are XORed in as byte 2, byte 1, then byte 0, with
                        // one multiply at the end.
                        goto case 1;
                }
                hash = hash ^ (hash >> 13);
                hash *= multiplier;
                hash = hash ^ (hash >> 15);
            }
            // On a little-endian machine the reverse returns the most significant byte first.
            bytes = BitConverter.GetBytes(hash);
            Array.Reverse(bytes);
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // A slice past the array end gives fewer bytes without error; a negative Offset
            // throws.
            MemoryStream input = new MemoryStream(Bytes);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            input.Close();
            return this.Compute(data, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            byte[] data;
            BinaryReader reader;
            // Position is reset to 0, so the stream must be seekable, and it is closed along with
            // the reader.
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = 0L;
            data = reader.ReadBytes((int)Stream.Length);
            reader.Close();
            return this.Compute(data, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            return this.Compute(data, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            byte[] data;
            // The whole file is loaded before hashing.
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return Compute(data, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // The file opens read-only with FileShare.Read and closes with the reader.
            FileStream input = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            return this.Compute(data, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // DecodeBase64 throws FormatException on text that is not Base64.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }


    }
}
