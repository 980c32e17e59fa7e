namespace Rennetix.STFSPackage
{
    /// <summary>
    /// One data block of a file's chain and the block its level-0 hash entry names next
    /// (0xFFFFFF ends the chain).
    /// </summary>
    public class BlockRecord
    {
        internal BlockRecord(uint currentBlock, uint nextBlock)
        {
            CurrentBlock = currentBlock;
            NextBlock = nextBlock;
        }

        public uint CurrentBlock { get; }

        public uint NextBlock { get; }
    }
}
