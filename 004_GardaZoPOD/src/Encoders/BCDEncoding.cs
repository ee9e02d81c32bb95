using System;

namespace GardaZo.POD.Encoders
{
	/// <summary>
	/// Packed decimal for non-negative numbers, most significant digit first, two digits per byte.
	/// </summary>
	public sealed class BCDEncoding: NumberEncoding
	{
		public override void NumberToBytes(long number, int index, int fieldSize, 
			ByteArray buffer)
		{
			if (index + fieldSize > buffer.Count)
			{
				throw new ArgumentException("fieldSize exceeds buffer size");
			}
			
			long remaining = number;
			
			// Digits are filled from the last nibble backward. For example 123 in 2 bytes gives
			// 0x01, 0x23.
			int digit = fieldSize * 2 - 1;

			// Zero and negative numbers write nothing, leaving the field's existing bytes.
			while ((remaining > 0) && (digit >= 0))
			{
				long value = remaining % 10;

				remaining = remaining / 10;

				if ((digit % 2) == 0)
				{
					// ORs into the existing byte, so the field must be zeroed beforehand, or old
					// bits will mix into the result.
					buffer[index + digit / 2] |= (byte)(value << 4);
				}
				else
				{
					buffer[index + digit / 2] |= (byte)value;
				}

				digit--;
			}

			if (remaining > 0)
			{
				throw new OverflowException("number exceeds digit count");
			}
		}

		public override void BytesToNumber(ByteArray buffer, int index, int fieldSize, out long number)
		{
			number = 0;

			for (int i = 0; i < fieldSize; i++)
			{				
				// Each byte adds two decimal digits: 0x01, 0x23 gives 0*100+1, then 1*100+23 =
				// 123.
				number *= 100;

				long msd = (buffer[index + i] & 0xF0) >> 4;
				long lsd = (buffer[index + i] & 0x0F);

				long value = msd * 10 + lsd;

				if (msd > 9)
				{
					throw new OverflowException("invalid BCD buffer");
				}
				if (lsd > 9)
				{
					throw new OverflowException("invalid BCD buffer");
				}

				number += value;
				// Overflow wraps to negative, and that is caught here. A large enough wrap could
				// still land positive.
				if (number < 0)
				{
					throw new OverflowException("BCD number won't fit into 64 bits");
				}
			}
		}
	}
}
