using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Writes a small valid STFS package for tests: magic "CON ", header size 0x971A (first hash
    /// table at 0xA000), one level-0 table, the file table in block 0 and the file in blocks 1 on
    /// (up to 0xA9 blocks), every hash right. oneCopy gives the one-copy layout (flags 1);
    /// otherwise two copies of the table with the second active (flags 2) and the first left zero.
    /// A folder name adds that folder as record 0 and puts the file in it. Both timestamps are
    /// Stamp.
    /// </summary>
    public static class StfsPackageBuilder
    {
        public const int FirstTable = 0xA000;
        /// <summary>FAT time of 2014-06-12 13:45:30.</summary>
        public const int Stamp = 0x44CC6DAF;

        public static string Write(string path, string fileName, byte[] data, bool oneCopy = true, string folder = null)
        {
            int copies = oneCopy ? 1 : 2;
            int total = 1 + (data.Length + 0xFFF) / 0x1000;
            var package = new byte[DataOffset(total, copies)];
            Encoding.ASCII.GetBytes("CON ").CopyTo(package, 0);
            Put(package, 0x340, 0x971A, 4, true);
            Put(package, 0x344, 1, 4, true);
            package[0x379] = 0x24;
            package[0x37B] = (byte)(oneCopy ? 1 : 2);
            Put(package, 0x37C, 1, 2, false);
            Put(package, 0x395, total, 4, true);
            int record = DataOffset(0, copies);
            if (folder != null)
            {
                PutRecord(package, record, folder, 0x80, 0, 0, 0xFFFF, 0);
                record += 0x40;
            }
            PutRecord(package, record, fileName, 0x40, total - 1, 1, folder == null ? 0xFFFF : 0, data.Length);
            data.CopyTo(package, DataOffset(1, copies));
            int table = FirstTable + (copies - 1) * 0x1000;
            for (int block = 0; block < total; block++)
            {
                int entry = table + block * 0x18;
                Sha1(package, DataOffset(block, copies), 0x1000).CopyTo(package, entry);
                package[entry + 0x14] = 0x80;
                Put(package, entry + 0x15, block == 0 || block == total - 1 ? 0xFFFFFF : block + 1, 3, true);
            }
            Sha1(package, table, 0x1000).CopyTo(package, 0x381);
            Sha1(package, 0x344, FirstTable - 0x344).CopyTo(package, 0x32C);
            File.WriteAllBytes(path, package);
            return path;
        }

        /// <summary>Offset of a data block below the first level-0 table.</summary>
        public static int DataOffset(int block, int copies)
        {
            return FirstTable + (block + copies) * 0x1000;
        }

        public static byte[] Sha1(byte[] bytes, int offset, int count)
        {
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(bytes, offset, count);
            }
        }

        private static void Put(byte[] bytes, int offset, int value, int width, bool bigEndian)
        {
            for (int i = 0; i < width; i++)
            {
                bytes[offset + (bigEndian ? width - 1 - i : i)] = (byte)(value >> (8 * i));
            }
        }

        private static void PutRecord(byte[] bytes, int offset, string name, int flags, int blocks, int start, int parent, int size)
        {
            Encoding.ASCII.GetBytes(name).CopyTo(bytes, offset);
            bytes[offset + 0x28] = (byte)(flags | name.Length);
            Put(bytes, offset + 0x29, blocks, 3, false);
            Put(bytes, offset + 0x2C, blocks, 3, false);
            Put(bytes, offset + 0x2F, start, 3, false);
            Put(bytes, offset + 0x32, parent, 2, true);
            Put(bytes, offset + 0x34, size, 4, true);
            Put(bytes, offset + 0x38, Stamp, 4, true);
            Put(bytes, offset + 0x3C, Stamp, 4, true);
        }
    }
}
