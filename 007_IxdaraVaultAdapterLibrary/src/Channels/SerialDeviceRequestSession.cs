using System.IO.Ports;
using System.Threading;

using GardaZo.POD.Encoders;
using GardaZo.POD.Logging;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //**********************************************************************
    internal class SerialDeviceRequestSession : DeviceRequestSession
    {
        public SerialDeviceRequestSession(ITerminalSessionState state)
            : base(state)
        {
        }
                    
        public void HandleRequest(string request)
        {
            // Requests are handled on a thread pool thread, so the caller returns at once and may
            // see the session closed before work starts.
            ThreadPool.QueueUserWorkItem(new WaitCallback(InternalHandleRequest), request);
        }

        /// <summary>
        /// Takes a DeviceRequest from the terminal (handled on the thread pool) and returns true;
        /// any other message is left to the caller as its response.
        /// </summary>
        public bool HandleMessage(string msg)
        {
            if (msg.Trim().Contains("DeviceRequest"))
            {
                HandleRequest(msg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The request session that owned this one has ended: stop any device input in progress.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        public event MessageHandler OnHandleResponse;

        // Public Methods (1) 

        public override void Close()
        {
            base.Close();
            closed_ = true;
        }

        // Protected Methods (2) 

        protected override void InternalClose()
        {
            base.InternalClose();
            closed_ = true;
        }

        /// <summary>
        /// Replies go out through OnHandleResponse; a false return (port closed) closes the session
        /// and stops further output.
        /// </summary>
        protected override void SendXML( string message )
        {
            if (!closed_)
            {
                if (OnHandleResponse != null)
                {
                    if (!OnHandleResponse(message))
                    {
                        logger_.LogError("Failed to send message - closing session");
                        InternalClose();
                    }
                }
            }
        }

        // Private Methods (1)

        private void InternalHandleRequest(object state)
        {
            if (!closed_)
            {
                string request = (string)state;                
                ProcessRequest(request);
            }
        }

        // Fields (1) 

        private bool closed_ = false;
    }
}
