namespace PackageIO.PublicKeyCryptography
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.CompilerServices;
    using global::System.Security.Cryptography;

    /// <summary>
    /// Provides access to DSA public-key cryptography.
    /// </summary>
    public class DSA
    {
        /// <summary>
        /// An instance of the DSACryptoServiceProvider class from the System.Security.Cryptography namespace.
        /// </summary>
        private DSACryptoServiceProvider Provider;

        /// <summary>
        /// An instance of the DSASignatureFormatter class from the System.Security.Cryptography namespace.
        /// </summary>
        private DSASignatureFormatter Formatter;

        /// <summary>
        /// An instance of the DSASignatureDeformatter class from the System.Security.Cryptography namespace.
        /// </summary>
        private DSASignatureDeformatter Deformatter;

        /// <summary>
        /// Starts a DSA encryptor with default key parameters and the specified hashing algorithm.
        /// </summary>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DSA(string Algorithm = "sha-1")
        {
            // The provider starts with its own new key; the formatter and deformatter are built
            // after it, because both sign and verify with this provider's current key.
            this.Provider = new DSACryptoServiceProvider();
            this.Formatter = new DSASignatureFormatter(this.Provider);
            // The DSA formatter and deformatter accept only a name that maps to SHA-1 and throw
            // for any other. An unrecognized Algorithm therefore fails in the constructor.
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new DSASignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Starts a DSA encryptor with the specified key parameters and hashing algorithm.
        /// </summary>
        /// <param name="Parameters">The key parameters.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DSA(DSAParameters Parameters, string Algorithm = "sha-1")
        {
            this.Provider = new DSACryptoServiceProvider();
            // Signing needs X, the private value, in Parameters. Without it the instance can only
            // verify.
            this.Provider.ImportParameters(Parameters);
            this.Formatter = new DSASignatureFormatter(this.Provider);
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new DSASignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Starts a DSA encryptor with a key BLOB and the specified hashing algorithm
        /// </summary>
        /// <param name="CspBlob">The key BLOB.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DSA(byte[] CspBlob, string Algorithm = "sha-1")
        {
            this.Provider = new DSACryptoServiceProvider();
            // A public-key BLOB leaves the instance able to verify only.
            this.Provider.ImportCspBlob(CspBlob);
            this.Formatter = new DSASignatureFormatter(this.Provider);
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new DSASignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Gets or sets the key parameters.
        /// </summary>
        public DSAParameters Parameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Exporting with private parameters throws a CryptographicException when only a
                // public key is loaded.
                return this.Provider.ExportParameters(true);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The formatter and deformatter share this provider, so they follow the new key.
                this.Provider.ImportParameters(value);
            }
        }

        /// <summary>
        /// Gets or sets the key BLOB.
        /// </summary>
        public byte[] CspBlob
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.ExportCspBlob(true);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Provider.ImportCspBlob(value);
            }
        }

        /// <summary>
        /// Gets a string that contains the key exchange algorithm associated with the current key.
        /// </summary>
        public string KeyExchangeAlgorithm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.KeyExchangeAlgorithm;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the current key is a public-key-only key.
        /// </summary>
        public bool PublicKeyOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.PublicOnly;
            }
        }

        /// <summary>
        /// Gets the name of the object identifier (OID) representing an algorithm suitable for signing data.
        /// </summary>
        public string SignatureAlgorithm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.SignatureAlgorithm;
            }
        }

        /// <summary>
        /// Gets a System.Security.Cryptography.CspKeyContainerInfo object that describes 
        /// additional information about a cryptographic key pair.
        /// </summary>
        public CspKeyContainerInfo CspKeyContainerInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.CspKeyContainerInfo;
            }
        }

        /// <summary>
        /// Gets the key sizes that are supported by the asymmetric algorithm.
        /// </summary>
        public KeySizes[] LegalKeySizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Provider.LegalKeySizes;
            }
        }

        /// <summary>
        /// Computes the signature for the specified data.
        /// </summary>
        /// <param name="Buffer">The input data for which to compute the hash.</param>
        /// <param name="Index">The offset into the data.</param>
        /// <param name="Length">The amount of data to be hashed.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer, uint Index, uint Length)
        {
            // DSA signing through this provider always hashes with SHA-1, which is why there is no
            // algorithm argument. The signature is 40 bytes, in two 20-byte halves. It differs on
            // every call because signing uses a fresh random value, so check a signature by
            // verifying it, never by comparing bytes.
            return this.Provider.SignData(Buffer, (int)Index, (int)Length);
        }

        /// <summary>
        /// Computes the signature for the specified data.
        /// </summary>
        /// <param name="Buffer">The input data for which to compute the hash.</param>
        /// <param name="Length">The amount of data to be hashed.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer, uint Length)
        {
            // Signs the first Length bytes of Buffer.
            return this.SignData(Buffer, 0, Length);
        }

        /// <summary>
        /// Computes the signature for the specified data.
        /// </summary>
        /// <param name="Buffer">The input data for which to compute the hash.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer)
        {
            // A null Buffer throws a NullReferenceException here, before the provider is reached.
            return this.SignData(Buffer, 0, (uint)Buffer.Length);
        }

        /// <summary>
        /// Verifies that a digital signature is valid by determining the hash 
        /// value in the signature using the provided public key and comparing it to the hash value of the supplied data.
        /// </summary>
        /// <param name="Buffer">The signed data.</param>
        /// <param name="Signature">The signature to be verified.</param>
        /// <returns>true if the signature is valid; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool VerifyData(byte[] Buffer, byte[] Signature)
        {
            // Hashes Buffer with SHA-1 and returns false on a mismatch rather than throwing.
            return this.Provider.VerifyData(Buffer, Signature);
        }

        /// <summary>
        /// Computes the signature for the specified hash value.
        /// </summary>
        /// <param name="Hash">The input data for which to compute the hash.</param>
        /// <param name="Index">The offset into the hash.</param>
        /// <param name="Length">The amount of hash to be signed.</param>
        /// <param name="Algorithm">The name of the hash algorithm that is used to generate the hash value.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignHash(byte[] Hash, uint Index, uint Length, string Algorithm = "sha-1")
        {
            // The Length bytes from Index must be a 20-byte SHA-1 digest, and Algorithm has to
            // name SHA-1.
            return this.Provider.SignHash(Hash.Skip((int)Index).Take((int)Length).ToArray(), Algorithm);
        }

        /// <summary>
        /// Verifies the signature of a hash value using the provided public key.
        /// </summary>
        /// <param name="Hash">The hash value of the signed data.</param>
        /// <param name="Signature">The signature to be verified.</param>
        /// <param name="Algorithm">The name of the hash algorithm used to generate the hash value.</param>
        /// <returns>true if the signature is valid; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool VerifyHash(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
        {
            // The provider takes the algorithm before the signature, the reverse of this method's
            // parameter order.
            return this.Provider.VerifyHash(Hash, Algorithm, Signature);
        }

        /// <summary>
        /// Determines whether the signature for a specified hash value is valid.
        /// </summary>
        /// <param name="Hash">The hash value of the data that is signed with the key.</param>
        /// <param name="Signature">The signature data to be verified.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can 
        /// be any implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>true if the signature is valid for the specified hash value; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateSignature(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
        {
            // SetHashAlgorithm throws for anything but SHA-1, so Algorithm can only restate it.
            this.Deformatter.SetHashAlgorithm(Algorithm);
            return this.Deformatter.VerifySignature(Hash, Signature);
        }

        /// <summary>
        /// Creates a signature for a specified hash value.
        /// </summary>
        /// <param name="Hash">The hash value of the data to be signed.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>The signature for the specified hash value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GenerateSignature(byte[] Hash, string Algorithm = "sha-1")
        {
            this.Formatter.SetHashAlgorithm(Algorithm);
            // Hash must be 20 bytes, a SHA-1 digest.
            return this.Formatter.CreateSignature(Hash);
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Provider.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
