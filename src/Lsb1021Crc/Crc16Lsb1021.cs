/*
 * Computes a 16-bit checksum from a fixed 256-entry table, shifting right and taking the low bits
 * first, with the register starting at zero. The constructor loads the literal table into crctab,
 * and Compute indexes it with the low byte of register XOR input. The other Compute* methods read
 * an array slice, a stream or a file into memory before calling Compute. There is no polynomial or
 * initial-value field: both the table and the zero start are fixed in code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using tormetro_world_cup_hash_fixer.My;
namespace Lsb1021Crc {
    public class Crc16Lsb1021 {
        /// <summary>
        /// Filled once by the constructor with 256 entries and only read afterwards.
        /// </summary>
        private ushort[] crctab;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Crc16Lsb1021() {
            var table = new List<ushort>();

            // Sixteen rows of sixteen give exactly 256 entries, one for each possible value of
            // (cksum ^ value) & 0xFF, so Compute never reads past the end.
            table.AddRange(new ushort[] {
                0, 6094, 4063, 6161, 8126, 2160, 4193, 1967, 7999, 2289, 4320, 1838, 129, 5967, 3934, 6288,
                7741, 2547, 4578, 1580, 387, 5709, 3676, 6546, 258, 5836, 3805, 6419, 7868, 2418, 4451, 1709,
                7225, 3063, 5094, 1064, 903, 5193, 3160, 7062, 774, 5320, 3289, 6935, 7352, 2934, 4967, 1193,
                516, 5578, 3547, 6677, 7610, 2676, 4709, 1451, 7483, 2805, 4836, 1322, 645, 5451, 3418, 6804,
                6193, 4095, 6126, 32, 1935, 4161, 2128, 8094, 1806, 4288, 2257, 7967, 6320, 3966, 5999, 161,
                1548, 4546, 2515, 7709, 6578, 3708, 5741, 419, 6451, 3837, 5868, 290, 1677, 4419, 2386, 7836,
                1032, 5062, 3031, 7193, 7094, 3192, 5225, 935, 6967, 3321, 5352, 806, 1161, 4935, 2902, 7320,
                6709, 3579, 5610, 548, 1419, 4677, 2644, 7578, 1290, 4804, 2773, 7451, 6836, 3450, 5483, 677,
                4129, 2031, 8190, 2096, 3999, 6225, 64, 6030, 3870, 6352, 193, 5903, 4256, 1902, 8063, 2225,
                3612, 6610, 451, 5645, 4514, 1644, 7805, 2483, 4387, 1773, 7932, 2354, 3741, 6483, 322, 5772,
                3096, 7126, 967, 5129, 5030, 1128, 7289, 2999, 4903, 1257, 7416, 2870, 3225, 6999, 838, 5256,
                4645, 1515, 7674, 2612, 3483, 6741, 580, 5514, 3354, 6868, 709, 5387, 4772, 1386, 7547, 2741,
                2064, 8158, 1999, 4097, 6062, 96, 6257, 4031, 5935, 225, 6384, 3902, 2193, 8031, 1870, 4224,
                5677, 483, 6642, 3644, 2451, 7773, 1612, 4482, 2322, 7900, 1741, 4355, 5804, 354, 6515, 3773,
                5161, 999, 7158, 3128, 2967, 7257, 1096, 4998, 2838, 7384, 1225, 4871, 5288, 870, 7031, 3257,
                2580, 7642, 1483, 4613, 5546, 612, 6773, 3515, 5419, 741, 6900, 3386, 2709, 7515, 1354, 4740
            });

            // The list is copied into a plain array of the same length, and Compute reads that
            // array.
            crctab = new ushort[table.Count];
            Array.Copy(table.ToArray(), crctab, table.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
		{
			ushort cksum = 0;
			byte value;
			for (int i = 0; i < bytes.Length; i++)
			{
				value = bytes[i];
				// For input {0x01} the index is (0 ^ 1) & 0xFF = 1, so cksum becomes crctab[1] =
				// 6094. A zero byte on a zero register stays 0, because crctab[0] is 0.
				cksum = (ushort)((cksum >> 0x8) ^ crctab[(cksum ^ value) & 0xFF]);
			}

			// 6094 is 0x17CE, which is returned as {0x17, 0xCE} on a little-endian machine. Empty
			// input returns {0x00, 0x00}.
			bytes = BitConverter.GetBytes(cksum);
            Array.Reverse(bytes);
			return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			byte[] output1;

			MemoryStream MStream = new MemoryStream(Bytes);
			BinaryReader BReader = new BinaryReader(MStream);
			// Reading begins at Offset. If Offset plus Length runs past the end, ReadBytes returns
			// only the shorter remainder, and the checksum covers just that.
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
            // Closing the reader closes the caller's stream as well, so that stream can't be used
            // after this call.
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
