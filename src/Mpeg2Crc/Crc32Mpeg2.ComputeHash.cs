/*
 * Computes a 32-bit CRC fed most-significant bit first, using a 256-entry table written out value
 * by value in the constructor rather than derived at run time. ComputeHash(byte[]) is where the
 * CRC is computed: the array, stream and file overloads only gather bytes and delegate to it. The
 * register starts at all ones and is returned without inversion, as four bytes. ComputeHash only
 * reads the table, so one instance serves repeated calls. DecodeBase64 is static and touches none
 * of it.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Mpeg2Crc
{
    public partial class Crc32Mpeg2
    {
        /// <summary>
        /// Lookup table indexed by the register's top byte XOR the incoming byte, so it must hold
        /// exactly 256 entries in index order. Each entry is the value XORed into the register
        /// after its 8-bit left shift, and changing one entry changes the result for every input
        /// that reaches that index.
        /// </summary>
        private uint[] crctab;

        /// <summary>
        /// Fills a local array and only then assigns it to crctab, so crctab stays null until the
        /// last statement runs. ComputeHash reads crctab without a check and relies on the
        /// constructor having completed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Crc32Mpeg2()
        {
            uint[] array = new uint[256];
            // Entry 0 is zero, so a byte equal to the register's current top byte adds nothing and
            // the step is a plain 8-bit left shift. For example, 0xFF fed to the initial register
            // 0xFFFFFFFF leaves 0xFFFFFF00.
            array[0] = 0U;
            // Each value is tied to the index in its brackets, not to the order of the statements,
            // because ComputeHash looks entries up by index.
            array[1] = 79764919U;
            array[2] = 159529838U;
            array[3] = 222504665U;
            array[4] = 319059676U;
            array[5] = 398814059U;
            array[6] = 445009330U;
            array[7] = 507990021U;
            array[8] = 638119352U;
            array[9] = 583659535U;
            array[10] = 797628118U;
            array[11] = 726387553U;
            array[12] = 890018660U;
            array[13] = 835552979U;
            array[14] = 1015980042U;
            array[15] = 944750013U;
            array[16] = 1276238704U;
            array[17] = 1221641927U;
            array[18] = 1167319070U;
            array[19] = 1095957929U;
            array[20] = 1595256236U;
            array[21] = 1540665371U;
            array[22] = 1452775106U;
            array[23] = 1381403509U;
            array[24] = 1780037320U;
            array[25] = 1859660671U;
            array[26] = 1671105958U;
            array[27] = 1733955601U;
            array[28] = 2031960084U;
            array[29] = 2111593891U;
            array[30] = 1889500026U;
            array[31] = 1952343757U;
            array[32] = 2552477408U;
            array[33] = 2632100695U;
            array[34] = 2443283854U;
            array[35] = 2506133561U;
            array[36] = 2334638140U;
            array[37] = 2414271883U;
            array[38] = 2191915858U;
            array[39] = 2254759653U;
            array[40] = 3190512472U;
            array[41] = 3135915759U;
            array[42] = 3081330742U;
            array[43] = 3009969537U;
            array[44] = 2905550212U;
            array[45] = 2850959411U;
            array[46] = 2762807018U;
            array[47] = 2691435357U;
            array[48] = 3560074640U;
            array[49] = 3505614887U;
            array[50] = 3719321342U;
            array[51] = 3648080713U;
            array[52] = 3342211916U;
            array[53] = 3287746299U;
            array[54] = 3467911202U;
            array[55] = 3396681109U;
            array[56] = 4063920168U;
            array[57] = 4143685023U;
            array[58] = 4223187782U;
            array[59] = 4286162673U;
            array[60] = 3779000052U;
            array[61] = 3858754371U;
            array[62] = 3904687514U;
            array[63] = 3967668269U;
            array[64] = 881225847U;
            array[65] = 809987520U;
            array[66] = 1023691545U;
            array[67] = 969234094U;
            array[68] = 662832811U;
            array[69] = 591600412U;
            array[70] = 771767749U;
            array[71] = 717299826U;
            array[72] = 311336399U;
            array[73] = 374308984U;
            array[74] = 453813921U;
            array[75] = 533576470U;
            array[76] = 25881363U;
            array[77] = 88864420U;
            array[78] = 134795389U;
            array[79] = 214552010U;
            array[80] = 2023205639U;
            array[81] = 2086057648U;
            array[82] = 1897238633U;
            array[83] = 1976864222U;
            array[84] = 1804852699U;
            array[85] = 1867694188U;
            array[86] = 1645340341U;
            array[87] = 1724971778U;
            array[88] = 1587496639U;
            array[89] = 1516133128U;
            array[90] = 1461550545U;
            array[91] = 1406951526U;
            array[92] = 1302016099U;
            array[93] = 1230646740U;
            array[94] = 1142491917U;
            array[95] = 1087903418U;
            array[96] = 2896545431U;
            array[97] = 2825181984U;
            array[98] = 2770861561U;
            array[99] = 2716262478U;
            array[100] = 3215044683U;
            array[101] = 3143675388U;
            array[102] = 3055782693U;
            array[103] = 3001194130U;
            array[104] = 2326604591U;
            array[105] = 2389456536U;
            array[106] = 2200899649U;
            array[107] = 2280525302U;
            array[108] = 2578013683U;
            array[109] = 2640855108U;
            array[110] = 2418763421U;
            array[111] = 2498394922U;
            array[112] = 3769900519U;
            array[113] = 3832873040U;
            array[114] = 3912640137U;
            array[115] = 3992402750U;
            array[116] = 4088425275U;
            array[117] = 4151408268U;
            array[118] = 4197601365U;
            array[119] = 4277358050U;
            array[120] = 3334271071U;
            array[121] = 3263032808U;
            array[122] = 3476998961U;
            array[123] = 3422541446U;
            array[124] = 3585640067U;
            array[125] = 3514407732U;
            array[126] = 3694837229U;
            array[127] = 3640369242U;
            // Indices 128 to 255 are reached when exactly one of the register's bit 31 and the
            // incoming byte's bit 7 is set, since the index is their XOR.
            array[128] = 1762451694U;
            array[129] = 1842216281U;
            array[130] = 1619975040U;
            array[131] = 1682949687U;
            array[132] = 2047383090U;
            array[133] = 2127137669U;
            array[134] = 1938468188U;
            array[135] = 2001449195U;
            array[136] = 1325665622U;
            array[137] = 1271206113U;
            array[138] = 1183200824U;
            array[139] = 1111960463U;
            array[140] = 1543535498U;
            array[141] = 1489069629U;
            array[142] = 1434599652U;
            array[143] = 1363369299U;
            array[144] = 622672798U;
            array[145] = 568075817U;
            array[146] = 748617968U;
            array[147] = 677256519U;
            array[148] = 907627842U;
            array[149] = 853037301U;
            array[150] = 1067152940U;
            array[151] = 995781531U;
            array[152] = 51762726U;
            array[153] = 131386257U;
            array[154] = 177728840U;
            array[155] = 240578815U;
            array[156] = 269590778U;
            array[157] = 349224269U;
            array[158] = 429104020U;
            array[159] = 491947555U;
            array[160] = 4046411278U;
            array[161] = 4126034873U;
            array[162] = 4172115296U;
            array[163] = 4234965207U;
            array[164] = 3794477266U;
            array[165] = 3874110821U;
            array[166] = 3953728444U;
            array[167] = 4016571915U;
            array[168] = 3609705398U;
            array[169] = 3555108353U;
            array[170] = 3735388376U;
            array[171] = 3664026991U;
            array[172] = 3290680682U;
            array[173] = 3236090077U;
            array[174] = 3449943556U;
            array[175] = 3378572211U;
            array[176] = 3174993278U;
            array[177] = 3120533705U;
            array[178] = 3032266256U;
            array[179] = 2961025959U;
            array[180] = 2923101090U;
            array[181] = 2868635157U;
            array[182] = 2813903052U;
            array[183] = 2742672763U;
            array[184] = 2604032198U;
            array[185] = 2683796849U;
            array[186] = 2461293480U;
            array[187] = 2524268063U;
            array[188] = 2284983834U;
            array[189] = 2364738477U;
            array[190] = 2175806836U;
            array[191] = 2238787779U;
            array[192] = 1569362073U;
            array[193] = 1498123566U;
            array[194] = 1409854455U;
            array[195] = 1355396672U;
            array[196] = 1317987909U;
            array[197] = 1246755826U;
            array[198] = 1192025387U;
            array[199] = 1137557660U;
            array[200] = 2072149281U;
            array[201] = 2135122070U;
            array[202] = 1912620623U;
            array[203] = 1992383480U;
            array[204] = 1753615357U;
            array[205] = 1816598090U;
            array[206] = 1627664531U;
            array[207] = 1707420964U;
            array[208] = 295390185U;
            array[209] = 358241886U;
            array[210] = 404320391U;
            array[211] = 483945776U;
            array[212] = 43990325U;
            array[213] = 106832002U;
            array[214] = 186451547U;
            array[215] = 266083308U;
            array[216] = 932423249U;
            array[217] = 861060070U;
            array[218] = 1041341759U;
            array[219] = 986742920U;
            array[220] = 613929101U;
            array[221] = 542559546U;
            array[222] = 756411363U;
            array[223] = 701822548U;
            array[224] = 3316196985U;
            array[225] = 3244833742U;
            array[226] = 3425377559U;
            array[227] = 3370778784U;
            array[228] = 3601682597U;
            array[229] = 3530312978U;
            array[230] = 3744426955U;
            array[231] = 3689838204U;
            array[232] = 3819031489U;
            array[233] = 3881883254U;
            array[234] = 3928223919U;
            array[235] = 4007849240U;
            array[236] = 4037393693U;
            array[237] = 4100235434U;
            array[238] = 4180117107U;
            array[239] = 4259748804U;
            array[240] = 2310601993U;
            array[241] = 2373574846U;
            array[242] = 2151335527U;
            array[243] = 2231098320U;
            array[244] = 2596047829U;
            array[245] = 2659030626U;
            array[246] = 2470359227U;
            array[247] = 2550115596U;
            array[248] = 2947551409U;
            array[249] = 2876312838U;
            array[250] = 2788305887U;
            array[251] = 2733848168U;
            array[252] = 3165939309U;
            array[253] = 3094707162U;
            array[254] = 3040238851U;
            // Index 255 is reached, for example, by feeding byte 0x00 to the initial register
            // 0xFFFFFFFF, whose top byte 0xFF XOR 0x00 is 255.
            array[255] = 2985771188U;
            // After this assignment the hashing methods only read crctab.
            crctab = array;
        }

        /// <summary>
        /// Always returns four bytes. The register starts at all ones and is not inverted, so empty
        /// input returns FF FF FF FF, and a null array throws as soon as the foreach starts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(byte[] bytes)
        {
            uint num = uint.MaxValue;
            foreach (byte b in bytes)
            {
                // The top byte XOR b selects the entry, which is XORed into the register shifted
                // left by 8. Masking with 255U keeps the index inside 0..255, though num >> 24
                // already fits in a byte.
                num = (num << 8 ^ crctab[(int)((num >> 24 ^ b) & 255U)]);
            }
            // BitConverter writes host byte order; reversing gives the most significant byte first
            // on a little-endian host, so 0xFFFFFF00 comes out as FF FF FF 00.
            bytes = BitConverter.GetBytes(num);
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Wraps Bytes in a MemoryStream to cut out a range. ReadBytes returns fewer bytes, or
        /// none, when the range passes the end, so only the bytes present are hashed; a negative
        /// Offset or Length throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(byte[] Bytes, long Offset, int Length)
        {
            MemoryStream memoryStream = new MemoryStream(Bytes);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            memoryStream.Close();
            return this.ComputeHash(array);
        }

        /// <summary>
        /// Rewinds to position 0, so Stream must be seekable, and hashes its full length; the
        /// checked cast throws OverflowException above int.MaxValue bytes. Closing the reader also
        /// closes Stream, so the caller cannot read it afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(Stream Stream)
        {
            BinaryReader binaryReader = new BinaryReader(Stream);
            binaryReader.BaseStream.Position = 0L;
            byte[] array = binaryReader.ReadBytes(checked((int)Stream.Length));
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        /// <summary>
        /// Starts at Offset whatever the stream's current position. Like the overload above, it
        /// closes Stream when done and hashes fewer bytes if the range runs past the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeHash(Stream Stream, long Offset, int Length)
        {
            BinaryReader binaryReader = new BinaryReader(Stream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        /// <summary>
        /// Loads the whole file into memory before hashing, so memory use grows with file size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeFileHash(string File)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(File);
            return this.ComputeHash(bytes);
        }

        /// <summary>
        /// Opens the file read-only with read sharing. Closing the reader also closes the
        /// FileStream, and a range past the end hashes only the bytes that exist.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeFileHash(string File, long Offset, int Length)
        {
            FileStream fileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binaryReader = new BinaryReader(fileStream);
            binaryReader.BaseStream.Position = Offset;
            byte[] array = binaryReader.ReadBytes(Length);
            binaryReader.Close();
            return this.ComputeHash(array);
        }

        /// <summary>
        /// Decodes Base64 to bytes and then reads them as ASCII. Invalid Base64 throws
        /// FormatException, bytes above 0x7F come back as '?', and no instance state is used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public static string DecodeBase64(string str)
        {
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
