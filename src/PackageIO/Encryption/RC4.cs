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

        private Byte[] Core(Byte[] Buffer, Int32 Index, Int32 Length)
        {
            Byte[] Buffer1, Buffer2;
            Byte Temporary;
            Int32 Code, Map;
            Byte XOR;
            Int32 Random, r;

            if (Key == null || Key.Length == 0) throw new CryptographicException("key is null");
            if (Buffer == null || Buffer.Length == 0) throw new CryptographicException("buffer is null");

            Buffer1 = new Byte[256];
            Buffer2 = new Byte[256];

            for (Random = 0; Random <= 255; Random++)
            {
                Buffer1[Random] = (Byte)Random;
                Buffer2[Random] = CryptoKey[Random % CryptoKey.Length];
            }

            Random = 0;

            for (r = 0; r <= 255; r++)
            {
                Random = (Random + Buffer1[r] + Buffer2[r]) % 256;
                Temporary = Buffer1[r];
                Buffer1[r] = Buffer1[Random];
                Buffer1[Random] = Temporary;
            }

            Code = Random = 0;

            for (r = Index; r < Index + Length; r++)
            {
                Code = (Code + 1) % 256;
                Random = (Random + Buffer1[Code]) % 256;
                Temporary = Buffer1[Code];
                Buffer1[Code] = Buffer1[Random];
                Buffer1[Random] = Temporary;
                XOR = (Byte)((Buffer1[Code] + Buffer1[Random]) % 256);
                Buffer[r] = (Byte)(Buffer[r] ^ Buffer1[XOR]);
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
