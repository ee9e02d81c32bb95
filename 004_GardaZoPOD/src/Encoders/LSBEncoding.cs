/*
 * Writes and reads two's-complement integers least significant byte first, within a field of
 * fieldSize bytes.
 */
using System;

namespace GardaZo.POD.Encoders
{
	public sealed class LSBEncoding: NumberEncoding
	{
		public override void NumberToBytes(long number, int index, int fieldSize, ByteArray buffer)
		{
			long remaining = number;
			
			for (int i = 0; i < fieldSize; i++)
			{
				// Take LSB
				byte value = (byte)(remaining & 0xFF);
				remaining = remaining >> 8;

				// And put it in its place
				buffer[index + i] = value;
			}

			// After fieldSize shifts only sign bits may remain, 0 or -1; the field is already
			// written when this throws.
			if ((remaining < -1) || (remaining > 0))
			{
				throw new OverflowException("number exceeds field size");
			}
		}

		public override void BytesToNumber(ByteArray buffer, int index, int fieldSize, out long number)
		{
			if ((buffer[index + fieldSize - 1] & 0x80) == 0x80)
			{
				number = -1;
			}
			else
			{
				number = 0;
			}

			if (fieldSize > 8)
			{
				// pay no attention to the man behind the curtain.
				for (int i = 8; i < fieldSize; i++)
				{
					if (buffer[index + i] != (number & 0xFFL))
					{
						throw new OverflowException("field too big for long");
					}
				}
			}

			// Bytes are shifted in from the highest offset down onto a start of -1 or 0: FE FF
			// gives -1, then (-1<<8)|FE = -2.
			for (int i = fieldSize - 1; i >= 0; i--)
			{
				byte b = buffer[index + i];

				number = number << 8;

				number = number | b;
			}
		}
	}
}
