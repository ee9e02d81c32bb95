/*
 * Adds ByteArray overloads on top of Encoding and exposes shared BCD and hex string encodings.
 */
using System.Text;

namespace GardaZo.POD.Encoders
{
	public abstract class PODEncoding: Encoding
	{
		public virtual string GetString(ByteArray bytes)
		{
			return this.GetString(bytes.ToBytes());
		}

		public virtual ByteArray GetByteArray(string text)
		{
			// GetBytes already returns a fresh array, and the ByteArray constructor copies it once
			// more.
			return new ByteArray(this.GetBytes(text));
		}

		public static PODEncoding BCD
		{
			get
			{
				return bcd_;
			}
		}

		public static PODEncoding Hex
		{
			get
			{
				return hex_;
			}
		}

		private static PODEncoding bcd_ = new BCDStringEncoding();
		private static PODEncoding hex_ = new HexEncoding();
	}
}
