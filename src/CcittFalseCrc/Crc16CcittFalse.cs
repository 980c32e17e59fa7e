/*
 * Computes a 16-bit CRC that takes each byte most significant bit first, with the register
 * starting at 0xFFFF. The input can be an array, a slice of one, a stream or a file. The
 * constructor derives the 256 table entries from CRC_Polynomial, and Compute runs the bytes
 * through that table. The other Compute* methods only gather bytes before calling it, and nothing
 * writes to the table after construction.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using tormetro_world_cup_hash_fixer.My;
namespace CcittFalseCrc {
    public class Crc16CcittFalse {
        private ushort[] CRC_Table;
        private ushort CRC_Polynomial;
        private ushort CRC_InitialValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16CcittFalse() {
            CRC_Table = new ushort[(0xFF + 1)];
            CRC_Polynomial = 0x1021;
            CRC_InitialValue = 0xFFFF;
            for (int i = 0; i <= 0xFF; i++) {
                ushort dwCrc = 0;
                ushort w5 = Convert.ToUInt16(i << 8);

                for (int j = 0; j <= 7; j++) {
                    // Testing bit 15 of register XOR shifted byte feeds the byte in from its top
                    // bit. The XOR with the polynomial happens only when that bit is set, which
                    // gives CRC_Table[0] = 0 and CRC_Table[1] = 0x1021.
                    if (((dwCrc ^ w5) & 0x8000) != 0)
                        dwCrc = (ushort)((dwCrc << 1) ^ CRC_Polynomial);
                    else
                        dwCrc = (ushort)(dwCrc << 1);

                    w5 <<= 1;
                }
                CRC_Table[i] = dwCrc;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes) {
            ushort dwCrc = CRC_InitialValue;
            foreach (byte b in bytes) {
                var wCrc = Convert.ToUInt16(0xFF & b);
                var nIndex = Convert.ToUInt16((dwCrc >> 8) ^ wCrc);
                // The high byte of the register XOR the input byte selects the entry, and the low
                // byte moves up. For input {0x00} starting from 0xFFFF, the index is 0xFF.
                dwCrc = (ushort)((dwCrc << 8) ^ CRC_Table[nIndex]);
            }
            // Empty input returns {0xFF, 0xFF}. Otherwise the register is returned high byte first
            // on a little-endian machine.
            bytes = BitConverter.GetBytes(dwCrc);
            Array.Reverse(bytes);
			return bytes;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			byte[] output1;

			MemoryStream MStream = new MemoryStream(Bytes);
			BinaryReader BReader = new BinaryReader(MStream);
			BReader.BaseStream.Position = Offset;

			output1 = BReader.ReadBytes(Length);
			BReader.Close();
			MStream.Close();

			return Compute(output1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(Stream Stream)
		{
			byte[] output1;

            BinaryReader BReader = new BinaryReader(Stream);
            BReader.BaseStream.Position = 0L;
            // The whole stream is read from position 0. Closing the reader closes the caller's
            // stream, so that stream can't be used afterwards.
            output1 = BReader.ReadBytes((int)Stream.Length);
            BReader.Close();

			return Compute(output1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			byte[] output1;

            BinaryReader BReader = new BinaryReader(Stream);
            BReader.BaseStream.Position = Offset;
            output1 = BReader.ReadBytes(Length);
            BReader.Close();

			return Compute(output1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
		{
			var res = MyProject.Computer.FileSystem.ReadAllBytes(File);
			return Compute(res);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			byte[] output1;
			// The file is opened read-only, and other readers may open it at the same time.
			// Closing the reader also releases the file.
			FileStream FStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader BReader = new BinaryReader(FStream);
			BReader.BaseStream.Position = Offset;
			output1 = BReader.ReadBytes(Length);
			BReader.Close();

			return Compute(output1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str) { return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str)); }

	}
}
