/*
 * Hashes a byte array to a 32-bit value by mixing it 32 bits at a time, then mixing a 1–3 byte
 * tail, then running a final avalanche. The class keeps no state, so calls are independent and the
 * order of calls doesn't matter. The range, stream and file methods collect the bytes and hand
 * them to Compute. The result comes back as a 4-byte array, except for empty input.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace HashFixer
{
    public class SuperFastHash
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuperFastHash() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] bytes)
        {
            byte[] result;
            var length = bytes.Length;

            // Empty input returns a single zero byte rather than four bytes, so callers that
            // expect four bytes must handle this case.
            if (length == 0)
            {
                result = new byte[1];
                result[0] = 0;
                return result;
            }

            // The hash is seeded with the byte count, so inputs that differ only in trailing zero
            // bytes still hash differently.
            var hash = Convert.ToUInt32(length);

            // length & 3 is the tail size and length >> 2 the number of whole 4-byte blocks; for
            // example, 6 bytes give one block and a 2-byte tail.
            var remainder = length & 3;
            var blocks = length >> 2;

            var position = 0;

            while (blocks > 0)
            {
                // Each block is read as two 16-bit words in host byte order; the second word is
                // shifted left by 11 and XORed in, and the whole value is then mixed by shifts and
                // adds.
                hash = (uint)unchecked(hash + BitConverter.ToUInt16(bytes, position));
                var temp = (uint)(BitConverter.ToUInt16(bytes, position + 2) << 11) ^ hash;
                hash = (hash << 16) ^ temp;
                hash = unchecked(hash + (hash >> 11));

                position = unchecked(position + 4);

                blocks = unchecked(blocks - 1);
            }

            // Subtracting 1 maps a tail of 1, 2 or 3 bytes to cases 0, 1 and 2. A tail of 0
            // becomes −1, matches no case and skips the tail mixing.
            switch (remainder - 1)
            {
                case 0:
                    hash = unchecked(hash + bytes[position]);
                    hash = hash ^ (hash << 10);
                    hash = unchecked(hash + (hash >> 1));
                    break;
                case 1:
                    hash = unchecked(hash + BitConverter.ToUInt16(bytes, position));
                    hash = hash ^ (hash << 11);
                    hash = unchecked(hash + (hash >> 17));
                    break;
                case 2:
                    hash = unchecked(hash + BitConverter.ToUInt16(bytes, position));
                    hash = hash ^ (hash << 16);
                    // For a 3-byte tail, the first two bytes go in as a 16-bit word and the third
                    // byte is shifted into bits 18–25.
                    hash = hash ^ ((uint)bytes[position + 2] << 18);

                    hash = unchecked(hash + (hash >> 11));
                    break;
            }

            // These six shift/XOR/add steps spread every input bit across the whole word before
            // output.
            hash = hash ^ (hash << 3);
            hash = unchecked(hash + (hash >> 5));
            hash = hash ^ (hash << 4);
            hash = unchecked(hash + (hash >> 17));
            hash = hash ^ (hash << 25);
            hash = unchecked(hash + (hash >> 6));

            // The result is reversed into most-significant-first order on little-endian hosts.
            bytes = BitConverter.GetBytes(hash);
            Array.Reverse(bytes);

            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            var MemStream = new System.IO.MemoryStream(Bytes);
            var BinRead = new System.IO.BinaryReader(MemStream);
            // If Offset is at or past the end, ReadBytes returns an empty array and the result is
            // the 1-byte empty-input value.
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();
            MemStream.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(System.IO.Stream Stream)
        {
            // Closing the reader also closes the stream that was passed in.
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = 0L;
            // Reading starts from position 0, so the stream's current position is ignored. Lengths
            // above int.MaxValue throw OverflowException.
            var OutBytes = BinRead.ReadBytes(checked((int)Stream.Length));
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(System.IO.Stream Stream, long Offset, int Length)
        {
            var BinRead = new System.IO.BinaryReader(Stream);
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            var OutBytes = tormetro_world_cup_hash_fixer.My.MyProject.Computer.FileSystem.ReadAllBytes(File);

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length)
        {
            var TheStream = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            var BinRead = new System.IO.BinaryReader(TheStream);
            BinRead.BaseStream.Position = Offset;
            var OutBytes = BinRead.ReadBytes(Length);
            BinRead.Close();

            return Compute(OutBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // Throws FormatException for malformed Base64, and bytes above 0x7F decode to '?'.
            return System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
        }

    }
}
