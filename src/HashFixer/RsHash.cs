/*
 * Hashes a byte array to a 4-byte value: each step multiplies the running hash by a factor and
 * adds the byte, then the factor is multiplied by 378551. Compute does the arithmetic. The range,
 * stream and file methods only read bytes into an array for it, and nothing is kept between calls.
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
    /// Computes a 4-byte check value with Compute, a running multiply-and-add over the bytes with a
    /// factor that changes every step.
    /// </summary>
    public class RsHash
    {
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public RsHash()
        {
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
        {
            uint factor;
            uint multiplier = 378551;
            factor = 63689;
            // Empty input leaves hash at 0 and returns 00 00 00 00.
            uint hash = 0;
            byte value;
            int index;
            byte[] source = bytes;
            unchecked
            {
                for (index = 0; index < source.Length; index += 1)
                {
                    value = source[index];
                    // On the first byte the hash is still 0, so the starting factor has no effect
                    // and a single byte b returns 00 00 00 b. For 01 02 the factor has become
                    // 63689 × 378551 mod 2^32 = 2634698159, giving 2634698161.
                    hash = (hash * factor) + value;
                    // Both products wrap modulo 2^32 under unchecked, so long inputs do not throw.
                    factor *= multiplier;
                }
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
            // A slice past the array end is hashed shorter without error.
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
            // The stream must be seekable, and it is closed along with the reader.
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
            // The whole file is loaded into memory first.
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return Compute(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // FileShare.Read lets others read the file meanwhile; the file is closed with the
            // reader.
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
            // DecodeBase64 takes no part in the hash.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
