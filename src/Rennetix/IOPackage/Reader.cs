/*
 * Reads fixed-width numbers, raw bytes, hex text and ASCII or UTF-16 strings from a byte array, a
 * caller's stream or a file, always through one stream whose position every read advances. Most
 * multi-byte reads go through ReadBytes, which returns bytes as stored when the byte-order flag is
 * true and reversed when it is false, and then pass them to a converter in Functions. Each
 * overload without a flag uses the instance default held in _isBigEndian. Peek methods save
 * Position, read, then set Position back through the property, so LastPosition changes even though
 * the read position does not. Search methods move Position offset by offset and leave it moved,
 * and nearly every failure comes back as a plain Exception that keeps only the message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using StringProtection;

namespace Rennetix.IOPackage
{
    using Rennetix.Functions;

    /// <summary>
    /// The Reader takes over whatever stream it wraps, including one passed to the Stream
    /// constructor. Close and Dispose close that stream, so the caller must not go on using it
    /// afterwards.
    /// </summary>
    public class Reader : IDisposable
    {
        // Fields
        private bool _accessed;
        /// <summary>
        /// The BinaryReader is built over _fStream. Reads through it therefore advance the same
        /// position that the Position property reports and sets, and the peek and search methods
        /// depend on that.
        /// </summary>
        private BinaryReader _bReader;
        /// <summary>
        /// The one underlying stream. Length, Position, Flush and the close path all act on it
        /// directly rather than through the BinaryReader.
        /// </summary>
        private Stream _fStream;
        /// <summary>
        /// Default byte order for overloads that take no flag. True hands bytes over as stored and
        /// false reverses them. It can be changed at any time through IsBigEndian.
        /// </summary>
        private bool _isBigEndian;
        /// <summary>
        /// Written only by the Position setter, which stores the position it is moving away from.
        /// Peeks and searches set Position internally, so this value also reflects those moves.
        /// </summary>
        private long _lastPosition;
        // constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reader(byte[] byteArray, bool isBigEndian)
        {
            // If building the stream fails, for example on a null array, the error is rethrown as
            // a plain Exception with only its message. In that case _accessed never becomes true.
            try
            {
                // A MemoryStream built over an existing array has a fixed size, so the Length
                // setter cannot grow it.
                this._fStream = new MemoryStream(byteArray);
                this._bReader = new BinaryReader(this._fStream);
                this._isBigEndian = isBigEndian;
                this._accessed = true;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reader(Stream stream, bool isBigEndian)
        {
            // Writability is checked before readability. A stream that supports neither is
            // therefore reported with the first message.
            if (!stream.CanWrite)
            {
                throw new Exception(StringDecoder.Get(16850));
            }
            if (!stream.CanRead)
            {
                throw new Exception(StringDecoder.Get(16922));
            }
            // The stream is used from its current position, with no rewind. Every read starts
            // wherever the caller left it.
            this._fStream = stream;
            this._bReader = new BinaryReader(this._fStream);
            this._isBigEndian = isBigEndian;
            this._accessed = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reader(string path, bool isBigEndian)
        {
            // File.Exists is checked before opening, so a missing path gets this message rather
            // than the FileStream exception.
            if (!File.Exists(path))
            {
                throw new Exception(StringDecoder.Get(16992));
            }
            // Opened for reading only, with FileShare.Read. Other handles may read the file but
            // not write to it while this reader is open.
            this._fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            this._bReader = new BinaryReader(this._fStream);
            this._isBigEndian = isBigEndian;
            this._accessed = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reader(string path, bool isBigEndian, FileShare fileShare)
        {
            if (!File.Exists(path))
            {
                throw new Exception(StringDecoder.Get(17036));
            }
            // Access stays read-only whatever share mode is passed. Only what other handles may do
            // with the file changes.
            this._fStream = new FileStream(path, FileMode.Open, FileAccess.Read, fileShare);
            this._bReader = new BinaryReader(this._fStream);
            this._isBigEndian = isBigEndian;
            this._accessed = true;
        }

        // Read methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadBytes(int length)
        {
            // Uses the instance default byte order.
            return this.ReadBytes(length, this._isBigEndian);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadBytes(int length, bool isBigEndien)
        {
            // Core of every multi-byte read and of ReadHexString, ReadString and the searches. It
            // returns at most length bytes from the current position and advances past them.
            try
            {
                // Only exact equality with Length counts as the end, and it throws even when
                // length is 0. With Length 8 and Position 8 any call fails. A Position set beyond
                // Length skips this check, and the read then returns an empty array.
                if (this.Position == this.Length)
                {
                    throw new Exception(StringDecoder.Get(17080));
                }
                if (length == 0)
                {
                    return new byte[0];
                }
                // A negative length fails here, and the failure is rewrapped by the catch below.
                // Reads until length bytes have come or the data ends, so near the end fewer bytes
                // come back, never zero padding.
                byte[] buffer = this._bReader.ReadBytes(length);
                // Reversal applies to whatever was read, short reads included. With stream bytes
                // 0x12 0x34 and the flag false, the result is 0x34 0x12.
                if (!isBigEndien)
                {
                    Array.Reverse(buffer);
                }
                return buffer;
            }
            catch (Exception exception)
            {
                // Rewrapping drops the original exception type and stack trace. An
                // ArgumentOutOfRangeException, for instance, reaches the caller as a plain
                // Exception.
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDouble()
        {
            try
            {
                // The outer try only rewraps an exception that is already a plain Exception, so
                // the message passes through unchanged.
                return this.ReadDouble(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDouble(bool isBigEndian)
        {
            try
            {
                // Eight bytes are taken in the order set by the flag and handed to the converter.
                // Near the end of the data fewer than eight may arrive, and the converter receives
                // the short array.
                return Functions.ByteArrayToDouble(this.ReadBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadHexString(int length)
        {
            try
            {
                // The bytes are reversed before being turned into text when the instance default
                // is false. Stream bytes 0x01 0x02 then become the text for 0x02 followed by 0x01.
                return Functions.ByteArrayToHexString(this.ReadBytes(length, this._isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short ReadInt16()
        {
            try
            {
                return this.ReadInt16(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short ReadInt16(bool isBigEndian)
        {
            try
            {
                // Two bytes, ordered by the flag, are handed to the converter.
                return Functions.ByteArrayToInt16(this.ReadBytes(2, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadInt24()
        {
            try
            {
                return this.ReadInt24(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadInt24(bool isBigEndian)
        {
            try
            {
                // Three bytes go to the converter and come back as an int, because the language
                // has no native 24-bit type.
                return Functions.ByteArrayToInt24(this.ReadBytes(3, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadInt32()
        {
            try
            {
                return this.ReadInt32(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadInt32(bool isBigEndian)
        {
            try
            {
                // Four bytes, ordered by the flag, are handed to the converter.
                return Functions.ByteArrayToInt32(this.ReadBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt40()
        {
            try
            {
                return this.ReadInt40(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt40(bool isBigEndian)
        {
            try
            {
                // Five bytes go to the converter and come back as a long. The 48-bit and 56-bit
                // reads below follow the same pattern with 6 and 7 bytes.
                return Functions.ByteArrayToInt40(this.ReadBytes(5, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt48()
        {
            try
            {
                return this.ReadInt48(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt48(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToInt48(this.ReadBytes(6, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt56()
        {
            try
            {
                return this.ReadInt56(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt56(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToInt56(this.ReadBytes(7, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt64()
        {
            try
            {
                return this.ReadInt64(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt64(bool isBigEndian)
        {
            try
            {
                // Eight bytes, ordered by the flag, are handed to the converter.
                return Functions.ByteArrayToInt64(this.ReadBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sbyte ReadInt8()
        {
            try
            {
                // Bypasses ReadBytes, so no byte order applies. At the end of the data
                // BinaryReader raises its own end-of-stream error, not the ReadBytes message.
                return this._bReader.ReadSByte();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float ReadSingle()
        {
            try
            {
                return this.ReadSingle(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float ReadSingle(bool isBigEndian)
        {
            try
            {
                // Four bytes, ordered by the flag, go to the float converter.
                return Functions.ByteArrayToSingle(this.ReadBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadString(StringType stringType, int length)
        {
            // Rejects values outside the StringType enum before anything is read, so Position is
            // unchanged on this failure.
            if (!Enum.IsDefined(typeof(StringType), stringType))
            {
                throw new Exception(StringDecoder.Get(17154));
            }
            // Returns "" when one byte or none remains, without reading. With Length 10 and
            // Position 9 the result is "" and Position stays 9.
            if (this.Position >= (this.Length - 1L))
            {
                return "";
            }
            // True is passed, so the bytes are never reversed. For Unicode the encoding chosen
            // below handles byte order instead. Length counts bytes, not characters: 6 Unicode
            // bytes give 3 characters.
            byte[] buffer = this.ReadBytes(length, true);
            // Every defined type other than Unicode is decoded as ASCII.
            if (stringType != StringType.Unicode)
            {
                return Encoding.ASCII.GetString(buffer);
            }
            // The instance default, not a parameter, picks big- or little-endian UTF-16.
            if (this.IsBigEndian)
            {
                return Encoding.BigEndianUnicode.GetString(buffer);
            }
            return Encoding.Unicode.GetString(buffer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort ReadUInt16()
        {
            try
            {
                return this.ReadUInt16(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort ReadUInt16(bool isBigEndian)
        {
            try
            {
                // Two bytes go to the unsigned converter.
                return Functions.ByteArrayToUInt16(this.ReadBytes(2, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ReadUInt24()
        {
            try
            {
                return this.ReadUInt24(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ReadUInt24(bool isBigEndian)
        {
            try
            {
                // Three bytes come back as a uint.
                return Functions.ByteArrayToUInt24(this.ReadBytes(3, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ReadUInt32()
        {
            try
            {
                return this.ReadUInt32(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ReadUInt32(bool isBigEndian)
        {
            try
            {
                // Four bytes go to the unsigned converter.
                return Functions.ByteArrayToUInt32(this.ReadBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt40()
        {
            try
            {
                return this.ReadUInt40(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt40(bool isBigEndian)
        {
            try
            {
                // Five bytes come back as a ulong. The 6-, 7- and 8-byte unsigned reads follow the
                // same pattern.
                return Functions.ByteArrayToUInt40(this.ReadBytes(5, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt48()
        {
            try
            {
                return this.ReadUInt48(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt48(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt48(this.ReadBytes(6, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt56()
        {
            try
            {
                return this.ReadUInt56(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt56(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt56(this.ReadBytes(7, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt64()
        {
            try
            {
                return this.ReadUInt64(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong ReadUInt64(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt64(this.ReadBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ReadUInt8()
        {
            try
            {
                // Reads one byte directly, with no byte order. At the end of the data this is
                // BinaryReader's end-of-stream error, rewrapped.
                return this._bReader.ReadByte();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SearchString(string value, StringType type, long startposition = 0L)
        {
            // A startposition equal to Length is accepted. The loop then never runs and the result
            // is -1.
            if (startposition > this.Length)
            {
                throw new Exception(StringDecoder.Get(17194));
            }
            byte[] buffer = null;
            switch (type)
            {
                case StringType.Ascii:
                    // The text is encoded into the byte sequence that is compared at each offset.
                    buffer = Encoding.ASCII.GetBytes(value.ToCharArray());
                    break;

                case StringType.Unicode:
                    // UTF-16 byte order follows the instance default, the same choice ReadString
                    // makes.
                    buffer = this.IsBigEndian ? Encoding.BigEndianUnicode.GetBytes(value.ToCharArray()) : Encoding.Unicode.GetBytes(value.ToCharArray());
                    break;
            }
            // Offsets are scanned one at a time from startposition. The result is an int even
            // though Length is a long.
            for (int i = (int)startposition; i < this.Length; i++)
            {
                // Stops at the first window that would run past the end. With Length 100 and a
                // 4-byte needle, the last offset tried is 96.
                if ((buffer != null) && ((i + buffer.Length) > this.Length))
                {
                    return -1;
                }
                // Each offset is reached through the Position setter, so LastPosition keeps
                // changing during the search.
                this.Position = i;
                if (buffer != null)
                {
                    // Each window is read with the default flag and reversed when it is false. The
                    // test also accepts the window after Functions.EndianSwap. On a match Position
                    // ends just past the matched bytes while the start offset is returned; on a
                    // miss Position is left after the last window read.
                    byte[] window = this.ReadBytes(buffer.Length, this._isBigEndian);
                    if (!(buffer.SequenceEqual(window) || buffer.SequenceEqual(Functions.EndianSwap(window))))
                    {
                        continue;
                    }
                }
                return i;
            }
            return -1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long[] SearchHexString(string data, bool firstFind, long startPosition = 0L)
        {
            try
            {
                List<long> list = new List<long>();
                // Only offsets where a full window fits are tried. For data "0A1B" (2 bytes) and
                // Length 10, the last offset is 8.
                for (long i = startPosition; i + (data.Length / 2) <= this.Length; i++)
                {
                    this.Position = i;
                    // The window is reversed when the default flag is false. data must therefore
                    // equal the converter's text for the bytes in that order, not necessarily as
                    // stored.
                    byte[] bytes = this.ReadBytes(data.Length / 2, this._isBigEndian);
                    if (data == Functions.ByteArrayToHexString(bytes))
                    {
                        list.Add(i);
                        // With firstFind the list holds at most one offset. Otherwise overlapping
                        // matches are all collected.
                        if (firstFind)
                        {
                            break;
                        }
                    }
                }
                // An empty array means no match. Position is left after the last window read, not
                // restored.
                return list.ToArray();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long SearchHexString(string data)
        {
            try
            {
                // Searching starts at the current Position rather than at a parameter.
                long position = this.Position;
                // The loop ends when position reaches Length. A search that finds nothing
                // therefore returns Length, for example 50 for a 50-byte stream, rather than -1.
                while (position < this.Length)
                {
                    this.Position = position;
                    byte[] bytes = this.ReadBytes(data.Length / 2, this._isBigEndian);
                    if (data == Functions.ByteArrayToHexString(bytes))
                    {
                        break;
                    }
                    position += 1L;
                }
                // On a match Position sits just past the matched bytes, while the returned value
                // is the offset where they start.
                return position;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        // Peek methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] PeekBytes(int length)
        {
            // Uses the instance default byte order.
            return this.PeekBytes(length, this._isBigEndian);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] PeekBytes(int length, bool isBigEndien)
        {
            try
            {
                // The start is saved so it can be restored after the read.
                long position = this.Position;
                // Same end check as ReadBytes: at the exact end even a zero-length peek throws.
                if (this.Position == this.Length)
                {
                    throw new Exception(StringDecoder.Get(17240));
                }
                if (length == 0)
                {
                    return new byte[0];
                }
                // Reads until length bytes have come or the data ends, so near the end fewer bytes
                // come back, never zero padding.
                byte[] buffer = this._bReader.ReadBytes(length);
                // The position is restored before any reversal, through the setter. Peeking 4
                // bytes at Position 10 leaves Position 10 and LastPosition 14.
                this.Position = position;
                if (!isBigEndien)
                {
                    Array.Reverse(buffer);
                }
                return buffer;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double PeekDouble()
        {
            try
            {
                return this.PeekDouble(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double PeekDouble(bool isBigEndian)
        {
            try
            {
                // Eight bytes are peeked and converted, leaving Position where it was.
                return Functions.ByteArrayToDouble(this.PeekBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PeekHexString(int length)
        {
            try
            {
                // Like ReadHexString, the bytes are reversed before conversion when the default
                // flag is false, but Position does not move.
                return Functions.ByteArrayToHexString(this.PeekBytes(length, this._isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short PeekInt16()
        {
            try
            {
                return this.PeekInt16(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short PeekInt16(bool isBigEndian)
        {
            try
            {
                // Two bytes are peeked and converted.
                return Functions.ByteArrayToInt16(this.PeekBytes(2, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PeekInt24()
        {
            try
            {
                return this.PeekInt24(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PeekInt24(bool isBigEndian)
        {
            try
            {
                // Three bytes are peeked and come back as an int.
                return Functions.ByteArrayToInt24(this.PeekBytes(3, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PeekInt32()
        {
            try
            {
                return this.PeekInt32(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PeekInt32(bool isBigEndian)
        {
            try
            {
                // Four bytes are peeked and converted.
                return Functions.ByteArrayToInt32(this.PeekBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt40()
        {
            try
            {
                return this.PeekInt40(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt40(bool isBigEndian)
        {
            try
            {
                // Five bytes are peeked and come back as a long. The 6-, 7- and 8-byte peeks
                // follow the same pattern.
                return Functions.ByteArrayToInt40(this.PeekBytes(5, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt48()
        {
            try
            {
                return this.PeekInt48(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt48(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToInt48(this.PeekBytes(6, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt56()
        {
            try
            {
                return this.PeekInt56(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt56(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToInt56(this.PeekBytes(7, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt64()
        {
            try
            {
                return this.PeekInt64(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long PeekInt64(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToInt64(this.PeekBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sbyte PeekInt8()
        {
            try
            {
                // The single-byte peek saves and restores the position itself because it does not
                // use PeekBytes. If the read fails at the end, the restore is skipped, but the
                // failed read has not moved Position.
                long position = this.Position;
                sbyte value = this._bReader.ReadSByte();
                this.Position = position;
                return value;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float PeekSingle()
        {
            try
            {
                return this.PeekSingle(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float PeekSingle(bool isBigEndian)
        {
            try
            {
                // Four bytes are peeked and go to the float converter.
                return Functions.ByteArrayToSingle(this.PeekBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PeekString(StringType stringType, int length)
        {
            if (!Enum.IsDefined(typeof(StringType), stringType))
            {
                throw new Exception(StringDecoder.Get(17314));
            }
            // Same early "" as ReadString when one byte or none remains.
            if (this.Position >= (this.Length - 1L))
            {
                return "";
            }
            // No reversal is applied, and PeekBytes puts Position back, so only LastPosition
            // changes.
            byte[] buffer = this.PeekBytes(length, true);
            if (stringType != StringType.Unicode)
            {
                return Encoding.ASCII.GetString(buffer);
            }
            if (this.IsBigEndian)
            {
                return Encoding.BigEndianUnicode.GetString(buffer);
            }
            return Encoding.Unicode.GetString(buffer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort PeekUInt16()
        {
            try
            {
                return this.PeekUInt16(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort PeekUInt16(bool isBigEndian)
        {
            try
            {
                // Two bytes are peeked and go to the unsigned converter.
                return Functions.ByteArrayToUInt16(this.PeekBytes(2, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint PeekUInt24()
        {
            try
            {
                return this.PeekUInt24(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint PeekUInt24(bool isBigEndian)
        {
            try
            {
                // Three bytes are peeked and come back as a uint.
                return Functions.ByteArrayToUInt24(this.PeekBytes(3, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint PeekUInt32()
        {
            try
            {
                return this.PeekUInt32(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint PeekUInt32(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt32(this.PeekBytes(4, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt40()
        {
            try
            {
                return this.PeekUInt40(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt40(bool isBigEndian)
        {
            try
            {
                // Five bytes are peeked and come back as a ulong. The wider unsigned peeks follow
                // the same pattern.
                return Functions.ByteArrayToUInt40(this.PeekBytes(5, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt48()
        {
            try
            {
                return this.PeekUInt48(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt48(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt48(this.PeekBytes(6, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt56()
        {
            try
            {
                return this.PeekUInt56(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt56(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt56(this.PeekBytes(7, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt64()
        {
            try
            {
                return this.PeekUInt64(this._isBigEndian);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong PeekUInt64(bool isBigEndian)
        {
            try
            {
                return Functions.ByteArrayToUInt64(this.PeekBytes(8, isBigEndian));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte PeekUInt8()
        {
            try
            {
                // Reads one byte directly, with no byte order, then puts Position back through the
                // setter.
                long position = this.Position;
                byte value = this._bReader.ReadByte();
                this.Position = position;
                return value;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        // Stream
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            try
            {
                // Once _accessed is false a second Close does nothing, so repeated calls are
                // allowed.
                if (this._accessed)
                {
                    // Flushes before anything is closed.
                    this.Flush();
                    // Closing a BinaryReader also closes the stream it was built over, which here
                    // is _fStream.
                    this._bReader.Close();
                    this._bReader = null;
                    this._fStream.Close();
                    this._fStream = null;
                    // From here on both fields are null. Length and the reads fail with a
                    // rewrapped null reference, and the Position getter throws it raw because it
                    // has no try.
                    this._accessed = false;
                    // With _accessed already false, this Dispose call finds nothing to do.
                    this.Dispose();
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // Disposes the stream only while the reader is open and the BinaryReader is
                // present. It neither clears _accessed nor nulls the fields.
                if (this._accessed && (this._bReader != null))
                {
                    this._bReader.BaseStream.Dispose();
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {
            try
            {
                // BaseStream and _fStream are the same object here, so the stream is flushed
                // twice.
                this._bReader.BaseStream.Flush();
                this._fStream.Flush();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        // Properties code
        /// <summary>
        /// The stream the reads use, for RWStream's writes.
        /// </summary>
        protected Stream BaseStream
        {
            get { return this._fStream; }
        }
        /// <summary>
        /// True from construction until Close. Dispose alone does not clear it.
        /// </summary>
        public bool Accessed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._accessed;
            }
        }
        /// <summary>
        /// The setter changes the default for later calls without flags. It also changes the UTF-16
        /// order used by ReadString, PeekString and SearchString.
        /// </summary>
        public bool IsBigEndian
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isBigEndian;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._isBigEndian = value;
            }
        }
        /// <summary>
        /// The position held before the latest Position set, including sets made inside peeks and
        /// searches.
        /// </summary>
        public long LastPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    return this._lastPosition;
                }
                catch (Exception exception)
                {
                    throw new Exception(exception.Message);
                }
            }
        }
        public long Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    return this._fStream.Length;
                }
                catch (Exception exception)
                {
                    throw new Exception(exception.Message);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                try
                {
                    // Works only when the stream supports resizing. The read-only FileStream from
                    // the path constructors and a MemoryStream over a fixed array cannot grow, and
                    // their errors come back rewrapped.
                    this._fStream.SetLength(value);
                }
                catch (Exception exception)
                {
                    throw new Exception(exception.Message);
                }
            }
        }
        public long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Not wrapped in a try, so after Close this throws the raw null-reference error.
                return this._fStream.Position;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                try
                {
                    // The move is skipped only when value equals the current position and that
                    // position lies beyond Length. Otherwise the old position is stored in
                    // _lastPosition before moving, even when value is unchanged or past Length.
                    if ((value != this._fStream.Position) || (value <= this._fStream.Length))
                    {
                        this._lastPosition = this._fStream.Position;
                        this._fStream.Position = value;
                    }
                }
                catch (Exception exception)
                {
                    throw new Exception(exception.Message);
                }
            }
        }
    }
}
