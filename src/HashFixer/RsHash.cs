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
            // factor is multiplied by 378551 after every byte, modulo 2^32. This gives each
            // position its own weight, so swapping two bytes usually changes the result.
            uint multiplier = 378551;
            factor = 63689;
            byte[] result;
            uint hash = 0;
            byte value;
            int index;
            byte[] source = bytes;
            unchecked
            {
                for (index = 0; index < source.Length; index += 1)
                {
                    value = source[index];
                    // hash starts at 0, so the first byte is added unweighted. Example: input 05
                    // returns 00 00 00 05, and empty input returns 00 00 00 00.
                    hash = (uint)((hash * factor) + value);
                    // This update must come after the multiply-and-add. Doing it first would
                    // weight every byte with the next factor and change every stored value.
                    factor *= multiplier;
                }
            }
            // Reversing the machine-order bytes puts the most significant byte first on
            // little-endian hosts.
            bytes = BitConverter.GetBytes(hash);
            Array.Reverse(bytes);
            result = bytes;
            return result;
        }

        /// <summary>
        /// A slice past the array end hashes only the bytes present. A negative Offset throws when
        /// Position is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            byte[] data;
            byte[] result;
            BinaryReader reader;
            MemoryStream input = new MemoryStream(Bytes);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            input.Close();
            result = this.Compute(data);
            return result;
        }

        /// <summary>
        /// The stream must be seekable. Closing the reader closes the caller's stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            byte[] data;
            BinaryReader reader;
            byte[] result;
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = 0L;
            data = reader.ReadBytes((int)Stream.Length);
            reader.Close();
            result = this.Compute(data);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            byte[] result;
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            result = this.Compute(data);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            byte[] data;
            byte[] result;
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            result = Compute(data);
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            byte[] data;
            byte[] result;
            BinaryReader reader;
            FileStream input = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            result = this.Compute(data);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            string text;
            text = Encoding.ASCII.GetString(Convert.FromBase64String(str));
            return text;
        }
    }
}
