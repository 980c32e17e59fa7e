/*
 * Builds XDBF byte images in memory with big-endian helpers and checks that GPD parses them,
 * exposes achievements, title info, save data, images and free-space blocks, and rebuilds them
 * byte for byte. Build lays out the header, entry table, free-space table and data body, taking
 * each offset from the body length at the moment an entry or free block is appended. GameGpd uses
 * Build for a typical game file. Each test hands such bytes to GPD, as a temp file or directly,
 * then compares what comes back with what Build produced.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Rennetix.GPDPackage;
using Xunit;

namespace Tests
{
    public class RennetixGpdTests
    {
        private const ulong UnlockTime = 0x01CF234589ABCDEF; // high half set, and bit 31 of the low word
        private static readonly byte[] Save = { 1, 2, 3, 4, 5 };
        private static readonly byte[] Free = { 9, 8, 7, 6 };

        /// <summary>
        /// Fills the array from its last byte backward, taking the low 8 bits and shifting right
        /// each step, so BE(0x1234, 3) gives 00 12 34 and any bits beyond the width are dropped.
        /// </summary>
        private static byte[] BE(ulong value, int width)
        {
            var bytes = new byte[width];
            for (int i = width - 1; i >= 0; i--, value >>= 8) bytes[i] = (byte)value;
            return bytes;
        }

        private static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        /// <summary>
        /// UTF-16 big-endian plus a terminating null character, so "First" takes 12 bytes: 10 for
        /// the letters and 2 zero bytes.
        /// </summary>
        private static byte[] Text(string text) => Encoding.BigEndianUnicode.GetBytes(text + "\0");

        /// <summary>
        /// A blank bitmap of the given size saved as PNG; tests compare the decoded size or the
        /// exact bytes.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using (var image = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// An XDBF file: 24-byte header, entry table, free-space table (its last slot holds the data
        /// length and its complement), then each entry's data and each free block in turn.
        /// </summary>
        private static byte[] Build((ushort ns, ulong id, byte[] data)[] entries, params byte[][] free)
        {
            var table = new List<byte>();
            var freeTable = new List<byte>();
            var body = new List<byte>();
            foreach (var e in entries)
            {
                // Each record is 18 bytes: namespace, id, offset and length. The offset is the
                // body length before this entry's data is added, so it counts from the start of
                // the data area; the first entry is at 0 and the second at the first's length.
                table.AddRange(Cat(BE(e.ns, 2), BE(e.id, 8), BE((ulong)body.Count, 4), BE((ulong)e.data.Length, 4)));
                body.AddRange(e.data);
            }
            foreach (var block in free)
            {
                // Free blocks go into the body after all entries, each with an 8-byte offset and
                // length record.
                freeTable.AddRange(Cat(BE((ulong)body.Count, 4), BE((ulong)block.Length, 4)));
                body.AddRange(block);
            }
            // With a 100-byte body, this closing slot holds 100 and 0xFFFFFF9B.
            freeTable.AddRange(Cat(BE((ulong)body.Count, 4), BE(0xFFFFFFFF - (ulong)body.Count, 4)));
            // freeCount includes the closing slot, so a file with no free blocks still has a count
            // of 1.
            ulong entryCount = (ulong)entries.Length, freeCount = (ulong)free.Length + 1;
            // Each count is written twice, so both fields of each pair agree.
            return Cat(Encoding.ASCII.GetBytes("XDBF"), BE(0x10000, 4), BE(entryCount, 4), BE(entryCount, 4),
                BE(freeCount, 4), BE(freeCount, 4), table.ToArray(), freeTable.ToArray(), body.ToArray());
        }

        // Achievement 1: image 7, 25 points, unlocked at UnlockTime.
        private static readonly byte[] Achievement = Cat(BE(0x1C, 4), BE(1, 4), BE(7, 4), BE(25, 4), BE(0x20002, 4),
            BE(UnlockTime, 8), Text("First"), Text("Locked"), Text("Unlocked"));

        /// <summary>
        /// A game's GPD: an achievement, its image, the title image, title-specific save data and the
        /// title string, then one free block.
        /// </summary>
        private static byte[] GameGpd(byte[] achievementImage, byte[] free) => Build(new (ushort, ulong, byte[])[]
        {
            (1, 1, Achievement),
            (2, 7, achievementImage),
            (2, 0x8000, Png(4, 5)),
            (3, 0x63E83FFF, Cat(BE(0x63E83FFF, 4), BE(2, 4), BE(3, 8), BE((ulong)Save.Length, 4), BE(4, 4), Save)),
            (5, 0x8000, Encoding.BigEndianUnicode.GetBytes("Game")),
        }, free);

        [Fact]
        public void GpdParsesAFileExtractsReplacesAndRebuildsIt()
        {
            byte[] image = Png(2, 3);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, GameGpd(image, Free));
            var gpd = new GPD(path);
            // A second GPD is parsed from other bytes before any query, and the title check below
            // still reads "Game", so the first instance's results don't pick up the later file's
            // data.
            new GPD(Build(new (ushort, ulong, byte[])[] { (5, 0x8000, Encoding.BigEndianUnicode.GetBytes("Other")) }));
            var achievement = gpd.ArchievementsList.Single();
            // These values come straight from the fields written into the Achievement record.
            Assert.Equal(("First", "Locked", "Unlocked", 25, 7u, 0x20002u),
                (achievement.Name, achievement.LockedDescription, achievement.UnlockedDescription,
                 achievement.GameScore, achievement.ImageID, achievement.Flags));
            Assert.Equal("Game", gpd.GPDInfo.TitleInfoname);
            // Only the save entry with id 0x63E83FFF exists, and extraction returns just the
            // Save.Length bytes after its record fields. No entry matches TitleSpecific2, so that
            // call gives null.
            Assert.Equal(Save, gpd.ExtractSaveData(GPD.SaveData.TitleSpecific1));
            Assert.Null(gpd.ExtractSaveData(GPD.SaveData.TitleSpecific2));
            // Index 1 in the entry list is the namespace-2 entry with id 7, returned as raw PNG
            // bytes.
            Assert.Equal(image, gpd.ExtractEntryData(1));
            // Achievement 0 names image id 7, which resolves to the 2×3 PNG.
            Assert.Equal(new Size(2, 3), gpd.ExtractArchievementImage(0).Size);
            Assert.Equal(new Size(4, 5), gpd.ExtractTitleImage().Size);
            Assert.Equal(Free, gpd.ExtractFreeSpaceBlock(0));

            // Replaced entry and free-space data of the same length land in place in the rebuilt file.
            byte[] image2 = image.Reverse().ToArray(), free2 = { 1, 1, 2, 3 };
            // The new data is the same length as the old, so the rebuilt file must equal GameGpd
            // built with the new data, offsets unchanged.
            Assert.True(gpd.ReplaceEntryData(1, image2));
            Assert.True(gpd.ReplaceFreeSpaceEntryData(0, free2));
            Assert.True(gpd.RebuildFile(path));
            Assert.Equal(GameGpd(image2, free2), File.ReadAllBytes(path));
            File.Delete(path);

            // The backing file is already deleted, yet ReplaceSavedata still returns true and the
            // next extraction yields the reversed bytes.
            byte[] save2 = Save.Reverse().ToArray();
            Assert.True(gpd.ReplaceSavedata(save2, GPD.SaveData.TitleSpecific1));
            Assert.Equal(save2, gpd.ExtractSaveData(GPD.SaveData.TitleSpecific1));
        }

        [Fact]
        public void GpdGivesTheBlankImageForAnAchievementWithoutOne()
        {
            // The first namespace-1 entry, with an id above 32 bits and 8 bytes holding 5, comes
            // before the achievement record.
            byte[] file = Build(new (ushort, ulong, byte[])[]
            {
                (1, 0x100000000, BE(5, 8)),
                (1, 1, Achievement),
                (5, 0x8000, Encoding.BigEndianUnicode.GetBytes("Game")),
            });
            var gpd = new GPD(file);
            // No namespace-2 entry with id 7 exists in this file.
            Assert.Equal(new Size(64, 64), gpd.ExtractArchievementImage(0).Size); // the blank noImage
            // The achievement, second in the entry list, is rebuilt from its own record.
            Assert.Equal(file, gpd.GetRebuild());
        }

        [Fact]
        public void GpdExtractsAnEntryPastTheAchievementCountToAFile()
        {
            var gpd = new GPD(GameGpd(Png(2, 3), Free));
            string path = Path.GetTempFileName();
            // Index 4 is the fifth entry, the title string, past the single achievement. It is
            // written raw to the path and the call returns true.
            Assert.True(gpd.ExtractEntryData(4, path));
            Assert.Equal(Encoding.BigEndianUnicode.GetBytes("Game"), File.ReadAllBytes(path));
            File.Delete(path);
        }

        [Fact]
        public void GpdKeepsTheWholeUnlockTimeThroughParseAndRebuild()
        {
            byte[] file = GameGpd(Png(2, 3), Free);
            var gpd = new GPD(file);
            // UnlockTime needs all 64 bits, and the parsed long matches it exactly.
            Assert.Equal((long)UnlockTime, gpd.ArchievementsList[0].UnlockTime);
            Assert.Equal(file, gpd.GetRebuild());
        }

        [Fact]
        public void GpdKeepsTheTitleEntryThroughParseAndRebuild()
        {
            byte[] file = Build(new (ushort, ulong, byte[])[]
            {
                (4, 0x1A2B3C4D, Cat(BE(0x1A2B3C4D, 4), BE(12, 4), BE(3, 4), BE(200, 4), BE(50, 4),
                    BE(0x0102030405060708, 8), BE(9, 4), BE(0x01CF000011112222, 8), Text("Title"))),
            });
            var gpd = new GPD(file);
            // The ID is the first field as 8 uppercase hex digits. The next two values come from
            // the record's second field and its fifth field.
            Assert.Equal(("1A2B3C4D", "Title", 12u, 50u), (gpd.GPDInfo.ID, gpd.GPDInfo.TitleName,
                gpd.GPDInfo.ArgievementsCount, gpd.GPDInfo.UnlockedGameScore));
            Assert.Equal(file, gpd.GetRebuild());
        }
    }
}
