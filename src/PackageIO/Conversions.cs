using System;

namespace PackageIO
{
    public static class Conversions
    {
        /// <summary>
        /// The four bytes of Value, most significant first when BigEndian is set.
        /// </summary>
        public static byte[] UInt32ToBytes(uint Value, bool BigEndian)
        {
            byte[] bytes = BitConverter.GetBytes(Value);
            if (BitConverter.IsLittleEndian == BigEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
