/*
 * Hashes a byte array to a 4-byte value. Each little-endian 4-byte block is added into the state,
 * which is then multiplied and has its high half shifted down. After the blocks, up to three
 * trailing bytes are mixed in, followed by a final multiply-and-shift round. The state starts from
 * the seed XOR the length times the multiplier. The other compute methods only collect bytes for
 * Compute.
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
    /// Computes a 4-byte check value over a whole array, a slice of one, a stream, a file or a file
    /// slice. Every entry point reads the bytes first and then hashes them with Compute, passing
    /// seed uint.MaxValue.
    /// </summary>
    public class Murmur1MaxSeed
    {
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public Murmur1MaxSeed()
        {
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes, uint seed = uint.MaxValue)
        {
            uint hash;
            int index;
            int remaining = bytes.Length;
            uint multiplier = 0xc6a4a793;
            int shift = 0x10;
            unchecked
            {
                // The length times the multiplier is computed in 64 bits and cut to its low 32;
                // for one byte it is 0xC6A4A793, and XOR with seed 0xFFFFFFFF gives 0x395B586C.
                hash = (uint)(seed ^ (((long)remaining) * multiplier));
                index = 0;
                while (remaining >= 4)
                {
                    // Bytes are packed little-endian, so 01 02 03 04 forms the block 0x04030201.
                    int block = (bytes[index + 0] & 0xff);
                    block |= (bytes[index + 1] & 0xff) << 8;
                    block |= (bytes[index + 2] & 0xff) << 0x10;
                    block |= (bytes[index + 3] & 0xff) << 0x18;
                    // uint plus int widens to long, and the cast keeps the low 32 bits, which
                    // equals unsigned wrap-around even when block is negative.
                    hash = (uint)(hash + block);
                    hash = hash * multiplier;
                    hash = hash ^ (hash >> 0x10);
                    index += 4;
                    remaining -= 4;
                }
                // remaining is now 0 to 3; minus one maps 1, 2 and 3 leftover bytes to cases 0, 1
                // and 2, while 0 leftover gives -1, which matches no case.
                switch (remaining - 1)
                {
                    case 0:
                        hash = (uint)(hash + (bytes[index + 0] & 0xff));
                        hash = hash * multiplier;
                        hash = hash ^ (hash >> shift);
                        break;

                    case 1:
                        hash = (uint)(hash + ((bytes[index + 1] & 0xff) << 8));
                        // With three leftover bytes the chain adds byte 2, then byte 1, then byte
                        // 0, and the multiply and shift run once at the end.
                        goto case 0;

                    case 2:
                        hash = (uint)(hash + ((bytes[index + 2] & 0xff) << 0x10));
                        goto case 1;
                }
                // This round runs for every input; for empty input the hash entering it is still
                // the seed.
                hash = hash * multiplier;
                hash = hash ^ (hash >> 10);
                hash = hash * multiplier;
                hash = hash ^ (hash >> 0x11);
            }
            bytes = BitConverter.GetBytes(hash);
            Array.Reverse(bytes);
            return bytes;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // A slice past the array end gives fewer bytes without error.
            MemoryStream input = new MemoryStream(Bytes);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            input.Close();
            return this.Compute(data, uint.MaxValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            byte[] data;
            BinaryReader reader;
            // Position is reset to 0, so the stream must be seekable, and closing the reader
            // closes it too.
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = (long)0;
            data = reader.ReadBytes((int)Stream.Length);
            reader.Close();
            return this.Compute(data, uint.MaxValue);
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
            return this.Compute(data, uint.MaxValue);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            byte[] data;
            // The whole file is loaded into memory first.
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return Compute(data, uint.MaxValue);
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
            return this.Compute(data, uint.MaxValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // DecodeBase64 is unrelated to the hash.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
