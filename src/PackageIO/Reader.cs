using System;

namespace PackageIO
{
    public class Reader : IO
    {
        public Reader(byte[] buffer, Endian endian, long position) : base(buffer, endian, position)
        {
        }

        /// <summary>
        /// The next length bytes as upper-case hex, in the order they stand.
        /// </summary>
        public string ReadHex(int length)
        {
            return BitConverter.ToString(ReadBytes(length)).Replace("-", "");
        }
    }
}
