/*
 * Builds the printer that matches a configuration and sends print jobs to a local POS print
 * service over TCP. CreatePrinter picks the implementation from the runtime type of the
 * configuration. For POS printing it also checks the library interface version in the adapter
 * arguments. Printer supplies defaults that report Offline and fail every print, and the
 * subclasses override both. ExtendedPOSPrinter opens a new connection for each job, writes a fixed
 * header and then the image, ends its stream and waits for a one-byte verdict.
 */
using System;

using System.Text;

using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Net.TCP;
using GardaZo.POD.Logging;





namespace Ixdara.Vault.AdapterLibrary.AdapterPrinter
{
    /// <summary>
    /// Base for the printers; any member a subclass does not override reports Offline and prints
    /// nothing.
    /// </summary>
    public abstract class Printer: IPrinter
    {
        /// <summary>
        /// Matches the configuration's runtime type against three cases; a null config matches none
        /// of them because `is` is false for null, so it also reaches the ArgumentException.
        /// </summary>
        public static IPrinter CreatePrinter(PrinterConfiguration config, AdapterArguments arguments)
        {
            if (config is WindowsPrinterConfiguration)
            {
                return new WindowsPrinter(config as WindowsPrinterConfiguration);
            }
            else if(config is SerialPrinterConfiguration)
            {
                return new SerialPrinter(config as SerialPrinterConfiguration);
            }
            else if(config is POSPrinterConfiguration)
            {
                // Only the exact string "v1" selects the older protocol; any other value,
                // including null, gets the extended one.
                if (arguments.LibraryInterfaceVersion == "v1")
                {
                    return new POSPrinter(arguments, config as POSPrinterConfiguration);
                }
                else
                {
                    return new ExtendedPOSPrinter(arguments, config as POSPrinterConfiguration);
                }
            }

            throw new ArgumentException("Unsupported printer type.");
        }

        public virtual PrinterStatus PrinterStatus
        {
            get { return PrinterStatus.Offline; }
        }

        public virtual bool Print(string printImage, PrintType printType, TransactionResult result, string prefix)
        {
            return false;
        }
    }


    
    /// <summary>
    /// POS printer whose protocol also carries the transaction result and a card prefix; only the
    /// print port is taken from the arguments, and the configuration is not read.
    /// </summary>
    internal class ExtendedPOSPrinter: Printer
    {
        public ExtendedPOSPrinter(AdapterArguments arguments, POSPrinterConfiguration config)
        {
            printPort_ = arguments.PrintPort;
        }

        public override PrinterStatus PrinterStatus
        {
            get
            {
                // Status comes only from the port number, with no connection attempt; any port
                // below 1024, including zero, reports POSNotConfigured.
                if(printPort_ >= 1024)
                {
                    return PrinterStatus.Online;
                }
                else
                {
                    return PrinterStatus.POSNotConfigured;
                }
            }
        }
        

        public override bool Print(string printImage, PrintType printType, TransactionResult result, string prefix)
        {
            bool ret = false;

            log_.LogDebug("POS printing started - {0},{1}", printType, result);

            try
            {
                using (TcpSocket tcp = new TcpSocket())
                {
                    tcp.Connect("localhost", printPort_);

                    // Six spaces are sent as the prefix when the caller passes no prefix.
                    ByteArray prefixBytes = StringEncoder.Encode("      ", Encoding.UTF8);

                    if(prefix != null)
                    {
                        // Forces the prefix to exactly six characters, so "49211234" becomes
                        // "492112" and "4921" becomes "4921" followed by two spaces.
                        if(prefix.Length > 6)
                        {
                            prefix = prefix.Substring(0, 6);
                        }
                        else if(prefix.Length < 6)
                        {
                            prefix = prefix.PadRight(6, ' ');
                        }

                        prefixBytes = StringEncoder.Encode(prefix, Encoding.UTF8);
                    }

                    ByteArray printBytes = StringEncoder.Encode(printImage, Encoding.UTF8);

                    // Frame order is one byte of print type, one byte of transaction result, the
                    // six-character prefix, then the image; each enum is cast to a single byte.
                    tcp.Write(new ByteArray(1, (byte)printType));
                    tcp.Write(new ByteArray(1, (byte) result));
                    tcp.Write(prefixBytes);
                    tcp.Write(printBytes);
                    // Ending the stream marks the end of the job for the service before the reply
                    // is awaited.
                    tcp.EndStream();

                    // Waits up to 300 seconds for one byte; only a single nonzero byte counts as
                    // printed, and a zero byte or an empty read gives false.
                    ByteArray response = tcp.Read(1, TimeSpan.FromSeconds(300));

                    if (response.Count == 1 && response[0] != 0)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }

                log_.LogDebug("POS printing complete");
            }
            catch (Exception ex)
            {
                log_.LogDebug("POS printing failed - {0}", ex);
            }

            return ret;
        }




        private int printPort_;
        private Logger log_ = new ClassLogger();
    }
}
