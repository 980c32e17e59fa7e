/*
 * Encrypts and decrypts with AES through AesCryptoServiceProvider, using either a generated key
 * and IV or ones the caller passes in. All calls share one encryptor and one decryptor. A stream
 * is fed through TransformBlock and ended with TransformFinalBlock, and each call picks its
 * direction with a Mode value. Setting Key, InitializationVector or CipherMode replaces both
 * transforms, so any state held for a stream in progress is lost.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using ProtectionRuntime = eghH0PDkxMy44o0Ag8.eDGH3yY9xKBRXVYTBk;


namespace PackageIO.Encryption
{
    /// <summary>
    /// Wraps AesCryptoServiceProvider with one encryptor and one decryptor, built from the key,
    /// IV and mode in the constructor and again whenever one of them is set.
    /// </summary>
    public class AES
    {
        /// <summary>
        /// Source of the key, IV and mode each new transform pair is built from.
        /// </summary>
        private AesCryptoServiceProvider Provider;
        private ICryptoTransform Encryptor;
        private ICryptoTransform Decryptor;
        /// <summary>
        /// Receives a new array on every TransformBlock call, so arrays returned earlier are never
        /// overwritten.
        /// </summary>
        private byte[] Block;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AES() : base()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            Provider = new AesCryptoServiceProvider();
            // Key and IV are random, so another party must read Key and InitializationVector to
            // decrypt the output.
            Provider.GenerateKey();
            Provider.GenerateIV();
            // The transforms capture Key, IV and CipherMode when created. Setting Key,
            // InitializationVector or CipherMode builds them again; KeySize does not reach them.
            Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
            Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AES(byte[] Key, byte[] IV) : base()
        {
            ProtectionRuntime.EBnUTbJzdU2nV();

            Provider = new AesCryptoServiceProvider();
            // The provider setters only accept 16, 24 or 32-byte keys and a 16-byte IV; other
            // lengths throw CryptographicException before any transform exists.
            Provider.Key = Key;
            Provider.IV = IV;
            Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
            Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidKeySize(int Size)
        {
            // Size is in bits: 128, 192 and 256 return true, and 100 returns false.
            return Provider.ValidKeySize(Size);
        }

        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.Key;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Provider.Key = value;
                // Provider.Key is assigned first so both new transforms pair the new key with the
                // current IV.
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        public byte[] InitializationVector
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.IV;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Provider.IV = value;
                // Building a new pair after each setter means a Key and IV change made one after
                // the other briefly yields a pair with the new key and old IV, and that pair is
                // discarded.
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        public int KeySize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.KeySize;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Provider.KeySize = value;
            }
        }

        public KeySizes[] LegalBlockSizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.LegalBlockSizes;
            }
        }

        public KeySizes[] LegalKeySizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.LegalKeySizes;
            }
        }

        public CipherMode CipherMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Provider.Mode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Provider.Mode = value;
                // Under ECB the IV has no effect, but the pair is still rebuilt.
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
        {
            // The output holds the bytes written for the Length bytes read from Buffer starting at
            // Index. A decryptor that pads holds back the last block until the next call, so its
            // output can be a block shorter.
            Block = new byte[Convert.ToInt32(Length)];
            // Any Mode value other than Decrypt takes the encrypt branch.
            if (Mode == Mode.Decrypt)
            {
                // Block is cut to the count the decryptor reports. Example with padding: a first
                // call with 48 bytes returns 32, and a later TransformFinalBlock with an empty
                // buffer releases the held 16 bytes with the padding removed.
                Array.Resize(ref Block, Decryptor.TransformBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length), Block, 0));
            }
            else
            {
                // The encrypt output is not trimmed, so Block stays Length bytes; Length has to be
                // a whole number of 16-byte blocks.
                Encryptor.TransformBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length), Block, 0);
            }

            return Block;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, uint Length, Mode Mode)
        {
            return TransformBlock(Buffer, 0U, Length, Mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, Mode Mode)
        {
            // Buffer must not be null because its Length is read first.
            return TransformBlock(Buffer, 0U, Convert.ToUInt32(Buffer.Length), Mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
        {
            if (Mode == Mode.Decrypt)
            {
                // Ends decryption by combining any held block with this range and stripping the
                // padding.
                return Decryptor.TransformFinalBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length));
            }

            // With padding the output is rounded up to whole blocks: 20 input bytes give 32, and
            // 32 give 48.
            return Encryptor.TransformFinalBlock(Buffer, Convert.ToInt32(Index), Convert.ToInt32(Length));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length, Mode Mode)
        {
            return TransformFinalBlock(Buffer, 0U, Length, Mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformFinalBlock(byte[] Buffer, Mode Mode)
        {
            return TransformFinalBlock(Buffer, 0U, Convert.ToUInt32(Buffer.Length), Mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The transforms are released before the provider they were created from.
            Encryptor.Dispose();
            Decryptor.Dispose();
            Provider.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
