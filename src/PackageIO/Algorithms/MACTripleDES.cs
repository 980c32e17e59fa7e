/*
 * Computes Triple-DES message authentication codes by wrapping the framework MACTripleDES class,
 * either in one Compute call or by feeding chunks through TransformBlock and ending with one
 * TransformFinalBlock. Unlike the HMAC wrappers, the key must be exactly 16 or 24 bytes rather
 * than at least some minimum, and that check runs before the key reaches the wrapped object.
 * Unsigned offsets and lengths are converted to int under checked arithmetic, so values above
 * int.MaxValue raise OverflowException. The incremental result is kept for GetHashBytes, and Clear
 * rebuilds the wrapped object with the same key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace PackageIO.Algorithms {
    public class MACTripleDES {
        System.Security.Cryptography.MACTripleDES MAC;
        /// <summary>
        /// Holds the 8-byte code from the last TransformFinalBlock; it stays all zero bytes until
        /// then, and Compute leaves it untouched.
        /// </summary>
        byte[] Hash;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MACTripleDES() {
            MAC = new System.Security.Cryptography.MACTripleDES();
            Hash = new byte[8];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MACTripleDES(byte[] Key) : this() {
            this.Key = Key;
        }

        /// <summary>
        /// Only 16 or 24 bytes pass, the two- and three-key sizes that Triple-DES takes. Null
        /// counts as invalid, so it gets the same exception as a wrong size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ValidKeySize(byte[] Key) {
            if(Key == null) {
                return false;
            }
            uint Size = (uint)Key.Length;
            // A 20-byte key fails here, and so does a 32-byte one, while 16 and 24 reach the true
            // branch.
            if(Size != 16 && Size != 24) {
                return false;
            }
            return true;
        }

        public byte[] Key {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => MAC.Key;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if(!ValidKeySize(value)) {
                    // The size is checked before assignment, so on failure the wrapped object
                    // keeps its previous key.
                    throw new CryptographicException("TDES key size has to match 16 or 24 bytes!");
                }
                MAC.Key = value;
            }
        }
        public byte[] GetHashBytes => Hash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Index, uint Length) {
            checked {
                // A null output buffer only advances the running state, so chunks can be fed one
                // after another before the final call.
                MAC.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Length) => TransformBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer) => TransformBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length) {
            checked { MAC.TransformFinalBlock(Buffer, (int)Index, (int)Length); }
            // Saving the finished code here is what GetHashBytes returns afterwards.
            return Hash = MAC.Hash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length) => TransformFinalBlock(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer) => TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Index, uint Length) {
            // The one-shot result is returned directly and does not replace the stored Hash field.
            return checked(MAC.ComputeHash(Buffer, (int)Index, (int)Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Length) => Compute(Buffer, 0, Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer) => Compute(Buffer, 0, (uint)Buffer.Length);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            // Reconstructing with the current Key drops any partial chunk input, and the zeroed
            // field marks that no code has been finished yet.
            MAC = new System.Security.Cryptography.MACTripleDES(Key);
            Hash = new byte[8];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => GC.SuppressFinalize(this);
    }
}
