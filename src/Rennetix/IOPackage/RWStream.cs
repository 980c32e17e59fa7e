using System;
using System.IO;

namespace Rennetix.IOPackage
{
    /// <summary>
    /// Reader with the writes the STFS code needs. Writes go to the same stream and position as
    /// the reads; WriteInt32 follows IsBigEndian like the reads without an order argument.
    /// </summary>
    public class RWStream : Reader
    {
        /// <summary>
        /// The third constructor argument: false opens the buffer for reading only, and every write
        /// then throws. The stream constructor is writable, as Reader requires of its stream.
        /// </summary>
        private readonly bool _writable;

        public RWStream(byte[] buffer, bool isBigEndian, bool writable)
            : base(buffer, isBigEndian)
        {
            _writable = writable;
        }

        public RWStream(Stream stream, bool isBigEndian)
            : base(stream, isBigEndian)
        {
            _writable = true;
        }

        public void WriteBytes(byte[] buffer)
        {
            if (!_writable)
            {
                throw new Exception("The stream was opened for reading only.");
            }
            BaseStream.Write(buffer, 0, buffer.Length);
        }

        public void WriteInt32(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian == IsBigEndian)
            {
                Array.Reverse(bytes);
            }
            WriteBytes(bytes);
        }
    }
}
