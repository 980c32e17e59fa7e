namespace PackageIO.Algorithms
{
    /// <summary>
    /// The standard CRC-32 (reflected polynomial 0xEDB88320), computed by theistic.countryman.
    /// </summary>
    public class CRC32 : theistic.countryman
    {
        /// <summary>
        /// The CRC-32 of Buffer as 4 bytes, most significant first.
        /// </summary>
        public byte[] Compute(byte[] Buffer)
        {
            return unrecoverable(Buffer);
        }
    }
}
