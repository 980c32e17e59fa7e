/*
 * Hashes a byte array to a 4-byte value: each byte shifts the 32-bit state left four bits and is
 * added in, and any bits that reach the top nibble are folded back into the low bits. Compute does
 * all the hashing. The range, stream and file methods only gather bytes into an array and pass it
 * to Compute. No state is kept between calls.
 */
using tormetro_world_cup_hash_fixer.My;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace HashFixer
{
    /// <summary>
    /// Computes a 4-byte check value with Compute. After every byte the top four bits of the hash are
    /// zero, so the first output byte is always between 00 and 0F.
    /// </summary>
    public class ElfHash
    {
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public ElfHash()
        {
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
        {
            // Marshal.SizeOf on a uint gives 4, so bitCount is 32, threeQuarters is 24, oneEighth
            // is 4 and highMask is 0xF0000000.
            uint bitCount = (uint)(Marshal.SizeOf(uint.MaxValue) * 8);
            uint hash;
            uint highMask;
            uint oneEighth;
            uint highBits;
            uint threeQuarters = (uint)Math.Round((double)((((double)bitCount) * 3) / 4));
            oneEighth = bitCount / 8;
            highMask = uint.MaxValue << (int)(bitCount - oneEighth);
            hash = 0;
            highBits = 0;
            byte value;
            int index;
            byte[] source = bytes;
            unchecked
            {
                for (index = 0; index < source.Length; index = index + 1)
                {
                    value = source[index];
                    // The 8-bit byte overlaps the previous low nibble; for 0x12 then 0x34 the hash
                    // goes 0x12, then 0x120 + 0x34 = 0x154.
                    hash = (hash << (int)oneEighth) + value;
                    highBits = hash & highMask;
                    // The state grows by at most four bits per byte after the first eight, so the
                    // top nibble can fill only from the seventh byte on.
                    if (highBits != 0)
                    {
                        // The top nibble, moved down 24 bits, is XORed into bits 4 to 7 and then
                        // cleared.
                        hash = ((hash ^ (highBits >> (int)threeQuarters)) & ~highMask);
                    }
                }
            }
            // BitConverter uses the platform byte order; on a little-endian machine the reverse
            // puts the most significant byte first, so 0x154 is returned as 00 00 01 54.
            bytes = BitConverter.GetBytes(hash);
            Array.Reverse(bytes);
            return bytes;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // ReadBytes returns fewer than Length bytes when the slice runs past the array end,
            // and none when Offset is at or past it, so the shorter slice is hashed without error.
            MemoryStream input = new MemoryStream(Bytes);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            input.Close();
            return this.Compute(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            byte[] data;
            BinaryReader reader;
            // The stream must be seekable because Position is reset to 0, and closing the reader
            // also closes the caller's stream.
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = 0L;
            data = reader.ReadBytes((int)Stream.Length);
            reader.Close();
            return this.Compute(data);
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
            return this.Compute(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            byte[] data;
            // The whole file is read into memory before hashing.
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return Compute(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            FileStream input = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            return this.Compute(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // Invalid Base64 throws FormatException, and decoded bytes above 0x7F become '?' under
            // ASCII.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
