/*
 * Computes a 24-bit CRC by shifting the register left one bit at a time and XORing in the
 * polynomial whenever bit 24 becomes set. Compute reads its input through a MemoryStream in chunks
 * of up to 1024 bytes. For each byte, BA places it at bits 16..23 and Bitx performs each one-bit
 * shift. The other public methods only gather bytes and call Compute, and the two fields are set
 * in the constructor and only read afterwards.
 */
namespace OpenPgpCrc {
    using System.IO;
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Class Crc24OpenPgp
    ///</summary>
    public class Crc24OpenPgp {
        #region Fields
        
        /// <summary>
        /// The starting register is below 2^24, and this bound holds for every intermediate value
        /// in Compute. Empty input returns this value's three bytes, most significant first.
        /// </summary>
        private uint CRC24_INIT;
        
        /// <summary>
        /// Has bit 24 set, so XORing it after a shift that reached bit 24 clears that bit again.
        /// </summary>
        private uint CRC24_POLY;
        #endregion
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the Crc24OpenPgp class.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc24OpenPgp() {
            CRC24_INIT = 11994318u;
            CRC24_POLY = 25578747u;
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Functions the Compute
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Bytes) {
            byte[] Compute;
            int i;
            byte[] ab;
            int size;
            // A null array makes this constructor throw ArgumentNullException.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(Bytes);
            uint ret = CRC24_INIT;
            size = 1024;
            // Holds one byte more than each Read requests; only the first i bytes of each chunk
            // are processed.
            ab = new byte[checked(size + 1)];
            i = ms.Read(ab, 0, size);
            while ((i > 0)) {
                int j = 0;
                int m = checked((i - 1));
                for (int k = j; k <= m; k = checked((k + 1))) {
                    // For a byte, BA returns the byte times 65536, e.g. 0x80 gives 0x800000, so
                    // the byte is XORed into the top eight bits of the 24-bit register.
                    ret = checked((uint)(ret ^ BA(ab[k])));
                    int v1 = 0;
                    do {
                        // The register is below 2^24 before this call, so Bitx returns exactly
                        // twice it, which is below 2^25, and the checked cast to uint does not
                        // overflow.
                        ret = checked((uint)(Bitx(ret)));
                        // After this test and the optional XOR, the register is again below 2^24,
                        // keeping the bound for the next shift.
                        if (((ret & 16777216u) != 0u)) {
                            ret = ret ^ CRC24_POLY;
                        }
                        v1 = checked((v1 + 1));
                    }
                    while (!(v1 > 7));
                }
                i = ms.Read(ab, 0, size);
            }
            ms.Close();
            ret = ret & 16777215;
            // be sure that crc3 is 3bytes long
            byte[] crc3 = BitConverter.GetBytes(ret);
            // GetBytes gives four bytes, low first on a little-endian machine. Cutting to three
            // drops the top byte, which is zero after the mask, and the reversal puts the most
            // significant of the remaining three first.
            Array.Resize(ref crc3, 3);
            Array.Reverse(crc3);
            Compute = crc3;
            return Compute;
        }
        
        /// <summary>
        /// Functions the ComputeRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length) {
            // Checksums up to Length bytes from Offset. A shorter tail yields a CRC over fewer
            // bytes, and a negative Offset or Length throws.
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
            // Rewinds and reads Stream.Length bytes, so the stream must be seekable and no longer
            // than int.MaxValue bytes. Closing the reader also closes the caller's stream.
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
            // Seeks to Offset regardless of the current position, and leaves the passed stream
            // closed.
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
            // The shared read-only FileStream is closed through the reader before Compute runs.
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
        /// Functions the BA
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long BA(long wordX) {
            // Keeps bits 0..14 and moves them up 16 places. A set bit 15 in the argument also
            // turns on bit 31 and every bit above it, since -2147483648 as a long has bits 31..63
            // set. For the byte values Compute passes, bit 15 is clear and the result is wordX *
            // 65536.
            long BA;
            long ret = checked(((wordX & 32767) * 65536));
            if (((wordX & 32768) != 0)) {
                ret = ret | -2147483648;
            }
            BA = ret;
            return BA;
        }
        
        /// <summary>
        /// Functions the Bitx
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long Bitx(long wordX) {
            // Doubles the low 31 bits. When bit 27 of the argument is set, the OR turns on bit 31
            // and all higher bits. Compute's arguments stay below 2^24, so there Bitx returns
            // wordX * 2.
            long Bitx;
            // result 32bit
            long ret = checked(((wordX & 2147483647) * 2));
            if (((wordX & 134217728) != 0)) {
                // show as a negative number
                ret = ret | -2147483648;
            }
            Bitx = ret;
            return Bitx;
        }
        
        /// <summary>
        /// Gets a string which represents the decoded input string
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str) {
            // Static Base64 helper independent of the CRC fields; bytes above 127 decode to '?'
            // and malformed input throws FormatException.
            string DecodeBase64;
            // decode base64
            DecodeBase64 = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
            // return decoded data
            return DecodeBase64;
        }
        #endregion
    }
}
