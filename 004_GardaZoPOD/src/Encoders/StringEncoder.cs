/*
 * Converts between strings and ByteArray with any Encoding; Encode copies the encoded bytes, while
 * Decode reads the whole live buffer.
 */
using System.Text;

namespace GardaZo.POD.Encoders
{
	public sealed class StringEncoder
	{
		private StringEncoder()
		{
		}

		public static ByteArray Encode(string text, Encoding encoding)
		{
			return new ByteArray(encoding.GetBytes(text));
		}

		public static string Decode(ByteArray buffer, Encoding encoding)
		{
			return (encoding.GetString(buffer.Bytes));
		}
	}
}
