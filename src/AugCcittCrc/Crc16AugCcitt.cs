/*
 * Computes a 16-bit CRC with a lookup table that processes the most significant bit first,
 * starting from the nonzero value in CRC_InitialValue. The input can be an array, a slice of one,
 * a stream or a file. The constructor fills CRC_Table once from CRC_Polynomial. Each Compute*
 * variant collects its bytes into an array and delegates to Compute, so the table is the only
 * state shared between calls, and it is never changed after construction.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using tormetro_world_cup_hash_fixer.My;
namespace AugCcittCrc {
    public class Crc16AugCcitt {
        private ushort[] CRC_Table;
        private ushort CRC_Polynomial;
        private ushort CRC_InitialValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16AugCcitt() {
            CRC_Table = new ushort[(0xFF + 1)];
            CRC_Polynomial = 0x1021;
            CRC_InitialValue = 0x1D0F;
            for (int i = 0; i <= 0xFF; i++) {
                ushort dwCrc = 0;
                // The byte sits in the high half so that the loop can test bit 15 at each step.
                // For i = 1 no bit reaches 0x8000 until the eighth step, which leaves 0x1021 in
                // CRC_Table[1].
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
                // The register is a ushort, so its high byte XOR the input is at most 0xFF and
                // always a valid index. The overflow from the left shift past 16 bits is dropped
                // by the cast.
                var nIndex = Convert.ToUInt16((dwCrc >> 8) ^ wCrc);
                dwCrc = (ushort)((dwCrc << 8) ^ CRC_Table[nIndex]);
            }

			// On a little-endian machine the bytes come back high byte first. Empty input returns
			// the starting value as {0x1D, 0x0F}.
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
            // Reading starts at Offset in the caller's stream, and closing the reader closes that
            // stream too. A range that runs past the end yields a shorter array.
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
