/*
 * Base for integer codecs that write or read fieldSize bytes at index in a ByteArray, with one
 * shared instance each for the big-endian, little-endian and packed decimal layouts; the instances
 * hold no state.
 */
namespace GardaZo.POD.Encoders
{
	public abstract class NumberEncoding
	{
		public static NumberEncoding MSB
		{
			get
			{
				return msb_;
			}
		}

		public static NumberEncoding LSB
		{
			get
			{
				return lsb_;
			}
		}

		public static NumberEncoding BCD
		{
			get
			{
				return bcd_;
			}
		}
		
		public abstract void NumberToBytes(long number, int index, int fieldSize, 
			ByteArray buffer);

		public abstract void BytesToNumber(ByteArray buffer, int index, int fieldSize,
			out long number);

		private static MSBEncoding msb_ = new MSBEncoding();
		private static LSBEncoding lsb_ = new LSBEncoding();
		private static BCDEncoding bcd_ = new BCDEncoding();
	}
}
