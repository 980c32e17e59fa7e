/*
 * Produces the framework's 20-byte RIPEMD-160 digest for an array, an array slice, a memory
 * stream, a stream slice, a file or a file slice. Each method ends in ComputeHash on the single
 * algorithm object held in Hash. The stream and file methods first read bytes into an array, while
 * ComputeRange hands the slice to ComputeHash directly.
 */
using tormetro_world_cup_hash_fixer.My;
using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace HashFixer
{
    public class Ripemd160Managed
    {
        /// <summary>
        /// One HashAlgorithm instance is shared by every method here. HashAlgorithm instances are
        /// not thread-safe, so one Ripemd160Managed must not be used from several threads at once.
        /// </summary>
        private RIPEMD160Managed Hash;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ripemd160Managed()
        {
            // The algorithm object is created once per instance and reused by every call.
            this.Hash = new RIPEMD160Managed();
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Compute(byte[] Bytes)
        {
            return this.Hash.ComputeHash(Bytes);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeRange(byte[] Bytes, long Offset, int Length)
        {
            // Unlike the reader-based methods, this one does not shorten a slice that runs past
            // the array end: ComputeHash throws ArgumentException instead.
            return this.Hash.ComputeHash(Bytes, (int)Offset, Length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStream(MemoryStream Stream)
        {
            byte[] data;
            BinaryReader reader;
            // Closing the reader also closes the MemoryStream passed in, so the caller cannot read
            // it afterwards.
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = 0L;
            data = reader.ReadBytes((int)Stream.Length);
            reader.Close();
            return this.Hash.ComputeHash(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeStreamRange(MemoryStream Stream, long Offset, int Length)
        {
            byte[] data;
            BinaryReader reader;
            reader = new BinaryReader(Stream);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            return this.Hash.ComputeHash(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFile(string File)
        {
            byte[] data;
            // The whole file is read into memory first.
            data = MyProject.Computer.FileSystem.ReadAllBytes(File);
            return this.Hash.ComputeHash(data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ComputeFileRange(string File, long Offset, int Length) {

            byte[] data;
            BinaryReader reader;
            // This FileStream constructor defaults to FileShare.Read, and the file is closed when
            // the reader is.
            FileStream input = new FileStream(File, FileMode.Open, FileAccess.Read);
            reader = new BinaryReader(input);
            reader.BaseStream.Position = Offset;
            data = reader.ReadBytes(Length);
            reader.Close();
            return this.Hash.ComputeHash(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // DecodeBase64 is unrelated to the digest.
            return Encoding.ASCII.GetString(Convert.FromBase64String(str));
        }
    }
}
