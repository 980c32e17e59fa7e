/*
 * Tests Stfs against packages written by StfsPackageBuilder into a temp file that Dispose deletes
 * after each test. They cover listing and extracting a file, replacing it and checking the hashes
 * written on Finish, folder parent links, and refusing an SVOD volume. The last tests check
 * Functions helpers, RWStream byte order and write refusal, and Adler32 over arrays, ranges and
 * streams.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Rennetix.IOPackage;
using Rennetix.STFSPackage;
using Xunit;
using static Tests.StfsPackageBuilder;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own temp path.
    /// </summary>
    public class StfsTests : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_path);
        }

        /// <summary>
        /// A fixed seed gives the same bytes on every call, so Bytes(5000, 1) can be rebuilt as the
        /// expected value.
        /// </summary>
        private static byte[] Bytes(int length, int seed)
        {
            var bytes = new byte[length];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        [Fact]
        public void OpenListsTheFileAndExtractsItsBytes()
        {
            byte[] data = Bytes(5000, 1);
            var stfs = new Stfs(Write(_path, "savegame.dat", data), Endian.Big);
            var file = Assert.Single(stfs.EmbeddedFiles);
            Assert.Equal("savegame.dat", file.Name);
            // 5000 / 1024 is 4.8828, shown with two decimals.
            Assert.Equal("4.88 KB", file.Size);
            Assert.Equal(new DateTime(2014, 6, 12, 13, 45, 30), file.Created);
            Assert.Equal(data, stfs.Extract(file.Name));
            stfs.Close();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReplaceFinishAndReopenGiveNewBytesAndRightHashes(bool oneCopy)
        {
            // 5000 bytes fill a chain of two data blocks, and 4500 bytes still fit in those two.
            Write(_path, "savegame.dat", Bytes(5000, 1), oneCopy);
            byte[] data = Bytes(4500, 2);
            var stfs = new Stfs(_path, Endian.Big);
            Assert.True(stfs.Replace(data, stfs.EmbeddedFiles[0].Name));
            stfs.Finish();
            stfs.Close();

            stfs = new Stfs(_path, Endian.Big);
            Assert.Equal(data, stfs.Extract("savegame.dat"));
            // Block 0xAA is the first under the second level-0 table (stfs.md's example).
            Assert.Equal(oneCopy ? 0xB000 : 0xC000, stfs.GenerateDataOffset(0));
            // A plain count gives 0xB000 + 0xAA×0x1000 = 0xB5000, and the result lies 0x2000 past
            // it. With two copies the count gives 0xB6000, and the result lies 0x4000 past it.
            Assert.Equal(oneCopy ? 0xB7000 : 0xBA000, stfs.GenerateDataOffset(0xAA));
            stfs.Close();

            byte[] package = File.ReadAllBytes(_path);
            int copies = oneCopy ? 1 : 2;
            int table = FirstTable + (copies - 1) * 0x1000;
            // Block 0 holds the file table and blocks 1 and 2 the data, and each hash entry must
            // match its block's SHA-1.
            for (int block = 0; block < 3; block++)
            {
                Assert.Equal(Sha1(package, DataOffset(block, copies), 0x1000), package.Skip(table + block * 0x18).Take(0x14));
            }
            // 4500 % 4096 = 404, so the last 3692 bytes of block 2 must be zero, with no bytes of
            // the longer old data left behind.
            Assert.Equal(new byte[0x1000 - 4500 % 0x1000], package.Skip(DataOffset(2, copies) + 4500 % 0x1000).Take(0x1000 - 4500 % 0x1000));
            Assert.Equal(Sha1(package, table, 0x1000), package.Skip(0x381).Take(0x14));
            Assert.Equal(Sha1(package, 0x344, FirstTable - 0x344), package.Skip(0x32C).Take(0x14));
        }

        [Fact]
        public void ReplaceRefusesDataLongerThanTheFilesChain()
        {
            byte[] data = Bytes(5000, 1);
            var stfs = new Stfs(Write(_path, "savegame.dat", data), Endian.Big);
            // 9000 bytes need three blocks but the chain has two, so the call fails and the old
            // bytes remain.
            Assert.False(stfs.Replace(Bytes(9000, 2), "savegame.dat"));
            Assert.Equal(data, stfs.Extract("savegame.dat"));
            stfs.Close();
        }

        [Fact]
        public void FileInAFolderHasThatFolderAsParent()
        {
            var stfs = new Stfs(Write(_path, "slot1.dat", Bytes(100, 3), folder: "saves"), Endian.Big);
            Assert.Equal("saves", Assert.Single(stfs.FolderDirectory).Name);
            // The parent must be the same folder object in FolderDirectory, not a copy.
            Assert.Same(stfs.FolderDirectory[0], stfs.EmbeddedFiles[0].ParentFolder);
            stfs.Close();
        }

        [Fact]
        public void StfsRefusesAnSvodVolume()
        {
            // Setting byte 0x3AC to 1 makes the constructor throw exactly Exception, not a
            // subclass.
            byte[] package = File.ReadAllBytes(Write(_path, "savegame.dat", Bytes(100, 1)));
            package[0x3AC] = 1;
            File.WriteAllBytes(_path, package);
            Assert.Throws<Exception>(() => new Stfs(_path, Endian.Big));
        }

        [Fact]
        public void FatTimeDropsOddSecondAndNamesFollowTheRecordRules()
        {
            // FAT time stores seconds in 2-second units, so 31 seconds becomes 30 and matches
            // Stamp.
            Assert.Equal(Stamp, Rennetix.Functions.Functions.DateTimeToFatTimeInt(new DateTime(2014, 6, 12, 13, 45, 31)));
            Assert.True(Rennetix.Functions.Functions.IsValidXboxName("savegame.dat"));
            Assert.False(Rennetix.Functions.Functions.IsValidXboxName("a:b"));
            // The record's name field is 0x28 = 40 bytes, so a 41-character name is refused.
            Assert.False(Rennetix.Functions.Functions.IsValidXboxName(new string('a', 41)));
        }

        [Fact]
        public void RWStreamWritesInItsOrderAndRefusesWhenReadOnly()
        {
            var buffer = new byte[4];
            // This constructor's arguments give a little-endian, writable stream, so 0x01020304 is
            // stored as 04 03 02 01.
            new RWStream(buffer, false, true).WriteInt32(0x01020304);
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, buffer);
            Assert.Throws<Exception>(() => new RWStream(buffer, true, false).WriteInt32(1));
        }

        [Fact]
        public void Adler32OverBytesRangeStreamAndRWStream()
        {
            // The two-byte prefix lets the range and stream overloads start at 2 and cover the 9
            // digits, and each overload must give the same four bytes.
            byte[] padded = Encoding.ASCII.GetBytes("xx123456789");
            byte[] expected = { 0x09, 0x1E, 0x01, 0xDE };
            Assert.Equal(expected, Rennetix.Algorithms.Adler32.Compute(padded.Skip(2).ToArray()));
            Assert.Equal(expected, Rennetix.Algorithms.Adler32.Compute(padded, 2, 9));
            Assert.Equal(expected, Rennetix.Algorithms.Adler32.Compute(new MemoryStream(padded), 2, 9));
            Assert.Equal(expected, Rennetix.Algorithms.Adler32.Compute(new RWStream(padded, true, false), 2, 9));
        }
    }
}
