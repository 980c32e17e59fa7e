namespace PackageIO.Algorithms
{
    /// <summary>
    /// The standard CRC-32 (reflected polynomial 0xEDB88320), computed by IsoHdlcCrc.Crc32IsoHdlc.
    /// </summary>
    public class CRC32 : IsoHdlcCrc.Crc32IsoHdlc
    {
        /// <summary>
        /// The CRC-32 of Buffer as 4 bytes, most significant first.
        /// </summary>
        public new byte[] Compute(byte[] Buffer)
        {
            return base.Compute(Buffer);
        }
    }
}
