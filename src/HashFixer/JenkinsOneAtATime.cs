/*
 * Hashes a byte array to a 4-byte value by adding each byte into a 32-bit state and mixing it with
 * a left shift and a right-shift XOR, then scrambling the state three more times after the last
 * byte. Compute holds all the arithmetic. The range, stream and file methods read their bytes into
 * an array and hand it to Compute, and nothing survives between calls.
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
    /// Computes a 4-byte check value with Compute. It uses no seed and no block reads, so any
    /// input length needs no leftover handling.
    /// </summary>
    public class JenkinsOneAtATime
    {
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerNonUserCode()]
        public JenkinsOneAtATime()
        {
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
        {
            uint hash;
            byte value;
            byte[] source;
            int index;
            // On empty input the loop is skipped and every final step keeps 0 at 0, so the result
            // is 00 00 00 00.
            hash = 0;
            source = bytes;
            unchecked
            {
                for (index = 0; index < source.Length; index += 1)
                {
                    value = source[index];
                    // For the single byte 0x01, the add gives 1, the shift-add gives 1025, and the
                    // XOR with 1025 >> 6 = 16 gives 1041.
                    hash = hash + value;
                    hash = hash + (hash << 10);
                    hash = hash ^ (hash >> 6);
                }
                // These steps run once after the loop; in the example 1041 becomes 9369, then
                // 9373, then 307143837.
                hash = hash + (hash << 3);
                hash = hash ^ (hash >> 11);
                hash = hash + (hash << 15);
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
            // A slice that runs past the array end yields fewer bytes and is hashed as is; a
            // negative Offset throws when Position is set.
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
            // Closing the reader closes the caller's stream too, so it cannot be read afterwards.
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
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return Compute(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            // FileShare.Read lets other readers keep the file open meanwhile; the file is closed
            // with the reader.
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
            // DecodeBase64 takes no part in the hash and throws FormatException on text that is
            // not Base64.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
