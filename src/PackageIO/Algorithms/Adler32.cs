/*
 * Computes an Adler-32 checksum incrementally: each TransformBlock call folds bytes into two
 * running sums kept in the instance, and the final-block and Compute calls add one last block and
 * then read the current value as a number or as bytes. The sums persist across calls, so Clear
 * must run before an instance is reused for new data.
 */
using System;

namespace PackageIO.Algorithms
{
	public class Adler32
	{
	#region " Constructor "
		public Adler32()
		{
			// Adler-32 starts with A at 1 and B at 0; sumB simply keeps its default.
			this.sumA = 1;
		}
	#endregion
	
	#region " Properties "
		public byte[] GetHashBytes => PackageIO.Conversions.UInt32ToBytes(GetHashUInt32, true);
		/// <summary>
		/// B fills the high 16 bits and A the low; for the single byte 0x61, A = 98 and B = 98,
		/// giving 0x00620062.
		/// </summary>
		public uint GetHashUInt32 => (this.sumB << 16 | this.sumA);
	#endregion
	
	#region " Methods "
		public void TransformBlock(byte[] Buffer, UInt32 Index, UInt32 Length)
		{
			uint i = Index;
			unchecked
			{
				for (i = Index; i < Length; i++)
				{
					sumA = (sumA + Buffer[i]) % 65521;
					sumB = (sumB + sumA) % 65521;
				}
			}
		}
		
		public void TransformBlock(byte[] Buffer, UInt32 Length)
		{
			TransformBlock(Buffer, 0, Length);
		}
		
		public void TransformBlock(byte[] Buffer)
		{
			unchecked
			{
				TransformBlock(Buffer, 0, (UInt32)Buffer.Length);
			}
		}
		
		public UInt32 TransformFinalBlock(byte[] Buffer, UInt32 Index, UInt32 Length)
		{
			TransformBlock(Buffer, Index, Length);
			return GetHashUInt32;
		}
		
		public UInt32 TransformFinalBlock(byte[] Buffer, UInt32 Length)
		{
			return TransformFinalBlock(Buffer, 0, Length);
		}
		
		public UInt32 TransformFinalBlock(byte[] Buffer)
		{
			unchecked
			{
				return TransformFinalBlock(Buffer, 0, (UInt32)Buffer.Length);
			}
		}
		
		public byte[] Compute(byte[] Buffer, UInt32 Index, UInt32 Length)
		{
			TransformBlock(Buffer, Index, Length);
			return GetHashBytes;
		}
		
		public byte[] Compute(byte[] Buffer, UInt32 Length)
		{
			return Compute(Buffer, 0, Length);
		}
		
		public byte[] Compute(byte[] Buffer)
		{
			unchecked
			{
				return Compute(Buffer, 0, (UInt32)Buffer.Length);
			}
		}
		
		public void Clear()
		{
			sumA = 1;
			sumB = 0;
		}
		
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	#endregion
	
	#region " Private Variables "
		private UInt32 sumA;
		private UInt32 sumB;
	#endregion
	}
}
