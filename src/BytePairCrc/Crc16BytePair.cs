/*
 * Computes a 16-bit checksum over a byte array: at each byte the register shifts left, XORs in the
 * polynomial when bit 15 falls out, then mixes in the current byte in its low half and the
 * previous byte in its high half. The other public methods only gather bytes from an array slice,
 * a stream or a file and pass them to Compute, so every result has the same two-byte layout. Both
 * fields are set by the constructor and only read afterwards, so one instance can serve any number
 * of calls.
 */
namespace BytePairCrc {
    using System.IO;
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Class Crc16BytePair
    ///</summary>
    public class Crc16BytePair {
        #region Fields
        
        /// <summary>
        /// XORed into the register after a left shift whenever the bit shifted out of bit 15 was
        /// set.
        /// </summary>
        private ushort CRC_Polynomial;
        
        /// <summary>
        /// Register value at the start of every Compute call; with 0, empty input yields two zero
        /// bytes.
        /// </summary>
        private ushort CRC_InitialValue;
        #endregion
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the Crc16BytePair class.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16BytePair() {
            CRC_Polynomial = 32773;
            CRC_InitialValue = 0;
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Functions the Compute
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes) {
            // Example with input 01 02: the first step shifts 0 to 0 and XORs 0x0001, giving
            // 0x0001. The second shifts that to 0x0002 and XORs 0x0102 (current 02, previous 01),
            // giving 0x0100, which is returned as 00 01. A null array throws on bytes.Length.
            byte[] Compute;
            ushort crc = CRC_InitialValue;
            ushort crcx;
            byte previous = 0;
            byte current;
            ushort v1;
            ushort v2;
            int index;
            index = 0;
            while ((index < bytes.Length)) {
                current = bytes[index];
                v1 = ((ushort)((255 & current)));
                v2 = ((ushort)(((255 & previous) << 8)));
                // Bit 15 is tested before shifting because the shift drops it out of the 16-bit
                // register.
                if (((crc & 32768) != 0)) {
                    crc = (ushort)((crc << 1) ^ CRC_Polynomial);
                }
                else {
                    crc = ((ushort)((crc << 1)));
                }
                crc = ((ushort)((crc & 65535)));
                // v1 fills bits 0..7 and v2 bits 8..15, so the OR never mixes them.
                crc = ((ushort)((crc ^ (v1 | v2))));
                previous = current;
                index = checked((index + 1));
            }
            // Swaps the two halves. GetBytes and the reversal below then put the register's low
            // byte first on a little-endian machine. Assigning to bytes only rebinds the local, so
            // the caller's array is left unchanged.
            crcx = ((ushort)(((crc & 65280) >> 8)));
            v1 = ((ushort)(((crc & 255) << 8)));
            crc = (ushort)(crcx | v1);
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
            // Reads up to Length bytes from Offset. If the array ends sooner, ReadBytes returns
            // fewer bytes, down to none. A negative Offset or Length throws.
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
            // Rewinding to 0 needs a seekable stream. The checked cast throws OverflowException
            // when the stream is longer than int.MaxValue bytes.
            byte[] ComputeStream;
            System.IO.BinaryReader Reader = new System.IO.BinaryReader(Stream);
            Reader.BaseStream.Position = 0;
            // Create filebyte variable
            byte[] filebytes = Reader.ReadBytes(checked((int)(Stream.Length)));
            // Close reader and stream
            Reader.Close();
            // The reader's Close has also closed the caller's stream, so it cannot be read again
            // after this call.
            ComputeStream = Compute(filebytes);
            return ComputeStream;
        }
        
        /// <summary>
        /// Functions the ComputeStreamRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length) {
            // Reads from Offset rather than the stream's current position, and leaves the passed
            // stream closed.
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
            // Opened read-only with read sharing. Closing the reader also releases this FileStream
            // before Compute runs.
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
            // Static and independent of the checksum fields: decodes Base64 and reads the bytes as
            // ASCII, so bytes above 127 become '?'. Malformed input throws FormatException.
            string DecodeBase64;
            // decode base64
            DecodeBase64 = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
            // return decoded data
            return DecodeBase64;
        }
        #endregion
    }
}
