/*
 * Encodes a long into a new buffer of fieldSize bytes with the given NumberEncoding and decodes
 * from offset zero; MSB encodes 258 in two bytes as 01 02.
 */
namespace GardaZo.POD.Encoders
{
	public sealed class IntegerEncoder
	{
		private IntegerEncoder()
		{
		}

		public static ByteArray Encode(long number, int fieldSize,  NumberEncoding encoding)
		{
			ByteArray buffer = new ByteArray(fieldSize);

			encoding.NumberToBytes(number, 0, fieldSize, buffer);

			return buffer;
		}

		public static long Decode(ByteArray buffer, int fieldSize, NumberEncoding encoding)
		{
			long number = 0;

			encoding.BytesToNumber(buffer, 0, fieldSize, out number);

			return number;
		}
	}
}
