/*
 * Computes a one-byte checksum by XORing every input byte together. The range, stream and file
 * methods gather bytes and pass them to Compute, and the class holds no state between calls.
 * Because XOR doesn't depend on order, reordering the bytes or adding a pair of equal bytes leaves
 * the result unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace HashFixer
{
    public class XorChecksum
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XorChecksum() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte Compute(byte[] Bytes)
        {
            // Starting at 0 means empty input returns 0.
            byte ret = default(byte);

            var data = Bytes;
            var index = 0;

            while (index < data.Length)
            {
                var current = data[index];
                // For example, 0x0F then 0xF0 then 0x01 give 0xFF and then 0xFE.
                ret = (byte)(ret ^ current);

                index = checked(index + 1);
            }

            {
                return ret;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            var MemStream = new System.IO.MemoryStream(Bytes);
            var BinRead = new System.IO.BinaryReader(MemStream);
            // A short or out-of-range read gives fewer bytes, and an empty read returns 0.
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();
            MemStream.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ComputeStream(System.IO.Stream Stream)
        {
            // The reader closes the passed stream when it is closed, and reading always restarts
            // at position 0.
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = 0L;
            var OutBytes = BinRead.ReadBytes(checked((int)Stream.Length));
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length)
        {
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ComputeFile(string File)
        {
            var OutBytes = tormetro_world_cup_hash_fixer.My.MyProject.Computer.FileSystem.ReadAllBytes(File);

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ComputeFileRange(string File, long Offset, int Length)
        {
            // Opens the file read-only while still letting other readers share it. The file is
            // closed together with the reader.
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
            // Invalid Base64 throws FormatException, and non-ASCII bytes become '?'.
            return System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
        }

    }
}
