using System;
using System.IO;

namespace PackageIO
{
    /// <summary>
    /// Reads and writes the caller's byte array in place, from a position. Byte arrays are read
    /// and written as they stand, whatever the byte order the IO was opened with.
    /// </summary>
    public class IO
    {
        private readonly MemoryStream _Stream;

        public IO(byte[] buffer, Endian endian, long position)
        {
            // MemoryStream over the array uses it without copying, so writes reach the caller.
            _Stream = new MemoryStream(buffer, true);
            _Stream.Position = position;
        }

        public long Position
        {
            get { return _Stream.Position; }
            set { _Stream.Position = value; }
        }

        /// <summary>
        /// The bytes left from Position to the end of the array.
        /// </summary>
        public long LengthToEnd
        {
            get { return _Stream.Length - _Stream.Position; }
        }

        public byte[] ReadBytes(int length)
        {
            byte[] buffer = new byte[length];
            int read = _Stream.Read(buffer, 0, length);
            if (read < length)
            {
                throw new EndOfStreamException();
            }
            return buffer;
        }

        public void Write(byte[] buffer)
        {
            _Stream.Write(buffer, 0, buffer.Length);
        }

        public void Flush()
        {
            _Stream.Flush();
        }

        /// <summary>
        /// Flushes first when flush is set and closes the stream when closeStream is set. The
        /// caller's array keeps what was written.
        /// </summary>
        public void Close(bool flush, bool closeStream)
        {
            if (flush)
            {
                Flush();
            }
            if (closeStream)
            {
                _Stream.Close();
            }
        }
    }
}
