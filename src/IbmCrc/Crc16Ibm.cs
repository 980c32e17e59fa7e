/*
 * Computes a 16-bit table-driven cyclic redundancy check with the same update as the CCITT-named
 * class: a zero start, one table lookup per byte and the high byte consumed first. Only the
 * literal values of the lookup table differ. The constructor builds the table once, and Compute
 * walks the input and returns the register as two bytes. The array, stream and file methods only
 * gather bytes and delegate to Compute. The stream and file variants move the read position and
 * close what they read from.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace IbmCrc
{
	public class Crc16Ibm
	{
		/// <summary>
		/// It is read only by Compute, at the index formed by the register's high byte XORed with
		/// the input byte, and no method changes it after construction.
		/// </summary>
		private ushort[] crctab;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Crc16Ibm()
		{
			// The values are fixed literals, so every checksum depends on them exactly; an edited
			// entry silently changes results for any input that indexes it.
			ushort[] array = new ushort[256];
			array[0] = 0;
			array[1] = 32773;
			array[2] = 32783;
			array[3] = 10;
			array[4] = 32795;
			array[5] = 30;
			array[6] = 20;
			array[7] = 32785;
			array[8] = 32819;
			array[9] = 54;
			array[10] = 60;
			array[11] = 32825;
			array[12] = 40;
			array[13] = 32813;
			array[14] = 32807;
			array[15] = 34;
			array[16] = 32867;
			array[17] = 102;
			array[18] = 108;
			array[19] = 32873;
			array[20] = 120;
			array[21] = 32893;
			array[22] = 32887;
			array[23] = 114;
			array[24] = 80;
			array[25] = 32853;
			array[26] = 32863;
			array[27] = 90;
			array[28] = 32843;
			array[29] = 78;
			array[30] = 68;
			array[31] = 32833;
			array[32] = 32963;
			array[33] = 198;
			array[34] = 204;
			array[35] = 32969;
			array[36] = 216;
			array[37] = 32989;
			array[38] = 32983;
			array[39] = 210;
			array[40] = 240;
			array[41] = 33013;
			array[42] = 33023;
			array[43] = 250;
			array[44] = 33003;
			array[45] = 238;
			array[46] = 228;
			array[47] = 32993;
			array[48] = 160;
			array[49] = 32933;
			array[50] = 32943;
			array[51] = 170;
			array[52] = 32955;
			array[53] = 190;
			array[54] = 180;
			array[55] = 32945;
			array[56] = 32915;
			array[57] = 150;
			array[58] = 156;
			array[59] = 32921;
			array[60] = 136;
			array[61] = 32909;
			array[62] = 32903;
			array[63] = 130;
			array[64] = 33155;
			array[65] = 390;
			array[66] = 396;
			array[67] = 33161;
			array[68] = 408;
			array[69] = 33181;
			array[70] = 33175;
			array[71] = 402;
			array[72] = 432;
			array[73] = 33205;
			array[74] = 33215;
			array[75] = 442;
			array[76] = 33195;
			array[77] = 430;
			array[78] = 420;
			array[79] = 33185;
			array[80] = 480;
			array[81] = 33253;
			array[82] = 33263;
			array[83] = 490;
			array[84] = 33275;
			array[85] = 510;
			array[86] = 500;
			array[87] = 33265;
			array[88] = 33235;
			array[89] = 470;
			array[90] = 476;
			array[91] = 33241;
			array[92] = 456;
			array[93] = 33229;
			array[94] = 33223;
			array[95] = 450;
			array[96] = 320;
			array[97] = 33093;
			array[98] = 33103;
			array[99] = 330;
			array[100] = 33115;
			array[101] = 350;
			array[102] = 340;
			array[103] = 33105;
			array[104] = 33139;
			array[105] = 374;
			array[106] = 380;
			array[107] = 33145;
			array[108] = 360;
			array[109] = 33133;
			array[110] = 33127;
			array[111] = 354;
			array[112] = 33059;
			array[113] = 294;
			array[114] = 300;
			array[115] = 33065;
			array[116] = 312;
			array[117] = 33085;
			array[118] = 33079;
			array[119] = 306;
			array[120] = 272;
			array[121] = 33045;
			array[122] = 33055;
			array[123] = 282;
			array[124] = 33035;
			array[125] = 270;
			array[126] = 260;
			array[127] = 33025;
			array[128] = 33539;
			array[129] = 774;
			array[130] = 780;
			array[131] = 33545;
			array[132] = 792;
			array[133] = 33565;
			array[134] = 33559;
			array[135] = 786;
			array[136] = 816;
			array[137] = 33589;
			array[138] = 33599;
			array[139] = 826;
			array[140] = 33579;
			array[141] = 814;
			array[142] = 804;
			array[143] = 33569;
			array[144] = 864;
			array[145] = 33637;
			array[146] = 33647;
			array[147] = 874;
			array[148] = 33659;
			array[149] = 894;
			array[150] = 884;
			array[151] = 33649;
			array[152] = 33619;
			array[153] = 854;
			array[154] = 860;
			array[155] = 33625;
			array[156] = 840;
			array[157] = 33613;
			array[158] = 33607;
			array[159] = 834;
			array[160] = 960;
			array[161] = 33733;
			array[162] = 33743;
			array[163] = 970;
			array[164] = 33755;
			array[165] = 990;
			array[166] = 980;
			array[167] = 33745;
			array[168] = 33779;
			array[169] = 1014;
			array[170] = 1020;
			array[171] = 33785;
			array[172] = 1000;
			array[173] = 33773;
			array[174] = 33767;
			array[175] = 994;
			array[176] = 33699;
			array[177] = 934;
			array[178] = 940;
			array[179] = 33705;
			array[180] = 952;
			array[181] = 33725;
			array[182] = 33719;
			array[183] = 946;
			array[184] = 912;
			array[185] = 33685;
			array[186] = 33695;
			array[187] = 922;
			array[188] = 33675;
			array[189] = 910;
			array[190] = 900;
			array[191] = 33665;
			array[192] = 640;
			array[193] = 33413;
			array[194] = 33423;
			array[195] = 650;
			array[196] = 33435;
			array[197] = 670;
			array[198] = 660;
			array[199] = 33425;
			array[200] = 33459;
			array[201] = 694;
			array[202] = 700;
			array[203] = 33465;
			array[204] = 680;
			array[205] = 33453;
			array[206] = 33447;
			array[207] = 674;
			array[208] = 33507;
			array[209] = 742;
			array[210] = 748;
			array[211] = 33513;
			array[212] = 760;
			array[213] = 33533;
			array[214] = 33527;
			array[215] = 754;
			array[216] = 720;
			array[217] = 33493;
			array[218] = 33503;
			array[219] = 730;
			array[220] = 33483;
			array[221] = 718;
			array[222] = 708;
			array[223] = 33473;
			array[224] = 33347;
			array[225] = 582;
			array[226] = 588;
			array[227] = 33353;
			array[228] = 600;
			array[229] = 33373;
			array[230] = 33367;
			array[231] = 594;
			array[232] = 624;
			array[233] = 33397;
			array[234] = 33407;
			array[235] = 634;
			array[236] = 33387;
			array[237] = 622;
			array[238] = 612;
			array[239] = 33377;
			array[240] = 544;
			array[241] = 33317;
			array[242] = 33327;
			array[243] = 554;
			array[244] = 33339;
			array[245] = 574;
			array[246] = 564;
			array[247] = 33329;
			array[248] = 33299;
			array[249] = 534;
			array[250] = 540;
			array[251] = 33305;
			array[252] = 520;
			array[253] = 33293;
			array[254] = 33287;
			array[255] = 514;
			this.crctab = array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] Compute(byte[] bytes)
		{
			unchecked
			{
				// With a zero start an empty input produces {0, 0}.
				ushort crc = 0;
				foreach (byte value in bytes)
				{
					// The ushort cast discards bits shifted past 16. Example: {0x01, 0x00} first
					// sets the register to 32773 (0x8005). The second byte gives index 0x80 ^ 0x00
					// = 128, and 0x8005 << 8 truncates to 0x0500, so the register becomes 33539 ^
					// 0x0500 = 0x8603.
					crc = (ushort)(this.crctab[(byte)((crc >> 8) ^ value)] ^ (ushort)(crc << 8));
				}
				// Only the local reference is replaced; the caller's array is not modified.
				bytes = BitConverter.GetBytes(crc);
				// On a little-endian host the reversal puts the high byte first, so the example
				// above returns {0x86, 0x03}.
				Array.Reverse(bytes);
				return bytes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
		{
			MemoryStream memoryStream = new MemoryStream(Bytes);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			// A negative Offset throws; an Offset past the end makes the read return no bytes,
			// which gives the zero checksum.
			binaryReader.BaseStream.Position = Offset;
			// A Length beyond the remaining data yields a shorter array rather than an error.
			byte[] bytes = binaryReader.ReadBytes(Length);
			binaryReader.Close();
			memoryStream.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStream(Stream Stream)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			// The stream is rewound regardless of its current position, which requires a seekable
			// stream.
			binaryReader.BaseStream.Position = 0L;
			// Lengths above int.MaxValue throw OverflowException because of the checked cast.
			byte[] bytes = binaryReader.ReadBytes(checked((int)Stream.Length));
			// The caller's stream is closed along with the reader.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeStreamRange(Stream Stream, long Offset, int Length)
		{
			BinaryReader binaryReader = new BinaryReader(Stream);
			binaryReader.BaseStream.Position = Offset;
			// A short read at the end of the stream is checksummed without complaint.
			byte[] bytes = binaryReader.ReadBytes(Length);
			// The caller's stream is closed here too.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFile(string File)
		{
			// The whole file is read into memory before checksumming.
			byte[] bytes = System.IO.File.ReadAllBytes(File);
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ComputeFileRange(string File, long Offset, int Length)
		{
			// Opening fails if another handle already has the file open for writing, because only
			// FileShare.Read is granted.
			BinaryReader binaryReader = new BinaryReader(new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read));
			binaryReader.BaseStream.Position = Offset;
			byte[] bytes = binaryReader.ReadBytes(Length);
			// Closing the reader closes the file handle.
			binaryReader.Close();
			return this.Compute(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// Bytes outside ASCII decode to '?', and invalid Base64 throws FormatException.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}
	}
}
