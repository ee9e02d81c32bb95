/*
 * Runs one request/response exchange over a serial port that the channel owns. Incoming bytes
 * arrive through the port's DataReceived event, are collected under a lock, and are handed to
 * OnReceiveData as one block. WaitForResponse then polls PopMessage for messages. Each message is
 * first offered to the SerialDeviceRequestSession: device requests it takes are processed on the
 * thread pool and do not end the wait. Its replies come back through OnHandleResponse and are
 * written to the same port. Disposing sends an end-of-stream byte and detaches both handlers, but
 * does not close the port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Net;
using GardaZo.POD.Logging;

using Ixdara.Vault.Common;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    //**********************************************************************
    internal partial class SerialXMLRequestSession : DisposableObject, IXMLRequestSession
    {
        public SerialXMLRequestSession(SerialPort port, SerialDeviceRequestSession deviceRequestSession)
        {
            try
            {
                port_ = port;
                // The port is shared and owned by the SerialChannel, which disposes it; bytes left
                // from an earlier session are dropped.
                port_.DiscardInBuffer();

                deviceRequestSession_ = deviceRequestSession;

                // Both handlers are removed again in OnDispose. The port outlives this session, so
                // a handler left attached would keep feeding its data to a disposed session.
                port_.DataReceived += port_DataReceived;
                deviceRequestSession_.OnHandleResponse += deviceRequestSession_OnHandleResponse;
            }
            catch
            {
                HandleConstructorException();
                if (port_ != null)
                {
                    port_.Dispose();
                }
                port_ = null;
                throw;
            }
        }

        protected override void OnDispose()
        {
            if (port_ != null)
            {
                if (port_.IsOpen)
                {
                    port_.Write(new byte[] { 5 }, 0, 1); // Send end of stream
                }
                port_.DataReceived -= port_DataReceived;
                port_ = null;
            }

            if (deviceRequestSession_ != null)
            {
                deviceRequestSession_.OnHandleResponse -= deviceRequestSession_OnHandleResponse;
                deviceRequestSession_.Dispose();
                deviceRequestSession_ = null;
            }
        }

        public string WaitForResponse(TimeSpan timeout)
        {
            ThrowOnDisposed();            
            if( error_ )
            {
                throw new CommsFailureException();
            }

            string response = null;

            DateTime deadLine = RealTimeClock.UtcNow.Add(timeout); 
            // Polls every 10 ms until a message that is not a device request arrives, the deadline
            // passes or the port closes. At the deadline the method returns null, which callers
            // treat as a timeout.
            while (port_.IsOpen && (response == null) && (RealTimeClock.UtcNow < deadLine))
            {
                string message = PopMessage();
                if (message != null)
                {
                    logger_.LogDebug("Received {0}", message);

                    // True means the device session took the message as a DeviceRequest, so the
                    // wait goes on; false makes the message the response.
                    bool result = HandleMessage(message);
                    if (!result)
                    {
                        response = message;
                    }

                }
                else
                {
                    Thread.Sleep(10);
                }
            }

            // If the connection was closed before a response received
            // Throw an exception
            if (!port_.IsOpen)
            {
                logger_.LogWarning("Serial port closed before a response received");
                throw new CommsFailureException();
            }

            return response;
        }
    
        private bool HandleMessage( string message )
        {
            logger_.LogDebug("HandleMessage ...{0}...", message);
            bool responseReceived = false;
            if( deviceRequestSession_ != null )
            {
                responseReceived = deviceRequestSession_.HandleMessage( message );
            }
            return responseReceived;
        }

        private bool deviceRequestSession_OnHandleResponse( string message )
        {
            logger_.LogDebug("deviceRequestSession_OnHandleResponse ...{0}...", message);
            bool result = false;
            // Returning false when the port is closed makes the device session log the failure and
            // close itself, after which it drops later replies.
            if( port_.IsOpen )
            {
                SendXML( message );
                result = true;
            }
            return result;
        }

        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            logger_.LogTrace("port_DataReceived");
            // ProcessPort reads the same port under this lock; taking it keeps the two readers
            // from interleaving their bytes. (Mono never raises this event; ProcessPort reads.)
            lock (port_)
            {
                while (port_.BytesToRead != 0)
                {                
                    // The buffer is sized to the bytes available now. The loop repeats while more
                    // have arrived since, so one event can gather several bursts into a single
                    // block.
                    byte[] buffer = new Byte[port_.BytesToRead];
                    int count = port_.Read(buffer, 0, buffer.Length);
                    if( count > 0 )
                    {
                        logger_.LogTrace("Appending {0} bytes", count);
                        receiveStream_.Write(buffer, 0, count);
                    }
                }

                if (port_.BytesToRead == 0)
                {
                    if (receiveStream_.Length > 0)
                    {
                        receiveStream_.Flush();
                        byte[] bytes = receiveStream_.ToArray();
                        // Setting the length to zero empties the stream, so the next event starts
                        // a new block.
                        receiveStream_.SetLength(0);
                        OnReceiveData(new ByteArray(bytes));
                    }
                }
            }
        }
                
        // Fields (5) 

        private static ClassLogger logger_ = new ClassLogger();

        private SerialPort port_;
        private MemoryStream receiveStream_ = new MemoryStream();

        private SerialDeviceRequestSession deviceRequestSession_;

        private bool error_ = false;
    }
}
