/*
 * Supplies PAYware Link sessions over TCP. Each CreateXMLRequestSession call opens a new
 * connection to the lane's configured address and port, with a 10-second ping timeout. The channel
 * also owns a TCPIPDeviceRequestChannel, created in the constructor and disposed with the channel.
 * Its Port is reported to the terminal during SetConfig, along with the ping timeout.
 */
using System;
using System.Collections.Generic;

using GardaZo.POD;
using GardaZo.POD.Logging;
using GardaZo.POD.Net.TCP;

using Ixdara.Vault.Common;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //**********************************************************************
    class TCPIPChannel : PAYwareLinkChannel
    {
        // Protected Methods (2)

        protected override Dictionary<string, string> GetConfigSettings()
        {
            Dictionary<string, string> settings = base.GetConfigSettings();
            settings.Add("PWLPOSTCPPORT", deviceRequestChannel_.Port.ToString());
            // Only whole seconds are sent, so the 10-second timeout goes out as "10".
            settings.Add("PWLPINGTIMEOUT", ((int)PingTimeout.TotalSeconds).ToString());
            return settings;
        }
        
        protected override void OnDispose()
        {
            if (deviceRequestChannel_ != null)
            {
                deviceRequestChannel_.Dispose();
            }
            base.OnDispose();
        }

        public override IXMLRequestSession CreateXMLRequestSession()
        {
            return new TCPIPXMLRequestSession(address_, port_, PingTimeout);
        }
    
        // Fields (5) 

        // Logging
        private static ClassLogger logger_ = new ClassLogger();

        private string address_;
        private int port_;
        private readonly TimeSpan PingTimeout = TimeSpan.FromSeconds(10);

        private TCPIPDeviceRequestChannel deviceRequestChannel_;
    
        // Constructors (1) 

        public TCPIPChannel(TerminalSessionState state)
            : base(state)
        {				
            try
            {
                // Reads state_, which the base constructor has already stored.
                address_ = state_.LaneConfiguration.Channel.IPAddress;
                port_ = state_.LaneConfiguration.Channel.IPPort;

                deviceRequestChannel_ = new TCPIPDeviceRequestChannel(state_);
            }
            catch
            {
                HandleConstructorException();
                throw;
            }
	    }
    }
}
