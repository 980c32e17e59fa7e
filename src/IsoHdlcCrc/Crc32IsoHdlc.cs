/*
 * Computes a 32-bit table-driven CRC whose register shifts right, so each input byte meets its low
 * end. The constructor fills a 256-entry table once, after which Compute needs one lookup per
 * input byte. The range, stream and file methods only collect bytes and hand them to Compute. The
 * fields are not written after construction, so an instance can be reused across calls.
 */
namespace IsoHdlcCrc {
    using System.IO;
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Class Crc32IsoHdlc
    ///</summary>
    public class Crc32IsoHdlc {
        #region Fields
        
        /// <summary>
        /// Entry n is the register left after n has been shifted right eight times with conditional
        /// feedback. Compute indexes it with a value masked to 0..255, so the index is always in
        /// range.
        /// </summary>
        private uint[] CRC_Table;
        
        private uint CRC_Polynomial;
        
        private uint CRC_InitialValue;
        #endregion
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the Crc32IsoHdlc class.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc32IsoHdlc() {
            CRC_Table = new uint[256];
            // XORed in after a right shift whenever the bit shifted out at the bottom was 1.
            CRC_Polynomial = 3988292384;
            // All-ones start. Compute also XORs with all ones at the end, so empty input yields
            // four zero bytes.
            CRC_InitialValue = 4294967295;
            uint i;
            int index = 0;
            int bit;
            bool lowBitSet;
            do {
                i = checked((uint)(index));
                bit = 0;
                do {
                    // Tested before the shift because the shift discards bit 0. Example: index 128
                    // shifts right seven times without feedback to reach 1, and the eighth step
                    // XORs in the polynomial, so CRC_Table[128] equals CRC_Polynomial. Index 0
                    // stays 0.
                    lowBitSet = (i & 1) != 0;
                    if (lowBitSet) {
                        i = (i >> 1) ^ CRC_Polynomial;
                    }
                    else {
                        i = i >> 1;
                    }
                    bit = checked((bit + 1));
                }
                while (!(bit > 7));
                CRC_Table[index] = i;
                index = checked((index + 1));
            }
            while (!(index > 255));
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Functions the Compute
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes) {
            byte[] Compute;
            uint crc = CRC_InitialValue;
            byte current;
            uint value;
            uint combined;
            int index;
            index = 0;
            while ((index < bytes.Length)) {
                current = bytes[index];
                value = checked((uint)((255 & current)));
                combined = crc ^ value;
                // The low byte of crc XOR the input byte selects the entry, while the remaining 24
                // bits move down eight places to be combined with it.
                crc = (crc >> 8) ^ CRC_Table[(int)(combined & 255)];
                index = checked((index + 1));
            }
            // Undoes the all-ones start. For empty input this returns 0.
            crc = crc ^ 4294967295;
            // On a little-endian machine, GetBytes yields the low byte first, so the reversal puts
            // the most significant byte first. The parameter is only rebound, leaving the caller's
            // array unchanged.
            bytes = System.BitConverter.GetBytes(crc);
            System.Array.Reverse(bytes);
            Compute = bytes;
            return Compute;
        }
        
        /// <summary>
        /// Functions the ComputeRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length) {
            // Takes up to Length bytes from Offset. A range running past the array end is
            // checksummed over the bytes that exist, possibly none. A negative Offset or Length
            // throws.
            byte[] ComputeRange;
            // Create memory stream variable
            System.IO.MemoryStream Stream = new System.IO.MemoryStream(Bytes);
            System.IO.BinaryReader Reader = new System.IO.BinaryReader(Stream);
            Reader.BaseStream.Position = Offset;
            // Create filebyte variable
            byte[] filebytes = Reader.ReadBytes(Length);
            // Close reader and stream
            Reader.Close();
            Stream.Close();
            ComputeRange = Compute(filebytes);
            return ComputeRange;
        }
        
        /// <summary>
        /// Functions the ComputeStream
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream) {
            // Needs a seekable stream, since it rewinds to 0 and sizes the read from
            // Stream.Length. A length above int.MaxValue throws OverflowException, and closing the
            // reader also closes the caller's stream.
            byte[] ComputeStream;
            System.IO.BinaryReader Reader = new System.IO.BinaryReader(Stream);
            Reader.BaseStream.Position = 0;
            // Create filebyte variable
            byte[] filebytes = Reader.ReadBytes(checked((int)(Stream.Length)));
            // Close reader and stream
            Reader.Close();
            ComputeStream = Compute(filebytes);
            return ComputeStream;
        }
        
        /// <summary>
        /// Functions the ComputeStreamRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length) {
            // Seeks to Offset regardless of the stream's current position, and the stream is
            // closed when this returns.
            byte[] ComputeStreamRange;
            System.IO.BinaryReader Reader = new System.IO.BinaryReader(Stream);
            Reader.BaseStream.Position = Offset;
            // Create filebyte variable
            byte[] filebytes = Reader.ReadBytes(Length);
            // Close reader and stream
            Reader.Close();
            ComputeStreamRange = Compute(filebytes);
            return ComputeStreamRange;
        }
        
        /// <summary>
        /// Functions the ComputeFile
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File) {
            byte[] ComputeFile;
            // Create filebyte variable
            byte[] filebytes = tormetro_world_cup_hash_fixer.My.MyProject.Computer.FileSystem.ReadAllBytes(File);
            ComputeFile = Compute(filebytes);
            return ComputeFile;
        }
        
        /// <summary>
        /// Functions the ComputeFileRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length) {
            // The FileStream allows other readers and is closed through the reader before the CRC
            // is computed.
            byte[] ComputeFileRange;
            // Create read only filestream
            System.IO.FileStream Stream = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            System.IO.BinaryReader Reader = new System.IO.BinaryReader(Stream);
            Reader.BaseStream.Position = Offset;
            // Create filebyte variable
            byte[] filebytes = Reader.ReadBytes(Length);
            // Close reader and stream
            Reader.Close();
            ComputeFileRange = Compute(filebytes);
            return ComputeFileRange;
        }
        
        /// <summary>
        /// Gets a string which represents the decoded input string
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str) {
            // Unrelated to the CRC fields: decodes Base64 and maps the bytes through ASCII,
            // turning bytes above 127 into '?'.
            string DecodeBase64;
            // decode base64
            DecodeBase64 = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
            // return decoded data
            return DecodeBase64;
        }
        #endregion
    }
}
