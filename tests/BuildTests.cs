using System.Text;
using Xunit;

namespace Tests
{
    public class BuildTests
    {
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void Crc32Mpeg2BothHalvesShareOneTable()
        {
            var crc = new Mpeg2Crc.Crc32Mpeg2();
            Assert.Equal(new byte[] { 0x03, 0x76, 0xE6, 0xE7 }, crc.Compute(Check));
            Assert.Equal(new byte[] { 0x03, 0x76, 0xE6, 0xE7 }, crc.ComputeHash(Check));
        }

        [Fact]
        public void ReaderReadsSevenByteValue()
        {
            var reader = new Rennetix.IOPackage.Reader(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, true);
            Assert.Equal(0x01020304050607UL, reader.ReadUInt56());
            Assert.Equal(0x0809, reader.ReadInt16());
        }

        [Fact]
        public void Adler32GivesBigEndianBytes()
        {
            var adler = new PackageIO.Algorithms.Adler32();
            Assert.Equal(new byte[] { 0x09, 0x1E, 0x01, 0xDE }, adler.Compute(Check));
        }
    }
}
