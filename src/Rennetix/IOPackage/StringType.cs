namespace Rennetix.IOPackage
{
    /// <summary>
    /// How Reader decodes and searches text: one byte a character, or UTF-16 in the reader's byte
    /// order.
    /// </summary>
    public enum StringType
    {
        Ascii,
        Unicode
    }
}
