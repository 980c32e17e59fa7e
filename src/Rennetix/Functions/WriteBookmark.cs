#pragma warning disable

using System;
using System.Text;
using System.IO;
using Rennetix.Gameinfo;

namespace Rennetix.Functions
{


    /// <summary>
    /// This class allows you to easily write a MQBndPck file
    /// with little code.
    /// 
    /// The library i have written contains several functions for
    /// TORMETRO 14, like the TORMETRO Editor, the TORMETRO editor project serializer, and this.
    /// 
    /// Basic Usage:
    /// // Create an instance of this object, i.m. to write a file to "c:\\tormetro14\\extras\" with name of "000_red_mastercheif_armor"
    /// WriteBookmark bmk = new WriteBookmark("000_red_mastercheif_armor", "c:\\tormetro14\\extras\\");
    /// 
    /// 
    /// After you have done this, call our .Write function, offsets and lengths can be grabbed with further functions,
    /// but this is the basic usage.
    /// bmk.Write("_R9.MQB2", 0, 100, 1); // Write the mqb2 with an offset of 0, length 100, and count of 1
    /// some writebmk.Write examples:
    /// bmk.Write("_R9.DEL", 0, 971119, 1);// For tormetro14 r9 bundle editing: write our .DEL
    /// bmk.Write("_R9.LZH", 2095121, 34976, 1); // For tormetro14, our lzh85 (or .ftex)
    /// bmk.Write("_R9.LNK", 12, 44, 1); // Write Our lnk
    /// 
    /// </summary>
    /// 
    public class WriteBookmark : IDisposable
    {
        // variables for file creation
        private readonly MemoryStream _stream;
        /// <summary>
        /// Entries written so far. The total reaches the file only when Close patches it into the
        /// header at 0xAC.
        /// </summary>
        private UInt32 _count;

        private readonly string _name;
        private readonly string _path;

        private bool _disposed;


        public WriteBookmark(string bookMarkName, string outpath)
        {
            // Define and set a few classwide variables, to be used later.
            _name = bookMarkName;
            _path = outpath;

            _count = 0;
            _disposed = false;

            // The whole file is built in memory, and nothing touches disk until Close.
            _stream = new MemoryStream();
            // HEADER
            var header = new byte[448];

            // The 448-byte header is zero apart from these leading and trailing bytes. The entry
            // total at 0xAC therefore reads zero until Close overwrites it.
            Array.Copy(new byte[] { 0x00, 0xFF, 0xB4, 0x00, 0x02 }, 0, header, 0, 5);
            Array.Copy(new byte[] { 0x36, 0x76, 0xB5, 0xF2 }, 0, header, header.Length - 4, 4);

            _stream.Write(header, 0, header.Length);
        }

        /// <summary>
        /// TORMETRO 14 Bookmark syntax is very picky
        /// </summary>
        /// <param name="name">Instance Name (bookmark name)</param>
        /// <param name="offset">May contain padding</param>
        /// <param name="length">May contain padding</param>
        /// <param name="count">May contain padding</param>
        /// <returns></returns>
        private byte[] Write(string name, string offset, string length, string count)
        {
            // Each entry is a fixed 656 bytes: name at 0, offset text at 80, length at 208 and
            // count at 336, so each text slot is 128 bytes wide. A name longer than 80 ASCII bytes
            // has its tail overwritten by the offset text. The buffer cannot grow, so writing past
            // 656 bytes throws.
            var entry = new byte[656];
            using (var w = new BinaryWriter(new MemoryStream(entry)))
            {
                w.Write(Encoding.ASCII.GetBytes(name));
                w.BaseStream.Position = 80;
                w.Write(Encoding.ASCII.GetBytes(offset));
                w.BaseStream.Position = 208;
                w.Write(Encoding.ASCII.GetBytes(length));
                w.BaseStream.Position = 336;
                w.Write(Encoding.ASCII.GetBytes(count));
                w.BaseStream.Position = 468;
                w.Write(new byte[] { 0x01, 0x01, 0x01 });
                w.BaseStream.Position = 652;
                w.Write(new byte[] { 0x03 });
                // ending
                w.Flush();
                w.Close();
            }
            return entry;
        }

        public void Write(string name, uint offset, uint length, uint count = 1)
        {
            // Once Dispose or Close has run, further entries are rejected.
            if (this._disposed == true)
            {
                throw new Exception(GameHandler.GetStr(24246));
            }

            byte[] bof, bol;
            byte[] boc = null;

            // Reversing the machine-order bytes makes the hex text read most significant byte
            // first, e.g. length 100 becomes "00000064".
            bof = BitConverter.GetBytes(offset);
            bol = BitConverter.GetBytes(length);
            boc = BitConverter.GetBytes(count);
            // Reverse arrays
            Array.Reverse(bof);
            Array.Reverse(bol);
            Array.Reverse(boc);
            /// Create the hex string parts
            byte[] fData = Write(name,
                   BitConverter.ToString(bof).Replace("-", "").PadLeft(8, Convert.ToChar("0")),
                   BitConverter.ToString(bol).Replace("-", "").PadLeft(8, Convert.ToChar("0")),
                   BitConverter.ToString(boc).Replace("-", "").PadLeft(8, Convert.ToChar("0")));
            // Write output hex result

            _stream.Write(fData, 0, fData.Length);

            // increment the bookmark count
            _count = _count + 1;

            bof = null;
            bol = null;
            boc = null;
        }

        public void Close()
        {
            // A second Close, or a Close after Dispose, returns without saving, so calling Dispose
            // alone discards every entry.
            if (this._disposed == true)
            {
                return;
            }
            var save = _path + "\\" + _name + GameHandler.GetStr(24338);
            var fData = _stream.ToArray();
            File.WriteAllBytes(save, fData);
            _stream.Dispose();
            _stream.Close();
            // The total is patched into the saved file because the stream is already disposed
            // here. FileMode.Open relies on the file just written, and the count goes in machine
            // byte order.
            using (BinaryWriter w2 = new BinaryWriter(new FileStream(save, FileMode.Open)))
            {
                w2.BaseStream.Position = 0xac;
                w2.Write(BitConverter.GetBytes(_count));
                w2.Close();
            }
            // Now Dispose the class
            this.Dispose();
        }

        // Implement IDisposable.
        public void Dispose()
        {
            GC.Collect(GC.GetGeneration(this), GCCollectionMode.Default);
            this._disposed = true;

        }
    }
}
