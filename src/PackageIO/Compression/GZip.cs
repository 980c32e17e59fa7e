namespace PackageIO.Compression
{
    using global::System;
    using global::System.IO;
    using global::System.IO.Compression;
    using global::System.Runtime.CompilerServices;

    /// <summary>
    /// Provides access to the GZip compression.
    /// </summary>
    public class GZip
    {
        /// <summary>
        /// An instance of the GZipStream class.
        /// </summary>
        private GZipStream Stream;

        /// <summary>
        /// Starts a Gzip compressor object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GZip() : base()
        {
        }

        /// <summary>
        /// Performs compression or decompression on the buffer starting from position that defined in <paramref name="Index"/>.
        /// </summary>
        /// <param name="Buffer">The buffer of data.</param>
        /// <param name="Index">The offset into the buffer.</param>
        /// <param name="Length">The amount of data contained in the buffer.</param>
        /// <param name="Mode">The mode, compress or decompress.</param>
        /// <returns>The compressed or decompressed data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
        {
            // A null Buffer returns null instead of throwing.
            if (Buffer == null)
                return null;

            Stream Sr = new MemoryStream(Buffer);
            Stream Ms = new MemoryStream();
            MemoryStream Out = new MemoryStream();
                    
            // Any Mode value other than Compress selects decompression.
            if (Mode == Mode.Compress)
            {
                // leaveOpen is true, so closing the GZipStream leaves Out open.
                this.Stream = new GZipStream(Out, CompressionMode.Compress, true);
            }
            else
            {
                this.Stream = new GZipStream(Ms, CompressionMode.Decompress, true);
            }

            // This subtraction is checked, so a Length of 0 throws an OverflowException and empty
            // input is rejected. Length is an end position, not a count: Index 2 with Length 10
            // runs the loop over positions 2 to 9, which is eight bytes.
            uint Last = checked(Length - 1);
            Sr.Position = Index;
            for (uint I = Index; I <= Last; I++)
            {
                // ReadByte returns -1 at the end of Sr. The checked cast turns that into an
                // OverflowException rather than a 0xFF byte.
                Ms.WriteByte(checked((byte)Sr.ReadByte()));
                Ms.Flush();
            }
            Sr.Close();
            Sr.Dispose();
                
            Ms.Position = 0;
            if (Mode == Mode.Compress)
                Ms.CopyTo(this.Stream);
            else
                this.Stream.CopyTo(Out);

            // Closing the compressor writes its last block into Out.
            this.Stream.Close();
            this.Stream.Dispose();
            Buffer = Out.ToArray();
            Ms.Close();

            return Buffer;
        }

        /// <summary>
        /// Performs compression or decompression on the buffer.
        /// </summary>
        /// <param name="Buffer">The buffer of data.</param>
        /// <param name="Length">The amount of data contained in the buffer.</param>
        /// <param name="Mode">The mode, compress or decompress.</param>
        /// <returns>The compressed or decompressed data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, uint Length, Mode Mode)
        {
            return this.TransformBlock(Buffer, 0, Length, Mode);
        }

        /// <summary>
        /// Performs compression or decompression on the buffer.
        /// </summary>
        /// <param name="Buffer">The buffer of data.</param>
        /// <param name="Mode">The mode, compress or decompress.</param>
        /// <returns>The compressed or decompressed data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TransformBlock(byte[] Buffer, Mode Mode)
        {
            // A null Buffer throws here on Buffer.Length, before the null check in the main
            // overload.
            return this.TransformBlock(Buffer, 0, (uint)Buffer.Length, Mode);
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
