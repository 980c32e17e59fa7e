using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Rennetix.IOPackage;

namespace Rennetix.STFSPackage
{
    /// <summary>
    /// An STFS package opened for reading and writing: its file table, the block chains of its
    /// files, in-place replacement of a file's data and the rehash of what changed. The endian
    /// argument is the order of the package's big-endian fields; the few little-endian ones (the
    /// file table's block numbers) are read as such. The signature is not renewed.
    /// </summary>
    public class Stfs
    {
        private const long BlockSize = 0x1000;
        private const uint EndOfChain = 0xFFFFFF;

        private readonly RWStream _io;
        private readonly long _firstTable;
        private readonly byte _flags;
        // Copies of each hash table: 1 when flags bit 0 is set, else 2.
        private readonly long _copies;
        private readonly int _topLevel;
        private readonly BlockRecord[] _fileTableBlocks;
        private readonly HashSet<uint> _changed = new HashSet<uint>();
        private Entries _replacing;

        public Stfs(string path, Endian endian)
        {
            _io = new RWStream(new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read), endian == Endian.Big);
            try
            {
                _io.Position = 0x3A9;
                if (_io.ReadUInt32() != 0)
                {
                    throw new Exception("The package is not an STFS volume.");
                }
                _io.Position = 0x340;
                _firstTable = (_io.ReadUInt32() + BlockSize - 1) & ~(BlockSize - 1);
                _io.Position = 0x37B;
                _flags = _io.ReadUInt8();
                _copies = (_flags & 1) != 0 ? 1 : 2;
                ushort tableBlockCount = _io.ReadUInt16(false);
                uint tableStart = _io.ReadUInt24(false);
                _io.Position = 0x395;
                uint total = _io.ReadUInt32();
                _topLevel = total <= 0xAA ? 0 : total <= 0x70E4 ? 1 : 2;
                GetBlocks(tableBlockCount, tableStart, out _fileTableBlocks);
                ReadFileTable();
            }
            catch
            {
                _io.Close();
                throw;
            }
        }

        public List<FolderEntries> FolderDirectory { get; } = new List<FolderEntries>();

        public List<Entries> EmbeddedFiles { get; } = new List<Entries>();

        /// <summary>
        /// Folders are parsed before files, since a file's record looks its parent up among them.
        /// An all-zero record ends the table.
        /// </summary>
        private void ReadFileTable()
        {
            var records = new List<Tuple<byte[], long, ushort>>();
            for (int index = 0; index < _fileTableBlocks.Length; index++)
            {
                long offset = GenerateDataOffset(_fileTableBlocks[index].CurrentBlock);
                byte[] block = ReadAt(offset, (int)BlockSize);
                for (int slot = 0; slot < 0x40; slot++)
                {
                    byte[] record = new byte[0x40];
                    Array.Copy(block, slot * 0x40, record, 0, 0x40);
                    if (record.All(b => b == 0))
                    {
                        index = _fileTableBlocks.Length;
                        break;
                    }
                    records.Add(Tuple.Create(record, offset + slot * 0x40, (ushort)(index * 0x40 + slot)));
                }
            }
            foreach (bool folders in new[] { true, false })
            {
                foreach (var record in records.Where(r => ((r.Item1[0x28] & 0x80) != 0) == folders))
                {
                    var entry = new EmbeddedFileEntry(record.Item1, record.Item2, record.Item3, this);
                    if (entry.IsDeleted)
                    {
                        continue;
                    }
                    if (folders)
                    {
                        FolderDirectory.Add(new FolderEntries(entry));
                    }
                    else
                    {
                        EmbeddedFiles.Add(new Entries(entry));
                    }
                }
            }
        }

        /// <summary>
        /// Follows the chain from startBlock through the level-0 "next block" fields, taking at most
        /// count blocks; it stops early at the end-of-chain mark.
        /// </summary>
        public void GetBlocks(uint count, uint startBlock, out BlockRecord[] blocks)
        {
            var chain = new List<BlockRecord>();
            uint block = startBlock;
            while (chain.Count < count && block != EndOfChain)
            {
                _io.Position = HashEntryOffset(block) + 0x15;
                var record = new BlockRecord(block, _io.ReadUInt24());
                chain.Add(record);
                block = record.NextBlock;
            }
            blocks = chain.ToArray();
        }

        /// <summary>
        /// File offset of a data block: its number plus the hash tables stored before it.
        /// </summary>
        public long GenerateDataOffset(uint block)
        {
            long backing = block + _copies * (block / 0xAA + 1);
            if (block >= 0xAA)
            {
                backing += _copies * (block / 0x70E4 + 1);
            }
            if (block >= 0x70E4)
            {
                backing += _copies;
            }
            return _firstTable + backing * BlockSize;
        }

        /// <summary>
        /// File offset of the active copy of the hash table at the given level that covers a block.
        /// With two copies, the top table's copy comes from flags bit 1 and a lower table's from
        /// bit 0x40 of its entry's status byte in the parent.
        /// </summary>
        private long TableOffset(uint block, int level)
        {
            long backing;
            if (level == 0)
            {
                backing = block < 0xAA ? 0 : block / 0xAA * (0xAA + _copies) + _copies * (block / 0x70E4 + 1) + (block >= 0x70E4 ? _copies : 0);
            }
            else if (level == 1)
            {
                backing = block < 0x70E4 ? 0xAA + _copies : block / 0x70E4 * (0x70E4 + _copies * 0xAB) + _copies;
            }
            else
            {
                backing = 0x70E4 + _copies * 0xAB;
            }
            long offset = _firstTable + backing * BlockSize;
            if (_copies == 1)
            {
                return offset;
            }
            bool second = level == _topLevel
                ? (_flags & 2) != 0
                : (ReadAt(ParentEntryOffset(block, level) + 0x14, 1)[0] & 0x40) != 0;
            return second ? offset + BlockSize : offset;
        }

        private long HashEntryOffset(uint block)
        {
            return TableOffset(block, 0) + block % 0xAA * 0x18;
        }

        /// <summary>
        /// The entry that holds the hash of the level's table covering a block, in the level above.
        /// </summary>
        private long ParentEntryOffset(uint block, int level)
        {
            long entry = level == 0 ? block / 0xAA % 0xAA : block / 0x70E4;
            return TableOffset(block, level + 1) + entry * 0x18;
        }

        public byte[] Extract(string name)
        {
            var entry = EmbeddedFiles.First(e => e.Name == name);
            // The size is read from the package so that a replacement made earlier is seen.
            _io.Position = entry.SizeOffset;
            int remaining = _io.ReadInt32();
            var data = new byte[remaining];
            GetBlocks((uint)((remaining - 1) / BlockSize + 1), entry.StartingBlockNumberOfFile, out BlockRecord[] blocks);
            foreach (var block in blocks)
            {
                int length = (int)Math.Min(BlockSize, remaining);
                ReadAt(GenerateDataOffset(block.CurrentBlock), length).CopyTo(data, data.Length - remaining);
                remaining -= length;
            }
            return data;
        }

        /// <summary>
        /// Writes data over the named file's blocks; false when it needs more blocks than the file
        /// has. Call Finish to rehash.
        /// </summary>
        public bool Replace(byte[] data, string name)
        {
            _replacing = EmbeddedFiles.First(e => e.Name == name);
            try
            {
                return _replacing.Replace(new RWStream(data, true, false));
            }
            finally
            {
                _replacing = null;
            }
        }

        /// <summary>
        /// Called back by Entries.Replace with the blocks the new data needs. The chain, its counts
        /// and the blocks left over are kept as they are; the size field and the blocks written are
        /// marked for Finish.
        /// </summary>
        internal bool WriteEmbeddedFile(ref RWStream data, BlockRecord[] blocks)
        {
            long length = data.Length;
            if (_replacing == null || length > blocks.Length * BlockSize)
            {
                return false;
            }
            data.Position = 0;
            byte[] bytes = length == 0 ? new byte[0] : data.ReadBytes((int)length, true);
            for (int index = 0; index < blocks.Length; index++)
            {
                // The last block is padded with zeros, as its hash covers all of it.
                var block = new byte[BlockSize];
                Array.Copy(bytes, index * BlockSize, block, 0, Math.Max(0, Math.Min(BlockSize, length - index * BlockSize)));
                WriteAt(GenerateDataOffset(blocks[index].CurrentBlock), block);
                _changed.Add(blocks[index].CurrentBlock);
            }
            _io.Position = _replacing.SizeOffset;
            _io.WriteInt32((int)length);
            foreach (var tableBlock in _fileTableBlocks)
            {
                long offset = GenerateDataOffset(tableBlock.CurrentBlock);
                if (_replacing.SizeOffset >= offset && _replacing.SizeOffset < offset + BlockSize)
                {
                    _changed.Add(tableBlock.CurrentBlock);
                }
            }
            return true;
        }

        /// <summary>
        /// Rehashes from the bottom up into the active copies: the level-0 entries of the changed
        /// blocks, each touched table into its parent's entry or, at the top, into 0x381, and last
        /// the header hash at 0x32C, whose range holds 0x381.
        /// </summary>
        public void Finish()
        {
            // One block of each touched table at the current level, keyed by the table's index.
            var touched = new Dictionary<long, uint>();
            foreach (uint block in _changed)
            {
                WriteAt(HashEntryOffset(block), Sha1(ReadAt(GenerateDataOffset(block), (int)BlockSize)));
                touched[block / 0xAA] = block;
            }
            _changed.Clear();
            for (int level = 0; level <= _topLevel; level++)
            {
                var parents = new Dictionary<long, uint>();
                foreach (uint block in touched.Values)
                {
                    byte[] hash = Sha1(ReadAt(TableOffset(block, level), (int)BlockSize));
                    if (level == _topLevel)
                    {
                        WriteAt(0x381, hash);
                    }
                    else
                    {
                        WriteAt(ParentEntryOffset(block, level), hash);
                        parents[level == 0 ? block / 0x70E4 : 0] = block;
                    }
                }
                touched = parents;
            }
            WriteAt(0x32C, Sha1(ReadAt(0x344, (int)(_firstTable - 0x344))));
            _io.Flush();
        }

        public void Close()
        {
            _io.Close();
        }

        private byte[] ReadAt(long offset, int length)
        {
            _io.Position = offset;
            return _io.ReadBytes(length, true);
        }

        private void WriteAt(long offset, byte[] bytes)
        {
            _io.Position = offset;
            _io.WriteBytes(bytes);
        }

        private static byte[] Sha1(byte[] bytes)
        {
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(bytes);
            }
        }
    }
}
