namespace Rennetix.STFSPackage
{
    /// <summary>
    /// Byte order of a package's multi-byte fields; Xbox 360 packages are big-endian.
    /// </summary>
    public enum Endian
    {
        Big,
        Little
    }
}
