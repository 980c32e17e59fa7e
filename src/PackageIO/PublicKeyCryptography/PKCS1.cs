namespace PackageIO.PublicKeyCryptography
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.CompilerServices;
    using global::System.Security.Cryptography;

    /// <summary>
    /// Provides access to PKCS #1 public-key cryptography.
    /// </summary>
    public class PKCS1
    {
        /// <summary>
        /// An instance of the RSACryptoServiceProvider class from the System.Security.Cryptography namespace.
        /// </summary>
        private RSACryptoServiceProvider Provider;

        /// <summary>
        /// An instance of the RSAPKCS1SignatureFormatter class from the System.Security.Cryptography namespace.
        /// </summary>
        private RSAPKCS1SignatureFormatter Formatter;

        /// <summary>
        /// An instance of the RSAPKCS1SignatureDeformatter class from the System.Security.Cryptography namespace.
        /// </summary>
        private RSAPKCS1SignatureDeformatter Deformatter;

        /// <summary>
        /// Starts a PKCS1 encryptor with default key parameters and the specified hashing algorithm.
        /// </summary>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PKCS1(string Algorithm = "sha-1")
        {
            // The provider starts with its own new key before the formatter and deformatter are
            // built. Both are bound to this provider object and sign or verify with whatever key
            // it holds at call time.
            this.Provider = new RSACryptoServiceProvider();
            this.Formatter = new RSAPKCS1SignatureFormatter(this.Provider);
            // GenerateSignature and ValidateSignature replace this algorithm on every call,
            // because each sets it again from its own argument. SignData, SignHash, VerifyData and
            // VerifyHash never read it.
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new RSAPKCS1SignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Starts a PKCS1 encryptor with the specified key parameters and hashing algorithm.
        /// </summary>
        /// <param name="Parameters">The key parameters.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PKCS1(RSAParameters Parameters, string Algorithm = "sha-1")
        {
            // The order matches the default constructor: import the key, then bind the formatter
            // and deformatter, so both use these parameters.
            this.Provider = new RSACryptoServiceProvider();
            // Signing needs the private exponent and CRT values in Parameters. With only Modulus
            // and Exponent, the instance can verify but not sign.
            this.Provider.ImportParameters(Parameters);
            this.Formatter = new RSAPKCS1SignatureFormatter(this.Provider);
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new RSAPKCS1SignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Starts a PKCS1 encryptor with a key BLOB and the specified hashing algorithm
        /// </summary>
        /// <param name="CspBlob">The key BLOB.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PKCS1(byte[] CspBlob, string Algorithm = "sha-1")
        {
            this.Provider = new RSACryptoServiceProvider();
            // The BLOB uses the CryptoAPI key BLOB layout that ExportCspBlob produces. A
            // public-key BLOB leaves the instance able to verify only.
            this.Provider.ImportCspBlob(CspBlob);
            this.Formatter = new RSAPKCS1SignatureFormatter(this.Provider);
            this.Formatter.SetHashAlgorithm(Algorithm);
            this.Deformatter = new RSAPKCS1SignatureDeformatter(this.Provider);
            this.Deformatter.SetHashAlgorithm(Algorithm);
        }

        /// <summary>
        /// Gets or sets the key parameters.
        /// </summary>
        public RSAParameters Parameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Exporting with private parameters throws a CryptographicException when only a
                // public key is loaded, so check PublicKeyOnly first.
                return this.Provider.ExportParameters(true);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The formatter and deformatter share this provider, so replacing the key here
                // also changes the key they sign and verify with.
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
                // Like Parameters, this includes the private key and throws when only a public key
                // is loaded.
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
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer, uint Index, uint Length, string Algorithm = "sha-1")
        {
            // Index plus Length must stay within Buffer. PKCS #1 v1.5 signatures are deterministic
            // and as long as the modulus, so a 2048-bit key gives 256 bytes every time for the
            // same data.
            return this.Provider.SignData(Buffer, (int)Index, (int)Length, Algorithm);
        }

        /// <summary>
        /// Computes the signature for the specified data.
        /// </summary>
        /// <param name="Buffer">The input data for which to compute the hash.</param>
        /// <param name="Length">The amount of data to be hashed.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer, uint Length, string Algorithm = "sha-1")
        {
            // Signs the first Length bytes of Buffer.
            return this.SignData(Buffer, 0, Length, Algorithm);
        }

        /// <summary>
        /// Computes the signature for the specified data.
        /// </summary>
        /// <param name="Buffer">The input data for which to compute the hash.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>A System.Byte array containing the signature.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] Buffer, string Algorithm = "sha-1")
        {
            // A null Buffer throws a NullReferenceException here, before the provider is reached.
            return this.SignData(Buffer, 0, (uint)Buffer.Length, Algorithm);
        }

        /// <summary>
        /// Verifies that a digital signature is valid by determining the hash 
        /// value in the signature using the provided public key and comparing it to the hash value of the supplied data.
        /// </summary>
        /// <param name="Buffer">The signed data.</param>
        /// <param name="Signature">The signature to be verified.</param>
        /// <param name="Algorithm">The hashing algorithm to use in SignData, 
        /// VerifyData, GenerateSignature, ValidateSignature methods. The hashing algorithm can be any 
        /// implementation of System.Security.Cryptography.HashAlgorithm.</param>
        /// <returns>true if the signature is valid; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool VerifyData(byte[] Buffer, byte[] Signature, string Algorithm = "sha-1")
        {
            // The provider takes the algorithm before the signature, the reverse of this method's
            // parameter order. A mismatch returns false rather than throwing.
            return this.Provider.VerifyData(Buffer, Algorithm, Signature);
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
            // The Length bytes from Index must already be the digest made by the named
            // algorithm, for example 20 bytes for SHA-1. They are not hashed again.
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
            // The argument order is reversed here in the same way as in VerifyData.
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
            // The deformatter is shared across calls, so the algorithm is set on every call. The
            // value stays in force until the next call replaces it.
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
            // Hash must be a digest of the algorithm just set. The formatter adds the PKCS #1
            // digest information and signs without hashing again.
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
