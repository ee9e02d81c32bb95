/*
 * Packs an IPv4 endpoint into six bytes, the port as two big-endian bytes followed by the four
 * address octets, and unpacks that layout.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace GardaZo.POD.Encoders
{
	public sealed class GeneralEncoder
	{
		public GeneralEncoder()
		{
		}

		public static ByteArray EncodeIPEndPoint(IPEndPoint endPoint)
		{
			ByteArray buffer = new ByteArray(6);

			if (endPoint.Address.AddressFamily != AddressFamily.InterNetwork)
			{
				throw (new ArgumentException("only IPv4 address supported"));
			}

			byte[] ipAddress = endPoint.Address.GetAddressBytes();

			NumberEncoding.MSB.NumberToBytes(endPoint.Port, 0, 2, buffer);

			ipAddress.CopyTo(buffer.Bytes, 2);

			return buffer;
		}

		public static IPEndPoint DecodeIPEndPoint(ByteArray buffer)
		{
			if (buffer.Count < 6)
			{
				throw (new ArgumentException("must be at least 6 bytes long", "buffer"));
			}

			long port = 0;
			NumberEncoding.MSB.BytesToNumber(buffer, 0, 2, out port);

			IPAddress address = new IPAddress(BitConverter.ToUInt32(buffer.Bytes, 2));

			// Ports from 32768 up come back sign-extended: 50000 (C3 50) reads as -15536, and the
			// ushort cast restores 50000.
			return new IPEndPoint(address, (ushort)port);
		}
	}
}
