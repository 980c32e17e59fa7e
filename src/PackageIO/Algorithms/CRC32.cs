namespace PackageIO.Algorithms
{
    /// <summary>
    /// The standard CRC-32 (reflected polynomial 0xEDB88320), computed by IsoHdlcCrc.Crc32IsoHdlc:
    /// Compute gives the CRC-32 of a buffer as 4 bytes, most significant first.
    /// </summary>
    public class CRC32 : IsoHdlcCrc.Crc32IsoHdlc
    {
    }
}
