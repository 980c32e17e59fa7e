/*
 * Computes a 16-bit table-driven cyclic redundancy check and returns it as a two-byte array. The
 * register starts at zero and each byte is folded in through its high end. The constructor fills a
 * 256-entry lookup table once per instance, and Compute is the only method that reads it. Every
 * other instance method collects bytes from an array slice, a stream or a file and passes them to
 * Compute. The stream and file helpers set the read position themselves and close what they read
 * from, so a stream passed in cannot be used after the call. A static Base64-to-ASCII helper sits
 * alongside and touches no instance state.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace CcittCrc
{
	public class Crc16Ccitt
	{
		/// <summary>
		/// Indexed by the register's high byte XORed with the next input byte. It is written only
		/// by the constructor and not changed afterwards, so one instance can be reused for any
		/// number of Compute calls.
		/// </summary>
		private ushort[] crctab;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crc16Ccitt()
		{
			// The entries are written out as literals rather than generated, so Compute depends on
			// them exactly as listed; editing any entry changes the checksum of every input that
			// reaches that index.
			ushort[] array = new ushort[256];
			array[0] = 0;
			array[1] = 4129;
			array[2] = 8258;
			array[3] = 12387;
			array[4] = 16516;
			array[5] = 20645;
			array[6] = 24774;
			array[7] = 28903;
			array[8] = 33032;
			array[9] = 37161;
			array[10] = 41290;
			array[11] = 45419;
			array[12] = 49548;
			array[13] = 53677;
			array[14] = 57806;
			array[15] = 61935;
			array[16] = 4657;
			array[17] = 528;
			array[18] = 12915;
			array[19] = 8786;
			array[20] = 21173;
			array[21] = 17044;
			array[22] = 29431;
			array[23] = 25302;
			array[24] = 37689;
			array[25] = 33560;
			array[26] = 45947;
			array[27] = 41818;
			array[28] = 54205;
			array[29] = 50076;
			array[30] = 62463;
			array[31] = 58334;
			array[32] = 9314;
			array[33] = 13379;
			array[34] = 1056;
			array[35] = 5121;
			array[36] = 25830;
			array[37] = 29895;
			array[38] = 17572;
			array[39] = 21637;
			array[40] = 42346;
			array[41] = 46411;
			array[42] = 34088;
			array[43] = 38153;
			array[44] = 58862;
			array[45] = 62927;
			array[46] = 50604;
			array[47] = 54669;
			array[48] = 13907;
			array[49] = 9842;
			array[50] = 5649;
			array[51] = 1584;
			array[52] = 30423;
			array[53] = 26358;
			array[54] = 22165;
			array[55] = 18100;
			array[56] = 46939;
			array[57] = 42874;
			array[58] = 38681;
			array[59] = 34616;
			array[60] = 63455;
			array[61] = 59390;
			array[62] = 55197;
			array[63] = 51132;
			array[64] = 18628;
			array[65] = 22757;
			array[66] = 26758;
			array[67] = 30887;
			array[68] = 2112;
			array[69] = 6241;
			array[70] = 10242;
			array[71] = 14371;
			array[72] = 51660;
			array[73] = 55789;
			array[74] = 59790;
			array[75] = 63919;
			array[76] = 35144;
			array[77] = 39273;
			array[78] = 43274;
			array[79] = 47403;
			array[80] = 23285;
			array[81] = 19156;
			array[82] = 31415;
			array[83] = 27286;
			array[84] = 6769;
			array[85] = 2640;
			array[86] = 14899;
			array[87] = 10770;
			array[88] = 56317;
			array[89] = 52188;
			array[90] = 64447;
			array[91] = 60318;
			array[92] = 39801;
			array[93] = 35672;
			array[94] = 47931;
			array[95] = 43802;
			array[96] = 27814;
			array[97] = 31879;
			array[98] = 19684;
			array[99] = 23749;
			array[100] = 11298;
			array[101] = 15363;
			array[102] = 3168;
			array[103] = 7233;
			array[104] = 60846;
			array[105] = 64911;
			array[106] = 52716;
			array[107] = 56781;
			array[108] = 44330;
			array[109] = 48395;
			array[110] = 36200;
			array[111] = 40265;
			array[112] = 32407;
			array[113] = 28342;
			array[114] = 24277;
			array[115] = 20212;
			array[116] = 15891;
			array[117] = 11826;
			array[118] = 7761;
			array[119] = 3696;
			array[120] = 65439;
			array[121] = 61374;
			array[122] = 57309;
			array[123] = 53244;
			array[124] = 48923;
			array[125] = 44858;
			array[126] = 40793;
			array[127] = 36728;
			array[128] = 37256;
			array[129] = 33193;
			array[130] = 45514;
			array[131] = 41451;
			array[132] = 53516;
			array[133] = 49453;
			array[134] = 61774;
			array[135] = 57711;
			array[136] = 4224;
			array[137] = 161;
			array[138] = 12482;
			array[139] = 8419;
			array[140] = 20484;
			array[141] = 16421;
			array[142] = 28742;
			array[143] = 24679;
			array[144] = 33721;
			array[145] = 37784;
			array[146] = 41979;
			array[147] = 46042;
			array[148] = 49981;
			array[149] = 54044;
			array[150] = 58239;
			array[151] = 62302;
			array[152] = 689;
			array[153] = 4752;
			array[154] = 8947;
			array[155] = 13010;
			array[156] = 16949;
			array[157] = 21012;
			array[158] = 25207;
			array[159] = 29270;
			array[160] = 46570;
			array[161] = 42443;
			array[162] = 38312;
			array[163] = 34185;
			array[164] = 62830;
			array[165] = 58703;
			array[166] = 54572;
			array[167] = 50445;
			array[168] = 13538;
			array[169] = 9411;
			array[170] = 5280;
			array[171] = 1153;
			array[172] = 29798;
			array[173] = 25671;
			array[174] = 21540;
			array[175] = 17413;
			array[176] = 42971;
			array[177] = 47098;
			array[178] = 34713;
			array[179] = 38840;
			array[180] = 59231;
			array[181] = 63358;
			array[182] = 50973;
			array[183] = 55100;
			array[184] = 9939;
			array[185] = 14066;
			array[186] = 1681;
			array[187] = 5808;
			array[188] = 26199;
			array[189] = 30326;
			array[190] = 17941;
			array[191] = 22068;
			array[192] = 55628;
			array[193] = 51565;
			array[194] = 63758;
			array[195] = 59695;
			array[196] = 39368;
			array[197] = 35305;
			array[198] = 47498;
			array[199] = 43435;
			array[200] = 22596;
			array[201] = 18533;
			array[202] = 30726;
			array[203] = 26663;
			array[204] = 6336;
			array[205] = 2273;
			array[206] = 14466;
			array[207] = 10403;
			array[208] = 52093;
			array[209] = 56156;
			array[210] = 60223;
			array[211] = 64286;
			array[212] = 35833;
			array[213] = 39896;
			array[214] = 43963;
			array[215] = 48026;
			array[216] = 19061;
			array[217] = 23124;
			array[218] = 27191;
			array[219] = 31254;
			array[220] = 2801;
			array[221] = 6864;
			array[222] = 10931;
			array[223] = 14994;
			array[224] = 64814;
			array[225] = 60687;
			array[226] = 56684;
			array[227] = 52557;
			array[228] = 48554;
			array[229] = 44427;
			array[230] = 40424;
			array[231] = 36297;
			array[232] = 31782;
			array[233] = 27655;
			array[234] = 23652;
			array[235] = 19525;
			array[236] = 15522;
			array[237] = 11395;
			array[238] = 7392;
			array[239] = 3265;
			array[240] = 61215;
			array[241] = 65342;
			array[242] = 53085;
			array[243] = 57212;
			array[244] = 44955;
			array[245] = 49082;
			array[246] = 36825;
			array[247] = 40952;
			array[248] = 28183;
			array[249] = 32310;
			array[250] = 20053;
			array[251] = 24180;
			array[252] = 11923;
			array[253] = 16050;
			array[254] = 3793;
			array[255] = 7920;
			// The field is assigned only after all 256 slots are filled, so Compute never sees a
			// partly built table.
			this.crctab = array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			unchecked
			{
				// Because the register starts at zero and the loop body never runs for an empty
				// input, an empty array yields {0, 0}.
				ushort crc = 0;
				foreach (byte value in bytes)
				{
					// The register's high byte is XORed with the input byte to choose an entry,
					// and that entry is XORed into the register shifted left by eight; the ushort
					// cast drops the bits shifted out. Example: for input {0x01} from a zero
					// register the index is 1, so the register becomes 4129 (0x1021).
					crc = (ushort)(this.crctab[(byte)((crc >> 8) ^ value)] ^ (ushort)(crc << 8));
				}
				// This rebinds only the local parameter, so the caller's input array is left
				// unchanged.
				bytes = BitConverter.GetBytes(crc);
				// BitConverter uses the host's byte order, so on a little-endian host the reversal
				// puts the register's high byte first; {0x01} then gives {0x10, 0x21}.
				Array.Reverse(bytes);
				return bytes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memoryStream = new MemoryStream(Bytes);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			// A negative Offset throws. An Offset past the end is accepted, and ReadBytes then
			// returns an empty array, which gives the zero checksum.
			binaryReader.BaseStream.Position = Offset;
			// ReadBytes stops at the end of the data, so a Length that runs past the end covers
			// only the bytes that exist, with no padding or exception. A negative Length throws.
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			// Closing the reader has already closed this stream, so this second close does nothing
			// further.
			memoryStream.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			// The method rewinds to the start wherever the caller left the position, so the stream
			// must support seeking.
			binaryReader.BaseStream.Position = 0L;
			// The checked cast throws OverflowException for streams longer than int.MaxValue bytes
			// instead of wrapping to a wrong length.
			byte[] bytes = binaryReader.ReadBytes(checked((int)Stream.Length));
			// Closing the reader also closes the caller's stream.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			// The caller's current position is overwritten. If the stream ends before Length
			// bytes, the shorter read is checksummed as is.
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			// The whole file is loaded into memory; ComputeFileRange reads only the requested
			// bytes.
			byte[] bytes = System.IO.File.ReadAllBytes(File);
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			// The file is opened read-only with FileShare.Read, so other readers may hold it, but
			// the open fails if another handle already has it open for writing.
			BinaryReader binaryReader = new BinaryReader(new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read));
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			// This releases the file handle, because closing the reader closes the FileStream it
			// wraps.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// The Base64 text is decoded and the bytes are mapped as ASCII, so any byte above 127
			// becomes '?'. Malformed Base64 throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
