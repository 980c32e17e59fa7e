/*
 * Computes RIPEMD-160 digests by wrapping RIPEMD160Managed, either in one Compute call or by
 * feeding chunks through TransformBlock and ending with one TransformFinalBlock. It takes no key.
 * Unsigned offsets and lengths are converted to int under checked arithmetic, so values above
 * int.MaxValue raise OverflowException. The incremental result is kept for GetHashBytes, and Clear
 * starts a fresh digest.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace PackageIO.Algorithms {
    public class RIPEMD160 {
        RIPEMD160Managed RIPE;
        /// <summary>
        /// Holds the 20-byte digest from the last TransformFinalBlock; it stays all zero bytes
        /// until then, and Compute leaves it untouched.
        /// </summary>
        byte[] Hash;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RIPEMD160() {
            RIPE = new RIPEMD160Managed();
            Hash = new byte[20];
        }

        public byte[] GetHashBytes => Hash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Index, uint Length) {
            checked {
                // A null output buffer only advances the running state. With Index 4 and Length
                // 10, bytes 4 through 13 are fed in.
                RIPE.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Length) => TransformBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer) => TransformBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length) {
            checked { RIPE.TransformFinalBlock(Buffer, (int)Index, (int)Length); }
            // Saving the digest here is what GetHashBytes returns afterwards.
            return Hash = RIPE.Hash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length) => TransformFinalBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer) => TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Index, uint Length) {
            // The one-shot digest is returned directly and does not replace the stored Hash field.
            return checked(RIPE.ComputeHash(Buffer, (int)Index, (int)Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Length) => Compute(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer) => Compute(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            // A new instance drops any partial chunk input, and the zeroed field marks that no
            // digest has been finished.
            RIPE = new RIPEMD160Managed();
            Hash = new byte[20];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => GC.SuppressFinalize(this);
    }
}
