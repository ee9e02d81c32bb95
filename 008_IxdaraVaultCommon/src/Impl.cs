namespace Ixdara.Vault.Common {
    using GardaZo.POD;
    using GardaZo.POD.Logging;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Text;
    using System.Xml;



    namespace Internal {
        /// <summary>
        /// Process-wide switch that is only read by other code; setting it affects every caller.
        /// </summary>
        public class MiscServices {
            public static void EnableConsoleLogging(bool enabled) {
                ConsoleLoggingEnabled = enabled;
            }

            public static bool ConsoleLoggingEnabled { get; private set; }
        }

        /// <summary>
        /// Whitespace anywhere in an identifier is removed before lengths are checked, so "AB 12"
        /// and "AB12" are the same ID.
        /// </summary>
        public static class ValidationServices {
            public static string NormalisePOSID(string posIdentifier) {
                // Null or all-whitespace input falls back to "default"; longer input is cut to 8
                // characters.
                string normalized = "default";
                if (posIdentifier != null) {
                    normalized = RemoveWhitespaceAndTruncate(posIdentifier, 8);
                    if (normalized.Length == 0) {
                        normalized = "default";
                    }
                }
                return normalized;
            }
            public static bool IsPOSIDValid(string posIndentifier) {
                bool validId = true;
                if (posIndentifier != null) {
                    // Truncating at 9 is enough to tell whether more than 8 characters remain.
                    // Null counts as valid because Normalise supplies a default.
                    if (RemoveWhitespaceAndTruncate(posIndentifier, 9).Length > 8) {
                        validId = false;
                    }
                }
                return validId;
            }
            public static string NormaliseLaneID(string laneIdentifier) {
                // Defaults to the machine name when the lane ID is missing or blank; otherwise at
                // most 40 characters.
                string normalized = System.Environment.MachineName;
                if (laneIdentifier != null) {
                    normalized = RemoveWhitespaceAndTruncate(laneIdentifier, 40);
                    if (normalized.Length == 0) {
                        normalized = System.Environment.MachineName;
                    }
                }
                return normalized;
            }
            public static bool IsLaneIDValid(string laneIndentifier) {
                bool validId = true;
                if (laneIndentifier != null) {
                    if (RemoveWhitespaceAndTruncate(laneIndentifier, 41).Length > 40) {
                        validId = false;
                    }
                }
                return validId;
            }
            private static string RemoveWhitespaceAndTruncate(string str, int maxLen) {
                // \s also matches tabs and newlines, which are stripped along with spaces.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\s");
                string normalized = regex.Replace(str, "");
                if (normalized.Length > maxLen) {
                    return normalized.Substring(0, maxLen);
                } else {
                    return normalized;
                }
            }
        }

        public enum AdapterInitResult {
            OK,
            Restart,
            ConfigCancelled,
            ConfigFailed,
            CorruptDataFiles,
            NetworkError,

            // Other names of the values above, as the adapter uses them.
            RestartRequired = Restart,
            Cancelled = ConfigCancelled,
            NotConfigured = ConfigCancelled,
            Error = ConfigFailed,
            ConfigAuthError = ConfigFailed,
            FatalError = CorruptDataFiles,
            InitError = CorruptDataFiles,
            SocketError = NetworkError
        }

        public enum DataFileVersion {
            First,
            V295,
            Latest,

            // The names the adapter uses: version 0 is the first file, version 2 the latest.
            Version0 = First,
            Version2 = Latest
        }
    }

    /// <summary>
    /// Represents the different ways in which Saleitems may be used during a transaction
    /// </summary>
    public enum SurchargeMode {
        /// <summary>
        /// Assume that surcharge has been applied to total sale amount and not as a seperate SaleItem
        /// </summary>
        POS,
        /// <summary>
        /// Assume that surchage is included as a seperate SaleItem in the SaleItem List and also in the transaction amount
        /// </summary>
        Terminal


    }

    /// <summary>
    /// Describes what Vault should do when TxxAmount fields are present
    /// </summary>
    public enum TippingMode {
        /// <summary>
        /// Assume that tip has been applied to total sale amount and not as a seperate SaleItem
        /// </summary>
        POS,
        /// <summary>
        /// Assume that tip is included as a seperate SaleItem in the SaleItem List and also in the transaction amount
        /// </summary>
        Terminal
    }


    /// <summary>
    /// Identifies the type of a printed receipt.
    /// </summary>
    public enum PrintType {
        Unspecified,
        CustomerReceipt,
        MerchantReceipt,
        [System.Obsolete("Use MerchantReceipt instead")]
        SignatureSlip,

        /// <summary>A copy of an earlier receipt.</summary>
        Duplicate = 4,

        // Other names of the values above, as the adapter uses them.
        Both = Unspecified,
        Receipt = CustomerReceipt,
        Journal = MerchantReceipt
    }

    /// <summary>
    /// Definition for printer callback methods
    /// </summary>
    /// <param name="printImage">Text encoded in the printImage field from the Results set</param>
    /// <param name="printType">Type of print receipt</param>
    /// <returns>TRUE if the print job was actually printed or automatically cancelled. FALSE if the AcknowledgePrintCompletion method needs to be called to complete processing</returns>
    /// <remarks>
    /// This method will be invoked by the Vault API on a worker thread.
    /// </remarks>
    public delegate bool PrintHandler(string printImage, PrintType printType);

    /// <summary>
    /// Definition for extended printer callback methods
    /// </summary>
    /// <param name="printImage">Text encoded in the printImage field from the Results set</param>
    /// <param name="printType">Type of print receipt</param>
    /// <param name="result">Transaction result</param>
    /// <param name="cardPrefix">Formatted first two digits of card PAN</param>
    /// <returns>TRUE if the print job was actually printed or automatically cancelled. FALSE if the AcknowledgePrintCompletion method needs to be called to complete processing</returns>
    /// <remarks>
    /// This method will be invoked by the Vault API on a worker thread.
    /// </remarks>
    public delegate bool ExtendedPrintHandler(string printImage, PrintType printType, TransactionResult result, string cardPrefix);


    /// <summary>
    /// This class records session configuration overrides which can be applied
    /// when the session is opened.
    /// </summary>
    public class SessionConfiguration {
        static ClassLogger log_ = new ClassLogger();
        public SessionConfiguration() {
            Items = new Dictionary<string, string>();
        }

        /// <summary>
        /// Collection of configuration items indexed by key
        /// </summary>
        public Dictionary<String, string> Items { get; private set; }

        /// <summary>
        /// Records the network address and port number for a remote PINPad
        /// device
        /// </summary>
        /// <param name="pinpadAddress">Remote device address and port string in the format //hostaddress:portnumber </param>
        public void SetPINPadAddress(string pinpadAddress) {
            Items[@"PINPad.NetworkAddress"] = pinpadAddress;
        }

        /// <summary>
        /// Records the location of the Vault Shell window
        /// </summary>
        /// <param name="x">X coordinate of window left edge in pixels</param>
        /// <param name="y">Y coordinate of window top edge in pixels</param>
        public void SetWindowPOS(int x, int y) {
            Items[@"Window.Left"] = x.ToString();
            Items[@"Window.Top"] = y.ToString();
        }

        /// <summary>
        /// Records the size of the Vault shell window
        /// </summary>
        /// <param name="smallWindow">Whether the window should be minimized</param>
        public void SetWindowSize(bool smallWindow) {
            // Stored as bool.ToString(), which gives "True" or "False".
            Items[@"Window.SmallWindow"] = smallWindow.ToString();
        }

        /// <summary>
        /// Specifies whether acknowledgement of success is required, the timeout period before
        /// the opertaion is automatically logged out and the timeout following a failure
        /// before an automatic logout.
        /// </summary>
        /// <param name="acknowledgeSuccess">TRUE if explicit acknowledgement is required followin a successful transaction</param>
        /// <param name="successTimeout">Logout timeout following a successful transaction</param>
        /// <param name="failureTimeout">Logout timeout following a failure</param>
        public void SetAcknowledgements(bool acknowledgeSuccess, TimeSpan successTimeout, TimeSpan failureTimeout) {
            Items[@"Acknowledgement.AckSuccess"] = acknowledgeSuccess.ToString();
            // Stored as whole milliseconds; the cast drops fractions and overflows for spans
            // longer than about 24.8 days.
            Items[@"Acknowledgement.SuccessTimeout"] = ((int)successTimeout.TotalMilliseconds).ToString();
            Items[@"Acknowledgement.FailureTimeout"] = ((int)failureTimeout.TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Stores configuration information for a printer managed using the Windows spooler
        /// </summary>
        /// <param name="printerName">Identification of printer to use or NULL to use the system default printer</param>
        /// <param name="topMargin">Top margin size in pixels</param>
        /// <param name="leftMargin">Left margin size in pixels</param>
        public void SetWindowsPrinter(string printerName, int topMargin, int leftMargin) {
            // Null is stored as an empty string, meaning the system default printer.
            if (printerName == null) printerName = @"";
            Items[@"Printer.Type"] = "Windows";
            Items[@"Printer.PrinterName"] = printerName;
            Items[@"Printer.TopMargin"] = topMargin.ToString();
            Items[@"Printer.LeftMargin"] = leftMargin.ToString();
        }

        /// <summary>
        /// Stores configuration information for a serial printer
        /// </summary>
        /// <param name="portName">Device path for the serial port</param>
        /// <param name="baudRate">Communications baud rate</param>
        /// <param name="parity">Parity setting</param>
        /// <param name="dataBits">Number of data bits</param>
        /// <param name="stopBits">Number of stop bits</param>
        /// <param name="hardwareHandshaking">Whether hardware handshaking should be enabled</param>
        /// <param name="controlCodes">Driver codes for the printer or null to accept the defaults</param>
        public void SetSerialPrinter(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, bool hardwareHandshaking, VaultPrinterControlCodes controlCodes) {
            Items[@"Printer.Type"] = "Serial";
            Items[@"Printer.Port"] = portName;
            Items[@"Printer.Baud"] = baudRate.ToString();
            Items[@"Printer.Parity"] = parity.ToString();
            Items[@"Printer.DataBits"] = dataBits.ToString();
            Items[@"Printer.StopBits"] = stopBits.ToString();
            // Handshaking on maps to RequestToSend; the enum name is stored as text.
            if (hardwareHandshaking) {
                Items[@"Printer.Handshaking"] = Handshake.RequestToSend.ToString();
            } else {
                Items[@"Printer.Handshaking"] = Handshake.None.ToString();
            }
            // Without custom codes, the default VaultPrinterControlCodes values are written so the
            // printer config keys are always present.
            if (controlCodes == null) {
                controlCodes = new VaultPrinterControlCodes();
            }
            controlCodes.AddToConfig(Items);
        }

        internal void WriteToFile(string path) {
            // Overwrites the file; every item becomes <item id="key">value</item> under the
            // session-config root.
            using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8)) {
                writer.WriteStartDocument();
                writer.WriteStartElement("session-config");
                foreach (string key in Items.Keys) {
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("id", key);
                    writer.WriteString(Items[key]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        internal static SessionConfiguration ReadFromFile(string path) {
            SessionConfiguration config = null;
            SessionConfiguration configTest = new SessionConfiguration();

            try {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(path);
                // Returns null, not an empty config, when the root element has another name.
                if (doc.DocumentElement.Name == "session-config") {
                    string key;
                    string value;
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
                        if (node.Name == "item") {
                            // An item without an id attribute throws NullReferenceException, and a
                            // duplicate id makes Add throw; both are logged and rethrown.
                            key = node.Attributes["id"].Value;
                            value = node.InnerText;
                            configTest.Items.Add(key, value);
                        }
                    }
                    config = configTest;
                }
            } catch (Exception ex) {
                log_.LogError("Failed to read config file '{0}' - {1}", path, ex);
                throw;
            }
            return config;
        }

    }


    /// <summary>
    /// Specifies an item of a sale
    /// </summary>
    [Serializable()]
    public class SaleItem {
        string _code;
        string _units;
        decimal _quantity;
        decimal _total;
        /// <summary>
        /// Initializes a new instance of the SaleItem class.
        /// </summary>
        public SaleItem(string code, string units, decimal quantity, decimal amount) {
            // Only the amount is range-checked; a zero or negative quantity is accepted.
            if (amount < 0) {
                throw new ArgumentOutOfRangeException("amount", "amount must not be negative");
            }
            ProductCode = code;
            UnitMeasure = units;
            Quantity = quantity;
            TotalAmount = amount;
        }
        public static SaleItem GeneralGoodsAndServices(decimal amount) {
            // One unit with no code or units: the code and units are written with zero length by
            // FieldCollection.
            return new SaleItem(null, null, 1, amount);
        }

        public string ProductCode {
            get { return _code; }
            set { _code = value; }
        }

        public string UnitMeasure {
            get { return _units; }
            set { _units = value; }
        }

        public decimal Quantity {
            get { return _quantity; }
            set { _quantity = value; }
        }

        public decimal TotalAmount {
            get { return _total; }
            set { _total = value; }
        }

        public decimal UnitAmount {
            get {
                // Throws DivideByZeroException when Quantity is 0.
                return TotalAmount / Quantity;
            }
        }

        public override bool Equals(object obj) {
            bool result = false;
            SaleItem other = obj as SaleItem;
            if (other != null) {
                // String comparison is ordinal and case-sensitive, and null equals null.
                result = other.ProductCode == this.ProductCode && other.Quantity == this.Quantity && other.TotalAmount == this.TotalAmount && other.UnitMeasure == this.UnitMeasure;
            }
            return result;
        }

        public override string ToString() {
            return string.Format("[Code={0},Quantity={1},Units={2},Total={3}]", this.ProductCode, this.Quantity, this.UnitMeasure, this.TotalAmount);
        }

        public override int GetHashCode() {
            // Hashes only the code, which is consistent with Equals because equal items have equal
            // codes.
            return ProductCode == null ? 0 : ProductCode.GetHashCode();
        }

    }

    /// <summary>
    /// Byte sequences and status masks sent to a serial receipt printer; AddToConfig copies them
    /// into the session configuration.
    /// </summary>
    public class VaultPrinterControlCodes {

        public byte[] StatusEnquiryCommand = new byte[] { 0x10, 0x04, 0x02 };

        public byte[] BeginPrintJobCommand = new byte[] { 0x1B, 0x40 };

        /// <summary>
        /// Printer control sequence for epson line printers to terminate a print job and cut the paper
        /// </summary>
        /// <remarks>
        /// The printer used for the initial implementation uses two cut activities for each receipt. The first
        /// activity causes the printer to cut through the outer layers of the receipt paper, the second cut
        /// activity moves the receipt clear of the cutter and completely severs it from the whole roll.
        /// </remarks>
        public byte[] EndPrintJobCommand = new byte[] { 0x1B, 0x64, 0x04, 0x1D, 0x56, 0x00 };

        /// <summary>
        /// Bitmask to check from the printer status bit field
        /// </summary>
        /// <remarks>
        /// On error the printer returns an 8bit bit-field to indicate the cause of the error. Bit 2 of the field
        /// indicates that the printer cover is open.
        /// </remarks>
        public byte CoverOpenMask = 0x04;

        /// <summary>
        /// Bitmask to check from the printer status bit field
        /// </summary>
        /// <remarks>
        /// On error the printer returns an 8bit bit-field to indicate the cause of the error. 
        /// Bit 5 of the field
        /// indicates that the receipt rool is not present, so needs to be replaced.
        /// </remarks>
        public byte PaperOutMask = 0x20;

        /// <summary>
        /// Bit field pattern which indicates that the printer is in the expected state
        /// </summary>
        /// <remarks>This bit field may vary from printer to printer.</remarks>
        public byte ExpectedStatus = 0x12;
        public void AddToConfig(Dictionary<string, string> config) {
            config[@"Printer.StatusEnquiryCommand"] = new ByteArray(StatusEnquiryCommand).ToString();
            config[@"Printer.BeginPrintJobCommand"] = new ByteArray(BeginPrintJobCommand).ToString();
            config[@"Printer.EndPrintJobCommand"] = new ByteArray(EndPrintJobCommand).ToString();
            // Masks are written as decimal byte text, for example 0x20 becomes "32".
            config[@"Printer.CoverOpenMask"] = CoverOpenMask.ToString();
            config[@"Printer.PaperOutMask"] = PaperOutMask.ToString();
            config[@"Printer.ExpectedStatus"] = ExpectedStatus.ToString();
        }

    }
}
