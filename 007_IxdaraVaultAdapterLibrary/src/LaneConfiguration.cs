using System;
using System.Drawing;
using System.IO.Ports;
using System.Runtime.Serialization;
using Ixdara.Vault.Common;
using GardaZo.POD.Encoders;

namespace Ixdara.Vault.AdapterLibrary
{
	/// <summary>
	/// Lane configuration.
	/// </summary>
	[Serializable()]
	public class LaneConfiguration : ISerializable
	{
		/// <summary>
		/// Public constructor
		/// </summary>
		public LaneConfiguration()
		{
		}

		/// <summary>
		/// Constructs a new LaneConfiguration from the supplied configuration.
		/// </summary>
		public LaneConfiguration(SessionConfiguration config)
		{
			// All reconfigure prompts and the wizard are switched off here, because a lane built
			// from a session configuration is treated as already set up. The field initialisers
			// would otherwise leave them on.
			try
			{
				WizardActive = false;
				ReconfigureChannel = false;
				ReconfigurePrinter = false;
				ReconfigurePosition = false;
				ReconfigureWindowSize = false;
				ReconfigureResultDisplay = false;

				// Channel
				if (config.Items.ContainsKey("PINPad.NetworkAddress"))
				{
					// The port is fixed at 20001, the same value as
					// ChannelConfiguration.EPS_LISTENING_PORT. Only the host comes from the
					// configuration.
					Channel = ChannelConfiguration.CreateTCPIPConfig(config.Items["PINPad.NetworkAddress"], 20001);
				}
				else
				{
					// A missing card reader address is fatal. The constructor throws rather than
					// leaving Channel null.
					throw new ApplicationException("network address not present");
				}

				// Printer
				if (config.Items.ContainsKey("Printer.Type"))
				{
					// The comparison is exact and case-sensitive. Any type other than "Serial" or
					// "Windows", or no Printer.Type key at all, keeps the POSPrinterConfiguration
					// default.
					string printerType = config.Items["Printer.Type"];

					if (printerType == "Serial")
					{
						// Each serial setting is optional and keeps the SerialPrinterConfiguration
						// default when its key is absent. A value that is present but malformed
						// throws from Parse.
						SerialPrinterConfiguration serial = new SerialPrinterConfiguration();
						if (config.Items.ContainsKey("Printer.Port"))
						{
							serial.Port = config.Items["Printer.Port"];
						}
						if (config.Items.ContainsKey("Printer.Baud"))
						{
							serial.BaudRate = int.Parse(config.Items["Printer.Baud"]);
						}
						if (config.Items.ContainsKey("Printer.Parity"))
						{
							// Enum.Parse expects member names such as "None" or "Even", and is
							// case-sensitive in this overload.
							serial.Parity = (Parity)Enum.Parse(typeof(Parity), config.Items["Printer.Parity"]);
						}
						if (config.Items.ContainsKey("Printer.DataBits"))
						{
							serial.DataBits = int.Parse(config.Items["Printer.DataBits"]);
						}
						if (config.Items.ContainsKey("Printer.StopBits"))
						{
							serial.StopBits = (StopBits)Enum.Parse(typeof(StopBits), config.Items["Printer.StopBits"]);
						}
						if (config.Items.ContainsKey("Printer.Handshaking"))
						{
							serial.HandshakeMethod = (Handshake)Enum.Parse(typeof(Handshake), config.Items["Printer.Handshaking"]);
						}
						if (config.Items.ContainsKey("Printer.StatusEnquiryCommand"))
						{
							// Command sequences are supplied as hex text and encoded to bytes.
							serial.StatusEnquiryCommand = StringEncoder.Encode(config.Items["Printer.StatusEnquiryCommand"], PODEncoding.Hex);
						}
						if (config.Items.ContainsKey("Printer.BeginPrintJobCommand"))
						{
							serial.BeginPrintJobCommand = StringEncoder.Encode(config.Items["Printer.BeginPrintJobCommand"], PODEncoding.Hex);
						}
						if (config.Items.ContainsKey("Printer.EndPrintJobCommand"))
						{
							serial.EndPrintJobCommand = StringEncoder.Encode(config.Items["Printer.EndPrintJobCommand"], PODEncoding.Hex);
						}
						if (config.Items.ContainsKey("Printer.CoverOpenMask"))
						{
							serial.CoverOpenMask = int.Parse(config.Items["Printer.CoverOpenMask"]);
						}
						if (config.Items.ContainsKey("Printer.PaperOutMask"))
						{
							serial.PaperOutMask = int.Parse(config.Items["Printer.PaperOutMask"]);
						}
						if (config.Items.ContainsKey("Printer.ExpectedStatus"))
						{
							serial.ExpectedStatus = int.Parse(config.Items["Printer.ExpectedStatus"]);
						}

						Printer = serial;

					}
					else if (printerType == "Windows")
					{
						string name = null;
						int topMargin = 0;
						int leftMargin = 0;

						if (config.Items.ContainsKey("Printer.PrinterName"))
						{
							name = config.Items["Printer.PrinterName"];
							// A blank or whitespace-only name becomes null, so the Windows printer
							// falls back to its default ("<Default>" in ToString).
							if (name.Trim() == "")
							{
								name = null;
							}
						}
						if (config.Items.ContainsKey("Printer.TopMargin"))
						{
							// Margins default to 0 when absent, not to the 25 used by
							// WindowsPrinterConfiguration's own constructors.
							topMargin = int.Parse(config.Items["Printer.TopMargin"]);
						}
						if (config.Items.ContainsKey("Printer.LeftMargin"))
						{
							leftMargin = int.Parse(config.Items["Printer.LeftMargin"]);
						}

						Printer = new WindowsPrinterConfiguration(name, topMargin, leftMargin);
					}
				}

				// Position
				int screenx = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2;
				int screeny = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2;
				// Centres a window of about 600x440 on the primary screen. For example, on
				// 1920x1080 the result is (660, 320).
				TopLeftPosition = new Point(screenx - 300, screeny - 220);
				if (config.Items.ContainsKey("Window.Left"))
				{
					// An X beyond the screen width is pulled back to width minus 600, and a
					// negative X is clamped to 0. For example, 5000 on a 1920-wide screen becomes
					// 1320. On a screen narrower than 600, width minus 600 is negative and ends as
					// 0.
					TopLeftPosition.X = int.Parse(config.Items["Window.Left"]);
					if (TopLeftPosition.X > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
					{
						TopLeftPosition.X = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 600;
					}
					if (TopLeftPosition.X < 0)
					{
						TopLeftPosition.X = 0;
					}
				}
				if (config.Items.ContainsKey("Window.Top"))
				{
					// Same clamping as X, using the window height of 440. For example, 3000 on a
					// 1080-high screen becomes 640.
					TopLeftPosition.Y = int.Parse(config.Items["Window.Top"]);
					if (TopLeftPosition.Y > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
					{
						TopLeftPosition.Y = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 440;
					}
					if (TopLeftPosition.Y < 0)
					{
						TopLeftPosition.Y = 0;
					}
				}
				if (config.Items.ContainsKey("Window.SmallWindow"))
				{
					SmallWindow = bool.Parse(config.Items["Window.SmallWindow"]);
				}

				// Acknowledgement
				if (config.Items.ContainsKey("Acknowledgement.AckSuccess"))
				{
					AcknowledgeSuccessResults = bool.Parse(config.Items["Acknowledgement.AckSuccess"]);
				}
				if (config.Items.ContainsKey("Acknowledgement.SuccessTimeout"))
				{
					// Configured success delays below 2000 ms are raised to 2000. With no key, the
					// field default of 2 * 1000 ms applies.
					SuccessResultDelay = int.Parse(config.Items["Acknowledgement.SuccessTimeout"]);
					if (SuccessResultDelay < 2000)
					{
						SuccessResultDelay = 2000;
					}
				}
				if (config.Items.ContainsKey("Acknowledgement.FailureTimeout"))
				{
					// Configured failure timeouts below 7000 ms are raised to 7000. With no key,
					// the field default of 5 minutes applies.
					FailureResultTimeout = int.Parse(config.Items["Acknowledgement.FailureTimeout"]);
					if (FailureResultTimeout < 7000)
					{
						FailureResultTimeout = 7000;
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Serializing constructor.
		/// </summary>
		protected LaneConfiguration(SerializationInfo info, StreamingContext context)
		{
			// These keys must be present in every saved stream. GetValue and GetInt32 throw
			// SerializationException for a missing name.
			Channel = (ChannelConfiguration) info.GetValue("Channel", typeof(ChannelConfiguration));
			Printer = (PrinterConfiguration) info.GetValue("Printer", typeof(PrinterConfiguration));
			TopLeftPosition = new Point(info.GetInt32("Left"), info.GetInt32("Top"));
			MaintenancePassword = info.GetString("MaintenancePassword");
			WizardActive = info.GetBoolean("WizardActive");
			ReconfigureChannel = info.GetBoolean("ReconfigureChannel");
			ReconfigurePrinter = info.GetBoolean("ReconfigurePrinter");
			ReconfigurePosition = info.GetBoolean("ReconfigurePosition");

			// these fields are all to be treated with default values if not present
			try
			{
				// A missing key throws, and all six fields then take the fallbacks below, even
				// fields read before the failure. This lets older saved data that lacks these keys
				// still load.
				ReconfigureResultDisplay = info.GetBoolean("ReconfigureResultDisplay");
				AcknowledgeSuccessResults = info.GetBoolean("AcknowledgeSuccessResults");
				SuccessResultDelay = info.GetInt32("SuccessResultDelay");
				FailureResultTimeout = info.GetInt32("FailureResultTimeout");
				ReconfigureWindowSize = info.GetBoolean("ReconfigureWindowSize");
				SmallWindow = info.GetBoolean("SmallWindow");
			}
			catch
			{
				ReconfigureResultDisplay = false;
				AcknowledgeSuccessResults = false;
				// The fallbacks differ from the field initialisers: the success delay is 1000
				// rather than 2000, and the prompt flags are false rather than true.
				SuccessResultDelay = 1000;
				FailureResultTimeout = 300000;
				ReconfigureWindowSize = false;
				SmallWindow = false;
			}	
		}

		/// <summary>
		/// Serialises the Lane Configuration.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names must match the serializing constructor exactly. Renaming one makes
			// older saved data fail to load or drop to the fallbacks.
			info.AddValue("Channel", Channel);
			info.AddValue("Printer", Printer);
			info.AddValue("Left", TopLeftPosition.X);
			info.AddValue("Top", TopLeftPosition.Y);
			info.AddValue("MaintenancePassword", MaintenancePassword);
			info.AddValue("WizardActive", WizardActive);
			info.AddValue("ReconfigureChannel", ReconfigureChannel);
			info.AddValue("ReconfigurePrinter", ReconfigurePrinter);
			info.AddValue("ReconfigurePosition", ReconfigurePosition);
			info.AddValue("ReconfigureResultDisplay", ReconfigureResultDisplay);
			info.AddValue("AcknowledgeSuccessResults", AcknowledgeSuccessResults);
			info.AddValue("SuccessResultDelay", SuccessResultDelay);
			info.AddValue("FailureResultTimeout", FailureResultTimeout);
			info.AddValue("ReconfigureWindowSize", ReconfigureWindowSize);
			info.AddValue("SmallWindow", SmallWindow);
		}

		/// <summary>
		/// Default channel configuration.
		/// </summary>
		public ChannelConfiguration Channel = null;

		/// <summary>
		/// Default printer configuration.
		/// </summary>
		public PrinterConfiguration Printer = new POSPrinterConfiguration();

		/// <summary>
		/// Specifies whether the operator should be prompted for the channel configuration when
		/// an attempt to make a channel connection fails.
		/// </summary>
		public bool ReconfigureChannel = true;

		/// <summary>
		/// Specifies whether the operator should be prompted for the printer configuration when
		/// an attempt to print fails.
		/// </summary>
		public bool ReconfigurePrinter = true;

		/// <summary>
		/// Specifies whether the operator should be promtped to configure the lane and adapter
		/// if the lane is not already configured when a command is invoked.
		/// </summary>
		public bool WizardActive = true;

		/// <summary>
		/// The position for the vault adapter window.
		/// </summary>
		public Point TopLeftPosition = new Point(10, 10);

		/// <summary>
		/// Maintenance password.
		/// </summary>
		public string MaintenancePassword = "1234";

		/// <summary>
		/// Whether to reconfigure the adapter position or not.
		/// </summary>
		public bool ReconfigurePosition = true;



		/// <summary>
		/// Received upgrade package seen flag.
		/// </summary>
		/// <remarks>
		/// DEPRECATED. Not used in current version.
		/// </remarks>
		[Obsolete()]
		public bool UpgradeInProgress = false;

		/// <summary>
		/// Earliest time to perform update.
		/// </summary>
		/// <remarks>
		/// DEPRECATED. Not used in current version.
		/// </remarks>
		[Obsolete()]
		public DateTime EarliestUpdateTime = DateTime.MinValue;



		#region New options for alternative result display mode

		/// <summary>
		/// Specifies whether the operator should be prompted for the result display configuration when
		/// the connectivty test is performed at the end of configuration. Only required for new result
		/// display mode.
		/// </summary>
		public bool ReconfigureResultDisplay = true;

		/// <summary>
		/// Specifies whether the window should be acknowledged when successful.
		/// </summary>
		public bool AcknowledgeSuccessResults = false;

		/// <summary>
		/// The amount of time to leave failed result windows up for if not acknowledged.
		/// </summary>
		public int FailureResultTimeout = 5 * 60 * 1000;

		/// <summary>
		/// The amount of time to leave successful result windows up for if not acknowledged.
		/// </summary>
		public int SuccessResultDelay = 2 * 1000;

		#endregion


		#region New options for alternative window size

		/// <summary>
		/// Specifies whether the operator should be prompted for the window size configuration when
		/// the lane is first configured.
		/// </summary>
		public bool ReconfigureWindowSize = true;

		/// <summary>
		/// Specifies whether the small window size is used.
		/// </summary>
		public bool SmallWindow = false;

		#endregion
	}
}
