/*
 * Stores a decimal as its four GetBits integers, each written as four big-endian bytes, and
 * rebuilds it from the same 16-byte layout.
 */
using System;

namespace GardaZo.POD.Encoders
{
	public sealed class DecimalEncoder
	{
		private DecimalEncoder()
		{
		}

		public static ByteArray Encode(decimal number)
		{
			int[] bits = decimal.GetBits(number);
			ByteArray buffer = new ByteArray(bits.Length * 4);
			for (int i = 0; i < bits.Length; i++)
			{
				NumberEncoding.MSB.NumberToBytes((uint)bits[i], i * 4, 4, buffer);	
			}

			return buffer;
		}

		public static decimal Decode(ByteArray buffer)
		{
			int[] bits = new int[buffer.Count / 4];
			for (int i = 0; i < bits.Length; i++)
			{
				long nbr = 0;
				NumberEncoding.MSB.BytesToNumber(buffer, i * 4, 4, out nbr);
				// A word with its top bit set reads back as a negative long; the int cast keeps
				// its low 32 bits, which restores the original word.
				bits[i] = (int)nbr;
			}

			return new Decimal(bits);
		}
	}
}
