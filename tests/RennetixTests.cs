/*
 * Checks Reader's typed reads, peeks, string reads and searches in both byte orders, plus
 * WriteBookmark output and RC4 keystream state. Check drives each integer width: it peeks signed
 * and unsigned without moving, reads signed, rewinds, reads unsigned, and expects the position to
 * have moved by the width. The typed-read theory builds one buffer of fields in a fixed order and
 * runs the whole sequence once per byte order. The other tests each build their own bytes, in
 * memory or in a temp file or directory, and delete any files they create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Rennetix.Encryptions;
using Rennetix.Functions;
using Rennetix.IOPackage;
using Xunit;

namespace Tests
{
    public class RennetixTests
    {
        /// <summary>
        /// The first byte 0xF1 has its top bit set, so every signed read of a prefix is negative
        /// and the sign extension shows at the odd widths.
        /// </summary>
        private static readonly byte[] Pattern = { 0xF1, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };

        /// <summary>
        /// Position is reset between the two reads because both must consume the same bytes.
        /// </summary>
        private static void Check<TS, TU>(Reader reader, int width, TS signed, TU unsigned,
            Func<TS> peekSigned, Func<TU> peekUnsigned, Func<TS> readSigned, Func<TU> readUnsigned)
        {
            long start = reader.Position;
            Assert.Equal(signed, peekSigned());
            Assert.Equal(unsigned, peekUnsigned());
            Assert.Equal(start, reader.Position);
            Assert.Equal(signed, readSigned());
            reader.Position = start;
            Assert.Equal(unsigned, readUnsigned());
            Assert.Equal(start + width, reader.Position);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReaderTypedReadsAndPeeksTakeTheReadersByteOrder(bool bigEndian)
        {
            // Each field is written most significant byte first, and reversed for a little-endian reader.
            var fields = new List<byte[]> { new byte[] { 0x80 } };
            // Widths 2 to 8 take prefixes of Pattern, so every field starts with 0xF1.
            for (int width = 2; width <= 8; width++) fields.Add(Pattern.Take(width).ToArray());
            fields.Add(new byte[] { 0xC0, 0x10, 0, 0 });             // -2.25f
            fields.Add(new byte[] { 0xC0, 0x02, 0, 0, 0, 0, 0, 0 }); // -2.25
            fields.Add(new byte[] { 0x0A, 0xBC, 0xDE });
            // Each field is reversed on its own, not the whole buffer, so each field keeps its
            // offset: the 2-byte field F1 22 becomes 22 F1.
            byte[] data = fields.SelectMany(f => bigEndian ? f : Enumerable.Reverse(f).ToArray()).ToArray();
            // The big-endian reader is built from the array and the little-endian one from a
            // MemoryStream, so both constructors are exercised.
            var r = bigEndian ? new Reader(data, true) : new Reader(new MemoryStream(data), false);

            Check(r, 1, (sbyte)-128, (byte)0x80, r.PeekInt8, r.PeekUInt8, r.ReadInt8, r.ReadUInt8);
            // Big-endian data F1 22 read little-endian gives 0x22F1, and stored 22 F1 read
            // big-endian gives the same value.
            Assert.Equal((ushort)0x22F1, r.PeekUInt16(!bigEndian)); // a call's own order overrides the reader's
            Check(r, 2, unchecked((short)0xF122), (ushort)0xF122, r.PeekInt16, r.PeekUInt16, r.ReadInt16, r.ReadUInt16);
            // Sign extension of F1 22 33 fills the top byte of the int with 0xFF, while the
            // unsigned read keeps 0xF12233. The 40-, 48- and 56-bit reads below fill their upper
            // bytes the same way.
            Check(r, 3, unchecked((int)0xFFF12233), 0xF12233u, r.PeekInt24, r.PeekUInt24, r.ReadInt24, r.ReadUInt24);
            Check(r, 4, unchecked((int)0xF1223344), 0xF1223344u, r.PeekInt32, r.PeekUInt32, r.ReadInt32, r.ReadUInt32);
            Check(r, 5, unchecked((long)0xFFFFFFF122334455), 0xF122334455UL, r.PeekInt40, r.PeekUInt40, r.ReadInt40, r.ReadUInt40);
            Check(r, 6, unchecked((long)0xFFFFF12233445566), 0xF12233445566UL, r.PeekInt48, r.PeekUInt48, r.ReadInt48, r.ReadUInt48);
            Check(r, 7, unchecked((long)0xFFF1223344556677), 0xF1223344556677UL, r.PeekInt56, r.PeekUInt56, r.ReadInt56, r.ReadUInt56);
            Check(r, 8, unchecked((long)0xF122334455667788), 0xF122334455667788UL, r.PeekInt64, r.PeekUInt64, r.ReadInt64, r.ReadUInt64);
            Assert.Equal(-2.25f, r.PeekSingle());
            Assert.Equal(-2.25f, r.ReadSingle());
            Assert.Equal(-2.25, r.PeekDouble());
            Assert.Equal(-2.25, r.ReadDouble());
            // In the little-endian run the stored bytes are DE BC 0A, yet the result is still
            // "0ABCDE". The hex string follows the reader's order, uses uppercase digits and keeps
            // leading zeros.
            Assert.Equal("0ABCDE", r.PeekHexString(3));
            Assert.Equal("0ABCDE", r.ReadHexString(3));
            // Every byte has been consumed, so even a one-byte read past the end throws.
            Assert.Equal(r.Length, r.Position);
            Assert.ThrowsAny<Exception>(() => r.ReadBytes(1));

            // Near the end only the bytes that are there come back, so a typed read of them fails.
            var nearEnd = new Reader(new byte[] { 1, 2 }, bigEndian);
            Assert.Equal(new byte[] { 1, 2 }, nearEnd.PeekBytes(4, true));
            Assert.ThrowsAny<Exception>(() => nearEnd.ReadUInt32());
        }

        [Fact]
        public void ReaderReadsAndSearchesTextAndHexInAFile()
        {
            // "xxHELLOxx" at 0, UTF-16BE "Hi" at 9, DE AD BE EF DE AD at 13, "zz" at 19.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("xxHELLOxx").Concat(Encoding.BigEndianUnicode.GetBytes("Hi"))
                .Concat(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF, 0xDE, 0xAD }).Concat(Encoding.ASCII.GetBytes("zz")).ToArray());
            var r = new Reader(path, true);
            Assert.Equal(2, r.SearchString("HELLO", StringType.Ascii));
            // With 3 as the third argument, the match at 2 is not found.
            Assert.Equal(-1, r.SearchString("HELLO", StringType.Ascii, 3));
            Assert.Equal(9, r.SearchString("Hi", StringType.Unicode));
            // With false, every match comes back, including the one at 17 that follows the first.
            // With true, the search stops after the first.
            Assert.Equal(new long[] { 13, 17 }, r.SearchHexString("DEAD", false));
            Assert.Equal(new long[] { 13 }, r.SearchHexString("DEAD", true));
            r.Position = 14;
            // The single-argument form searches from the current position, so starting at 14 it
            // skips 13 and finds 17.
            Assert.Equal(17, r.SearchHexString("DEAD"));
            r.Position = 2;
            Assert.Equal("HELLO", r.PeekString(StringType.Ascii, 5));
            Assert.Equal("HELLO", r.ReadString(StringType.Ascii, 5));
            r.Position = 9;
            // The length counts bytes, so 4 bytes give two UTF-16 characters and move the position
            // from 9 to 13.
            Assert.Equal("Hi", r.ReadString(StringType.Unicode, 4));
            Assert.Equal(13, r.Position);
            r.Close();
            File.Delete(path);
        }

        [Fact]
        public void LittleEndianReaderDecodesTextInTheOrderItStands()
        {
            // Encoding.Unicode is UTF-16LE, so Unicode reads on a little-endian reader decode
            // little-endian pairs.
            var r = new Reader(Encoding.ASCII.GetBytes("Rennetix").Concat(Encoding.Unicode.GetBytes("Hi!")).ToArray(), false);
            Assert.Equal("Rennetix", r.PeekString(StringType.Ascii, 8));
            Assert.Equal("Rennetix", r.ReadString(StringType.Ascii, 8));
            Assert.Equal("Hi!", r.ReadString(StringType.Unicode, 6));
        }

        [Fact]
        public void ReaderSearchesFindMatchesUpToTheLastByteAndNonePastIt()
        {
            Assert.Equal(2, new Reader(Encoding.ASCII.GetBytes("xxEND"), true).SearchString("END", StringType.Ascii));
            // "0000" needs two zero bytes, but only one stands at the end, so nothing is reported.
            Assert.Empty(new Reader(new byte[] { 0x41, 0x00 }, true).SearchHexString("0000", false));
        }

        /// <summary>
        /// A fixed 656-byte entry with the name, offset, length and count as ASCII at 0, 80, 208
        /// and 336; the other set bytes are the same in every entry.
        /// </summary>
        private static byte[] BookmarkEntry(string name, string offset, string length, string count)
        {
            var entry = new byte[656];
            Encoding.ASCII.GetBytes(name).CopyTo(entry, 0);
            Encoding.ASCII.GetBytes(offset).CopyTo(entry, 80);
            Encoding.ASCII.GetBytes(length).CopyTo(entry, 208);
            Encoding.ASCII.GetBytes(count).CopyTo(entry, 336);
            entry[468] = entry[469] = entry[470] = 1;
            entry[652] = 3;
            return entry;
        }

        [Fact]
        public void WriteBookmarkSavesItsHeaderAndEntriesOnClose()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var bookmark = new WriteBookmark("000_test", dir);
            // Numbers are saved as 8-digit uppercase hex: 971119 becomes 000ED16F. The second call
            // leaves out the count, and its entry still shows 00000001.
            bookmark.Write("_R9.DEL", 0, 971119, 1);
            bookmark.Write("_R9.LNK", 12, 44);
            // Close writes the file, and any Write afterward throws.
            bookmark.Close();
            Assert.ThrowsAny<Exception>(() => bookmark.Write("_R9.LZH", 1, 2));

            var header = new byte[448];
            new byte[] { 0x00, 0xFF, 0xB4, 0x00, 0x02 }.CopyTo(header, 0);
            new byte[] { 0x36, 0x76, 0xB5, 0xF2 }.CopyTo(header, 444);
            header[0xAC] = 2; // the entry count, in machine order
            string saved = dir + "\\000_test24338"; // the stand-in gives the hidden suffix's id
            // The saved file is the 448-byte header followed by the entries in the order written.
            Assert.Equal(header.Concat(BookmarkEntry("_R9.DEL", "00000000", "000ED16F", "00000001"))
                .Concat(BookmarkEntry("_R9.LNK", "0000000C", "0000002C", "00000001")), File.ReadAllBytes(saved));
            File.Delete(saved);
            Directory.Delete(dir);
        }

        [Fact]
        public void Rc4KeystreamRunsAcrossCallsAndRestartsOnReset()
        {
            byte[] key = Encoding.ASCII.GetBytes("Key");
            var rc4 = new RC4(ref key);
            byte[] data = Encoding.ASCII.GetBytes("Plaintext");
            // Encrypts bytes 0 to 3 in place, advancing the keystream by 4.
            rc4.TransformBlock(ref data, 0, 4);
            // The clone copies the keystream state after those 4 bytes.
            var clone = (RC4)rc4.Clone();
            rc4.TransformFinalBlock(ref data, 4, 5);
            Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, data);

            // The clone goes on from the state it was taken in, apart from the original.
            byte[] tail = Encoding.ASCII.GetBytes("ntext");
            clone.TransformBlock(ref tail);
            // Applied to the plaintext tail, the clone produces the same bytes the original
            // produced for positions 4 to 8.
            Assert.Equal(data.Skip(4), tail);

            // Reset restarts the keystream, and RC4 is a XOR, so transforming the ciphertext again
            // recovers the plaintext.
            rc4.Reset();
            rc4.TransformBlock(ref data);
            Assert.Equal("Plaintext", Encoding.ASCII.GetString(data));
            // An offset of 5 with a count of 5 reaches byte 10 of a 9-byte array.
            Assert.Throws<ArgumentException>(() => rc4.TransformBlock(ref data, 5, 5));

            // A new key starts its keystream from the first byte.
            rc4.Key = Encoding.ASCII.GetBytes("Key");
            rc4.TransformBlock(ref data);
            Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, data);
        }
    }
}
