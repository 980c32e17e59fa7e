/*
 * Folds bytes into a 16-bit value: each byte is added to the running value, which is then inverted
 * and cut back to 16 bits.
 */
using System;

namespace PackageIO.Algorithms
{
    public class XOR16
    {
        #region Methods

        public UInt16 Compute(byte[] Buffer, UInt32 Index, UInt32 Length)
        {
            UInt64 Hash = 0;
            // A Length of 0 makes the checked subtraction throw OverflowException. For bytes 01
            // 02: 0xFFFE, then 0x10000 inverted and masked gives 0xFFFF.
            for (UInt32 i = Index; i <= checked(Length - 1); i++)
            {
                Hash = ((Hash + Buffer[i]) ^ UInt16.MaxValue) & UInt16.MaxValue;
            }
            return Convert.ToUInt16(Hash);
        }
        public UInt16 Compute(byte[] Buffer, UInt32 Length)
        {
            return Compute(Buffer, 0, Length);
        }
        public UInt16 Compute(byte[] Buffer)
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
