/*
 * Computes a 16-bit cyclic redundancy check that consumes each byte from the register's low end.
 * The constructor generates the lookup table from a stored polynomial instead of listing literals.
 * Compute runs the right-shifting update from a zero start, then swaps the register's two bytes
 * before converting it to an array. The slice, stream and file methods only gather bytes for
 * Compute and close what they read from.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace KermitCrc
{
	public class Crc16Kermit
	{
		private ushort[] CRC_Table;
		private ushort CRC_Polynomial;
		private ushort CRC_InitialValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crc16Kermit()
		{
			CRC_Table = new ushort[256];
			CRC_Polynomial = 33800;
			CRC_InitialValue = 0;
			// Each entry comes from shifting the index right eight times and XORing in the
			// polynomial whenever the low bit of register XOR value is 1. For index 1 this happens
			// on the first and fifth steps, ending at 4489 (0x1189).
			for (int index = 0; index <= 255; index++)
			{
				ushort crc = 0;
				ushort value = (ushort)index;
				for (int bit = 0; bit <= 7; bit++)
				{
					if (((crc ^ value) & 1) != 0)
					{
						crc = (ushort)((crc >> 1) ^ CRC_Polynomial);
					}
					else
					{
						crc = (ushort)(crc >> 1);
					}
					value = (ushort)(value >> 1);
				}
				CRC_Table[index] = crc;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			unchecked
			{
				ushort crc = this.CRC_InitialValue;
				foreach (byte value in bytes)
				{
					// Unlike the left-shifting classes, the register's low byte XORed with the
					// input picks the entry, and the register shifts right so the low byte leaves
					// first.
					ushort index = (ushort)(crc ^ (255 & value));
					crc = (ushort)((crc >> 8) ^ this.CRC_Table[index & 255]);
				}
				ushort high = (ushort)((crc & 65280) >> 8);
				ushort low = (ushort)((crc & 255) << 8);
				// The byte swap combines with the Reverse below; for a register of 0xABCD on a
				// little-endian host, the swap gives 0xCDAB and the final array is {0xCD, 0xAB},
				// so the low byte comes first.
				crc = (ushort)(high | low);
				bytes = BitConverter.GetBytes(crc);
				Array.Reverse(bytes);
				return bytes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memoryStream = new MemoryStream(Bytes);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			memoryStream.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			binaryReader.BaseStream.Position = 0L;
			byte[] bytes = binaryReader.ReadBytes(checked((int)Stream.Length));
			// Closing the reader also closes the caller's stream.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			byte[] bytes = System.IO.File.ReadAllBytes(File);
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read));
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
