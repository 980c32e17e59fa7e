/*
 * Each checksum or hash class becomes one Job, which binds a fresh instance's six overloads to
 * delegates: whole array, array range, whole stream, stream range, file and file range. All()
 * yields the jobs in a fixed order. Jobs hands only their names to xUnit, and each test rebuilds
 * the list and picks its job by name with Get, so no instance is shared between tests. Single-byte
 * results are wrapped into one-byte arrays. The keyed classes take their expected value from the
 * framework class given the instance's own key. Further tests pin down Murmur and SuperFastHash
 * mixing, an empty Modbus input, stream ownership, 32-bit wraparound and the linearity of
 * written-out CRC tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The checksum and hash classes: each one's check value for "123456789", and that its range,
    /// stream, stream range, file and file range overloads hash exactly the same bytes.
    /// </summary>
    public class ChecksumTests
    {
        /// <summary>
        /// Every hex value in All() is the expected result for these nine ASCII bytes, except for
        /// the keyed jobs, which compute theirs.
        /// </summary>
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");
        // The check bytes at offset 3, with other bytes on both sides.
        private static readonly byte[] Padded = new byte[] { 0x61, 0x62, 0xFF }.Concat(Check).Concat(new byte[] { 0, 0x79, 0x7A }).ToArray();

        /// <summary>
        /// One class's overloads as delegates, plus its expected bytes. Name is both the xUnit case
        /// label and the key Get searches for, so it must be unique across All(): Get uses Single.
        /// </summary>
        public sealed class Job
        {
            public string Name;
            /// <summary>
            /// This is a delegate rather than bytes so that K can replace it. The keyed jobs pass
            /// null hex, and Hex(null) would throw only if this delegate were ever called before K
            /// replaced it.
            /// </summary>
            public Func<byte[]> Expected;
            public Func<byte[], byte[]> Bytes;
            /// <summary>
            /// Takes an array, an offset and a length. The tests always call it as (Padded, 3, 9).
            /// </summary>
            public Func<byte[], long, int, byte[]> Range;
            public Func<MemoryStream, byte[]> Stream;
            /// <summary>
            /// Takes the stream plus an offset and a length within it. It is given a new stream at
            /// position 0.
            /// </summary>
            public Func<MemoryStream, long, int, byte[]> StreamRange;
            /// <summary>
            /// Takes a file path. The file-range delegate below also takes an offset and a length
            /// within the file.
            /// </summary>
            public Func<string, byte[]> File;
            public Func<string, long, int, byte[]> FileRange;
        }

        /// <summary>
        /// Reads two hex digits per byte, left to right, so "0376E6E7" becomes { 0x03, 0x76, 0xE6,
        /// 0xE7 }. A class must return its value in that byte order to match. An odd trailing digit
        /// is dropped.
        /// </summary>
        private static byte[] Hex(string hex) =>
            Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();

        /// <summary>
        /// The name comes from the array delegate's declaring type and method, for example
        /// "HashFixer.Sdbm.ComputeHash". Expected parses the hex only when it is called.
        /// </summary>
        private static Job J(string hex, Func<byte[], byte[]> b, Func<byte[], long, int, byte[]> r, Func<MemoryStream, byte[]> s,
            Func<MemoryStream, long, int, byte[]> sr, Func<string, byte[]> f, Func<string, long, int, byte[]> fr) =>
            new Job { Name = b.Method.DeclaringType.FullName + "." + b.Method.Name, Expected = () => Hex(hex),
                Bytes = b, Range = r, Stream = s, StreamRange = sr, File = f, FileRange = fr };

        // The classes whose hash method takes an optional seed.
        private static Job Seeded(string name, Job job)
        {
            // A method with an optional seed won't convert as a method group to Func<byte[],
            // byte[]>, so the caller wraps it in a lambda. That lambda's Method belongs to a
            // closure, not to the hash class, so the name is set here by hand. It must match the
            // InlineData strings below.
            job.Name = name;
            return job;
        }

        // The classes that return a single byte.
        private static Job J(string hex, Func<byte[], byte> b, Func<byte[], long, int, byte> r, Func<MemoryStream, byte> s,
            Func<MemoryStream, long, int, byte> sr, Func<string, byte> f, Func<string, long, int, byte> fr)
        {
            // Each single-byte result becomes a one-element array, so these classes go through the
            // same assertions as the array-returning ones.
            var job = J(hex, x => new[] { b(x) }, (x, o, l) => new[] { r(x, o, l) }, x => new[] { s(x) },
                (x, o, l) => new[] { sr(x, o, l) }, x => new[] { f(x) }, (x, o, l) => new[] { fr(x, o, l) });
            // The inner J would take its name from the wrapping lambda, so the name is taken from
            // b instead, for example "MaximCrc.Crc8Maxim.Compute".
            job.Name = b.Method.DeclaringType.FullName + "." + b.Method.Name;
            return job;
        }

        // The keyed classes draw a random key: the expected value is the framework's own class
        // given the key that the class holds.
        private static Job K(object keyed, Func<byte[], KeyedHashAlgorithm> framework, Job job)
        {
            // The private instance field "Hash" is read by reflection and cast to
            // KeyedHashAlgorithm. A class without that field makes GetValue fail. The key is read
            // once, when the job is built.
            var key = ((KeyedHashAlgorithm)keyed.GetType().GetField("Hash", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyed)).Key;
            // The expected value is computed lazily, by the framework class over Check with the
            // same key. The range, stream and file overloads must then all agree with it.
            job.Expected = () => framework(key).ComputeHash(Check);
            return job;
        }

        /// <summary>
        /// Each enumeration constructs new instances, so the keyed classes draw new keys on every
        /// call to Get. Each braced block gives its own c to its delegates.
        /// </summary>
        private static IEnumerable<Job> All()
        {
            { var c = new HashFixer.Sdbm(); yield return J("68A07035", c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeFileHash, c.ComputeFileHash); }
            // The Cng, Csp and Managed variants of each SHA size share one expected digest, so all
            // of them must agree.
            const string sha1 = "F7C3BC1D808E04732ADF679965CCC34CA7AE3441";
            const string sha256 = "15E2B0D3C33891EBB0F1EF609EC419420C20E320CE94C65FBC8C3312448EB225";
            const string sha384 = "EB455D56D2C1A69DE64E832011F3393D45F3FA31D6842F21AF92D2FE469C499DA5E3179847334A18479C8D1DEDEA1BE3";
            { var c = new HashFixer.Sha1Cng(); yield return J(sha1, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha1Csp(); yield return J(sha1, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha256Cng(); yield return J(sha256, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha256Csp(); yield return J(sha256, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha256Managed(); yield return J(sha256, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha384Cng(); yield return J(sha384, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha384Csp(); yield return J(sha384, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new HashFixer.Sha384Managed(); yield return J(sha384, c.HashBytes, c.HashBytes, c.HashStream, c.HashStream, c.HashFile, c.HashFile); }
            { var c = new Bzip2Crc.Crc32Bzip2(); yield return J("FC891918", c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeFileHash, c.ComputeFileHash); }
            { var c = new JamCrc.Crc32Jam(); yield return J("340BC6D9", c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeFileHash, c.ComputeFileHash); }
            { var c = new MaximCrc.Crc8Maxim(); yield return J("A1", c.Compute, c.ComputeBytes, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new Mpeg2Crc.Crc32Mpeg2(); yield return J("0376E6E7", c.Compute, c.ComputeBytes, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new Mpeg2Crc.Crc32Mpeg2(); yield return J("0376E6E7", c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeHash, c.ComputeFileHash, c.ComputeFileHash); }
            { var c = new PosixCrc.Crc32Posix(); yield return J("377A6011", c.Compute, c.ComputeBytes, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new KermitCrc.Crc16Kermit(); yield return J("8921", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new IbmCrc.Crc16Ibm(); yield return J("FEE8", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new CcittCrc.Crc16Ccitt(); yield return J("31C3", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum16(); yield return J("01DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum24(); yield return J("0001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum40(); yield return J("00000001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum48(); yield return J("0000000001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum56(); yield return J("000000000001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum32(); yield return J("000001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Checksum64(); yield return J("00000000000001DD", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeMemoryStream, c.ComputeFile, c.ComputeFileRange); }
            // The Cng and Csp MD5 classes are held to the same digest.
            const string md5 = "25F9E794323B453885F5181F1B624D0B";
            { var c = new HashFixer.Md5Cng(); yield return J(md5, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Md5Csp(); yield return J(md5, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Ripemd160Managed(); yield return J("D3D0379126C1E5E0BA70AD6E5E53FF6AEAB9F4FA", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.JenkinsOneAtATime(); yield return J("C66B58C5", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.HmacSha384(); yield return K(c, k => new HMACSHA384(k), J(null, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.HmacSha256(); yield return K(c, k => new HMACSHA256(k), J(null, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.HmacSha1(); yield return K(c, k => new HMACSHA1(k), J(null, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.HmacSha512(); yield return K(c, k => new HMACSHA512(k), J(null, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.MacTripleDes(); yield return K(c, k => new MACTripleDES(k), J(null, c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new Lsb1021Crc.Crc16Lsb1021(); yield return J("0C73", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new X25Crc.Crc16X25(); yield return J("906E", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new OpenPgpCrc.Crc24OpenPgp(); yield return J("21CF02", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new BytePairCrc.Crc16BytePair(); yield return J("56A6", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new CcittFalseCrc.Crc16CcittFalse(); yield return J("29B1", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new AugCcittCrc.Crc16AugCcitt(); yield return J("E5CC", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new ArcCrc.Crc16Arc(); yield return J("BB3D", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new XmodemCrc.Crc16Xmodem(); yield return J("31C3", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new ModbusCrc.Crc16Modbus(); yield return J("4B37", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new IsoHdlcCrc.Crc32IsoHdlc(); yield return J("CBF43926", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.JsHash(); yield return J("90A4224B", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.RsHash(); yield return J("704952E9", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.ElfHash(); yield return J("0678AEE9", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.Murmur2ZeroSeed(); yield return Seeded("HashFixer.Murmur2ZeroSeed.Compute", J("DCCB0167", x => c.Compute(x), c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.Murmur2MaxSeed(); yield return Seeded("HashFixer.Murmur2MaxSeed.Compute", J("A1C1E4A4", x => c.Compute(x), c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.Murmur1MaxSeed(); yield return Seeded("HashFixer.Murmur1MaxSeed.Compute", J("56CECFEE", x => c.Compute(x), c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.Murmur1ZeroSeed(); yield return Seeded("HashFixer.Murmur1ZeroSeed.Compute", J("E9B7BC47", x => c.Compute(x), c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange)); }
            { var c = new HashFixer.SuperFastHash(); yield return J("7A93BD40", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new HashFixer.XorChecksum(); yield return J("31", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
            { var c = new CrcElfHash.CrcHash(); yield return J("CBFD397C", c.Compute, c.ComputeRange, c.ComputeStream, c.ComputeStreamRange, c.ComputeFile, c.ComputeFileRange); }
        }

        /// <summary>
        /// All() is enumerated anew on each call. Single throws if no job, or more than one job,
        /// has the name.
        /// </summary>
        private static Job Get(string name) => All().Single(j => j.Name == name);

        /// <summary>
        /// Only the name reaches the test case. Each test rebuilds its job through Get.
        /// </summary>
        public static IEnumerable<object[]> Jobs => All().Select(j => new object[] { j.Name });

        [Theory]
        [MemberData(nameof(Jobs))]
        public void GivesTheCheckValue(string job)
        {
            var j = Get(job);
            // The whole-array overload over Check must give the job's expected bytes.
            Assert.Equal(j.Expected(), j.Bytes(Check));
        }

        [Theory]
        [MemberData(nameof(Jobs))]
        public void RangeStreamAndFileOverloadsHashExactlyTheirBytes(string job)
        {
            var j = Get(job);
            var expected = j.Expected();
            // Padded has three foreign bytes on each side, so offset 3 with length 9 must hash
            // exactly Check.
            Assert.Equal(expected, j.Range(Padded, 3, 9));
            // The whole-stream overload rewinds a stream left at its end.
            var stream = new MemoryStream(Check);
            // The stream is left at its end. An overload that read from the current position would
            // hash nothing and miss the expected value.
            stream.Position = stream.Length;
            Assert.Equal(expected, j.Stream(stream));
            // The new stream starts at position 0, so the range is counted from the stream's
            // start.
            Assert.Equal(expected, j.StreamRange(new MemoryStream(Padded), 3, 9));
            // Both paths are new, empty temporary files, written just below.
            string file = Path.GetTempFileName(), padded = Path.GetTempFileName();
            try
            {
                // One file holds Check alone and the other holds Padded, for the file and
                // file-range overloads.
                File.WriteAllBytes(file, Check);
                File.WriteAllBytes(padded, Padded);
                Assert.Equal(expected, j.File(file));
                // This reads the 9 bytes at offset 3 of the padded file.
                Assert.Equal(expected, j.FileRange(padded, 3, 9));
            }
            finally
            {
                // The finally block deletes both files even when an assertion above fails.
                File.Delete(file);
                File.Delete(padded);
            }
        }

        // Murmur2 shifts each block unsigned; Murmur1 and Murmur2 mix every tail byte, in its
        // place, before the tail's multiply.
        [Theory]
        [InlineData("HashFixer.Murmur2ZeroSeed.Compute", "Tr", "DD3BD59C")]
        [InlineData("HashFixer.Murmur2ZeroSeed.Compute", "abcd", "26873021")]
        [InlineData("HashFixer.Murmur2MaxSeed.Compute", "Tr", "042C991A")]
        [InlineData("HashFixer.Murmur1MaxSeed.Compute", "Tr", "B8128117")]
        [InlineData("HashFixer.Murmur1ZeroSeed.Compute", "Tr", "AF2C1AF2")]
        public void MurmurMixesWholeBlocksAndEveryTailByte(string job, string text, string hash)
        {
            // "Tr" is two bytes and so only a tail, with no whole 4-byte block. "abcd" is exactly
            // one block with no tail. Together they isolate each part of the mixing.
            Assert.Equal(Hex(hash), Get(job).Bytes(Encoding.ASCII.GetBytes(text)));
        }

        [Fact]
        public void SuperFastHashMixesTheWholeShiftedHalfWord()
        {
            // "hello" is five bytes: one four-byte block and a one-byte tail.
            Assert.Equal(Hex("B09DC87B"), new HashFixer.SuperFastHash().Compute(Encoding.ASCII.GetBytes("hello")));
        }

        [Fact]
        public void ModbusCrcOfNothingIsItsStartValue()
        {
            // With no input bytes, no step changes the register, so the result is the start value
            // FF FF.
            Assert.Equal(Hex("FFFF"), new ModbusCrc.Crc16Modbus().Compute(new byte[0]));
        }

        [Fact]
        public void Checksum40LeavesTheCallersStreamOpen()
        {
            // The range call runs first and may leave the stream anywhere. The whole-stream call
            // must still return the sum of all of Padded. The stream must be undisposed
            // afterwards, since a disposed MemoryStream reports CanRead false.
            var sum = new HashFixer.Checksum40();
            var stream = new MemoryStream(Padded);
            Assert.Equal(sum.Compute(Check), sum.ComputeMemoryStream(stream, 3, 9));
            Assert.Equal(sum.Compute(Padded), sum.ComputeStream(stream));
            Assert.True(stream.CanRead);
        }

        [Fact]
        public void Checksum32WrapsPast32Bits()
        {
            // 16843010 bytes of 0xFF sum to 16843010 × 255 = 4294967550, which is 2^32 + 254. Kept
            // to 32 bits this is 254, or 000000FE.
            Assert.Equal(Hex("000000FE"), new HashFixer.Checksum32().Compute(Enumerable.Repeat((byte)0xFF, 16843010).ToArray()));
        }

        // A CRC is linear: for one-byte inputs, C(x) ^ C(y) ^ C(0) == C(x ^ y). Each x reaches its
        // own entry of a written-out table, so a wrong entry, which the check value may miss,
        // breaks the rule.
        [Theory]
        [InlineData("Mpeg2Crc.Crc32Mpeg2.Compute")]
        [InlineData("Mpeg2Crc.Crc32Mpeg2.ComputeHash")]
        [InlineData("IbmCrc.Crc16Ibm.Compute")]
        [InlineData("CcittCrc.Crc16Ccitt.Compute")]
        [InlineData("Lsb1021Crc.Crc16Lsb1021.Compute")]
        [InlineData("X25Crc.Crc16X25.Compute")]
        public void WrittenOutTablesAreLinear(string job)
        {
            // The single-byte inputs are run through the array overload only.
            var crc = Get(job).Bytes;
            // C(0), the CRC of one zero byte, carries the start and final-XOR constants. XORing it
            // in cancels the copy that the other two terms add.
            var zero = crc(new byte[1]);
            // x runs over all 256 byte values and y over the eight single bits 1, 2, 4 … 128.
            // Every table entry is reached, and each one is tied to its one-bit neighbours.
            for (int x = 0; x < 256; x++)
                for (int y = 1; y < 256; y <<= 1)
                {
                    // This is an element-wise XOR of three equal-length results. Zip pairs the
                    // bytes in order.
                    var sum = crc(new[] { (byte)x }).Zip(crc(new[] { (byte)y }), (a, b) => (byte)(a ^ b)).Zip(zero, (a, b) => (byte)(a ^ b));
                    Assert.Equal(crc(new[] { (byte)(x ^ y) }), sum);
                }
        }
    }
}
