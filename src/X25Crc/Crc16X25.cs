/*
 * Computes a 16-bit CRC one byte at a time from a fixed 256-entry lookup table, shifting the
 * register right so each byte meets its low end. The constructor only loads the table. Compute
 * starts the register at all ones, folds in each byte, inverts the result and returns it as two
 * bytes. The range, stream and file methods just collect bytes and pass them to Compute. The table
 * is never written after construction, so an instance can be reused freely.
 */
namespace X25Crc {
    using System.IO;
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Class Crc16X25
    ///</summary>
    public class Crc16X25 {
        #region Fields
        
        /// <summary>
        /// Has exactly 256 entries, one for each value the masked lookup index in Compute can take.
        /// </summary>
        private ushort[] crctab;
        #endregion
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the Crc16X25 class.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16X25() {
            // Entries are listed in index order, eight per row across 32 rows. Changing any entry
            // changes every checksum whose lookups reach it.
            crctab = new ushort[] {
                0, 4489, 8978, 12955, 17956, 22445, 25910, 29887,
                35912, 40385, 44890, 48851, 51820, 56293, 59774, 63735,
                4225, 264, 13203, 8730, 22181, 18220, 30135, 25662,
                40137, 36160, 49115, 44626, 56045, 52068, 63999, 59510,
                8450, 12427, 528, 5017, 26406, 30383, 17460, 21949,
                44362, 48323, 36440, 40913, 60270, 64231, 51324, 55797,
                12675, 8202, 4753, 792, 30631, 26158, 21685, 17724,
                48587, 44098, 40665, 36688, 64495, 60006, 55549, 51572,
                16900, 21389, 24854, 28831, 1056, 5545, 10034, 14011,
                52812, 57285, 60766, 64727, 34920, 39393, 43898, 47859,
                21125, 17164, 29079, 24606, 5281, 1320, 14259, 9786,
                57037, 53060, 64991, 60502, 39145, 35168, 48123, 43634,
                25350, 29327, 16404, 20893, 9506, 13483, 1584, 6073,
                61262, 65223, 52316, 56789, 43370, 47331, 35448, 39921,
                29575, 25102, 20629, 16668, 13731, 9258, 5809, 1848,
                65487, 60998, 56541, 52564, 47595, 43106, 39673, 35696,
                33800, 38273, 42778, 46739, 49708, 54181, 57662, 61623,
                2112, 6601, 11090, 15067, 20068, 24557, 28022, 31999,
                38025, 34048, 47003, 42514, 53933, 49956, 61887, 57398,
                6337, 2376, 15315, 10842, 24293, 20332, 32247, 27774,
                42250, 46211, 34328, 38801, 58158, 62119, 49212, 53685,
                10562, 14539, 2640, 7129, 28518, 32495, 19572, 24061,
                46475, 41986, 38553, 34576, 62383, 57894, 53437, 49460,
                14787, 10314, 6865, 2904, 32743, 28270, 23797, 19836,
                50700, 55173, 58654, 62615, 32808, 37281, 41786, 45747,
                19012, 23501, 26966, 30943, 3168, 7657, 12146, 16123,
                54925, 50948, 62879, 58390, 37033, 33056, 46011, 41522,
                23237, 19276, 31191, 26718, 7393, 3432, 16371, 11898,
                59150, 63111, 50204, 54677, 41258, 45219, 33336, 37809,
                27462, 31439, 18516, 23005, 11618, 15595, 3696, 8185,
                63375, 58886, 54429, 50452, 45483, 40994, 37561, 33584,
                31687, 27214, 22741, 18780, 15843, 11370, 7921, 3960
            };
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Functions the Compute
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes) {
            // Empty input leaves the register at all ones, which the final inversion turns into 00
            // 00. A null array throws on bytes.Length.
            byte[] Compute;
            ushort crc = 65535;
            byte b;
            int index;
            index = 0;
            while ((index < bytes.Length)) {
                b = bytes[index];
                // crc ^ b is computed as int. Masking with 255 keeps the index in 0..255, and crc
                // >> 8 leaves the upper eight bits zero before the entry is XORed in. Example: for
                // a first byte of 0x00 the index is 0xFF, so the register becomes 0x00FF XOR
                // crctab[255].
                crc = (ushort)((crc >> 8) ^ crctab[(crc ^ b) & 255]);
                index = checked((index + 1));
            }
            // ~ yields an int with the upper bits set. The ushort cast keeps only the low 16 bits,
            // which are the inverted register.
            bytes = System.BitConverter.GetBytes(((ushort)(~crc)));
            // On a little-endian machine this puts the high byte of the result first.
            System.Array.Reverse(bytes);
            Compute = bytes;
            return Compute;
        }
        
        /// <summary>
        /// Functions the ComputeRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length) {
            // Checksums up to Length bytes from Offset. If the array ends sooner, fewer bytes are
            // used, possibly none. A negative Offset or Length throws.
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
            // Rewinding to 0 requires a seekable stream. The checked cast throws OverflowException
            // for streams longer than int.MaxValue bytes, and the reader's Close also closes the
            // caller's stream.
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
            // Reads from Offset, not from the stream's current position. The passed stream is
            // already closed by the time Compute runs.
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
            // Whatever byte array the file-system helper returns for the path is checksummed whole
            // in a single Compute call.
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
            // Opened read-only with read sharing. Closing the reader releases the file before the
            // checksum is computed.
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
            // Static and unrelated to the table: Base64 text is decoded and read as ASCII, so
            // bytes above 127 become '?', and malformed input throws FormatException.
            string DecodeBase64;
            // decode base64
            DecodeBase64 = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
            // return decoded data
            return DecodeBase64;
        }
        #endregion
    }
}
