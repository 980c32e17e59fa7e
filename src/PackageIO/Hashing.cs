/*
 * Computes simple additive checksums and an invert-and-add 64-bit value over a byte range, and
 * wraps the framework's MD5, SHA-1, SHA-256, SHA-384 and SHA-512 providers. Every class has three
 * Compute overloads, and the two shorter ones pass a start of zero and, when no length is given,
 * the array length to the three-argument form. The checksum classes keep no state between calls.
 * Each hash wrapper keeps one provider and the last digest: data can go in pieces through
 * TransformBlock, TransformFinalBlock finishes the digest, and GetHashBytes then returns that
 * digest until Clear starts over. In the checksum loops Length is an end position, while the
 * wrappers pass Length to the provider as a byte count.
 */
using System;
using System.Security.Cryptography;

namespace PackageIO
{
    namespace Algorithms
    {
        /// <summary>
        /// Keeps no state between calls; each Compute starts its running value at zero.
        /// </summary>
        public class XOR64
        {
            public XOR64()
            {
            }
           
            /// <summary>
            /// Adds each byte to the running value with 64-bit wraparound, then flips every bit,
            /// because XOR with ulong.MaxValue is a bitwise NOT. The loop covers positions from
            /// Index up to but not including Length, so Length is an end position, not a count. For
            /// bytes {1, 2}: 0+1 = 1, which inverts to 0xFFFFFFFFFFFFFFFE; adding 2 wraps to 0,
            /// which inverts to 0xFFFFFFFFFFFFFFFF. An empty range, or an Index at or past Length,
            /// returns 0.
            /// </summary>
            public ulong Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong Hash = 0;

                // If Length is larger than the array, indexing throws IndexOutOfRangeException
                // once i reaches the array length.
                for (uint i = Index; i < Length; i++)
                    Hash = unchecked(Hash + Buffer[(int)i]) ^ ulong.MaxValue;

                return Hash;
            }
            
            /// <summary>
            /// With a start of zero, Length works as a byte count from the front of the array.
            /// </summary>
            public ulong Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public ulong Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Only calls GC.SuppressFinalize; this class holds no other resource.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Sum of the bytes in the range, modulo 256.
        /// </summary>
        public class Checksum8
        {
            public Checksum8()
            {
            }
            
            /// <summary>
            /// Masking after every addition keeps the running value below 256, so Convert.ToByte
            /// never overflows. For bytes {200, 100}: 200, then 300 &amp; 0xFF = 44. The range rule
            /// is the same as in XOR64, and an empty range gives 0.
            /// </summary>
            public byte Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong chksum = 0;

                for (uint i = Index; i < Length; i++)
                    chksum = (chksum + Buffer[(int)i]) & 0xff;

                return Convert.ToByte(chksum);
            }

            public byte Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }

            public byte Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Sum of the bytes in the range, modulo 65536.
        /// </summary>
        public class Checksum16
        {
            public Checksum16()
            {
            }
            
            /// <summary>
            /// Masking at each step gives the same result as masking once at the end. For 300 bytes
            /// of 0xFF the total is 76500, and 76500 − 65536 = 10964 is returned. Convert.ToUInt16
            /// always receives a value below 65536.
            /// </summary>
            public ushort Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong chksum = 0;

                for (uint i = Index; i < Length; i++)
                    chksum = (chksum + Buffer[(int)i]) & 0xffff;

                return Convert.ToUInt16(chksum);
            }

            public ushort Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }

            public ushort Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Sum of the bytes in the range, kept to its low 24 bits and returned in a uint.
        /// </summary>
        public class Checksum24
        {
            /// <summary>
            /// Mask of 24 one bits, set in the constructor and not changed by any method here.
            /// </summary>
            uint MaxValue;
            
            public Checksum24()
            {
                MaxValue = 0xffffff;
            }
            
            /// <summary>
            /// The result is at most 0xFFFFFF (16777215). For three bytes of 0xFF followed by a
            /// 0x01 the sum is 766, well under the mask, so it is returned unchanged.
            /// </summary>
            public uint Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong chksum = 0;

                for (uint i = Index; i < Length; i++)
                    chksum = (chksum + Buffer[(int)i]) & MaxValue;

                return Convert.ToUInt32(chksum);
            }

            public uint Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public uint Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Sum of the bytes in the range, modulo 2^32.
        /// </summary>
        public class Checksum32
        {
            public Checksum32()
            {
            }
            
            /// <summary>
            /// The running sum is a ulong, so each addition completes before the mask cuts it back
            /// to 32 bits, and Convert.ToUInt32 always receives a value that fits.
            /// </summary>
            public uint Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong chksum = 0;

                for (uint i = Index; i < Length; i++)
                    chksum = (chksum + Buffer[(int)i]) & 0xffffffff;

                return Convert.ToUInt32(chksum);
            }

            public uint Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public uint Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Plain sum of the bytes in the range, as a ulong.
        /// </summary>
        public class Checksum64
        {
            public Checksum64()
            {
            }
            
            /// <summary>
            /// The mask with ulong.MaxValue leaves the value as it is. The sum cannot reach the
            /// ulong limit: the range holds fewer than 2^32 bytes of at most 255 each, which stays
            /// below 2^40.
            /// </summary>
            public ulong Compute(byte[] Buffer, uint Index, uint Length)
            {
                ulong chksum = 0;

                for (uint i = Index; i < Length; i++)
                    chksum = (chksum + Buffer[(int)i]) & ulong.MaxValue;

                return chksum;
            }

            public ulong Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }

            public ulong Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Wraps one MD5CryptoServiceProvider for one-shot hashing through Compute and for
        /// piecewise hashing through TransformBlock and TransformFinalBlock.
        /// </summary>
        public class MD5
        {
            MD5CryptoServiceProvider Md5;
            /// <summary>
            /// Digest from the last TransformFinalBlock. It starts as 16 zero bytes, the MD5 digest
            /// size, so GetHashBytes returns zeros until a final block is processed.
            /// </summary>
            byte[] Hash;
            
            public MD5()
            {
                Md5 = new MD5CryptoServiceProvider();
                Hash = new byte[16];
            }
            
            /// <summary>
            /// Returns the stored array itself, not a copy.
            /// </summary>
            public byte[] GetHashBytes
            {
                get
                {
                    return Hash;
                }
            }
            
            /// <summary>
            /// Index and Length go to the provider as offset and byte count. The null output buffer
            /// means the bytes are only hashed and not copied out. The call fails for values above
            /// int.MaxValue, which cannot be represented after the cast to int.
            /// </summary>
            public void TransformBlock(byte[] Buffer, uint Index, uint Length)
            {
                Md5.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
            
            public void TransformBlock(byte[] Buffer, uint Length)
            {
                TransformBlock(Buffer, 0, Length);
            }
            
            public void TransformBlock(byte[] Buffer)
            {
                TransformBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Call after all TransformBlock calls to finish the digest; the range here may be
            /// empty. The digest is read from the provider's Hash property, kept in the Hash field
            /// for GetHashBytes, and returned.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
            {
                Md5.TransformFinalBlock(Buffer, (int)Index, (int)Length);
                return Hash = Md5.Hash;
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
            {
                return TransformFinalBlock(Buffer, 0, Length);
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer)
            {
                return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// One-shot digest through ComputeHash on the same provider. It leaves the Hash field
            /// untouched, so GetHashBytes still returns the last TransformFinalBlock result.
            /// </summary>
            public byte[] Compute(byte[] Buffer, uint Index, uint Length)
            {
                return Md5.ComputeHash(Buffer, (int)Index, (int)Length);
            }
            
            public byte[] Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public byte[] Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Replaces the provider with a new one and resets the stored digest to 16 zero bytes,
            /// so the next TransformBlock sequence starts from an empty state.
            /// </summary>
            public void Clear()
            {
                Md5 = new MD5CryptoServiceProvider();
                Hash = new byte[16];
            }
            
            /// <summary>
            /// Only calls GC.SuppressFinalize; the provider field is left as it is.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Same pattern as the MD5 wrapper, built on SHA1CryptoServiceProvider, with a 20-byte
        /// digest.
        /// </summary>
        public class SHA1
        {
            SHA1CryptoServiceProvider SHA;
            /// <summary>
            /// Holds 20 zero bytes until TransformFinalBlock stores the real digest.
            /// </summary>
            byte[] Hash;
            
            public SHA1()
            {
                SHA = new SHA1CryptoServiceProvider();
                Hash = new byte[20];
            }
            
            public byte[] GetHashBytes
            {
                get
                {
                    return Hash;
                }
            }
            
            /// <summary>
            /// Offset and byte count pass straight to the provider, as in the MD5 wrapper.
            /// </summary>
            public void TransformBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
            
            public void TransformBlock(byte[] Buffer, uint Length)
            {
                TransformBlock(Buffer, 0, Length);
            }
            
            public void TransformBlock(byte[] Buffer)
            {
                TransformBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Finishes the pending piecewise digest, stores it in the Hash field and returns it.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformFinalBlock(Buffer, (int)Index, (int)Length);
                return Hash = SHA.Hash;
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
            {
                return TransformFinalBlock(Buffer, 0, Length);
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer)
            {
                return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Does not change the Hash field.
            /// </summary>
            public byte[] Compute(byte[] Buffer, uint Index, uint Length)
            {
                return SHA.ComputeHash(Buffer, (int)Index, (int)Length);
            }
            
            public byte[] Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public byte[] Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// A new provider and a zeroed 20-byte digest let a new piecewise run begin.
            /// </summary>
            public void Clear()
            {
                SHA = new SHA1CryptoServiceProvider();
                Hash = new byte[20];
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Same pattern as the MD5 wrapper, built on SHA256CryptoServiceProvider, with a 32-byte
        /// digest.
        /// </summary>
        public class SHA2
        {
            SHA256CryptoServiceProvider SHA;
            /// <summary>
            /// Holds 32 zero bytes until TransformFinalBlock stores the real digest.
            /// </summary>
            byte[] Hash;
            
            public SHA2()
            {
                SHA = new SHA256CryptoServiceProvider();
                Hash = new byte[32];
            }
            
            public byte[] GetHashBytes
            {
                get
                {
                    return Hash;
                }
            }
            
            public void TransformBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
            
            public void TransformBlock(byte[] Buffer, uint Length)
            {
                TransformBlock(Buffer, 0, Length);
            }
            
            public void TransformBlock(byte[] Buffer)
            {
                TransformBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Finishes the pending piecewise digest, stores it in the Hash field and returns it.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformFinalBlock(Buffer, (int)Index, (int)Length);
                return Hash = SHA.Hash;
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
            {
                return TransformFinalBlock(Buffer, 0, Length);
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer)
            {
                return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Does not change the Hash field.
            /// </summary>
            public byte[] Compute(byte[] Buffer, uint Index, uint Length)
            {
                return SHA.ComputeHash(Buffer, (int)Index, (int)Length);
            }
            
            public byte[] Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public byte[] Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// A new provider and a zeroed 32-byte digest let a new piecewise run begin.
            /// </summary>
            public void Clear()
            {
                SHA = new SHA256CryptoServiceProvider();
                Hash = new byte[32];
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Same pattern as the MD5 wrapper, built on SHA384CryptoServiceProvider, with a 48-byte
        /// digest.
        /// </summary>
        public class SHA3
        {
            SHA384CryptoServiceProvider SHA;
            /// <summary>
            /// Holds 48 zero bytes until TransformFinalBlock stores the real digest.
            /// </summary>
            byte[] Hash;
            
            public SHA3()
            {
                SHA = new SHA384CryptoServiceProvider();
                Hash = new byte[48];
            }
            
            public byte[] GetHashBytes
            {
                get
                {
                    return Hash;
                }
            }
            
            public void TransformBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
            
            public void TransformBlock(byte[] Buffer, uint Length)
            {
                TransformBlock(Buffer, 0, Length);
            }
            
            public void TransformBlock(byte[] Buffer)
            {
                TransformBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Finishes the pending piecewise digest, stores it in the Hash field and returns it.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformFinalBlock(Buffer, (int)Index, (int)Length);
                return Hash = SHA.Hash;
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
            {
                return TransformFinalBlock(Buffer, 0, Length);
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer)
            {
                return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Does not change the Hash field.
            /// </summary>
            public byte[] Compute(byte[] Buffer, uint Index, uint Length)
            {
                return SHA.ComputeHash(Buffer, (int)Index, (int)Length);
            }
            
            public byte[] Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public byte[] Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// A new provider and a zeroed 48-byte digest let a new piecewise run begin.
            /// </summary>
            public void Clear()
            {
                SHA = new SHA384CryptoServiceProvider();
                Hash = new byte[48];
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Same pattern as the MD5 wrapper, built on SHA512CryptoServiceProvider, with a 64-byte
        /// digest.
        /// </summary>
        public class SHA5
        {
            SHA512CryptoServiceProvider SHA;
            /// <summary>
            /// Holds 64 zero bytes until TransformFinalBlock stores the real digest.
            /// </summary>
            byte[] Hash;
            
            public SHA5()
            {
                SHA = new SHA512CryptoServiceProvider();
                Hash = new byte[64];
            }
            
            public byte[] GetHashBytes
            {
                get
                {
                    return Hash;
                }
            }
            
            public void TransformBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
            }
            
            public void TransformBlock(byte[] Buffer, uint Length)
            {
                TransformBlock(Buffer, 0, Length);
            }
            
            public void TransformBlock(byte[] Buffer)
            {
                TransformBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Finishes the pending piecewise digest, stores it in the Hash field and returns it.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
            {
                SHA.TransformFinalBlock(Buffer, (int)Index, (int)Length);
                return Hash = SHA.Hash;
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
            {
                return TransformFinalBlock(Buffer, 0, Length);
            }
            
            public byte[] TransformFinalBlock(byte[] Buffer)
            {
                return TransformFinalBlock(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// Does not change the Hash field.
            /// </summary>
            public byte[] Compute(byte[] Buffer, uint Index, uint Length)
            {
                return SHA.ComputeHash(Buffer, (int)Index, (int)Length);
            }
            
            public byte[] Compute(byte[] Buffer, uint Length)
            {
                return Compute(Buffer, 0, Length);
            }
            
            public byte[] Compute(byte[] Buffer)
            {
                return Compute(Buffer, 0, (uint)Buffer.Length);
            }
            
            /// <summary>
            /// A new provider and a zeroed 64-byte digest let a new piecewise run begin.
            /// </summary>
            public void Clear()
            {
                SHA = new SHA512CryptoServiceProvider();
                Hash = new byte[64];
            }
            
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }
        }
    }
}
