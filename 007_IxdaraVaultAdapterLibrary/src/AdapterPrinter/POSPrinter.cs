/*
 * Sends print jobs for the older POS interface to a local print service over TCP. Each job
 * connects to localhost at the configured print port and writes a one-byte print type followed by
 * the UTF-8 image. It then ends the stream and waits up to 20 seconds for a single reply byte,
 * where nonzero means printed. Unlike the extended printer it sends no transaction result or card
 * prefix, and status depends only on the port number.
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
    internal class POSPrinter: Printer
    {
        public POSPrinter(AdapterArguments arguments,POSPrinterConfiguration config)
        {
            printPort_=arguments.PrintPort;
        }

        public override PrinterStatus PrinterStatus
        {
            get
            {
                // Any port below 1024, including an unset zero, is treated as not configured.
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
        

        public override bool Print(string printImage,PrintType printType,TransactionResult result,string prefix)
        {
            bool ret=false;

            log_.LogDebug("POS printing started - {0},{1}",printType,result);

            try
            {
                using(TcpSocket tcp=new TcpSocket())
                {
                    tcp.Connect("localhost",printPort_);

                    ByteArray printBytes=StringEncoder.Encode(printImage,Encoding.UTF8);

                    tcp.Write(new ByteArray(1,(byte)printType));
                    tcp.Write(printBytes);
                    tcp.EndStream();
                
                    // Uses a shorter 20-second wait than the extended printer; an empty reply and
                    // a zero byte both give false.
                    ByteArray response=tcp.Read(1,TimeSpan.FromSeconds(20));

                    if(response.Count == 1 && response[0] != 0)
                    {
                        ret=true;
                    }
                    else
                    {
                        ret=false;
                    }
                }

                log_.LogDebug("POS printing complete");
            }
            catch(Exception ex)
            {
                log_.LogDebug("POS printing failed - {0}",ex);
            }

            return ret;
        }



 
        private int printPort_;
        private Logger log_=new ClassLogger();
    }
}
