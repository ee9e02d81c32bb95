using System;
using System.IO.Ports;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using System.Runtime.Serialization;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// Abstract base class for printer configurations.
	/// </summary>
	[Serializable()] public abstract class PrinterConfiguration
	{
		/// <summary>
		/// Repliated constructor. Inaccessible from outside.
		/// </summary>
		protected PrinterConfiguration()
		{}
	};

	/// <summary>
	/// Classical local printer configuration.
	/// </summary>
	[Serializable()] public class WindowsPrinterConfiguration : PrinterConfiguration, ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public WindowsPrinterConfiguration() : this(null, 25, 25)
		{}

		/// <summary>
		/// Named printer constructor.
		/// </summary>
		public WindowsPrinterConfiguration(string name) : this(name, 25, 25)
		{}

		/// <summary>
		/// The name of the printer.
		/// </summary>
		public string PrinterName = null;

		/// <summary>
		/// The top margin to apply when printing receipts.
		/// </summary>
		public int TopMargin = 25;

		/// <summary>
		/// The left margin to apply when printing receipts.
		/// </summary>
		public int LeftMargin = 25;

		/// <summary>
		/// Repliated constructor.
		/// </summary>
		public WindowsPrinterConfiguration(string name, int topMargin, int leftMargin)
		{
			// The name may be null, meaning no printer name is given. ToString shows it as
			// "<Default>".
			PrinterName = name;
			TopMargin = topMargin;
			LeftMargin = leftMargin;
		}

		/// <summary>
		/// Serializing constructor.
		/// </summary>
		protected WindowsPrinterConfiguration(SerializationInfo info, StreamingContext context)
		{
			PrinterName = info.GetString("PrinterName");
			TopMargin = info.GetInt32("TopMargin");
			LeftMargin = info.GetInt32("LeftMargin");
		}

		/// <summary>
		/// Serialises the Windows Printer Configuration.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("PrinterName", PrinterName);
			info.AddValue("TopMargin", TopMargin);
			info.AddValue("LeftMargin", LeftMargin);
		}

		/// <summary>
		/// Returns string representation of the object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// An empty string is treated the same as null.
			string name = "<Default>";
			if (!String.IsNullOrEmpty(PrinterName))
			{
				name = PrinterName;
			}
			return String.Format("Windows Printer '{0}' (top={1}, left={2})", name, TopMargin, LeftMargin);
		}
	};

	/// <summary>
	/// Configuration for a serial printer.
	/// </summary>
	[Serializable()]
	public class SerialPrinterConfiguration : PrinterConfiguration, ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public SerialPrinterConfiguration()
		{
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		public SerialPrinterConfiguration(string port, int baud)
		{
			Port = port;
			BaudRate = baud;
		}

		/// <summary>
		/// Serializing constructor.
		/// </summary>
		protected SerialPrinterConfiguration(SerializationInfo info, StreamingContext context)
		{
			Port = info.GetString("Port");
			BaudRate = info.GetInt32("BaudRate");
			// Enum values are stored as their names by GetObjectData and parsed back here.
			// Renaming a Parity, StopBits or Handshake member would break loading.
			Parity = (Parity) Enum.Parse(typeof(Parity), info.GetString("Parity"));
			DataBits = info.GetInt32("DataBits");
			StopBits = (StopBits) Enum.Parse(typeof(StopBits), info.GetString("StopBits"));
			HandshakeMethod = (Handshake) Enum.Parse(typeof(Handshake), info.GetString("HandshakeMethod"));
			// Byte sequences are stored as strings by ByteArray.ToString and re-encoded as hex.
			// The two must stay in the same textual form for a round trip.
			StatusEnquiryCommand = StringEncoder.Encode(info.GetString("StatusEnquiryCommand"), PODEncoding.Hex);
			ExpectedStatus = info.GetInt32("ExpectedStatus");
			CoverOpenMask = info.GetInt32("CoverOpenMask");
			PaperOutMask = info.GetInt32("PaperOutMask");
			BeginPrintJobCommand = StringEncoder.Encode(info.GetString("BeginPrintJobCommand"), PODEncoding.Hex);
			EndPrintJobCommand = StringEncoder.Encode(info.GetString("EndPrintJobCommand"), PODEncoding.Hex);
		}

		/// <summary>
		/// Serialises the Serial Printer Configuration.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Port", Port);
			info.AddValue("BaudRate", BaudRate);
			info.AddValue("Parity", Parity.ToString());
			info.AddValue("DataBits", DataBits);
			info.AddValue("StopBits", StopBits.ToString());
			info.AddValue("HandshakeMethod", HandshakeMethod.ToString());
			info.AddValue("StatusEnquiryCommand", StatusEnquiryCommand.ToString());
			info.AddValue("ExpectedStatus", ExpectedStatus);
			info.AddValue("CoverOpenMask", CoverOpenMask);
			info.AddValue("PaperOutMask", PaperOutMask);
			info.AddValue("BeginPrintJobCommand", BeginPrintJobCommand.ToString());
			info.AddValue("EndPrintJobCommand", EndPrintJobCommand.ToString());
		}

		/// <summary>
		/// Returns a string representaion of this configuration.
		/// </summary>
		public override string ToString()
		{
			string stopBits = "?";
			switch (StopBits)
			{
				case StopBits.None:
					stopBits = "0";
					break;
				case StopBits.One:
					stopBits= "1";
					break;
				case StopBits.OnePointFive:
					stopBits = "1.5";
					break;
				case StopBits.Two:
					stopBits = "2";
					break;
			}

			// Produces the usual serial shorthand. For example, 38400 baud, no parity, 8 data bits
			// and one stop bit gives "38400,N81", since only the first letter of the parity name
			// is kept.
			string settings = String.Format("{0},{1}{2}{3}", BaudRate, Parity.ToString()[0], DataBits, stopBits);
			return String.Format("Serial Printer on '{0}' ({1})", Port, settings);
		}

		/// <summary>
		/// Serial port name.
		/// </summary>
		public string Port = "COM1";

		/// <summary>
		/// Serial port baud rate.
		/// </summary>
		public int BaudRate = 38400;

		/// <summary>
		/// Serial parity setting.
		/// </summary>
		public Parity Parity = Parity.None;

		/// <summary>
		/// Serial data bits setting.
		/// </summary>
		public int DataBits = 8;

		/// <summary>
		/// Serial stop bits setting.
		/// </summary>
		public StopBits StopBits = StopBits.One;

		/// <summary>
		/// Serial handshake setting.
		/// </summary>
		public Handshake HandshakeMethod = Handshake.None;

		/// <summary>
		/// Command sequence required to retrieve printer status.
		/// </summary>
		public ByteArray StatusEnquiryCommand = new ByteArray(new byte[] { 0x10, 0x04, 0x02 });

		/// <summary>
		/// Expected status response.
		/// </summary>
		public int ExpectedStatus = 18;

		/// <summary>
		/// Mask with which to obtain bits identifying printer cover open state.
		/// </summary>
		public int CoverOpenMask = 0x04;

		/// <summary>
		/// Mask with which to obtain bits identifying paper out state.
		/// </summary>
		public int PaperOutMask = 0x20;

		/// <summary>
		/// Printer output buffer clear and paper feed retract command sequence.
		/// </summary>
		public ByteArray BeginPrintJobCommand = new ByteArray(new byte[] { 0x1B, 0x40 });

		/// <summary>
		/// Printer paper feed and cut command sequence.
		/// </summary>
		public ByteArray EndPrintJobCommand = new ByteArray(new byte[] { 0x1b, 0x64, 0x04, 0x1d, 0x56, 0x00 });
	};


	/// <summary>
	/// Configuration for a general POS printer.
	/// </summary>
	[Serializable()]
	public class POSPrinterConfiguration : PrinterConfiguration, ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public POSPrinterConfiguration()
		{
		}

		/// <summary>
		/// Serializing constructor.
		/// </summary>
		protected POSPrinterConfiguration(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Serialises the POS Printer Configuration.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Returns a string representation of this configuration.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// POS printers carry no settings, so there is nothing to serialize or show.
			return "POS Printer";
		}
	};
}
