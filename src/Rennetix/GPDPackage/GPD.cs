/*
 * Parses an in-memory GPD image into entry records and typed views, lets callers pull out or swap
 * pieces of it, and writes a new image back at the original size. A constructor reads the bytes
 * and calls ParseGPD. ParseGPD checks a four-byte magic and reads a 24-byte big-endian header. It
 * then walks the entry table, copying each entry's block and handing it to ReadNameSpace, which
 * fills the achievement, sync, game-info and title-specific state. The free-space table is read
 * next, with its final slot kept as a separate record. GetRebuild lays the header and tables out
 * again and asks GenerateNewEntry to serialize each entry, mostly from the parsed objects rather
 * than the raw entry bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Resources;
using Rennetix.Properties;
using System.Drawing;

namespace Rennetix.GPDPackage
{
    /// <summary>
    /// Holds one parsed image. All state lives in the DataList lists, the header and info structs,
    /// _freespaceRecord and the three title-specific fields, and the constructors fill them only
    /// through ParseGPD.
    /// </summary>
    public class GPD : IDisposable
    {

        /// <summary>
        /// Groups the lists that ParseGPD fills; the public list properties further down hand out
        /// these same list objects.
        /// </summary>
        public struct DataLists
        {
            /// <summary>
            /// One record per entry-table slot read, in table order; the other lists and fields
            /// refer back to entries by their position here.
            /// </summary>
            public List<Entries> _EntryList;
            public List<Achievements> _argievements;
            /// <summary>
            /// SyncList1, SyncList2 and SyncList3 take the big-endian 64-bit values of the ID
            /// 4294967296 entry in namespace 1, 3 and 4 respectively.
            /// </summary>
            public List<ulong> _SyncList1;
            public List<ulong> _SyncList2;
            public List<ulong> _SyncList3;
            /// <summary>
            /// Sync records in the order their ID 8589934592 entries were met; GenerateNewEntry
            /// reads them back by the fixed positions 0, 1 and 2.
            /// </summary>
            public List<SyncData> _SyncData;
            public List<ulong> _TitleCreditEarned;
            public List<ulong> _TitleArgievementEarned;
            /// <summary>
            /// Free-space blocks for every table slot but the last, which goes to _freespaceRecord
            /// instead.
            /// </summary>
            public List<FreeSpaceEntries> _FreeSpaceEntries;
        }
        DataLists DataList;

        #region "Private items with constructurs"

        /// <summary>
        /// Constructor for the GPD class, we specify the complete path of the GPD file
        /// </summary>
        /// <param name="GPDFile"></param>
        public GPD(string GPDFile)
        {
            _disposed = false;
            // A missing path throws before anything is parsed; the length is kept because
            // GetRebuild sizes its output to exactly this many bytes.
            if (!File.Exists(GPDFile)) { throw new FileNotFoundException(); }
            _fileLength = new FileInfo(GPDFile).Length;
            ParseGPD(File.ReadAllBytes(GPDFile));

        }

        /// <summary>
        /// Constructor for the GPD class, we specify a byte() containing the gpd file
        /// </summary>
        /// <param name="Buffer"></param>
        public GPD(byte[] Buffer)
        {
            _disposed = false;
            // Null and empty buffers both throw OutOfMemoryException, so callers must catch that
            // type rather than an argument exception.
            if (Buffer == null || Buffer.Length == 0)
            {
                throw new OutOfMemoryException("Length of the array is zero or the actual array contains nothing!");
            }
            else
            {
                _fileLength = Buffer.Length;
                ParseGPD(Buffer);
            }
        }

        /// <summary>
        /// Original image size in bytes; GetRebuild allocates a buffer of exactly this length.
        /// </summary>
        long _fileLength;
        /// <summary>
        /// Header values as read; GetRebuild writes them back unchanged.
        /// </summary>
        MainHeaders _headers;
        /// <summary>
        /// Filled field by field by ReadNameSpace from namespace 2, 4 and 5 entries; fields keep
        /// their defaults when no such entry exists.
        /// </summary>
        GameInfos _gameInfo;
        /// <summary>
        /// The last free-space table slot, read after the free-space loop.
        /// </summary>
        FreeSpaceInfo _freespaceRecord;


        /// <summary>
        /// Converts eight bytes to a ulong. With Bigendian set, the caller's array is reversed in
        /// place first, which turns big-endian file order into the host order BitConverter uses on
        /// a little-endian machine. Fewer than eight bytes, as when ReadBytes reaches the end of
        /// the stream, make BitConverter throw.
        /// </summary>
        private ulong ToUint64(byte[] Bytes, bool Bigendian = false)
        {
            if(Bigendian) { Array.Reverse(Bytes); }
            return BitConverter.ToUInt64(Bytes, 0);
        }

        /// <summary>
        /// Same in-place reverse and convert as ToUint64, for four bytes; the 32-bit signed and
        /// both 16-bit helpers below follow the same pattern and also mutate the array they are
        /// given.
        /// </summary>
        private uint ToUint32(byte[] Bytes, bool Bigendian = false)
        {
            if(Bigendian) { Array.Reverse(Bytes); }
            return BitConverter.ToUInt32(Bytes, 0);
        }

        private int ToInt32(byte[] Bytes, bool Bigendian = false)
        {
           if(Bigendian) { Array.Reverse(Bytes); }
           return BitConverter.ToInt32(Bytes, 0);
        }

        private ushort ToUint16(byte[] Bytes, bool Bigendian = false)
        {
            if(Bigendian) { Array.Reverse(Bytes); }
            return BitConverter.ToUInt16(Bytes, 0);
        }

        private short ToInt16(byte[] Bytes, bool Bigendian = false)
        {
            if(Bigendian) { Array.Reverse(Bytes); }
            return BitConverter.ToInt16(Bytes, 0);
        }

        /// <summary>
        /// Reads a block at an absolute offset, clamped to what the stream holds. With a 1000-byte
        /// stream, offset 990 and length 20, it returns 10 bytes; a negative offset or one at or
        /// past the end gives an empty array. The stream position is left after the read, so
        /// callers restore it themselves.
        /// </summary>
        private byte[] ReadBlock(BinaryReader br, long offset, uint length)
        {
            long available = br.BaseStream.Length - offset;
            if(offset < 0 || available <= 0) { return new byte[0]; }
            br.BaseStream.Position = offset;
            // Math.Min keeps the count within the remaining stream length before the cast to int.
            return br.ReadBytes((int)Math.Min(length, available));
        }

        /// <summary>
        /// Takes host-order bytes from BitConverter and reverses them for big-endian output. These
        /// writers mirror the To* readers, so a value read and written back with the same flag
        /// yields the same file bytes.
        /// </summary>
        private byte[] UInt32ToBytes(uint value, bool Bigendian = false)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if(Bigendian) {Array.Reverse(bytes); }
            return bytes;
        }

        private byte[] Int32ToBytes(int value, bool Bigendian = false)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if(Bigendian) {Array.Reverse(bytes); }
            return bytes;
        }

        private byte[] UInt16ToBytes(ushort value, bool Bigendian = false)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if(Bigendian) {Array.Reverse(bytes); }
            return bytes;
        }

        private byte[] UInt64ToBytes(ulong value, bool Bigendian = false)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if(Bigendian) {Array.Reverse(bytes); }
            return bytes;

        }

        private byte[] Int64ToBytes(long value, bool Bigendian = false)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if(Bigendian) {Array.Reverse(bytes); }
            return bytes;

        }

        // Private functions
        private int GetImageIndexById(uint id)
        {
            for(int i = 0; i <= ArchievementsList.Count - 1; i++)
            {
                if(ArchievementsList[i].ImageID == id)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds up the data lengths of the free-space blocks, plus 8 per block when withheaders is
        /// set, and always 8 more at the end. Blocks of 100 and 50 bytes give 158, or 174 with
        /// headers.
        /// </summary>
        private uint GenerateTotalFreespaceLength(bool withheaders = false)
        {
            uint length;
            length = 0;
            for(int i = 0; i <= FreeSpaceEntryList.Count - 1;i++)
            {

                length =(uint) (length + FreeSpaceEntryList[i].Data.Length);
                if(withheaders)
                {
                    length = length + 8;
                }
            }
            return length + 8;
        }


        /// <summary>
        /// Adds up the current data lengths of the entries, plus 14 per entry when withheaders is
        /// set. Entries of 10 and 20 bytes give 30, or 58 with headers.
        /// </summary>
        private uint GenerateTotalEntryLength(bool withheaders = false)
        {
            uint length;
            length = 0;
            for(int i = 0; i <= EntryList.Count - 1;i++)
            {

                length = length + EntryList[i].Length;
                if(withheaders)
                {
                    length += 14;

                }
            }
            return length;

        }
        #endregion

        #region "extract"

        /// <summary>
        /// Returns the save bytes behind a title-specific entry's 24-byte header, or null when that
        /// save was never parsed or the enum value has no case. The buffer is sized from the
        /// entry's current data length minus 24, and TitleSpecificN.Length bytes are copied into it
        /// from offset 24. A 1024-byte entry with a recorded length of 1000 gives 1000 bytes. A
        /// smaller recorded length leaves the tail zero, and a larger one makes Array.Copy throw.
        /// </summary>
        public byte[] ExtractSaveData(SaveData TitleSpecific)
        {
            byte[] buf = new byte[0];
            switch(TitleSpecific)
            {
                case SaveData.TitleSpecific1:
                    if(TitleSpecific1 == null) { return null; }
                    Array.Resize(ref buf, EntryList[TitleSpecific1.EntryIndex].Data.Length - 24);
                    Array.Copy(EntryList[TitleSpecific1.EntryIndex].Data, 24, buf, 0, TitleSpecific1.Length);
                    return buf;
                case SaveData.TitleSpecific2:
                    if(TitleSpecific2 == null) { return null;}
                    Array.Resize(ref buf, EntryList[TitleSpecific2.EntryIndex].Data.Length - 24);
                    Array.Copy(EntryList[TitleSpecific2.EntryIndex].Data, 24, buf, 0, TitleSpecific2.Length);
                    return buf;
                case SaveData.TitleSpecific3:
                    if(TitleSpecific3 == null) { return null; }
                    Array.Resize(ref buf, EntryList[TitleSpecific3.EntryIndex].Data.Length - 24);
                    Array.Copy(EntryList[TitleSpecific3.EntryIndex].Data, 24, buf, 0, TitleSpecific3.Length);
                    return buf;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns false for an empty path or any exception, including an unparsed save, whose null
        /// result makes File.WriteAllBytes throw.
        /// </summary>
        public bool ExtractSaveData(SaveData TitleSpecific, string Filepath)
        {
            if(Filepath is null || Filepath == "")
            {
                return false;
            }
            try
            {
                File.WriteAllBytes(Filepath, ExtractSaveData(TitleSpecific));
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes each parsed save to its own file under outpath and skips saves that were not
        /// parsed. An exception returns false and leaves any files already written in place.
        /// </summary>
        public bool ExtractAllSavedata(string outpath)
        {
            if(!outpath.EndsWith("\\") || outpath.EndsWith("/"))
            {
                outpath = outpath + ("/");
            }
            try
            {
                if(TitleSpecific1 != null)
                {
                    File.WriteAllBytes(outpath + "titlespecific1.bin", ExtractSaveData(SaveData.TitleSpecific1));
                }
                if(TitleSpecific2 != null)
                {
                    File.WriteAllBytes(outpath + "titlespecific2.bin ", ExtractSaveData(SaveData.TitleSpecific2));
                }
                if(TitleSpecific3 != null)
                {
                    File.WriteAllBytes(outpath + "titlespecific3.bin ", ExtractSaveData(SaveData.TitleSpecific3));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Concatenates the parsed saves in the order 1, 2, 3 into one array sized by
        /// SaveDataTotalLength. Both methods count entry data length minus 24 per save, so the
        /// writes fill the array exactly: with saves of 100 and 50 bytes, the result is 150 bytes
        /// and the second save starts at offset 100.
        /// </summary>
        public byte[] ExtractCombinedSaves()
        {
            byte[] buf = new byte[0];
            Array.Resize(ref buf, SaveDataTotalLength());
            // The MemoryStream wraps buf directly, so writes through it fill the returned array,
            // and the stream cannot grow past that size.
            BinaryWriter bw = new BinaryWriter(new MemoryStream(buf));
            {
                if(TitleSpecific1 != null)
                {
                    bw.Write(ExtractSaveData(SaveData.TitleSpecific1));
                }
                if(TitleSpecific2 != null)
                {
                    bw.Write(ExtractSaveData(SaveData.TitleSpecific2));
                }
                if(TitleSpecific3 != null)
                {
                    bw.Write(ExtractSaveData(SaveData.TitleSpecific3));
                }
                bw.Flush();
                bw.Close();
            }
            return buf;
        }

        /// <summary>
        /// Unlike most file writers here, IO errors are not caught and reach the caller.
        /// </summary>
        public bool ExtractCombinedSaves(string filepath)
        {
            if(filepath == null || filepath == "")
            {
                return false;
            }
            File.WriteAllBytes(filepath, ExtractCombinedSaves());
            return true;
        }

        /// <summary>
        /// Returns the entry's own Data array, so changes to the result change the entry.
        /// </summary>
        public byte[] ExtractEntryData(int EntryIndex)
        {
            if(EntryIndex > EntryList.Count) { throw new IndexOutOfRangeException(); }
            return EntryList[EntryIndex].Data;
        }

        /// <summary>
        /// Returns false on an empty path or on any exception while writing.
        /// </summary>
        public bool ExtractEntryData(int EntryIndex, string Filepath)
        {
            if(EntryIndex > EntryList.Count)
            {
                return false;
            }
            if(Filepath is null || Filepath == "")
            {
                return false;
            }
            try
            {
                File.WriteAllBytes(Filepath, ExtractEntryData(EntryIndex));
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes every entry under outpath as "_" plus its table position plus ".bin". The first
        /// failure stops the loop and returns false, keeping earlier files.
        /// </summary>
        public bool ExtractAllEntries(string outpath)
        {
            if(outpath is null || outpath == "")
            {
                return false;
            }
            if(!outpath.EndsWith("\\") || outpath.EndsWith("/"))
            {
                outpath = outpath + ("/");
            }
            try
            {
                for(int i = 0; i <= EntryList.Count - 1;i++)
                {
                    File.WriteAllBytes(outpath + "_" + i + ".bin", ExtractEntryData(i));
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Decodes the entry at _gameInfo.TitleImageIndex as an image, and falls back to the
        /// bundled noImage resource when that entry's data is empty. TitleImageIndex stays 0 unless
        /// parsing met a namespace 2 entry with ID 32768.
        /// </summary>
        public Image ExtractTitleImage()
        {
            if(EntryList[_gameInfo.TitleImageIndex].Data.Length == 0)
            {
                return Properties.Resources.noImage;
            }
            else
            {
                // The MemoryStream is left open, because an Image loaded with Image.FromStream
                // reads from its stream for as long as the image lives.
                return Image.FromStream(new MemoryStream(EntryList[_gameInfo.TitleImageIndex].Data));
            }
        }

        /// <summary>
        /// Saves the title image, returning false on an empty path or any exception from loading or
        /// saving.
        /// </summary>
        public bool ExtractTitleImage(string FilePath)
        {
            if(FilePath is null || FilePath == "")
            {
                return false;
            }
            try
            {
                ExtractTitleImage().Save(FilePath);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the image linked to the achievement at ImageIndex. ImageEntryIndex is still -1 when
        /// ReadNameSpace never linked an image entry to it, and then the noImage resource is
        /// returned.
        /// </summary>
        public Image ExtractArchievementImage(int ImageIndex)
        {
            if(ImageIndex > ArchievementsList.Count)
            {
                return null;
            }

            if(ArchievementsList[ImageIndex].ImageEntryIndex == -1)
            {
                return Properties.Resources.noImage;
            }
            else
            {
                return Image.FromStream(new MemoryStream(EntryList[ArchievementsList[ImageIndex].ImageEntryIndex].Data));
            }
        }

        /// <summary>
        /// Returns false on an empty path or on any exception from loading or saving the image.
        /// </summary>
        public bool ExtractArchievementImage(int ImageIndex, string Filepath)
        {
            if(ImageIndex > ArchievementsList.Count)
            {
                return false;
            }
            if(Filepath is null || Filepath == "")
            {
                return false;
            }
            try
            {
                ExtractArchievementImage(ImageIndex).Save(Filepath);
                return true;
            }
            catch(Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Saves each achievement's image under outpath, named by its ImageID in decimal with no
        /// extension. Achievements without a linked image get the noImage resource written in their
        /// place.
        /// </summary>
        public bool ExtractAllArchievementsImages(string outpath)
        {
            if(outpath is null || outpath == "")
            {
                return false;
            }
            if(!outpath.EndsWith("\\") || outpath.EndsWith("/"))
            {
                outpath = outpath + ("/");
            }
            try
            {
                for(int i = 0; i <= ArchievementsList.Count - 1;i++)
                {
                    ExtractArchievementImage(i).Save(outpath + Convert.ToString(ArchievementsList[i].ImageID));
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the block's own Data array, so changes to it reach GetRebuild.
        /// </summary>
        public byte[] ExtractFreeSpaceBlock(int index)
        {
            if(index > FreeSpaceEntryList.Count)
            {
                throw new IndexOutOfRangeException();
            }
            else
            {
                return FreeSpaceEntryList[index].Data;
            }
        }

        /// <summary>
        /// IO errors here are not caught and reach the caller.
        /// </summary>
        public bool ExtractFreeSpaceBlock(int index, string Filepath)
        {
            if(index > FreeSpaceEntryList.Count)
            {
                return false;
            }
            if(String.IsNullOrEmpty(Filepath))
            {
                return false;
            }
            File.WriteAllBytes(Filepath, ExtractFreeSpaceBlock(index));
            return true;
        }

        /// <summary>
        /// Writes each free-space block as "entry" plus its position in FreeSpaceEntryList plus
        /// ".bin", and stops with false at the first failure.
        /// </summary>
        public bool ExtractAllFreeSpaceBlocks(string Outpath)
        {
            if(String.IsNullOrEmpty(Outpath))
            {
                return false;
            }
            if(!Outpath.EndsWith("\\") || Outpath.EndsWith("/"))
            {
                Outpath = Outpath + ("/");
            }
            try
            {
                for(int i = 0; i <= FreeSpaceEntryList.Count - 1; i++)
                {
                    File.WriteAllBytes(Outpath + "entry" + i.ToString() + ".bin", ExtractFreeSpaceBlock(i));
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        #endregion

        #region replace

        /// <summary>
        /// Swaps the entry's Data array without refreshing the parsed achievements, sync lists or
        /// game info. GetRebuild records the new Data length in the table. For images and
        /// title-specific saves it writes bytes derived from Data; for the other decoded entries it
        /// writes bytes regenerated from those parsed objects.
        /// </summary>
        public bool ReplaceEntryData(int index, byte[] data)
        {
            if(EntryList is null || index > EntryList.Count)
            {
                return false;
            }
            EntryList[index].Data = data;
            return true;
        }

        /// <summary>
        /// Swaps a block's Data; GetRebuild writes this array back at the block's parsed offset and
        /// records its new length.
        /// </summary>
        public bool ReplaceFreeSpaceEntryData(int index, byte[] data)
        {
            if(FreeSpaceEntryList is null || index > FreeSpaceEntryList.Count)
            {
                return false;
            }
            FreeSpaceEntryList[index].Data = data;
            return true;

        }

        /// <summary>
        /// Replaces a title-specific save behind its 24-byte header. The save keeps the length it
        /// was parsed with, so only data of that length extracts and rebuilds whole.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="Titlespecific"></param>
        /// <returns></returns>
        public bool ReplaceSavedata(byte[] data, SaveData Titlespecific)
        {
            if(data is null || data.Length == 0)
            {
                return false;
            }
            // This first stream only gives ms and bw a value; each case below makes its own stream
            // and writer.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            {
                switch(Titlespecific)
                {
                    case SaveData.TitleSpecific1:
                        if(TitleSpecific1 == null)
                        {
                            return false;
                        }
                        // Rebuilds the 24-byte header in parse order, big-endian: ID (4), Value1
                        // (4), Value2 (8), the length (4) and Value3 (4). The length field takes
                        // the new data size, and the other fields keep their parsed values.
                        bw = new BinaryWriter(ms = new MemoryStream());
                        bw.Write(UInt32ToBytes(TitleSpecific1.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific1.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific1.Value2, true));
                        bw.Write(Int32ToBytes(data.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific1.Value3, true));
                        bw.Write(data);
                        // Header and data become the entry's new Data through ReplaceEntryData, so
                        // the entry's Length follows them.
                        ReplaceEntryData(TitleSpecific1.EntryIndex, ms.ToArray());
                        break;
                    case SaveData.TitleSpecific2:
                        if(TitleSpecific2 == null)
                        {
                            return false;
                        }
                        bw = new BinaryWriter(ms = new MemoryStream());
                        bw.Write(UInt32ToBytes(TitleSpecific2.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific2.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific2.Value2, true));
                        bw.Write(Int32ToBytes(data.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific2.Value3, true));
                        bw.Write(data);
                        ReplaceEntryData(TitleSpecific2.EntryIndex, ms.ToArray());
                        break;
                    case SaveData.TitleSpecific3:
                        if(TitleSpecific3 == null)
                        {
                            return false;
                        }
                        bw = new BinaryWriter(ms = new MemoryStream());
                        bw.Write(UInt32ToBytes(TitleSpecific3.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific3.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific3.Value2, true));
                        bw.Write(Int32ToBytes(data.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific3.Value3, true));
                        bw.Write(data);
                        ReplaceEntryData(TitleSpecific3.EntryIndex, ms.ToArray());
                        break;

                    default:
                        return false;
                }
                bw.Close();
            }
            ms.Close();
            return true;
        }

        #endregion

        #region rebuild

        /// <summary>
        /// For each parsed save, sums the entry data length minus its 24-byte header, in a long
        /// before the cast to int. Entries of 124 and 74 bytes give 100 + 50 = 150.
        /// </summary>
        public int SaveDataTotalLength()
        {
            long len = 0;
            if(TitleSpecific1 != null) { len += EntryList[TitleSpecific1.EntryIndex].Data.Length - 24; }
            if(TitleSpecific2 != null) { len += EntryList[TitleSpecific2.EntryIndex].Data.Length - 24; }
            if(TitleSpecific3 != null) { len += EntryList[TitleSpecific3.EntryIndex].Data.Length - 24; }
            return (int)len;
        }

        /// <summary>
        /// Builds a new image the same size as the original: the header, each entry-table record
        /// with its block, then the free-space table with its blocks and final record. Offsets are
        /// not recomputed; every block goes back to the offset it was parsed with. The table
        /// records the current Data length, while the block bytes come from GenerateNewEntry.
        /// Returns null when there are no entries.
        /// </summary>
        public byte[] GetRebuild()
        {
            if(EntryList is null || EntryList.Count == 0)
            {
                return null;
            }
            // The buffer is exactly _fileLength bytes and starts zeroed, so slots and gaps nothing
            // writes stay zero. A MemoryStream over a fixed array cannot grow, so a block ending
            // past the original size throws NotSupportedException.
            byte[] buf = new byte[(int)(_fileLength - 1) + 1];
            BinaryWriter bw = new BinaryWriter(new MemoryStream(buf));
            {
                // The magic goes back as read, and the five header values follow big-endian,
                // ending at offset 24 where the entry table starts.
                bw.Write(_headers.Magic);
                bw.Write(UInt32ToBytes(_headers.version, true));
                bw.Write(UInt32ToBytes(_headers.EntryTableLength, true));
                bw.Write(UInt32ToBytes(_headers.EntryCount, true));
                bw.Write(UInt32ToBytes(_headers.FreeSpaceTableLength, true));
                bw.Write(UInt32ToBytes(_headers.FreespaceTableEntryCount, true));
                for(int i = 0; i <= EntryList.Count - 1;i++)
                {
                    // Each record is 18 bytes (2 namespace, 8 ID, 4 offset, 4 length), written at
                    // the current table position.
                    bw.Write(UInt16ToBytes(EntryList[i].XNameSpace, true));
                    bw.Write(UInt64ToBytes(EntryList[i].ID, true));
                    bw.Write(UInt32ToBytes(Convert.ToUInt32(EntryList[i].Offset), true));
                    bw.Write(UInt32ToBytes(EntryList[i].Length, true));
                    // Remembers the table position, jumps to the block, writes it, and comes back
                    // for the next record. The data region starts after the header and both full
                    // tables: with 512 slots in each, it begins at 24 + 9216 + 4096 = 13336, so
                    // offset 100 lands at 13436.
                    long tablePosition = bw.BaseStream.Position;
                    bw.BaseStream.Position = (EntryList[i].Offset + (((_headers.EntryTableLength * 18) + (_headers.FreeSpaceTableLength * 8)) + 24));
                    bw.Write(GenerateNewEntry(i));
                    bw.BaseStream.Position = tablePosition;

                }
                // The free-space table begins after all EntryTableLength slots, not just the used
                // ones; with 512 slots that is 24 + 9216 = 9240.
                bw.BaseStream.Position = 24 + (_headers.EntryTableLength * 18);
                // Only the parsed blocks are written, and the final record follows them, matching
                // the count-minus-one layout ParseGPD reads.
                for(int i = 0; i <= FreeSpaceEntryList.Count - 1; i++)
                {
                    bw.Write(UInt32ToBytes(Convert.ToUInt32(FreeSpaceEntryList[i].Offset), true));
                    bw.Write(UInt32ToBytes(FreeSpaceEntryList[i].Length, true));
                    long tablePosition = bw.BaseStream.Position;
                    bw.BaseStream.Position = (FreeSpaceEntryList[i].Offset) + ((((_headers.EntryTableLength * 18) + (_headers.FreeSpaceTableLength * 8)) + 24));
                    bw.Write(FreeSpaceEntryList[i].Data);
                    bw.BaseStream.Position = tablePosition;
                }
                // The totals go into the slot right after the last block record.
                bw.Write(UInt32ToBytes(_freespaceRecord.TotalLength, true));
                bw.Write(UInt32ToBytes(_freespaceRecord.NegativeTotalLength, true));
                bw.Flush();
                bw.Close();
            }
            return buf;
        }

        /// <summary>
        /// Overwrites an existing file with GetRebuild's output. An empty path, or one that does
        /// not exist, returns false without writing, and IO errors are not caught.
        /// </summary>
        public bool RebuildFile(string filepath)
        {
            if(string.IsNullOrEmpty(filepath))
            {
                return false;
            }
            if(!File.Exists(filepath))
            {
                return false;
            }
            File.WriteAllBytes(filepath, GetRebuild());
            return true;
        }

        #endregion

        #region "Parsing"

        /// <summary>
        /// Reads the whole image: the header, each entry record and its block, then the free-space
        /// records and the final record. Setnew runs first so every list exists before the first
        /// Add. Each entry is decoded as soon as it is read, so an image entry is only linked to an
        /// achievement that came from an earlier table record.
        /// </summary>
        private void ParseGPD(byte[] file)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(file));
            {
                this.Setnew();
                // The first four bytes must equal this fixed sequence or InvalidDataException is
                // thrown; input shorter than four bytes fails on the index instead.
                byte[] expectedMagic = new byte[] { 88, 68, 66, 70 };
                _headers.Magic = br.ReadBytes(4);
                for(int i = 0; i <= expectedMagic.Length - 1; i ++)
                {
                    if(_headers.Magic[i] != expectedMagic[i])
                    {
                        throw new InvalidDataException("Not a complete GPD file!");
                    }
                }
                // Five big-endian 32-bit header values follow the magic, ending at offset 24.
                _headers.version = ToUint32(br.ReadBytes(4), true);
                _headers.EntryTableLength = ToUint32(br.ReadBytes(4), true);
                _headers.EntryCount = ToUint32(br.ReadBytes(4), true);
                _headers.FreeSpaceTableLength = ToUint32(br.ReadBytes(4), true);
                _headers.FreespaceTableEntryCount = ToUint32(br.ReadBytes(4), true);
                // Each pass reads one 18-byte record from the table that starts at offset 24.
                for(long i = 0; i<= _headers.EntryCount - 1; i ++)
                {
                    ushort xNameSpace = ToUint16(br.ReadBytes(2), true);
                    var id = ToUint64(br.ReadBytes(8), true);
                    long offset = ToUint32(br.ReadBytes(4), true);
                    uint length = ToUint32(br.ReadBytes(4), true);
                    // Saves the table position so the seek into the data region can be undone
                    // before the next record.
                    long lastoffset = br.BaseStream.Position;
                    // Table offsets are relative to the data region, which lies after the header,
                    // EntryTableLength 18-byte slots and FreeSpaceTableLength 8-byte slots.
                    long entryoffset = offset + (((_headers.EntryTableLength * 18) + (_headers.FreeSpaceTableLength * 8) + 24));
                    // ReadBlock returns fewer bytes than length when the block runs past the end,
                    // and Entries.Length then reports that shorter size.
                    byte[] data = ReadBlock(br, entryoffset, length);
                    br.BaseStream.Position = lastoffset;
                    DataList._EntryList.Add(new Entries(xNameSpace, id, offset, length, data));
                    // BlockOffset keeps the absolute position. It is set through EntryList right
                    // after the Add, relying on the new entry sitting at position i.
                    EntryList[(int)i].BlockOffset = entryoffset;
                    // The entry must already be in the list, because ReadNameSpace looks it up by
                    // position.
                    ReadNameSpace((int)i);
                }
                // The free-space table starts after all entry slots, used or not.
                br.BaseStream.Position = 24 + (_headers.EntryTableLength * 18);
                // Reads FreespaceTableEntryCount minus one records, and the last slot is read
                // separately below. A count of 3 gives two blocks and then the record; a count of
                // 0 or 1 wraps through uint to a negative int, so no block is read.
                for(int i = 0; i <= (int)(_headers.FreespaceTableEntryCount - 2);i++)
                {
                    uint offset = ToUint32(br.ReadBytes(4), true);
                    uint length = ToUint32(br.ReadBytes(4), true);
                    long lastoffset = br.BaseStream.Position;
                    // Free-space offsets use the same data-region base as entry offsets.
                    byte[] data = ReadBlock(br, offset + (((_headers.EntryTableLength * 18) + (_headers.FreeSpaceTableLength * 8)) + 24), length);
                    br.BaseStream.Position = lastoffset;
                    // The loop counter becomes the block's index.
                    DataList._FreeSpaceEntries.Add(new FreeSpaceEntries(i, offset, length, data));
                }
                // The 8 bytes after the last block record are the final slot, kept as TotalLength
                // and NegativeTotalLength.
                _freespaceRecord.TotalLength = ToUint32(br.ReadBytes(4), true);
                _freespaceRecord.NegativeTotalLength = ToUint32(br.ReadBytes(4), true);
                br.Close();
            }

        }

        /// <summary>
        /// Decodes one entry's Data into the typed lists and fields, choosing the layout by
        /// XNameSpace and then by ID. Entries with no matching branch are kept only as raw data in
        /// EntryList. GenerateNewEntry mirrors each branch, so any layout change must be made in
        /// both places.
        /// </summary>
        private void ReadNameSpace(int EntryIndex)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(DataList._EntryList[EntryIndex].Data));
            {

                if(DataList._EntryList[EntryIndex].XNameSpace == 1)
                {
                    if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        // Reads the data as consecutive big-endian 64-bit values; a length that is
                        // not a multiple of 8 makes the last short read throw in BitConverter.
                        for(int i = 0; i <= DataList._EntryList[EntryIndex].Data.Length - 1; i += 8)
                        {
                            DataList._SyncList1.Add(ToUint64(br.ReadBytes(8), true));
                        }

                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        // A sync record is three big-endian 64-bit values: next ID, last ID and
                        // last time.
                        DataList._SyncData.Add(new SyncData(EntryIndex, ToUint64(br.ReadBytes(8), true),
                            ToUint64(br.ReadBytes(8), true),
                            ToUint64(br.ReadBytes(8), true)));
                    }
                    else
                    {
                        // Any other namespace 1 ID is read as an achievement. Its 28-byte fixed
                        // part holds magic, ID, image ID, signed gamerscore, flags and a 64-bit
                        // unlock time, and three strings follow.
                        uint Magic = ToUint32(br.ReadBytes(4), true);
                        uint Achievementid = ToUint32(br.ReadBytes(4), true);
                        uint Imageid = ToUint32(br.ReadBytes(4), true);
                        int gamerscore = ToInt32(br.ReadBytes(4), true);
                        uint Flags = ToUint32(br.ReadBytes(4), true);
                        long unix = (long)ToUint64(br.ReadBytes(8), true);
                        int stringLength;
                        stringLength = 0;
                        // Each string is UTF-16 big-endian ending in a two-byte zero. The scan
                        // counts bytes up to the terminator, rewinds and decodes that many: "AB",
                        // stored as 00 41 00 42 00 00, counts 4. Byte order does not affect the
                        // zero test, so false is passed. Without a terminator, the scan reaches
                        // the end of data and the short read throws.
                        long stringStart = br.BaseStream.Position;
                        while(ToInt16(br.ReadBytes(2), false) != 0)
                        {
                            stringLength = stringLength + 2;
                        }
                        br.BaseStream.Position = stringStart;
                        string Name = new string(Encoding.BigEndianUnicode.GetChars(br.ReadBytes(stringLength)));
                        // Skips the terminator so the next string starts right after it.
                        br.BaseStream.Position += 2;
                        stringStart = br.BaseStream.Position;
                        stringLength = 0;
                        while(ToInt16(br.ReadBytes(2), false) != 0)
                        {
                            stringLength = stringLength + 2;
                        }
                        br.BaseStream.Position = stringStart;
                        string locked = new string(Encoding.BigEndianUnicode.GetChars(br.ReadBytes(stringLength)));
                        br.BaseStream.Position += 2;
                        stringStart = br.BaseStream.Position;
                        stringLength = 0;
                        while(ToInt16(br.ReadBytes(2), false) != 0)
                        {
                            stringLength = stringLength + 2;
                        }
                        br.BaseStream.Position = stringStart;
                        string unlocked = new string(Encoding.BigEndianUnicode.GetChars(br.ReadBytes(stringLength)));
                        // The achievement keeps its entry position so GenerateNewEntry can find it
                        // again.
                        DataList._argievements.Add(new Achievements(EntryIndex, Magic, Achievementid, Imageid, Flags, gamerscore, unix, Name, locked, unlocked));
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 2)
                {
                    if(DataList._EntryList[EntryIndex].ID == 32768)
                    {
                        // ID 32768 in namespace 2 is the title image; ExtractTitleImage and
                        // GenerateNewEntry read this position.
                        _gameInfo.TitleImageIndex = EntryIndex;
                    }
                    else
                    {
                        // Any other namespace 2 entry is an image matched to an achievement by
                        // ImageID; when no achievements have been parsed yet, nothing is linked.
                        if(ArchievementsList.Count > 0)
                        {
                            ArchievementsList[GetImageIndexById(Convert.ToUInt32(DataList._EntryList[EntryIndex].ID))].ImageEntryIndex = EntryIndex;
                        }
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 3)
                {
                    // Two lists of big-endian 64-bit values, filled the same way as the sync
                    // lists.
                    if(DataList._EntryList[EntryIndex].ID == 268697656)
                    {
                        for(int i = 0; i <= DataList._EntryList[EntryIndex].Data.Length - 1; i += 8)
                        {
                            DataList._TitleCreditEarned.Add(ToUint64(br.ReadBytes(8), true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 268697657)
                    {
                        for(int i = 0; i <= DataList._EntryList[EntryIndex].Data.Length - 1; i += 8)
                        {
                            DataList._TitleArgievementEarned.Add(ToUint64(br.ReadBytes(8), true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        for(int i = 0; i <= DataList._EntryList[EntryIndex].Data.Length - 1; i += 8)
                        {
                            DataList._SyncList2.Add(ToUint64(br.ReadBytes(8), true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        DataList._SyncData.Add(new SyncData(EntryIndex, ToUint64(br.ReadBytes(8), true),
                         ToUint64(br.ReadBytes(8), true),
                         ToUint64(br.ReadBytes(8), true)));
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165119)
                    {
                        // The three title-specific IDs share one 24-byte header: ID, Value1,
                        // 64-bit Value2, the save length, and Value3. Only the header is decoded;
                        // the save bytes stay in the entry's Data.
                        uint id = ToUint32(br.ReadBytes(4), true);
                        uint value1 = ToUint32(br.ReadBytes(4), true);
                        ulong value2 = ToUint64(br.ReadBytes(8), true);
                        uint length = ToUint32(br.ReadBytes(4), true);
                        uint value3 = ToUint32(br.ReadBytes(4), true);
                        // Offset points past the header and is relative to the data region like
                        // entry offsets: an entry at offset 100 gives 124.
                        long offset = DataList._EntryList[EntryIndex].Offset + 24;
                        _titleSpecific1 = new TitleSpecifics1(EntryIndex, id, value1, value2, length, value3, offset);
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165118)
                    {
                        uint id = ToUint32(br.ReadBytes(4), true);
                        uint value1 = ToUint32(br.ReadBytes(4), true);
                        ulong value2 = ToUint64(br.ReadBytes(8), true);
                        uint length = ToUint32(br.ReadBytes(4), true);
                        uint value3 = ToUint32(br.ReadBytes(4), true);
                        long offset = DataList._EntryList[EntryIndex].Offset + 24;
                        _titleSpecific2 = new TitleSpecifics2(EntryIndex, id, value1, value2, length, value3, offset);
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165117)
                    {
                        uint id = ToUint32(br.ReadBytes(4), true);
                        uint value1 = ToUint32(br.ReadBytes(4), true);
                        ulong value2 = ToUint64(br.ReadBytes(8), true);
                        uint length = ToUint32(br.ReadBytes(4), true);
                        uint value3 = ToUint32(br.ReadBytes(4), true);
                        long offset = DataList._EntryList[EntryIndex].Offset + 24;
                        _titleSpecific3 = new TitleSpecifics3(EntryIndex, id, value1, value2, length, value3, offset);
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 4)
                {
                    if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        for(var i = 0; i <= DataList._EntryList[EntryIndex].Data.Length - 1; i += 8)
                        {
                            DataList._SyncList3.Add(ToUint64(br.ReadBytes(8), true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        DataList._SyncData.Add(new SyncData(EntryIndex, ToUint64(br.ReadBytes(8), true),
                    ToUint64(br.ReadBytes(8), true),
                    ToUint64(br.ReadBytes(8), true)));
                    }
                    else
                    {
                        // The first four bytes become an uppercase hex string without dashes, so
                        // bytes 12 34 56 78 give "12345678". GenerateNewEntry parses it back in
                        // base 16 and writes it big-endian, giving the same bytes.
                        _gameInfo.ID = BitConverter.ToString(br.ReadBytes(4)).Replace("-", "");
                        // Then come four 32-bit counts, a 64-bit value, a 32-bit value and the
                        // 64-bit last-played value, all big-endian; this fixed part is 40 bytes
                        // counting the ID.
                        _gameInfo.ArgievementsCount = ToUint32(br.ReadBytes(4), true);
                        _gameInfo.ArgievementsUnlocked = ToUint32(br.ReadBytes(4), true);
                        _gameInfo.TotalGameScore = ToUint32(br.ReadBytes(4), true);
                        _gameInfo.UnlockedGameScore = ToUint32(br.ReadBytes(4), true);
                        _gameInfo.unknown1 = ToUint64(br.ReadBytes(8), true);
                        _gameInfo.Unknown2 = ToUint32(br.ReadBytes(4), true);
                        _gameInfo.LastPlayed = ToUint64(br.ReadBytes(8), true);
                        // The title name uses the same terminator scan as the achievement strings,
                        // and nothing after it is read.
                        long titleNameStart = br.BaseStream.Position;
                        int length = 0;
                        while(ToUint16(br.ReadBytes(2), false) != 0)
                        {
                            length = length + 2;
                        }
                        br.BaseStream.Position = titleNameStart;
                        _gameInfo.TitleName = new string(Encoding.BigEndianUnicode.GetChars(br.ReadBytes(length)));


                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 5)
                {
                    if(DataList._EntryList[EntryIndex].ID == 32768)
                    {
                        // Namespace 5 data is decoded whole as UTF-16 big-endian, with no
                        // terminator scan. ID 32768 goes to TitleInfoname and any other ID to
                        // UnknownString, so a later entry of either kind replaces an earlier one.
                        _gameInfo.TitleInfoname = Encoding.BigEndianUnicode.GetString(DataList._EntryList[EntryIndex].Data, 0, Convert.ToInt32(DataList._EntryList[EntryIndex].Length));
                    }
                    else
                    {
                        _gameInfo.UnknownString = Encoding.BigEndianUnicode.GetString(DataList._EntryList[EntryIndex].Data, 0, Convert.ToInt32(DataList._EntryList[EntryIndex].Length));
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 6)
                {
                    // Namespace 6 is only reported on the console and kept as raw data.
                    Console.WriteLine("Notice NameSpace 6, INDEX == " + EntryIndex.ToString());
                }
                br.Close();
            }
        }

        /// <summary>
        /// Serializes one entry for GetRebuild, using the same namespace and ID branches as
        /// ReadNameSpace. Images come back as stored entry data, and title-specific saves are
        /// rebuilt from their parsed header plus ExtractSaveData. Namespace 6, namespace 3 IDs
        /// without a branch, and namespaces with no branch yield an empty array.
        /// </summary>
        private byte[] GenerateNewEntry(int EntryIndex)
        {
            byte[] final;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            {
                if(DataList._EntryList[EntryIndex].XNameSpace == 1)
                {
                    if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        // Uses the public SyncList1, so items a caller added or removed are
                        // written.
                        for(int i = 0; i <= SyncList1.Count - 1; i++)
                        {
                            bw.Write(UInt64ToBytes(SyncList1[i], true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        // Takes the first sync record appended during parsing; namespaces 3 and 4
                        // use positions 1 and 2 below, which line up with their entries only when
                        // the sync entries appear in that table order.
                        bw.Write(UInt64ToBytes(DataList._SyncData[0].NextSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[0].LastSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[0].LastSyncTime, true));
                    }
                    else
                    {
                        // Finds the achievement parsed from this entry by its stored entry
                        // position.
                        int AchievementIndex = ArchievementsList.FindIndex(x => x.EntryIndex == EntryIndex);
                        bw.Write(UInt32ToBytes(ArchievementsList[AchievementIndex].Magic, true));
                        bw.Write(UInt32ToBytes(ArchievementsList[AchievementIndex].ID, true));
                        bw.Write(UInt32ToBytes(ArchievementsList[AchievementIndex].ImageID, true));
                        bw.Write(Int32ToBytes(ArchievementsList[AchievementIndex].GameScore, true));
                        bw.Write(UInt32ToBytes(ArchievementsList[AchievementIndex].Flags, true));
                        bw.Write(UInt64ToBytes(Convert.ToUInt64(ArchievementsList[AchievementIndex].UnlockTime), true));
                        // Each string is written back followed by a two-byte zero, matching the
                        // terminator ReadNameSpace skips.
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(ArchievementsList[AchievementIndex].Name));
                        bw.Write(new byte[2]);
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(ArchievementsList[AchievementIndex].LockedDescription));
                        bw.Write(new byte[2]);
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(ArchievementsList[AchievementIndex].UnlockedDescription));
                        bw.Write(new byte[2]);
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 2)
                {
                    if(DataList._EntryList[EntryIndex].ID == 32768)
                    {
                        // Images are written back as the stored data of the linked entry, not
                        // regenerated.
                        return EntryList[_gameInfo.TitleImageIndex].Data;
                    }
                    else
                    {
                        return EntryList[ArchievementsList[GetImageIndexById(Convert.ToUInt32(DataList._EntryList[EntryIndex].ID))].ImageEntryIndex].Data;
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 3)
                {
                    if(DataList._EntryList[EntryIndex].ID == 268697656)
                    {
                        for(int i = 0; i <= DataList._TitleCreditEarned.Count - 1; i++)
                        {
                            bw.Write(UInt64ToBytes(DataList._TitleCreditEarned[i], true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 268697657)
                    {
                        for(int i = 0; i <= DataList._TitleArgievementEarned.Count - 1; i++)
                        {
                            bw.Write(UInt64ToBytes(DataList._TitleArgievementEarned[i], true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        for(int i = 0; i <= DataList._SyncList2.Count - 1; i++)
                        {
                            bw.Write(UInt64ToBytes(DataList._SyncList2[i], true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        bw.Write(UInt64ToBytes(DataList._SyncData[1].NextSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[1].LastSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[1].LastSyncTime, true));
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165119)
                    {
                        // The header is rebuilt with its length field set to the extracted save's
                        // size, which is the entry data length minus 24.
                        byte[] saveData = ExtractSaveData(SaveData.TitleSpecific1);
                        bw.Write(UInt32ToBytes(TitleSpecific1.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific1.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific1.Value2, true));
                        bw.Write(Int32ToBytes(saveData.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific1.Value3, true));
                        bw.Write(saveData);
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165118)
                    {
                        byte[] saveData = ExtractSaveData(SaveData.TitleSpecific2);
                        bw.Write(UInt32ToBytes(TitleSpecific2.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific2.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific2.Value2, true));
                        bw.Write(Int32ToBytes(saveData.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific2.Value3, true));
                        bw.Write(saveData);
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 1676165117)
                    {
                        byte[] saveData = ExtractSaveData(SaveData.TitleSpecific3);
                        bw.Write(UInt32ToBytes(TitleSpecific3.ID, true));
                        bw.Write(UInt32ToBytes(TitleSpecific3.Value1, true));
                        bw.Write(UInt64ToBytes(TitleSpecific3.Value2, true));
                        bw.Write(Int32ToBytes(saveData.Length, true));
                        bw.Write(UInt32ToBytes(TitleSpecific3.Value3, true));
                        bw.Write(saveData);
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 4)
                {
                    if(DataList._EntryList[EntryIndex].ID == 4294967296)
                    {
                        for(int i = 0; i <= SyncList3.Count - 1; i++)
                        {
                            bw.Write(UInt64ToBytes(DataList._SyncList3[i], true));
                        }
                    }
                    else if(DataList._EntryList[EntryIndex].ID == 8589934592)
                    {
                        bw.Write(UInt64ToBytes(DataList._SyncData[2].NextSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[2].LastSyncID, true));
                        bw.Write(UInt64ToBytes(DataList._SyncData[2].LastSyncTime, true));
                    }
                    else
                    {
                        // Reverses the hex-string conversion done in ReadNameSpace.
                        bw.Write(UInt32ToBytes(Convert.ToUInt32(_gameInfo.ID, 16), true));

                        bw.Write(UInt32ToBytes(_gameInfo.ArgievementsCount, true));
                        bw.Write(UInt32ToBytes(_gameInfo.ArgievementsUnlocked, true));
                        bw.Write(UInt32ToBytes(_gameInfo.TotalGameScore, true));
                        bw.Write(UInt32ToBytes(_gameInfo.UnlockedGameScore, true));
                        bw.Write(UInt64ToBytes(_gameInfo.unknown1, true));
                        bw.Write(UInt32ToBytes(_gameInfo.Unknown2, true));
                        bw.Write(UInt64ToBytes(_gameInfo.LastPlayed, true));
                        // The title name gets a trailing two-byte zero, while the namespace 5
                        // strings below get none, matching how each was read.
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(_gameInfo.TitleName));
                        bw.Write(new byte[2]);
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 5)
                {
                    if(DataList._EntryList[EntryIndex].ID == 32768)
                    {
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(_gameInfo.TitleInfoname));
                    }
                    else
                    {
                        bw.Write(Encoding.BigEndianUnicode.GetBytes(_gameInfo.UnknownString));
                    }
                }
                else if(DataList._EntryList[EntryIndex].XNameSpace == 6)
                {
                    Console.WriteLine("Notice NameSpace 6, INDEX == " + EntryIndex.ToString());
                }

                // Closing the writer also closes ms, but ToArray still returns the contents of a
                // closed MemoryStream.
                bw.Flush();
                bw.Close();
                final = ms.ToArray();
                ms.Dispose();
                ms.Close();
            }
            return final;
        }

        /// <summary>
        /// Gives every list a fresh instance and resets the header and info structs; ParseGPD calls
        /// it before any Add. The title-specific fields and _freespaceRecord are left as they are.
        /// </summary>
        private void Setnew()
        {
            DataList._EntryList = new List<Entries>();
            DataList._argievements = new List<Achievements>();
            DataList._SyncList1 = new List<ulong>();
            DataList._SyncList2 = new List<ulong>();
            DataList._SyncList3 = new List<ulong>();
            DataList._SyncData = new List<SyncData>();
            DataList._TitleCreditEarned = new List<ulong>();
            DataList._TitleArgievementEarned = new List<ulong>();
            DataList._FreeSpaceEntries = new List<FreeSpaceEntries>();
            _headers = new MainHeaders();
            _gameInfo = new GameInfos();
        }

        /// <summary>
        /// Empties the lists in place, so lists already handed out through the properties also
        /// appear empty. It requires the lists from Setnew, because it calls Clear on each one.
        /// </summary>
        private void Clear()
        {
            DataList._EntryList.Clear();
            DataList._argievements.Clear();
            DataList._SyncList1.Clear();
            DataList._SyncList2.Clear();
            DataList._SyncList3.Clear();
            DataList._SyncData.Clear();
            DataList._TitleCreditEarned.Clear();
            DataList._TitleArgievementEarned.Clear();
            DataList._FreeSpaceEntries.Clear();
            _headers = new MainHeaders();
            _gameInfo = new GameInfos();
        }

        #endregion

        #region "Classes"

        /// <summary>
        /// One entry-table record with its block bytes. Offset is relative to the data region, and
        /// BlockOffset is the absolute position ParseGPD sets after construction.
        /// </summary>
        public class Entries
        {
            public Entries(UInt16 xNamespace, UInt64 ID, long Offset, uint Length, Byte[] Data)
            {

                _Namespace = xNamespace;
                _ID = ID;
                _Offset = Offset;
                _Length = Length;
                _data = Data;
            }
            //--Vars--
            private UInt16 _Namespace;
            private UInt64 _ID;
            private long _Offset;
            private UInt32 _Length;
            private Byte[] _data;
            private long _BlockOffset;

            //--Properties--
            public ushort XNameSpace
            {
                get { return _Namespace; }
                set { _Namespace = value; }
            }

            public UInt64 ID
            {
                get { return _ID; }
                set { _ID = value; }
            }

            public long Offset
            {
                get { return _Offset; }
                set { _Offset = value; }

            }

            public long BlockOffset
            {
                get { return _BlockOffset; }
                set { _BlockOffset = value; }
            }

            /// <summary>
            /// Length reports the current size of Data, so it follows any replacement of Data.
            /// </summary>
            public UInt32 Length
            {
                get { return (uint)_data.Length; }
                set { _Length = value; }
            }

            public Byte[] Data
            {
                get { return _data; }
                set { _data = value; }
            }
        }

        /// <summary>
        /// One achievement decoded from a namespace 1 entry. EntryIndex ties it to that entry, and
        /// ImageEntryIndex ties it to the namespace 2 entry holding its image.
        /// </summary>
        public class Achievements
        {
            public Achievements(int entryindex, uint magic, uint ID, uint ImageID, uint Flags, Int32 Gamerscore, long UnlockTime, string Name, string LockedDescription, string UnlockedDescription)
            {
                _Magic = magic;
                _AchievementID = ID;
                _ImageID = ImageID;
                _Flags = Flags;
                _Gamerscore = Gamerscore;
                _UnlockTime = UnlockTime;
                _Name = Name;
                _LockedDescription = LockedDescription;
                _UnlockedDescription = UnlockedDescription;
                _entryindex = entryindex;
            }

            private UInt32 _Magic;
            private UInt32 _AchievementID;
            private UInt32 _ImageID;
            private UInt32 _Flags;
            private Int32 _Gamerscore;
            private Int32 _entryindex;
            private long _UnlockTime;
            private string _Name, _LockedDescription, _UnlockedDescription;
            /// <summary>
            /// Stays -1 until ReadNameSpace links an image entry; ExtractArchievementImage treats
            /// -1 as no image.
            /// </summary>
            private int _ImageEntryIndex = -1;

            //--Properties--

            public int EntryIndex
            {
                get { return _entryindex; }
            }
            public UInt32 Magic
            {
                get { return _Magic; }
            }

            public UInt32 ID
            {
                get { return _AchievementID; }
                set { _AchievementID = value; }
            }

            public UInt32 ImageID
            {
                get { return _ImageID; }
                set { _ImageID = value; }
            }

            public UInt32 Flags
            {
                get { return _Flags; }
                set { _Flags = value; }
            }

            public Int32 GameScore
            {
                get { return _Gamerscore; }
                set { _Gamerscore = value; }
            }

            public long UnlockTime
            {
                get { return _UnlockTime; }
                set { _UnlockTime = value; }
            }

            public string Name
            {
                get { return _Name; }
            }

            public string LockedDescription
            {
                get { return _LockedDescription; }
            }

            public string UnlockedDescription
            {
                get { return _UnlockedDescription; }
            }

            public int ImageEntryIndex
            {
                get { return _ImageEntryIndex; }
                set { _ImageEntryIndex = value; }
            }
        }

        /// <summary>
        /// Three 64-bit values from an ID 8589934592 entry, plus the position of the entry they
        /// came from.
        /// </summary>
        public class SyncData
        {
            public SyncData(int Entryindex, UInt64 nextid, UInt64 LastID, UInt64 LastTime)
            {
                _NextSynxID = nextid;
                _LastSyncID = LastID;
                _LastSyncTime = LastTime;
                _Entryindex = Entryindex;
            }

            private UInt64 _NextSynxID;
            private UInt64 _LastSyncID;
            private UInt64 _LastSyncTime;
            private int _Entryindex;

            //-Properties--
            public int EntryIndex
            {
                get { return _Entryindex; }
            }
            public UInt64 NextSyncID
            {
                get { return _NextSynxID; }
                set { _NextSynxID = value; }
            }

            public UInt64 LastSyncID
            {
                get { return _LastSyncID; }
                set { _LastSyncID = value; }
            }

            public UInt64 LastSyncTime
            {
                get { return _LastSyncTime; }
                set { _LastSyncTime = value; }
            }


        }

        /// <summary>
        /// Read-only header of the save in the namespace 3 entry with ID 1676165119. EntryIndex
        /// names the entry whose Data holds the header and save, and Length is the save length
        /// recorded at parse time.
        /// </summary>
        public class TitleSpecifics1
        {
            private UInt32 _ID, _Value1, _Length, _Value3;
            private UInt64 _Value2;
            private long _Offset;
            private int _EntryIndex;

            public TitleSpecifics1(int index, UInt32 id, UInt32 value1, UInt64 value2, UInt32 length, UInt32 value3, long Offset)
            {
                _ID = id;
                _Value1 = value1;
                _Value2 = value2;
                _Length = length;
                _Value3 = value3;
                _Offset = Offset;
                _EntryIndex = index;
            }
            //--Properties--   
            public int EntryIndex
            {
                get { return _EntryIndex; }
            }
            public long Offset
            {
                get { return _Offset; }
            }

            public UInt32 ID
            {
                get { return _ID; }
            }

            public UInt32 Value1
            {
                get { return _Value1; }
            }

            public UInt32 Length
            {
                get { return _Length; }
            }

            public UInt64 Value2
            {
                get { return _Value2; }
            }

            public UInt32 Value3
            {
                get { return _Value3; }
            }

        }

        /// <summary>
        /// Same layout and use as TitleSpecifics1, for ID 1676165118.
        /// </summary>
        public class TitleSpecifics2
        {
            private UInt32 _ID, _Value1, _Length, _Value3;
            private UInt64 _Value2;
            private long _Offset;
            private int _EntryIndex;

            public TitleSpecifics2(int index, UInt32 id, UInt32 value1, UInt64 value2, UInt32 length, UInt32 value3, long Offset)
            {
                _ID = id;
                _Value1 = value1;
                _Value2 = value2;
                _Length = length;
                _Value3 = value3;
                _Offset = Offset;
                _EntryIndex = index;
            }
            //--Properties--   
            public int EntryIndex
            {
                get { return _EntryIndex; }
            }
            public long Offset
            {
                get { return _Offset; }
            }

            public UInt32 ID
            {
                get { return _ID; }
            }

            public UInt32 Value1
            {
                get { return _Value1; }
            }

            public UInt32 Length
            {
                get { return _Length; }
            }

            public UInt64 Value2
            {
                get { return _Value2; }
            }

            public UInt32 Value3
            {
                get { return _Value3; }
            }

        }

        /// <summary>
        /// Same layout and use as TitleSpecifics1, for ID 1676165117.
        /// </summary>
        public class TitleSpecifics3
        {
            private UInt32 _ID, _Value1, _Length, _Value3;
            private UInt64 _Value2;
            private long _Offset;
            private int _EntryIndex;

            public TitleSpecifics3(int index, UInt32 id, UInt32 value1, UInt64 value2, UInt32 length, UInt32 value3, long Offset)
            {
                _ID = id;
                _Value1 = value1;
                _Value2 = value2;
                _Length = length;
                _Value3 = value3;
                _Offset = Offset;
                _EntryIndex = index;
            }
            //--Properties--   
            public int EntryIndex
            {
                get { return _EntryIndex; }
            }
            public long Offset
            {
                get { return _Offset; }
            }

            public UInt32 ID
            {
                get { return _ID; }
            }

            public UInt32 Value1
            {
                get { return _Value1; }
            }

            public UInt32 Length
            {
                get { return _Length; }
            }

            public UInt64 Value2
            {
                get { return _Value2; }
            }

            public UInt32 Value3
            {
                get { return _Value3; }
            }

        }

        /// <summary>
        /// One free-space block: Offset is relative to the data region, Index is its table
        /// position, and Data holds the bytes read there. Length is taken from Data.
        /// </summary>
        public class FreeSpaceEntries
        {
            public FreeSpaceEntries(int entryindex, long offset, uint length, byte[] xdata)
            {
                _offset = offset;
                this.Index = entryindex;
                _data = xdata;
            }
            //--Vars--
            private long _offset;
            private int Index;
            private Byte[] _data;
            //--Properties--
            public long Offset
            {
                get { return _offset; }
            }

            public uint Length
            {
                get { return (uint)_data.Length; }
            }

            public int Entryindex
            {
                get { return Index; }
            }
            public Byte[] Data
            {
                get { return _data; }
                set { _data = value; }
            }
        }

        #endregion

        #region Structs

        /// <summary>
        /// Magic holds the raw first four bytes. EntryTableLength and FreeSpaceTableLength are slot
        /// counts that fix where the tables and data region sit, while EntryCount and
        /// FreespaceTableEntryCount say how many slots are read.
        /// </summary>
        public struct MainHeaders
        {
            public Byte[] Magic;
            public UInt32 version;
            public UInt32 EntryTableLength;
            public UInt32 EntryCount;
            public UInt32 FreeSpaceTableLength;
            public UInt32 FreespaceTableEntryCount;
        }

        /// <summary>
        /// Values from namespace 2, 4 and 5 entries; ID is kept as a hex string.
        /// </summary>
        public struct GameInfos
        {
            public string TitleName;
            public string UnknownString;
            public string TitleInfoname;
            public string ID;
            public UInt32 ArgievementsCount;
            public UInt32 ArgievementsUnlocked;
            public UInt32 TotalGameScore;
            public UInt32 UnlockedGameScore;
            public UInt32 Unknown2;
            public ulong unknown1;
            public ulong LastPlayed;
            /// <summary>
            /// Position in EntryList of the title image entry.
            /// </summary>
            public int TitleImageIndex;
        }

        /// <summary>
        /// The last free-space table slot, read as two 32-bit values.
        /// </summary>
        public struct FreeSpaceInfo
        {
            public UInt32 TotalLength;
            public UInt32 NegativeTotalLength;
        }

        /// <summary>
        /// Selects which title-specific save to extract or replace.
        /// </summary>
        public enum SaveData
        {
            TitleSpecific1 = 0,
            TitleSpecific2 = 1,
            TitleSpecific3 = 2

        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Like Headers and GPDInfo below, this returns a copy of the struct, so changing a field
        /// of the result leaves this object unchanged.
        /// </summary>
        public FreeSpaceInfo FreeSpaceRecord
        {
            get { return _freespaceRecord; }
        }

        public MainHeaders Headers
        {
            get { return _headers; }
        }

        public GameInfos GPDInfo
        {
            get { return _gameInfo; }
        }

        /// <summary>
        /// The list properties return the live lists, so changes made through them reach
        /// GenerateNewEntry and the rebuild.
        /// </summary>
        public List<Entries> EntryList
        {
            get { return DataList._EntryList; }
        }

        public List<Achievements> ArchievementsList
        {
            get { return DataList._argievements; }
        }

        public List<ulong> SyncList1
        {
            get { return DataList._SyncList1; }
        }

        public List<ulong> SyncList2
        {
            get { return DataList._SyncList2; }
        }

        public List<ulong> SyncList3
        {
            get { return DataList._SyncList3; }
        }

        public List<SyncData> XSyncData
        {
            get { return DataList._SyncData; }
        }
        public List<ulong> TitleCreditEarned
        {
            get { return DataList._TitleCreditEarned; }
        }

        public List<ulong> TitleArchievementEarned
        {
            get { return DataList._TitleArgievementEarned; }
        }

        public List<FreeSpaceEntries> FreeSpaceEntryList
        {
            get { return DataList._FreeSpaceEntries; }
        }
        /// <summary>
        /// Set by ReadNameSpace and null when no matching entry exists; the extract, replace and
        /// length methods test it before use.
        /// </summary>
        TitleSpecifics1 _titleSpecific1;
        public TitleSpecifics1 TitleSpecific1
        {
            get { return _titleSpecific1; }
        }
        TitleSpecifics2 _titleSpecific2;
        public TitleSpecifics2 TitleSpecific2
        {
            get { return _titleSpecific2; }
        }
        TitleSpecifics3 _titleSpecific3;
        public TitleSpecifics3 TitleSpecific3
        {
            get { return _titleSpecific3; }
        }

        #endregion

        #region "Cleanup"

        /// <summary>
        /// Empties the lists and then disposes; a second call does nothing, and the title-specific
        /// fields stay set.
        /// </summary>
        public void Close()
        {
            if(_disposed == true)
            {
                return;
            }
            else
            {
                Clear();
                Dispose();
            }
        }
        /// <summary>
        /// Only Close and Dispose read this flag.
        /// </summary>
        bool _disposed;


        /// <summary>
        /// Marks the object disposed once, suppresses finalization and starts a collection of this
        /// object's generation. The other members do not check the flag, so they still run
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            //this checks if its already disposed
            if(_disposed == true)
            {
                return;
            }

            GC.SuppressFinalize(this);
            GC.Collect(GC.GetGeneration(this), GCCollectionMode.Default);


            _disposed = true;

        }
        #endregion

    }
}
