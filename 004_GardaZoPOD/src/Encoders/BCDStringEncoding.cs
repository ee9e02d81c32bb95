/*
 * Converts strings of decimal digits to packed BCD and back, two digits per byte with the first
 * digit in the high nibble. An odd number of characters gets an implied leading zero nibble.
 * Decoding maps each nibble through a ten-entry table, so a nibble above 9 throws from the index.
 */
using System;

namespace GardaZo.POD.Encoders
{
	public class BCDStringEncoding: PODEncoding
	{
		public override int GetByteCount(char[] chars, int index, int count)
		{
			return count / 2 + count % 2;
		}

		public override int GetBytes(char[] chars, int charIndex, int charCount, 
			byte[] bytes, int byteIndex)
		{
			int rem = charCount % 2;
			// The implied leading '0' is the first byte's high nibble; the loop only ORs in its low one.
			if (rem == 1)
			{
				bytes[byteIndex] = 0;
			}
			// i starts at rem, so an odd count shifts every digit one nibble right: "123" gives
			// rem 1 and bytes[0]=0, then 0x01, then 0x20 ORed with 3, for 01 23.
			for (int i = rem; i < charCount + rem; i++)
			{
				if ((i % 2) == 0)
				{
					bytes[byteIndex + i / 2] = (byte)(this.CharToDigit(chars[charIndex + i - rem]) << 4);
				}
				else
				{
					bytes[byteIndex + i / 2] |= (byte)this.CharToDigit(chars[charIndex + i - rem]);
				}
			}

			return charCount / 2 + charCount % 2;
		}

		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return count * 2;
		}

		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, 
			char[] chars, int charIndex)
		{
			for (int i = 0; i < byteCount; i++)
			{
				chars[charIndex + (i * 2)] = bcdMap_[bytes[byteIndex + i] >> 4];
				chars[charIndex + (i * 2) + 1] = bcdMap_[bytes[byteIndex + i] & 0x0F];
			}

			return byteCount * 2;
		}

		public override int GetMaxByteCount(int charCount)
		{
			return charCount / 2 + charCount % 2;
		}
		
		public override int GetMaxCharCount(int byteCount)
		{
			return byteCount * 2;
		}

		private short CharToDigit(char ch)
		{
			if (ch >= '0' && ch <= '9')
			{
				return (short)(ch - '0');
			}

			else
			{
				throw new ArgumentException(string.Format("invalid BCD character - '{0}'", ch));
			}
		}

		private static char[] bcdMap_ = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
	}
}
