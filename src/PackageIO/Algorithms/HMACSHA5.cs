/*
 * Computes HMAC-SHA-512 tags with the framework HMACSHA512 class, either in one call through
 * Compute or in pieces through TransformBlock calls that end with TransformFinalBlock. The Key
 * setter rejects keys shorter than 64 bytes before they reach the wrapped HMAC. Only
 * TransformFinalBlock stores its result in Hash for GetHashBytes, and Compute leaves Hash
 * unchanged. Clear rebuilds the HMAC with the current key.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using ProtectionRuntime = eghH0PDkxMy44o0Ag8.eDGH3yY9xKBRXVYTBk;
using StringTable = eXcBPfGsdVXNOGbqXy.eoUtdDNeNtotxJud5E;


namespace PackageIO.Algorithms
{
    public class HMACSHA5
    {
        /// <summary>
        /// Carries the key and the running state of a TransformBlock sequence; Clear replaces this
        /// instance.
        /// </summary>
        private HMACSHA512 HMAC;
        /// <summary>
        /// Holds 64 zero bytes until TransformFinalBlock stores a real tag.
        /// </summary>
        private byte[] Hash;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACSHA5() : base()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            // Starts with a random key from the framework, so tags are not reproducible until Key
            // is set.
            HMAC = new HMACSHA512();
            Hash = new byte[64];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACSHA5(byte[] Key) : this()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            // Runs after this(), so the random key is overwritten, and a null or under-64-byte key
            // throws.
            this.Key = Key;
        }

        public int MinimumKeySize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Equals the 64-byte SHA-512 tag length held in Hash.
                return 64;
            }
        }

        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return HMAC.Key;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Example: a 32-byte key throws; a 64-byte key is accepted.
                if (value is null || value.Length < MinimumKeySize)
                {
                    throw new CryptographicException(StringTable.ekkti3r40(14910));
                }

                HMAC.Key = value;
            }
        }

        public byte[] GetHashBytes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Hands out the stored array itself and not a copy.
                return Hash;
            }
        }

        /// <summary>
        /// A null output buffer means the bytes only feed the running tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Index, uint Length)
        {
            // Convert.ToInt32 throws OverflowException above int.MaxValue rather than wrapping.
            HMAC.TransformBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length), null, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Length)
        {
            TransformBlock(Buffer, 0U, Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer)
        {
            TransformBlock(Buffer, 0U, Convert.ToUInt32(Buffer.Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
        {
            // The final tag is the return value, and GetHashBytes gives it too.
            HMAC.TransformFinalBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length));
            return Hash = HMAC.Hash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
        {
            return TransformFinalBlock(Buffer, 0U, Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer)
        {
            return TransformFinalBlock(Buffer, 0U, Convert.ToUInt32(Buffer.Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Index, uint Length)
        {
            // Hash is not touched here, so GetHashBytes keeps the previous TransformFinalBlock
            // tag.
            return HMAC.ComputeHash(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer, uint Length)
        {
            return Compute(Buffer, 0U, Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Buffer)
        {
            return Compute(Buffer, Convert.ToUInt32(Buffer.Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Key is read from the old HMAC before the assignment, so the same key carries over
            // and partial input is lost.
            HMAC = new HMACSHA512(Key);
            Hash = new byte[64];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
