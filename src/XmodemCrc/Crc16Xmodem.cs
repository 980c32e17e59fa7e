/*
 * Computes a 16-bit CRC over an array, a slice of one, a stream or a file, feeding bits from the
 * top of each byte and starting with a zero register. A 256-entry table, built from CRC_Polynomial
 * in the constructor, does the per-byte work in Compute. The other Compute* methods differ only in
 * how they obtain the bytes they pass to it, and the table is not changed after construction.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using tormetro_world_cup_hash_fixer.My;
namespace XmodemCrc {
    public class Crc16Xmodem {
        private ushort[] CRC_Table;
        private ushort CRC_Polynomial;
        private ushort CRC_InitialValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16Xmodem() {
            CRC_Table = new ushort[(0xFF + 1)];
            CRC_Polynomial = 0x1021;
            CRC_InitialValue = 0x0000;
            for (int i = 0; i <= 0xFF; i++) {
                ushort dwCrc = 0;
                // The input byte is placed in the high half of the 16-bit word so that bit 15 can
                // be tested, then shifted left at each step. This bit-by-bit division gives
                // CRC_Table[1] = 0x1021.
                ushort w5 = Convert.ToUInt16(i << 8);

                for (int j = 0; j <= 7; j++) {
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
                // With a zero start, input {0x01} gives index 0 ^ 1 = 1, and the register becomes
                // (0 << 8) ^ CRC_Table[1] = 0x1021.
                var nIndex = Convert.ToUInt16((dwCrc >> 8) ^ wCrc);
                dwCrc = (ushort)((dwCrc << 8) ^ CRC_Table[nIndex]);
            }

			// On a little-endian machine the reversal puts the high byte first, so 0x1021 is
			// returned as {0x10, 0x21}. Empty input returns {0x00, 0x00}.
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
			// The entire file is read into memory before the CRC is taken.
			var res = MyProject.Computer.FileSystem.ReadAllBytes(File);
			return Compute(res);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			byte[] output1;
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
