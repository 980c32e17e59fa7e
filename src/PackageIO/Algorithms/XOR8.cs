/*
 * Folds bytes into an 8-bit value: each byte is added to the running value, which is then inverted
 * and cut back to 8 bits.
 */
using System;

namespace PackageIO.Algorithms
{
    public class XOR8
    {
        #region Methods

        public byte Compute(byte[] Buffer, UInt32 Index, UInt32 Length)
        {
            UInt64 Hash = 0;
            // A Length of 0 throws OverflowException. For bytes 01 02: 0xFE, then 0x100 inverted
            // and masked gives 0xFF.
            for (UInt32 i = Index; i <= checked(Length - 1); i++)
            {
                Hash = ((Hash + Buffer[i]) ^ byte.MaxValue) & byte.MaxValue;
            }
            return Convert.ToByte(Hash);
        }
        public byte Compute(byte[] Buffer, UInt32 Length)
        {
            return Compute(Buffer, 0, Length);
        }
        public byte Compute(byte[] Buffer)
        {
            unchecked
            {
                return Compute(Buffer, 0, (UInt32)Buffer.Length);
            }
        }
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
