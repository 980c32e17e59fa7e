namespace PackageIO
{
    /// <summary>
    /// Byte order an IO, Reader or Writer is opened with.
    /// </summary>
    public enum Endian
    {
        Little,
        Big
    }
}
