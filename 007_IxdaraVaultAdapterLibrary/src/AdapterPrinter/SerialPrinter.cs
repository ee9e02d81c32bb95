/*
 * Drives a printer over a serial port, opening a new port for every status query and every print
 * job and closing it when done. The status getter sends a configured enquiry, reads one reply byte
 * and maps it to a PrinterStatus through masks from the configuration. Print wraps the text
 * between configured begin-job and end-job commands. Neither member keeps the port open between
 * calls, so no connection state carries over from one call to the next.
 */
using System;
using System.IO.Ports;
using GardaZo.POD.Logging;

namespace Ixdara.Vault.AdapterLibrary.AdapterPrinter
{
    class SerialPrinter : Printer
    {
        public SerialPrinter(SerialPrinterConfiguration config)
        {
            config_ = config;
        }

        public override PrinterStatus PrinterStatus
        {
            get
            {
                PrinterStatus status;

                try
                {
                    // Any failure while building, configuring or opening the port, or writing the
                    // enquiry, reaches the outer catch and reports ConfigError.
                    using (SerialPort port = new SerialPort(config_.Port, config_.BaudRate, config_.Parity, config_.DataBits, config_.StopBits))
                    {
                        // open the port
                        port.Handshake = config_.HandshakeMethod;
                        port.Open();
                        // The timeouts are set after Open and limit the enquiry write and the
                        // single status read to 250 ms each.
                        port.ReadTimeout = 250;
                        port.WriteTimeout = 250;

                        // With no enquiry command configured there is nothing to ask, so the
                        // printer is reported Online without any read.
                        if (config_.StatusEnquiryCommand.Count > 0)
                        {
                            // send the status enquiry command
                            port.Write(config_.StatusEnquiryCommand.Bytes, 0, config_.StatusEnquiryCommand.Count);

                            try
                            {
                                // should wait until we time-out...
                                int statusByte = port.ReadByte();

                                // Any reply other than the expected byte is checked against the
                                // masks, cover first. For example, with ExpectedStatus 0,
                                // CoverOpenMask 4 and PaperOutMask 32, a reply of 36 gives
                                // CoverOpen, 32 gives NoPaper and 1 gives Offline.
                                if (statusByte != config_.ExpectedStatus)
                                {
                                    if ((statusByte & config_.CoverOpenMask) != 0)
                                    {
                                        status = PrinterStatus.CoverOpen;
                                    }
                                    else if ((statusByte & config_.PaperOutMask) != 0)
                                    {
                                        status = PrinterStatus.NoPaper;
                                    }
                                    else
                                    {
                                        status = PrinterStatus.Offline;
                                    }
                                }
                                else
                                {
                                    status = PrinterStatus.Online;
                                }
                            }
                            catch (TimeoutException)
                            {
                                // No reply within the 250 ms read timeout means nothing answered
                                // on the line.
                                status = PrinterStatus.NotConnected;
                            }
                            catch
                            {
                                // Other read errors report Offline rather than ConfigError, since
                                // by this point the port has opened and accepted the enquiry.
                                status = PrinterStatus.Offline;
                            }
                        }
                        else
                        {
                            status = PrinterStatus.Online;
                        }
                    }
                }
                catch
                {
                    status = PrinterStatus.ConfigError;
                }

                return status;
            }
        }

        public override bool Print(string printImage, Common.PrintType printType, Ixdara.Vault.Common.TransactionResult result, string prefix)
        {
            bool status = false;

            // printType and result appear only in the log and do not change what is sent.
            log_.LogDebug("Serial printing started - {0},{1}", printType, result);

            try
            {
                // No read or write timeouts are set here, so the writes use the SerialPort
                // defaults.
                using (SerialPort port = new SerialPort(config_.Port, config_.BaudRate, config_.Parity, config_.DataBits, config_.StopBits))
                {
                    // open the port
                    port.Handshake = config_.HandshakeMethod;
                    port.Open();

                    // send the "Begin-print-job" command
                    port.Write(config_.BeginPrintJobCommand.Bytes, 0, config_.BeginPrintJobCommand.Count);

                    // send the print image
                    port.Write(printImage);

                    // send the end print-job command
                    port.Write(config_.EndPrintJobCommand.Bytes, 0, config_.EndPrintJobCommand.Count);
                    port.Close();

                    // True is reached only after the begin command, the image and the end command
                    // have all been written and the port closed. An exception at any earlier step
                    // leaves false.
                    status = true;
                }

                log_.LogDebug("Serial printing complete");
            }
            catch (Exception ex)
            {
                log_.LogDebug("Serial printing failed - {0}", ex);
            }

            return status;
        }

        private SerialPrinterConfiguration config_;
        private Logger log_ = new ClassLogger();
    }
}
