/*
 * Computes a 32-bit CRC fed most-significant bit first. The constructor fills a 256-entry table
 * from the polynomial. Every other hashing overload reads its bytes from an array, stream or file
 * and passes them to ComputeHash(byte[]), which runs the register through the table, inverts it
 * and returns four bytes. DecodeBase64 is static and uses none of this state.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Bzip2Crc
{
    public class Crc32Bzip2
    {
        private uint[] CRC_Table;
        private uint CRC_Polynomial;
        private uint CRC_InitialValue;

        /// <summary>
        /// Entry i is byte i, placed in the top 8 bits and run through eight shift-and-divide
        /// steps. For example, i = 1 starts at 0x01000000 and reaches 0x80000000 after seven plain
        /// shifts; the eighth shifts that bit out and XORs in the polynomial, so CRC_Table[1]
        /// equals CRC_Polynomial.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Crc32Bzip2()
        {
            CRC_Table = new uint[256];
            CRC_Polynomial = 79764919U;
            CRC_InitialValue = uint.MaxValue;
            for (int i = 0; i <= 255; i++)
            {
                uint num = checked((uint)i) << 24;
                for (int bit = 0; bit <= 7; bit++)
                {
                    // 2147483648U is the bit-31 mask: when the bit about to leave is set, the
                    // polynomial is XORed in after the shift.
                    if ((num & 2147483648U) != 0U)
                    {
                        num = (num << 1 ^ CRC_Polynomial);
                    }
                    else
                    {
                        num <<= 1;
                    }
                }
                CRC_Table[i] = num;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(byte[] bytes)
        {
            uint num = CRC_InitialValue;
            foreach (byte b in bytes)
            {
                // & binds tighter than ^, and Fix leaves a whole number unchanged, so the index is
                // the register's top byte XOR b, within 0..255. For example, a first byte 0xFF
                // gives index 0, entry 0 and register 0xFFFFFF00.
                int num2 = (int)(Microsoft.VisualBasic.Conversion.Fix(num >> 24) ^ (uint)b & 255U);
                num = (num << 8 ^ CRC_Table[num2]);
            }
            // Empty input leaves all ones here, so the result is four zero bytes.
            num = num ^ uint.MaxValue;
            // BitConverter uses host byte order; reversing puts the most significant byte first on
            // a little-endian host, so 0x000000FF comes out as 00 00 00 FF.
            bytes = BitConverter.GetBytes(num);
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// ReadBytes returns fewer bytes, or none, when the range passes the end, so only the bytes
        /// present are hashed. A negative Offset or Length throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(byte[] Bytes, long Offset, int Length)
        {
            MemoryStream memoryStream = new MemoryStream(Bytes);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            memoryStream.Close();
            return this.ComputeHash(array);
        }

        /// <summary>
        /// Rewinds to position 0, so Stream must be seekable. The checked cast throws
        /// OverflowException above int.MaxValue bytes, and closing the reader also closes Stream.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(Stream Stream)
        {
            BinaryReader binaryReader = new BinaryReader(Stream);
            binaryReader.BaseStream.Position = 0L;
            byte[] array = binaryReader.ReadBytes(checked((int)Stream.Length));
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(Stream Stream, long Offset, int Length)
        {
            BinaryReader binaryReader = new BinaryReader(Stream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeFileHash(string File)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(File);
            return this.ComputeHash(bytes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeFileHash(string File, long Offset, int Length)
        {
            // Opens the file read-only with read sharing; closing the reader also closes the
            // FileStream.
            FileStream fileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binaryReader = new BinaryReader(fileStream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static string DecodeBase64(string str)
        {
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
