/*
 * Encrypts or decrypts byte arrays in place with the RC4 stream cipher, using a key of 1 to 256
 * bytes. The Key setter checks the key. Every Encrypt and Decrypt overload goes to Core, which
 * rebuilds the cipher state from the key on each call. Each call therefore starts a fresh
 * keystream, and the same operation both encrypts and decrypts.
 */
using System;
using System.Security.Cryptography;

namespace PackageIO.Encryption
{
    public class RC4
    {
        private Byte[] CryptoKey;

        public RC4(Byte[] Key)
        {
            CryptoKey = null;
            // Goes through the property setter, so the constructor rejects a null, empty or
            // longer-than-256-byte key.
            this.Key = Key;
        }

        public Byte[] Key
        {
            get
            {
                return CryptoKey;
            }

            set
            {
                if (value == null || value.Length == 0) throw new CryptographicException("invalid key");
                if (value.Length < 1 || value.Length > 256) throw new CryptographicException("invalid key size");

                CryptoKey = value;
            }
        }

        /// <summary>
        /// Runs the key schedule, then XORs each byte in Buffer[Index] up to Buffer[Index + Length
        /// - 1] with the keystream. It writes into the caller's array and returns that same array,
        /// and a range running past the end throws IndexOutOfRangeException.
        /// </summary>
        private Byte[] Core(Byte[] Buffer, Int32 Index, Int32 Length)
        {
            Byte[] State, RepeatedKey;
            Byte Temporary;
            Int32 I, Map;
            Byte StreamIndex;
            Int32 J, r;

            if (Key == null || Key.Length == 0) throw new CryptographicException("key is null");
            if (Buffer == null || Buffer.Length == 0) throw new CryptographicException("buffer is null");

            State = new Byte[256];
            RepeatedKey = new Byte[256];

            for (J = 0; J <= 255; J++)
            {
                State[J] = (Byte)J;
                // Repeats the key to fill 256 bytes: with a 5-byte key, position 7 takes key byte
                // 7 % 5 = 2.
                RepeatedKey[J] = CryptoKey[J % CryptoKey.Length];
            }

            J = 0;

            for (r = 0; r <= 255; r++)
            {
                J = (J + State[r] + RepeatedKey[r]) % 256;
                Temporary = State[r];
                State[r] = State[J];
                State[J] = Temporary;
            }

            I = J = 0;

            for (r = Index; r < Index + Length; r++)
            {
                I = (I + 1) % 256;
                J = (J + State[I]) % 256;
                Temporary = State[I];
                State[I] = State[J];
                State[J] = Temporary;
                StreamIndex = (Byte)((State[I] + State[J]) % 256);
                Buffer[r] = (Byte)(Buffer[r] ^ State[StreamIndex]);
            }

            return Buffer;
        }

        public Byte[] Encrypt(Byte[] Buffer, Int32 Index, Int32 Length)
        {
            return Core(Buffer, Index, Length);
        }

        public Byte[] Encrypt(Byte[] Buffer, Int32 Length)
        {
            return Encrypt(Buffer, 0, Length);
        }

        public Byte[] Encrypt(Byte[] Buffer)
        {
            return Encrypt(Buffer, Buffer.Length);
        }

        public Byte[] Decrypt(Byte[] Buffer, Int32 Index, Int32 Length)
        {
            return Core(Buffer, Index, Length);
        }

        public Byte[] Decrypt(Byte[] Buffer, Int32 Length)
        {
            return Decrypt(Buffer, 0, Length);
        }

        public Byte[] Decrypt(Byte[] Buffer)
        {
            return Decrypt(Buffer, Buffer.Length);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
