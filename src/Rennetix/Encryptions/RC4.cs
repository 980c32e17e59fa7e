namespace Rennetix.Encryptions
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Security.Cryptography;

    /// <summary>
    /// Provides access to the RC4 symmetric-cipher.
    /// </summary>
    public class RC4 : IDisposable, ICloneable
    {
        /// <summary>
        /// The lookup table of symmetric-key.
        /// </summary>
        private uint[] Table;

        /// <summary>
        /// The symmetric-key.
        /// </summary>
        private byte[] xKey;

        /// <summary>
        /// The state table iterator.
        /// </summary>
        private int IndexI;

        /// <summary>
        /// The second internal iterator.
        /// </summary>
        private int IndexJ;

        /// <summary>
        /// Starts the RC4 symmetric-cipher encryptor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RC4() : base()
        {
            // Table stays null until a key is set, so Key must be assigned before any transform.
            this.xKey = null;
        }

        /// <summary>
        /// Starts the RC4 symmetric-cipher encryptor with the specified key.
        /// </summary>
        /// <param name="Key">The symmetric-key.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RC4(ref byte[] Key) : base()
        {
            // The Key setter copies the array, so the caller's array is not kept and later changes
            // to it have no effect.
            this.Key = Key;
        }

        /// <summary>
        /// Generates the state table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenerateTable()
        {
            if (this.xKey == null || this.xKey.Length == 0)
                throw new CryptographicException("Key not set.");

            if (this.Table != null)
                this.Table = null;
            // The state starts as the identity permutation, with Table[k] = k.
            this.Table = new uint[256];
            int key;
            for (key = 0; key <= 255; key++)
                this.Table[key] = Convert.ToUInt32(key);

            uint outIndex = 0u;
            uint temp = 0u;
            for (key = 0; key <= 255; key++)
            {
                // Each key-scheduling step sets outIndex to (outIndex + Table[key] + key byte) mod
                // 256. A key shorter than 256 bytes repeats; with a 5-byte key, step 7 uses key
                // byte 7 % 5 = 2.
                outIndex = (outIndex + this.Table[key] + this.xKey[key % this.xKey.Length]) % 256u;
                temp = this.Table[Convert.ToInt32(outIndex)];
                this.Table[Convert.ToInt32(outIndex)] = this.Table[key];
                this.Table[key] = temp;
            }
        }

        /// <summary>
        /// Performs data encryption/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        /// <param name="Index">The buffer offset.</param>
        /// <param name="Count">The desired amount to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Core(ref byte[] Data, int Index, int Count)
        {
            // A Count of 0 is accepted and changes nothing, but an empty Data array throws even
            // then.
            if (Data == null || Data.Length == 0 || Index > Data.Length || Index + Count > Data.Length)
                throw new ArgumentException("Index or Count arguments is invalid.");

            uint temp = 0u;

            for (int i = Index; i <= Index + Count - 1; i++)
            {
                // IndexI, IndexJ and Table persist between calls, so the keystream continues.
                // Transforming 10 bytes and then 6 gives the same output as 16 bytes at once.
                // Encryption and decryption are the same XOR, so decrypting needs the state the
                // encryption started from, either through Reset or a fresh instance with the same
                // key.
                this.IndexI = (this.IndexI + 1) % 256;
                this.IndexJ = Convert.ToInt32((this.IndexJ + this.Table[this.IndexI]) % 256L);
                temp = this.Table[this.IndexI];
                this.Table[this.IndexI] = this.Table[this.IndexJ];
                this.Table[this.IndexJ] = temp;
                // Table entries stay within 0 to 255, so the XOR fits a byte and Convert.ToByte
                // does not throw.
                Data[i] = Convert.ToByte(Data[i] ^ this.Table[Convert.ToInt32((this.Table[this.IndexI] + this.Table[this.IndexJ]) % 256u)]);
            }
        }

        /// <summary>
        /// Gets or sets the symmetric-key.
        /// </summary>
        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This returns the stored array itself, so changes made through it take effect at
                // the next Reset.
                return this.xKey;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null || value.Length == 0)
                    throw new CryptographicException("The key are not specified.");

                if (this.xKey != null)
                    this.xKey = null;

                this.xKey = new byte[value.Length];

                Array.Copy(value, 0, this.xKey, 0, value.Length);
                // Both indices are zeroed and the table is rebuilt, so the new key's keystream
                // starts from its first byte.
                this.IndexI = 0;
                this.IndexJ = 0;
                this.GenerateTable();

                value = null;
            }
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        /// <param name="Index">The buffer offset.</param>
        /// <param name="Count">The desired amount to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(ref byte[] Data, int Index, int Count)
        {
            this.Core(ref Data, Index, Count);
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        /// <param name="Count">The desired amount to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(ref byte[] Data, int Count)
        {
            this.TransformBlock(ref Data, 0, Count);
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformBlock(ref byte[] Data)
        {
            this.TransformBlock(ref Data, 0, Data.Length);
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        /// <param name="Index">The buffer offset.</param>
        /// <param name="Count">The desired amount to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformFinalBlock(ref byte[] Data, int Index, int Count)
        {
            // This does the same as TransformBlock, and nothing is reset after the last block.
            this.Core(ref Data, Index, Count);
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        /// <param name="Count">The desired amount to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformFinalBlock(ref byte[] Data, int Count)
        {
            this.TransformFinalBlock(ref Data, 0, Count);
        }

        /// <summary>
        /// Performs data encrypytion/decryption.
        /// </summary>
        /// <param name="Data">The data to be encrypted/decrypted.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformFinalBlock(ref byte[] Data)
        {
            this.TransformFinalBlock(ref Data, 0, Data.Length);
        }

        /// <summary>
        /// Resets the RC4 to the previous state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Both indices are zeroed and the table is rebuilt from the stored key, which restarts
            // the keystream from its first byte.
            this.IndexI = 0;
            this.IndexJ = 0;
            this.GenerateTable();
        }

        /// <summary>
        /// Clones the RC4 object.
        /// </summary>
        /// <returns>A copy of the RC4 object with the same key and state.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone()
        {
            RC4 Copy = new RC4();
            // The key and table are copied, not shared, so the clone and the original advance
            // independently from the same point.
            Copy.xKey = this.xKey == null ? null : (byte[])this.xKey.Clone();
            Copy.Table = this.Table == null ? null : (uint[])this.Table.Clone();
            Copy.IndexI = this.IndexI;
            Copy.IndexJ = this.IndexJ;
            return Copy;
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // After this the instance has no key or table and needs a new Key before use.
            this.Table = null;
            this.xKey = null;
            GC.Collect(GC.GetGeneration(this), GCCollectionMode.Default);
        }

        #endregion
    }
}
