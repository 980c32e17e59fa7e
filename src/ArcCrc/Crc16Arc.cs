/*
 * Computes a 16-bit table-driven CRC over a byte array, a slice of one, a stream or a file, and
 * returns it as two bytes. The constructor builds a 256-entry table from CRC_Polynomial, shifting
 * right so that the lowest bit of each byte is processed first. Every Compute* variant reads its
 * input into an array and passes it to Compute, which starts from CRC_InitialValue. The table is
 * written only in the constructor, so one instance can serve many inputs.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using tormetro_world_cup_hash_fixer.My;
namespace ArcCrc {
    public class Crc16Arc
	{
		private ushort[] CRC_Table;
		private ushort CRC_Polynomial;
		private ushort CRC_InitialValue;
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public Crc16Arc()
		{
			CRC_Table = new ushort[0xFF + 1];
			CRC_Polynomial = 0xA001;
			CRC_InitialValue = 0x0000;
			
			ushort dwCrc;
            // Entry i is byte i run bit by bit through a register that starts at zero. For i = 1
            // the register goes 0xA001, 0xF001, 0xD801, 0xCC01, 0xC601, 0xC301, 0xC181 and 0xC0C1,
            // so CRC_Table[1] is 0xC0C1.
            for (int i = 0; i <= 0xFF; i++) {
                dwCrc = 0;
                ushort w5 = Convert.ToUInt16(i);
                for (int j = 0; j <= 7; j++) {
                    if (((dwCrc ^ w5) & 0x0001) != 0)
                        dwCrc = (ushort)((dwCrc >> 1) ^ CRC_Polynomial);
                    else
                        dwCrc = (ushort)(dwCrc >> 1);
					
                    w5 >>= 1;
                }
				
                CRC_Table[i] = dwCrc;
            }
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			ushort dwCrc = CRC_InitialValue;
			for (int i = 0; i < bytes.Length; i++)
			{
				byte index = bytes[i];
				// Only the low byte of register XOR input picks the table entry. For input {0x01}
				// the index is 1 and the CRC becomes 0xC0C1.
				ushort b = (ushort)(dwCrc ^ Convert.ToUInt16(0xFF & index));
                dwCrc = (ushort)((dwCrc >> 8) ^ CRC_Table[b & 0xFF]);
			}
			
			// On a little-endian machine the reversal puts the high byte first, so 0xC0C1 is
			// returned as {0xC0, 0xC1}. Empty input gives {0x00, 0x00}.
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

            // Closing the reader also closes the caller's stream. The stream is read from position
            // 0 wherever it was positioned before.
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

		/// <summary>
		/// Decodes a Base64 string and reads the resulting bytes as ASCII text. It uses no CRC
		/// state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str) { return System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(str)); }

    }
}
