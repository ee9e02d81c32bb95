using System;

using GardaZo.POD;
using GardaZo.POD.Logging;

using Ixdara.Vault.Common;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //**********************************************************************
    class SerialChannel : PAYwareLinkChannel
    {
        // Constructors (1) 

        public SerialChannel(TerminalSessionState state)
            : base(state)
        {
            // Port name and baud rate are read once here; later configuration changes are not
            // picked up by this channel.
            portName_ = state.LaneConfiguration.Channel.COMPort;
            baudRate_ = state.LaneConfiguration.Channel.BaudRate;
        }

        // Protected Methods (1)

        protected override void OnDispose()
        {
            // The port is shared by every request session this channel creates, so it is released
            // only when the channel goes.
            if (port_ != null)
            {
                port_.Dispose();
                port_ = null;
            }            
 	        base.OnDispose();
        }

        public override IXMLRequestSession CreateXMLRequestSession()
        {
            // Every new session reuses the one open port and reopens it if it has closed.
            if (EnsurePortOpen())
            {
                 return new SerialXMLRequestSession(port_, new SerialDeviceRequestSession(state_));
            }
            else
            {
                // Callers such as Logon catch this and report ConnectionFailed.
                throw new CommsFailureException();
            }
        }
    
        // Private Methods (1) 

        private bool EnsurePortOpen()
        {
            // Returns true only when a port is open afterwards; any failure is logged and leaves
            // port_ null so the next call starts again.
            bool result = false;
            try
            {
                // Is existing port valid? 
                if (port_ != null)
                {
                    // If not, get rid of it
                    if (!port_.IsOpen)
                    {
                        port_.Dispose();
                        port_ = null;
                    }
                }

                // Opened as 8 data bits, no parity, one stop bit at the configured baud rate.
                if (port_ == null)
                {                    
                    // No existing open port, open a new one
                    port_ = new System.IO.Ports.SerialPort(portName_, baudRate_, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);

                    // Prevent SO7 (hw flow control) CTS:DCD signalling the device to tsop transmitting - doesn't get reset until peer device is disconnected/connected.
                    port_.Handshake = System.IO.Ports.Handshake.None;

                    // Use UTF-8 text encoding
                    port_.Encoding = System.Text.Encoding.UTF8;
                    // Buffer sizes can only be set while the port is closed.
                    port_.WriteBufferSize = 8192;
                    port_.Open();           
                }

                result = port_.IsOpen;
            }
            catch (Exception ex)
            {
                logger_.LogError("Unable to open COM port - {0}", ex);
                if (port_ != null)
                {
                    port_.Dispose();
                }
                port_ = null;
            }
            return result;
        }
    
        // Fields (4) 

        // Logging
        private static ClassLogger logger_ = new ClassLogger();

        private string portName_;
        private int baudRate_;
        private System.IO.Ports.SerialPort port_;
        
    }
}
