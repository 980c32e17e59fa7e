/*
 * Models one directory entry of an STFS package: a file or folder's name, flag byte, starting
 * block, parent folder id, size and FAT-format timestamps. An entry is built by parsing a raw
 * entry buffer, by copying another entry, or from a name and size; parsing also resolves the
 * parent folder and the first block's data offset through the owning Stfs. Parent lookups search
 * the package's FolderDirectory for a folder with a matching EntryId. Entries wraps a copied entry
 * to cache its block chain and rewrite its content through Stfs.WriteEmbeddedFile, and
 * FolderEntries is the folder form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rennetix.Functions;
using Rennetix.IOPackage;

namespace Rennetix.STFSPackage
{
    /// <summary>
    /// Most fields are readonly and fixed at construction; only _flag, through NameLength, and the
    /// starting block, through its private setter, change afterwards.
    /// </summary>
    public class EmbeddedFileEntry
    {
        private readonly int _created;
        private readonly long _embeddedFileInfoOffset;
        /// <summary>
        /// Packs the entry: bit 7 is the folder bit, bit 6 is the bit read by UnknownFlag, and bits
        /// 0–5 hold the name length, which the code keeps at 40 or less.
        /// </summary>
        private byte _flag;
        private readonly int _accessed;
        private readonly string _name;
        private readonly uint _amountOfDataBlocks;
        private readonly ushort _entryId;
        private readonly int _sizeOfFileInByte;
        /// <summary>
        /// Absolute package offset of the 4-byte size field, not the size itself.
        /// </summary>
        private readonly long _sizeOfFileOffset;
        private readonly ushort _parentEntryId;
        private readonly FolderEntries _parentFolder;
        /// <summary>
        /// Hex text of the first data block's offset, written as "0x" plus uppercase hex; only the
        /// parsing constructor sets it.
        /// </summary>
        private readonly string _embeddedFileDataOffset;
        private readonly Stfs _currentStfs;
        private uint _startingBlockNumberOfFile;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EmbeddedFileEntry(EmbeddedFileEntry embeddedFileEntry)
        {
            _parentEntryId = 0xFFFF;
            _currentStfs = embeddedFileEntry.CurrentStfs;
            _name = embeddedFileEntry._name;
            _accessed = embeddedFileEntry._accessed;
            _created = embeddedFileEntry._created;
            _amountOfDataBlocks = embeddedFileEntry._amountOfDataBlocks;
            _embeddedFileInfoOffset = embeddedFileEntry._embeddedFileInfoOffset;
            _flag = embeddedFileEntry._flag;
            _entryId = embeddedFileEntry._entryId;
            _parentEntryId = embeddedFileEntry._parentEntryId;
            _parentFolder = embeddedFileEntry._parentFolder;
            _sizeOfFileOffset = embeddedFileEntry._sizeOfFileOffset;
            _sizeOfFileInByte = embeddedFileEntry._sizeOfFileInByte;
            StartingBlockNumberOfFile = embeddedFileEntry.StartingBlockNumberOfFile;
            _embeddedFileDataOffset = embeddedFileEntry._embeddedFileDataOffset;
            // Rebuilds the flag from the source's folder and unknown bits plus this name's length;
            // the source's _name must be non-null here.
            var folderFlag = (embeddedFileEntry.FolderFlag ? 1 : 0) << 7;
            var unknownFlag = (embeddedFileEntry.UnknownFlag ? 1 : 0) << 6;
            _flag = (byte)(folderFlag | unknownFlag | _name.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EmbeddedFileEntry(byte[] bufferOfEmbeddedFileInfo, long fileInfoOffset, ushort id, Stfs stfsPackage)
        {
            _parentEntryId = 0xFFFF;

            try
            {
                // Fields sit at fixed buffer positions: the flag at 0x28, the name from 0, then
                // the start block, parent id, size, created and accessed from 0x2F onward.
                var embeddedFileInfoIo = new RWStream(bufferOfEmbeddedFileInfo, true, true);
                embeddedFileInfoIo.Position = 0x28;
                _entryId = id;
                _currentStfs = stfsPackage;

                _flag = embeddedFileInfoIo.ReadUInt8();

                // The six length bits allow up to 63; anything over 40 is clamped, and the setter
                // keeps the folder and unknown bits.
                if (NameLength > 40)
                {
                    NameLength = 40;
                }
                embeddedFileInfoIo.Position = 0;

                // A zero name length marks a deleted or unused slot; nothing else is parsed, so
                // name, size, parent and offsets keep their defaults.
                if (NameLength != 0)
                {
                    _name = embeddedFileInfoIo.ReadString(StringType.Ascii, NameLength);
                    Functions.Functions.IsValidXboxName(_name);
                    // The starting block is a 24-bit little-endian value at 0x2F–0x31; the stream
                    // then goes back to big-endian for the parent id at 0x32 and the fields after
                    // it.
                    embeddedFileInfoIo.Position = 0x30 - 1;
                    embeddedFileInfoIo.IsBigEndian = false;
                    _startingBlockNumberOfFile = embeddedFileInfoIo.ReadUInt24();
                    embeddedFileInfoIo.IsBigEndian = true;
                    _parentEntryId = embeddedFileInfoIo.ReadUInt16();
                    // Placeholder parent with id 0xFFFF, kept when no folder in the package
                    // matches _parentEntryId.
                    _parentFolder = new FolderEntries("", 0, 0xFFFF, 0xFFFF, stfsPackage);
                    foreach (var folder in stfsPackage.FolderDirectory)
                    {
                        if (folder.EntryId == _parentEntryId)
                        {
                            _parentFolder = folder;
                            break;
                        }
                    }
                    // Taken before the read so it points at the size field itself, which is always
                    // fileInfoOffset + 0x34 on this path.
                    _sizeOfFileOffset = fileInfoOffset + embeddedFileInfoIo.Position;
                    _sizeOfFileInByte = embeddedFileInfoIo.ReadInt32();
            
                    // Rounds up to 4096-byte blocks: 4096 bytes gives 1 block and 4097 gives 2; a
                    // size of 0 also gives 1 here, because -1/4096 truncates to 0.
                    _amountOfDataBlocks = (uint) ((_sizeOfFileInByte - 1)/0x1000 + 1);

                    _created = embeddedFileInfoIo.ReadInt32();
                    _accessed = embeddedFileInfoIo.ReadInt32();
                    _embeddedFileInfoOffset = fileInfoOffset;

                    BlockRecord[] blocksUsed;

                    // blocksUsed[0] must exist; if the chain comes back empty, the indexing throws
                    // and the catch below handles it.
                    stfsPackage.GetBlocks(_amountOfDataBlocks, _startingBlockNumberOfFile, out blocksUsed);

                    _embeddedFileDataOffset = "0x" +
                                              stfsPackage.GenerateDataOffset(blocksUsed[0].CurrentBlock).ToString("X");

                    embeddedFileInfoIo.Close();
                }
            }
            catch (Exception)
            {
                // Any parse failure marks the entry deleted by zeroing the name length; fields set
                // before the failure keep their values.
                NameLength = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EmbeddedFileEntry(string nameIn, int theSizeOfFileInByte, bool isFolder, ushort id, ushort thePathIndicator, Stfs stfsPackage)
        {
            _parentEntryId = 0xFFFF;
            _entryId = id;
            _currentStfs = stfsPackage;
            _parentEntryId = thePathIndicator;

            // Without a package, or with no matching folder, _parentFolder stays null, unlike the
            // parsing constructor's placeholder.
            if (stfsPackage != null)
            {
                foreach (var folder in stfsPackage.FolderDirectory)
                {
                    if (folder.EntryId == _parentEntryId)
                    {
                        _parentFolder = folder;
                        break;
                    }
                }
            }
            // Names of 40 characters or more are cut to 40 so the length fits the flag's six bits
            // and the parser's limit.
            _name = nameIn.Length < 40 ? nameIn : nameIn.Substring(0, 40);
            var folderFlag = (isFolder ? 1 : 0) << 7;
            // A new entry never has the unknown bit (bit 6) set.
            _flag = (byte)(folderFlag | _name.Length);

            // Created and accessed both start as the current local time in FAT time format.
            _created = Functions.Functions.DateTimeToFatTimeInt(DateTime.Now);
            _accessed = _created;

            // Folders carry no data, so size, starting block and block count are all zero whatever
            // theSizeOfFileInByte holds.
            if (isFolder)
            {
                _sizeOfFileInByte = 0;
                StartingBlockNumberOfFile = 0;
                _amountOfDataBlocks = 0;
            }
            else
            {
                _sizeOfFileInByte = theSizeOfFileInByte;
                // Unlike the parser, this leaves an empty file with zero blocks; its starting
                // block and data offset stay unset.
                if (_sizeOfFileInByte != 0)
                {
                    _amountOfDataBlocks = (uint) ((_sizeOfFileInByte - 1) / 0x1000 + 1);
                }

            }
        }

        public DateTime Accessed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Functions.Functions.IntToFatTimeDateTime(_accessed); }
        }

        public DateTime Created
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Functions.Functions.IntToFatTimeDateTime(_created); }
        }

        public string DataOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _embeddedFileDataOffset; }
        }

        public FolderEntries ParentFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _parentFolder; }
        }

        /// <summary>
        /// Also true for entries whose parsing failed, since the catch zeroes the name length.
        /// </summary>
        public bool IsDeleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return NameLength == 0; }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
        }

        /// <summary>
        /// Formatted text from GetSize, not a byte count; SizeOfFileInByte gives the number.
        /// </summary>
        public string Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Functions.Functions.GetSize(_sizeOfFileInByte); }
        }

        public long SizeOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sizeOfFileOffset; }
        }

        private ushort EntryId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _entryId; }
        }

        private byte NameLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte) (_flag & 0x3F);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 40)
                {
                    value = 40;
                }

                // Reuses the current folder and unknown bits so only the length bits change.
                var folderFlag = (FolderFlag ? 1 : 0) << 7;
                var unknownFlag = (UnknownFlag ? 1 : 0) << 6;
                _flag = (byte) (folderFlag | unknownFlag | value);
            }
        }

        private bool UnknownFlag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ((_flag >> 6) & 1) == 1; }
        }

        internal bool FolderFlag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (((_flag >> 7) & 1) == 1);
            }
        }

        internal Stfs CurrentStfs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentStfs; }
        }

        internal ushort ParentEntryId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _parentEntryId; }
        }

        internal uint AmountOfDataBlocks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _amountOfDataBlocks; }
        }

        internal int SizeOfFileInByte
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sizeOfFileInByte; }
        }

        internal uint StartingBlockNumberOfFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _startingBlockNumberOfFile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _startingBlockNumberOfFile = value; }
        }
    }

    /// <summary>
    /// Caches the entry's block chain in _blocks between ReadBlocks and Replace.
    /// </summary>
    public class Entries : EmbeddedFileEntry
    {
        private BlockRecord[] _blocks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Entries(EmbeddedFileEntry entry)
            : base(entry)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ClearBlocks()
        {
            try
            {
                _blocks = null;
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Replace(RWStream temporaryIo)
        {
            // Loads the chain lazily; if that fails, _blocks stays null, the list copy below
            // throws and Replace returns false.
            if (!Opened) ReadBlocks();
            // The replacement stream must be accessible and no longer than uint.MaxValue bytes.
            if (!temporaryIo.Accessed || temporaryIo.Length > uint.MaxValue)
            {
                return false;
            }
            try
            {
                var blocksNeeded = Functions.Functions.BlockCountFile(temporaryIo);
                var currentBlocks = new List<BlockRecord>(_blocks);
                var orphanBlocks = new List<BlockRecord>();
                // Keeps the first blocksNeeded blocks and moves the rest out; index-- cancels the
                // increment after each RemoveAt. With 5 blocks and 3 needed, blocks 3 and 4 both
                // leave from position 3 and the loop ends at count 3.
                for (var index = (int) blocksNeeded; index < currentBlocks.Count; index++)
                {
                    orphanBlocks.Add(currentBlocks[index]);
                    currentBlocks.RemoveAt(index--);
                }

                // Only the kept blocks are passed, and the call may replace temporaryIo through
                // ref.
                var written = CurrentStfs.WriteEmbeddedFile(ref temporaryIo, currentBlocks.ToArray());
                // The non-short-circuit & always runs ClearBlocks, so the next Replace reads the
                // chain again even after a failed write.
                return written & ClearBlocks();
            }
            catch
            {
                ClearBlocks();
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadBlocks()
        {
            try
            {
                // A chain shorter than AmountOfDataBlocks is discarded, so Opened reports false.
                CurrentStfs.GetBlocks(AmountOfDataBlocks, StartingBlockNumberOfFile, out _blocks);
                if (_blocks.Length < AmountOfDataBlocks)
                    ClearBlocks();
                return Opened;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when a non-empty chain is cached.
        /// </summary>
        private bool Opened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _blocks != null && _blocks.Length > 0; }
        }
    }

    /// <summary>
    /// The name-based constructor always passes isFolder true, giving size 0 and no blocks.
    /// </summary>
    public class FolderEntries : EmbeddedFileEntry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderEntries(EmbeddedFileEntry entry)
            : base(entry)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderEntries(string inputName, int size, ushort id, ushort folderPathIndicator, Stfs stfsPackage)
            : base(inputName, size, true, id, folderPathIndicator, stfsPackage)
        {
        }
    }
}
