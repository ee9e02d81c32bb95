/*
 * Writes and reads two's-complement integers most significant byte first, within a field of
 * fieldSize bytes.
 */
using System;

namespace GardaZo.POD.Encoders
{
	public sealed class MSBEncoding: NumberEncoding
	{
		public override void NumberToBytes(long number, int index, int fieldSize, 
			ByteArray buffer)
		{
			long remaining = number;
			
			// Fills from the last byte backwards with successive low bytes: 258 in two bytes puts
			// 02 at index+1 and 01 at index.
			for (int i = fieldSize - 1; i >= 0; i--)
			{
				// Take LSB
				byte value = (byte)(remaining & 0xFF);
				remaining = remaining >> 8;

				// And put it in its place
				buffer[index + i] = value;
			}

			if ((remaining < -1) || (remaining > 0))
			{
				throw new OverflowException("number exceeds field size");
			}
		}

		public override void BytesToNumber(ByteArray buffer, int index, int fieldSize, out long number)
		{
			if ((buffer[index] & 0x80) == 0x80)
			{
				number = -1;
			}
			else
			{
				number = 0;
			}

			// A field wider than eight bytes passes only if its leading extra bytes are all sign
			// fill, 00 or FF.
			if (fieldSize > 8)
			{
				// pay no attention to the man behind the curtain.
				for (int i = 0; i < fieldSize - 8; i++)
				{
					if (buffer[index + i] != (number & 0xFFL))
					{						
						throw new OverflowException("field too big for long");
					}
				}
			}
			
			for (int i = 0; i < fieldSize; i++)
			{
				byte b = buffer[index + i];

				number = number << 8;

				number = number | b;
			}
		}
	}
}
