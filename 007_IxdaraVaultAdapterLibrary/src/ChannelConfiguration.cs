using System;
using System.IO.Ports;
using System.Runtime.Serialization;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// Encapsulates lane channel configuration.
	/// </summary>
	[Serializable()]
	public class ChannelConfiguration : ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ChannelConfiguration()
		{
		}

		/// <summary>
		/// Serializing constructor.
		/// </summary>
		protected ChannelConfiguration(SerializationInfo info, StreamingContext context)
		{
			// All four keys are read unconditionally, so data written by GetObjectData must always
			// contain them, even when only one channel kind is used.
			IPAddress = info.GetString("IPAddress");
			IPPort = info.GetInt32("IPPort");
			COMPort = info.GetString("COMPort");
			BaudRate = info.GetInt32("BaudRate");
		}

		/// <summary>
		/// Serialises the Channel Configuration.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("IPAddress", IPAddress);
			info.AddValue("IPPort", IPPort);
			info.AddValue("COMPort", COMPort);
			info.AddValue("BaudRate", BaudRate);
		}

		/// <summary>
		/// Constructs a TCP/IP channel configuration.
		/// </summary>
		public static ChannelConfiguration CreateTCPIPConfig(string host, int port)
		{
			// Only the IP fields are set. COMPort stays null, and ToString uses the non-null
			// IPAddress to pick the TCP/IP description.
			ChannelConfiguration config = new ChannelConfiguration();
			config.IPAddress = host;
			config.IPPort = port;
			return config;
		}

		/// <summary>
		/// Constructs a serial port configuration.
		/// </summary>
		public static ChannelConfiguration CreateSerialConfig(String comPort, int baud)
		{
			// IPAddress stays null, which makes ToString describe this configuration as a serial
			// channel.
			ChannelConfiguration config = new ChannelConfiguration();
			config.COMPort = comPort;
			config.BaudRate = baud;
			return config;
		}

		/// <summary>
		/// Returns a human-readable name for the channel configuration.
		/// </summary>
		public override string ToString()
		{
			// The channel kind is inferred from IPAddress alone. A configuration with both
			// IPAddress and COMPort set reports as TCP/IP.
			if (IPAddress != null)
			{
				return String.Format("TCP/IP connection to '{0}' (port {1})", IPAddress, IPPort);
			}
			else
			{
				return String.Format("Serial Port '{0}' ({1} baud)", COMPort, BaudRate);
			}
		}


		/// <summary>
		/// The known (fixed) listen port of the EPS.
		/// </summary>
		public const int EPS_LISTENING_PORT	= 20001;

		/// <summary>
		/// IP address of the card reader.
		/// </summary>
		public string IPAddress = null;

		/// <summary>
		/// IP port to use.
		/// </summary>
		public int IPPort = 0;

		/// <summary>
		/// COM port to use.
		/// </summary>
		public string COMPort = null;

		/// <summary>
		/// Baud rate for serial communications.
		/// </summary>
		public int BaudRate = 0;
	};
}
