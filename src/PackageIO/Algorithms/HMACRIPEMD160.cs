/*
 * Computes HMAC-RIPEMD-160 tags with the framework class of the same name, either in one call
 * through Compute or in pieces through TransformBlock calls that end with TransformFinalBlock. The
 * Key setter rejects short keys before they reach the wrapped HMAC. Only TransformFinalBlock
 * updates Hash, which GetHashBytes returns, while Compute leaves Hash unchanged. Clear puts in a
 * fresh HMAC with the same key, which drops any data fed so far.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using ProtectionRuntime = eghH0PDkxMy44o0Ag8.eDGH3yY9xKBRXVYTBk;
using StringTable = eXcBPfGsdVXNOGbqXy.eoUtdDNeNtotxJud5E;


namespace PackageIO.Algorithms
{
    public class HMACRIPEMD160
    {
        /// <summary>
        /// Holds the key and the running state of a TransformBlock sequence; Clear replaces this
        /// instance.
        /// </summary>
        private System.Security.Cryptography.HMACRIPEMD160 HMAC;
        /// <summary>
        /// Starts as 20 zero bytes, so GetHashBytes returns zeros until the first
        /// TransformFinalBlock.
        /// </summary>
        private byte[] Hash;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACRIPEMD160() : base()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            // The parameterless framework constructor gives the HMAC a random key, so its tags
            // match nothing elsewhere until Key is set.
            HMAC = new System.Security.Cryptography.HMACRIPEMD160();
            Hash = new byte[20];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HMACRIPEMD160(byte[] Key) : this()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            // Runs after this() has built the HMAC and goes through the Key setter, so a null or
            // short key throws here.
            this.Key = Key;
        }

        public int MinimumKeySize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Equals the 20-byte tag length used for Hash.
                return 20;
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
                // Example: a 16-byte key throws; a 20-byte or longer key is stored.
                if (value is null || value.Length < MinimumKeySize)
                {
                    throw new CryptographicException(StringTable.ekkti3r40(15022));
                }

                HMAC.Key = value;
            }
        }

        public byte[] GetHashBytes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the stored array itself, so a caller who changes it also changes what
                // later reads return.
                return Hash;
            }
        }

        /// <summary>
        /// A null output buffer means the bytes only feed the running tag and nothing is copied
        /// out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(byte[] Buffer, uint Index, uint Length)
        {
            // Values above int.MaxValue throw OverflowException in Convert.ToInt32.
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
            // Returns the 20-byte tag and keeps it in Hash for GetHashBytes.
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
            // Produces a one-shot tag over the range, and GetHashBytes still reports the last
            // TransformFinalBlock result.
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
            // Key is read from the old HMAC before the new one replaces it, so the key carries
            // over and pending input is discarded.
            HMAC = new System.Security.Cryptography.HMACRIPEMD160(Key);
            Hash = new byte[20];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
