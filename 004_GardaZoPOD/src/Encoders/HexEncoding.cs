/*
 * Converts hex digit strings to bytes and back, two characters per byte with the first in the high
 * nibble. Parsing accepts upper and lower case, while output always uses uppercase from hexMap_,
 * so a round trip can change case. ByteArray.ToString renders through this encoding.
 */
using System;

namespace GardaZo.POD.Encoders
{
	public class HexEncoding: PODEncoding
	{
		/// <summary>
		/// The count comes from the character count alone; the characters are not checked until
		/// GetBytes.
		/// </summary>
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
			// An odd count shifts every digit one nibble right: "A1F" gives bytes[0]=0, then 0x0A,
			// then 0x10 ORed with 0xF, for 0A 1F.
			for ( int i = rem; i < charCount + rem; i++)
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
				chars[charIndex + (i * 2)] = hexMap_[bytes[byteIndex + i] >> 4];
				chars[charIndex + (i * 2) + 1] = hexMap_[bytes[byteIndex + i] & 0x0F];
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

			else if (ch >= 'A' && ch <= 'F')
			{
				return (short)(ch - 'A' + 10);
			}
			
			else if (ch >= 'a' && ch <= 'f')
			{
				return (short)(ch - 'a' + 10);
			}
		
			else
			{
				throw new ArgumentException(string.Format("invalid hex character - '{0}'", ch));
			}
		}

		private static char[] hexMap_ = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
	}
}
