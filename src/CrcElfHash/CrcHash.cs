/*
 * Computes a 4-byte checksum that mixes a table-driven CRC-32 with an ELF-style rolling hash and
 * the input length. The constructor fills the CRC lookup table once, and every Compute call reads
 * it without changing it, so one instance can hash any number of buffers. The range, stream and
 * file methods only gather bytes and pass them to Compute, so they all return the same result for
 * the same bytes. DecodeBase64 is a separate static helper that uses no instance state.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace CrcElfHash
{
    public class CrcHash
    {
        /// <summary>
        /// 256 entries, one per possible byte value, each holding that byte's CRC after eight shift
        /// steps; Compute indexes it with the low 8 bits of the running CRC.
        /// </summary>
        private uint[] CRC_Table;
        private uint CRC_Polynomial;
        /// <summary>
        /// Compute starts its register at all ones and inverts the final value, so the CRC part
        /// follows the usual CRC-32 convention.
        /// </summary>
        private uint CRC_InitialValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CrcHash() : base()
        {
            CRC_Table = new uint[256];
            CRC_Polynomial = 0xEDB88320;
            CRC_InitialValue = 0xFFFFFFFF;

            uint entry;
            var tableIndex = 0;

            // The outer loop runs tableIndex from 0 to 255 and the inner loop runs bit from 0 to
            // 7, so each entry gets exactly eight shift-and-reduce steps.
            do
            {

                entry = (uint)tableIndex;

                var bit = 0;

                do
                {

                    // This is the reflected form: the low bit decides whether the polynomial is
                    // XORed in after shifting right.
                    if ((entry & 1) != 0)
                    {
                        entry = (entry >> 1) ^ CRC_Polynomial;
                    }
                    else
                    {
                        entry = (entry >> 1);
                    }

                    bit = unchecked(bit + 1);

                }
                while (bit <= 7);

                CRC_Table[tableIndex] = entry;
                tableIndex = checked(tableIndex + 1);

            }
            while (tableIndex <= 255);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
        {
            long count = 0L;
            uint result;

            var crcFinal = CRC_InitialValue;
            var elfFinal = 0U;

            var crc = crcFinal;
            var elf = elfFinal;

            var index = 0;

            while (index < bytes.Length)
            {
                var current = bytes[index];
                // Each byte moves the CRC forward by one table step: (crc ^ byte) & 0xFF picks the
                // entry, and crc >> 8 carries the remaining bits.
                crc = ((crc >> 8) ^ CRC_Table[unchecked((int)((crc ^ current) & 0xFF))]);
                // The ELF part shifts in 4 bits per byte; the next lines fold the top nibble down
                // into bits 4–7 and then clear it, so the value never grows past 28 bits.
                elf = unchecked((elf << 4) + current);

                var highBits = elf & 0xF0000000;

                elf = (elf ^ (highBits >> 24));

                elf = elf & ~highBits;
                elfFinal = elf;
                crcFinal = crc;

                count = count + 1L;
                index = checked(index + 1);
            }

            // The low and high 16 bits of the byte count are added in swapped positions, so 3
            // bytes give 0x30000.
            result = unchecked((uint)((count << 16) + (count >> 16)));
            // ~crcFinal is the finished CRC-32. For empty input, the CRC part, the count and the
            // ELF value are all zero, so the result is four zero bytes.
            result = result ^ ~crcFinal;

            // Taking the remainder by 997 keeps this term between 0 and 996, so it only changes
            // the low 10 bits of the result.
            result = unchecked((uint)((result ^ (elfFinal % 997UL))));

            // Reversing the bytes gives a most-significant-first array on little-endian hosts.
            bytes = BitConverter.GetBytes(result);
            Array.Reverse(bytes);
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            var MemStream = new System.IO.MemoryStream(Bytes);
            var BinRead = new System.IO.BinaryReader(MemStream);
            // ReadBytes returns fewer than Length bytes if the data ends first, and an offset past
            // the end yields an empty array that still hashes.
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();
            MemStream.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            // Closing this reader also closes the caller's stream, so the stream can't be used
            // after the call.
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = 0L;
            // Streams longer than int.MaxValue make the checked cast throw OverflowException
            // before anything is read.
            var OutBytes = BinRead.ReadBytes(checked((int)Stream.Length));
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length)
        {
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            var OutBytes = tormetro_world_cup_hash_fixer.My.MyProject.Computer.FileSystem.ReadAllBytes(File);

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            // FileShare.Read lets other readers keep the file open while this range is read.
            var TheStream = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            var BinRead = new System.IO.BinaryReader(TheStream);
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // Throws FormatException on invalid Base64, and any decoded byte above 0x7F becomes
            // '?' in the ASCII string.
            return System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
        }

    }
}
