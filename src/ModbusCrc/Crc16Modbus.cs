namespace ModbusCrc {
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System;
    /// <summary>
    /// Class Crc16Modbus
    ///</summary>
    public class Crc16Modbus {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the Crc16Modbus class.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode()]
        public Crc16Modbus() {
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Functions the Compute
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes) {
            // CRC-16 over the whole array, one bit at a time, with the reflected polynomial 0xA001
            // and no final inversion. The two-byte result is written high byte first.
            byte[] Compute;
            // Starts as all ones in 16 bits, 0xFFFF, so empty input gives FF FF.
            int crc = 65535;
            long bit;
            bool carry;
            byte current;
            int index;
            index = 0;
            while ((index < bytes.Length)) {
                current = bytes[index];
                // XORs the byte into bits 0-7, keeps bits 8-15 and drops everything above bit 15.
                crc = crc & 65280 | ((crc & 255) ^ current);
                bit = 1;
                do {
                    carry = (crc & 1) != 0;
                    // Logical right shift by one within 16 bits. Bit 0 is masked off first so the
                    // divide is exact, and bit 15 ends up clear. Example: 0x0003 shifts to 0x0001,
                    // and its carry then XORs in 0xA001 to give 0xA000.
                    crc = (crc & 65534) / 2 & 32767;
                    if (carry) {
                        // XOR 0xA001 == 1010 0000 0000 0001
                        crc = 40961 ^ crc;
                    }
                    // Eight passes, one per bit of the byte.
                    bit = checked((bit + 1));
                }
                while (!(bit > 8));
                index = checked((index + 1));
            }
            // On a little-endian machine BitConverter gives the low byte first. Reversing puts the
            // high byte first, so 0x1234 comes out as {0x12, 0x34}.
            bytes = System.BitConverter.GetBytes(checked((ushort)(crc)));
            System.Array.Reverse(bytes);
            Compute = bytes;
            return Compute;
        }
        
        /// <summary>
        /// Functions the ComputeRange
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length) {
            // Checksums Length bytes starting at Offset. If the range runs past the end, ReadBytes
            // returns fewer bytes and only those are summed. A negative Offset or Length throws.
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
            // Rewinds and reads the whole stream, so the stream must be seekable and no longer
            // than int.MaxValue bytes, or the checked cast throws OverflowException. Closing the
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
            // Same range rules as the array overload. The caller's stream is closed on return.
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
            // Checksums the entire file contents.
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
            // Opens the file read-only; other readers may share it but writers may not. A file
            // shorter than Offset + Length yields a checksum of fewer bytes.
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
            // Decodes the base64 and reads the bytes as ASCII, so any byte above 0x7F becomes '?'.
            // Malformed base64 throws FormatException.
            string DecodeBase64;
            // decode base64
            DecodeBase64 = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
            // return decoded data
            return DecodeBase64;
        }
        #endregion
    }
}
