/*
 * Computes a 32-bit CRC fed least-significant bit first. The constructor builds a 256-entry table
 * by shifting right, and every hashing overload collects its bytes and passes them to
 * ComputeHash(byte[]). That method returns the register as four bytes without a final inversion.
 * DecodeBase64 is static and does not use the table.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace JamCrc
{
    public class Crc32Jam
    {
        private uint[] CRC_Table;
        private uint CRC_Polynomial;
        private uint CRC_InitialValue;

        /// <summary>
        /// Entry i is byte i shifted right eight times, with the polynomial XORed in whenever a 1
        /// bit falls out. For example, i = 128 reaches 1 after seven plain shifts; the eighth drops
        /// that bit and XORs, so CRC_Table[128] equals CRC_Polynomial.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Crc32Jam()
        {
            CRC_Table = new uint[256];
            CRC_Polynomial = 3988292384U;
            CRC_InitialValue = uint.MaxValue;
            for (int i = 0; i <= 255; i++)
            {
                uint num = checked((uint)i);
                for (int bit = 0; bit <= 7; bit++)
                {
                    if ((num & 1U) != 0U)
                    {
                        num = (num >> 1 ^ CRC_Polynomial);
                    }
                    else
                    {
                        num >>= 1;
                    }
                }
                CRC_Table[i] = num;
            }
        }

        /// <summary>
        /// Unlike Crc32Bzip2.ComputeHash, the register is not inverted before output, so empty
        /// input returns FF FF FF FF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(byte[] bytes)
        {
            uint num = CRC_InitialValue;
            foreach (byte b in bytes)
            {
                // The register's low byte XOR b picks the entry, and the register shifts right by
                // 8. For example, a first byte 0xFF gives index 0, entry 0 and register
                // 0x00FFFFFF.
                num = (num >> 8 ^ CRC_Table[(int)((num ^ b) & 255U)]);
            }
            // Reversing the host-order bytes puts the most significant byte first on a
            // little-endian host.
            bytes = BitConverter.GetBytes(num);
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// A range running past the end hashes only the bytes that exist; a negative Offset or
        /// Length throws.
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
        /// Needs a seekable stream, since it rewinds to 0. Lengths over int.MaxValue throw in the
        /// checked cast, and closing the reader closes Stream too.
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

        /// <summary>
        /// Closing the reader also closes the FileStream; ReadBytes returns fewer bytes when the
        /// range runs past the end of the file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeFileHash(string File, long Offset, int Length)
        {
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
