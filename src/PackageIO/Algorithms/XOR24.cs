/*
 * Folds bytes into a 24-bit value: each byte is added to the running value, which is then inverted
 * and masked with MaxValue.
 */
using System;

namespace PackageIO.Algorithms
{
    public class XOR24
    {
        #region Properties

        /// <summary>
        /// The low-24-bit mask serves both as the inverting pattern and as the truncation.
        /// </summary>
        private UInt32 MaxValue = 0xFFFFFF;

        #endregion

        #region Methods

        public UInt32 Compute(byte[] Buffer, UInt32 Index, UInt32 Length)
        {
            UInt64 Hash = 0;
            for (UInt32 i = Index; i <= checked(Length - 1); i++)
            {
                // For the single byte 01, 0 + 1 inverted within 24 bits gives 0xFFFFFE. A Length
                // of 0 throws OverflowException at the checked bound.
                Hash = ((Hash + Buffer[i]) ^ MaxValue) & MaxValue;
            }
            return Convert.ToUInt32(Hash);
        }
        public UInt32 Compute(byte[] Buffer, UInt32 Length)
        {
            return Compute(Buffer, 0, Length);
        }
        public UInt32 Compute(byte[] Buffer)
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
