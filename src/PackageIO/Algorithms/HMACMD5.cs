/*
 * Computes HMAC-MD5 codes over byte ranges by wrapping the framework HMACMD5 class, either in one
 * Compute call or by feeding chunks through TransformBlock and ending with one
 * TransformFinalBlock. Every overload takes unsigned offsets and lengths and converts them to int
 * under checked arithmetic, so a value above int.MaxValue raises OverflowException instead of
 * wrapping to a negative number. The incremental result is kept for GetHashBytes, and Clear
 * rebuilds the wrapped object with the same key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace PackageIO.Algorithms {
    public class HMACMD5 {
        System.Security.Cryptography.HMACMD5 HMAC;
        /// <summary>
        /// Holds the 16-byte result of the last TransformFinalBlock; until then it is all zero
        /// bytes, and Compute never updates it.
        /// </summary>
        byte[] Hash;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACMD5() {
            HMAC = new System.Security.Cryptography.HMACMD5();
            Hash = new byte[16];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACMD5(byte[] Key) : this() {
            this.Key = Key;
        }

        /// <summary>
        /// Matches the 16-byte MD5 output size; the Key setter rejects anything shorter, so a
        /// 15-byte key throws while 16 or 64 bytes pass.
        /// </summary>
        public int MinimumKeySize => 16;

        public byte[] Key {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => HMAC.Key;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if(value == null || value.Length < MinimumKeySize) {
                    throw new CryptographicException("HMAC-MD5 Key has a minimum key-size of 16  bytes!");
                }
                HMAC.Key = value;
            }
        }

        public byte[] GetHashBytes => Hash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Index, uint Length) {
            checked {
                // A null output buffer only advances the running state. With Index 4 and Length
                // 10, bytes 4 through 13 are fed in.
                HMAC.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Length) => TransformBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer) => TransformBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length) {
            checked { HMAC.TransformFinalBlock(Buffer, (int)Index, (int)Length); }
            // Stores the finished code in the field so GetHashBytes can return it later, which
            // Compute does not do.
            return Hash = HMAC.Hash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length) => TransformFinalBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer) => TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Index, uint Length) {
            return checked(HMAC.ComputeHash(Buffer, (int)Index, (int)Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Length) => Compute(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer) => Compute(Buffer, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            // Rebuilding from the current Key drops any partial TransformBlock input while keeping
            // the key, and the zeroed field again shows no finished result.
            HMAC = new System.Security.Cryptography.HMACMD5(Key);
            Hash = new byte[16];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => GC.SuppressFinalize(this);
    }
}
