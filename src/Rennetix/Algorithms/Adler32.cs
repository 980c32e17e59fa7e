/*
 * Computes an Adler-32 checksum as four bytes from a byte array, a range of a byte array, a range
 * of a Stream, or a range of an RWStream. Each range overload seeks to offset, reads up to count
 * bytes and hands them to the array overload, which does the arithmetic.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Rennetix.IOPackage;

namespace Rennetix.Algorithms
{
/// <summary>Computes the Adler-32 hash.</summary>
    public class Adler32
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compute(byte[] buffer)
        {
            // s1 sums the bytes plus one and s2 sums the running s1 values, each modulo 65521; a
            // null or empty buffer leaves s1 at 1 and s2 at 0.
            uint s1 = 1, s2 = 0;
            if (buffer != null)
            {
                foreach (byte b in buffer)
                {
                    s1 = (s1 + b)%65521;
                    s2 = (s2 + s1)%65521;
                }
            }
            // Packs s2 into the high half and s1 into the low half; reversing BitConverter's
            // output gives big-endian order on a little-endian host, so empty input yields 00 00
            // 00 01.
            var checksum = BitConverter.GetBytes((s2 << 16) | s1);
            Array.Reverse(checksum);
            return checksum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compute(byte[] value, long offset, int count)
        {
            var memoryStream = new MemoryStream(value);
            var binaryReader = new BinaryReader(memoryStream);
            binaryReader.BaseStream.Position = offset;
            var result = binaryReader.ReadBytes(count);
            memoryStream.Close();
            binaryReader.Close();
            return Compute(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compute(Stream stream, long offset, int count)
        {
            // Disposing the reader also closes the caller's stream, so that stream cannot be used
            // after this call.
            using (var binaryReader = new BinaryReader(stream))
            {
                binaryReader.BaseStream.Position = offset;
                var result = binaryReader.ReadBytes(count);
                binaryReader.Close();
                return Compute(result);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Compute(RWStream stream, long offset, int count)
        {
            stream.Position = offset;
            return Compute(stream.ReadBytes(count));
        }
    }
}
