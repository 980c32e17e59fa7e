/*
 * Wraps the .NET Rijndael provider and keeps one encryptor and one decryptor built from the
 * current key, IV and cipher mode. The constructors and the Key, InitializationVector and
 * CipherMode setters rebuild both transforms, so later calls use the new settings. TransformBlock
 * runs whole middle blocks through the chosen direction into a new array. TransformFinalBlock
 * finishes a message and handles its padding. A message is processed as any number of
 * TransformBlock calls followed by one TransformFinalBlock call in the same direction.
 */
using System;
using System.Security.Cryptography;

namespace PackageIO.Encryption
{
    public class RijndaelManaged
    {
        private System.Security.Cryptography.RijndaelManaged Provider;
        private ICryptoTransform Encryptor;
        private ICryptoTransform Decryptor;
        /// <summary>
        /// Holds the output of the latest TransformBlock call; each call replaces it with a new
        /// array.
        /// </summary>
        private Byte[] Block;

        public RijndaelManaged()
        {
            Provider = new System.Security.Cryptography.RijndaelManaged();

            // Generates a random key and IV and leaves the provider's defaults of a 128-bit block,
            // CBC mode and PKCS7 padding. To decrypt elsewhere, read the key and IV back through
            // Key and InitializationVector.
            Provider.GenerateKey();
            Provider.GenerateIV();

            Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
            Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
        }

        public RijndaelManaged(Byte[] Key, Byte[] IV)
        {
            Provider = new System.Security.Cryptography.RijndaelManaged();

            // The key must be a legal Rijndael length (16, 24 or 32 bytes) and the IV must match
            // the block size, or the provider throws CryptographicException.
            Provider.Key = Key;
            Provider.IV = IV;

            Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
            Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
        }

        public Boolean ValidKeySize(Int32 Size) => Provider.ValidKeySize(Size);

        public Byte[] Key
        {
            get
            {
                return Provider.Key;
            }

            set
            {
                Provider.Key = value;
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        public Byte[] InitializationVector
        {
            get
            {
                return Provider.IV;
            }

            set
            {
                Provider.IV = value;
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        public Int32 KeySize
        {
            get
            {
                return Provider.KeySize;
            }

            set
            {
                Provider.KeySize = value;
            }
        }

        public KeySizes[] LegalBlockSizes
        {
            get
            {
                return Provider.LegalBlockSizes;
            }
        }

        public KeySizes[] LegalKeySizes
        {
            get
            {
                return Provider.LegalKeySizes;
            }
        }

        public CipherMode CipherMode
        {
            get
            {
                return Provider.Mode;
            }

            set
            {
                Provider.Mode = value;
                Encryptor = Provider.CreateEncryptor(Provider.Key, Provider.IV);
                Decryptor = Provider.CreateDecryptor(Provider.Key, Provider.IV);
            }
        }

        /// <summary>
        /// Index and Length are unsigned and are cast to Int32 for the transform. Length must be a
        /// multiple of the block size, which is 16 bytes by default.
        /// </summary>
        public Byte[] TransformBlock(Byte[] Buffer, UInt32 Index, UInt32 Length, Mode Mode)
        {
            Block = new Byte[Length];

            if (Mode == Mode.Decrypt)
            {
                // A decryptor that removes padding holds back the last block until the final call,
                // so it may write fewer bytes than it was given, such as 16 of 32. The count it
                // returns trims Block to the bytes actually produced.
                Array.Resize(ref Block, Decryptor.TransformBlock(Buffer, (Int32)Index, (Int32)Length, Block, 0));
            }
            else
            {
                Encryptor.TransformBlock(Buffer, (Int32)Index, (Int32)Length, Block, 0);
            }

            return Block;
        }

        public Byte[] TransformBlock(Byte[] Buffer, UInt32 Length, Mode Mode)
        {
            return TransformBlock(Buffer, 0U, Length, Mode);
        }

        public Byte[] TransformBlock(Byte[] Buffer, Mode Mode)
        {
            return TransformBlock(Buffer, 0U, (UInt32)Buffer.Length, Mode);
        }

        /// <summary>
        /// Ends the message. Encryption pads the data and returns the last ciphertext. Decryption
        /// also flushes any block that TransformBlock held back and strips the padding.
        /// </summary>
        public Byte[] TransformFinalBlock(Byte[] Buffer, UInt32 Index, UInt32 Length, Mode Mode)
        {
            if (Mode == Mode.Decrypt)
            {
                return Decryptor.TransformFinalBlock(Buffer, (Int32)Index, (Int32)Length);
            }
            else
            {
                return Encryptor.TransformFinalBlock(Buffer, (Int32)Index, (Int32)Length);
            }
        }

        public Byte[] TransformFinalBlock(Byte[] Buffer, UInt32 Length, Mode Mode)
        {
            return TransformFinalBlock(Buffer, 0U, Length, Mode);
        }

        public Byte[] TransformFinalBlock(Byte[] Buffer, Mode Mode)
        {
            return TransformFinalBlock(Buffer, 0U, (UInt32)Buffer.Length, Mode);
        }

        public void Dispose()
        {
            Encryptor.Dispose();
            Decryptor.Dispose();
            Provider.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
