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

			// The field is cleared first, so the digits below are ORed into zeros and the leading
			// digits the number does not reach (all of them for zero) read as zero.
			for (int i = 0; i < fieldSize; i++)
			{
				buffer[index + i] = 0;
			}

			while ((remaining > 0) && (digit >= 0))
			{
				long value = remaining % 10;

				remaining = remaining / 10;

				if ((digit % 2) == 0)
				{
					// ORs into the byte whose low nibble was just written.
					buffer[index + digit / 2] |= (byte)(value << 4);
				}
				else
				{
					buffer[index + digit / 2] |= (byte)value;
				}

				digit--;
			}

			// A negative number has no packed decimal form.
			if ((remaining > 0) || (number < 0))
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
				number = checked(number * 100);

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
				// The multiplication above throws on overflow; adding the last two digits can only
				// wrap to negative, and that is caught here.
				if (number < 0)
				{
					throw new OverflowException("BCD number won't fit into 64 bits");
				}
			}
		}
	}
}
