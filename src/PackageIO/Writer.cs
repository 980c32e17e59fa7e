namespace PackageIO
{
    public class Writer : IO
    {
        public Writer(byte[] buffer, Endian endian, long position) : base(buffer, endian, position)
        {
        }
    }
}
