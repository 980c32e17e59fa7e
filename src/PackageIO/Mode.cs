namespace PackageIO
{
    /// <summary>
    /// What a TransformBlock call does: Deflate and GZip compress or decompress; AES, TripleDES
    /// and RijndaelManaged encrypt or decrypt.
    /// </summary>
    public enum Mode
    {
        Compress,
        Decompress,
        Encrypt,
        Decrypt
    }
}
