/*
 * Carries one request/response exchange over a new TCP connection opened in the constructor. Every
 * frame is a 4-byte big-endian length followed by that many UTF-8 bytes, and a zero-length frame
 * is a ping. SendRequest writes a framed request and restarts the ping clocks. WaitForResponse
 * reads frames in half-second slices and sends a ping when a read times out after the ping
 * interval has passed. It throws if no ping arrives within the ping timeout. ReadMessage returns
 * the decoded text, an empty string for a ping, or null when no complete frame arrived.
 */
using System;

using Ixdara.Common.IFSF;
using Ixdara.Vault.Common;

using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Logging;
using GardaZo.POD.Net;
using GardaZo.POD.Net.TCP;


namespace Ixdara.Vault.AdapterLibrary.Channels
{
    internal class TCPIPXMLRequestSession : DisposableObject, IXMLRequestSession
    {
        // Public Methods (4) 

        public TCPIPXMLRequestSession(string address, int port, TimeSpan pingTimeout)
        {
            try
            {            
                socket_.Connect(address, port);

                pingTimeout_ = pingTimeout;
                // Pings are due at half the timeout, so a 10-second timeout gives a 5-second
                // interval and a ping is sent before the timeout can trip.
                pingInterval_ = TimeSpan.FromSeconds(pingTimeout.TotalSeconds / 2);
								
                logger_.LogDebug("Request session to terminal at '{0}' created", socket_.RemoteEndPoint);
            }
            catch
            {
                HandleConstructorException();
                socket_.Dispose();
                socket_ = null;
                throw;
            }
        }

        public bool TestConnection()
        {
            ThrowOnDisposed();
            socket_.Write(new ByteArray(4, 0));
            // Sends a ping and returns true only if a ping comes back within 5 seconds. A data
            // message or no reply gives false.
            return ReadMessage(socket_, TimeSpan.FromSeconds(5)) == "";
        }
	
        protected override void OnDispose()
        {
            // The endpoint text is taken before disposal so it can still be logged afterwards.
            string endPoint = socket_.RemoteEndPoint.ToString();
            
            socket_.EndStream();
            socket_.Dispose();

            logger_.LogDebug("Request session to terminal at '{0}' disposed", endPoint);
        }
    
        // Private Methods (1) 

        private string ReadMessage(TcpSocket socket, TimeSpan timeout)
        {                             
            ThrowOnDisposed();                                              

            string message = null;

            ByteArray bytes = new ByteArray(4);
            // Zero bytes within the timeout means no frame started, and null is returned. A short
            // header gets exactly one more read; if it is still under 4 bytes, null is returned.
            int count = socket.Read(bytes, 0, 4, timeout);
            if (count != 0)
            {
                if (count < 4)
                {
                    count += socket.Read(bytes, count, 4 - count, timeout);
                }

                if (count == 4)
                {
                    long MSGLen = 0;
                    // For example, header bytes 00 00 01 2C give a body length of 300.
                    NumberEncoding.MSB.BytesToNumber(bytes, 0, 4, out MSGLen);

                    if (MSGLen > 0)
                    {
                        // Read the body in pieces so that storage only grows with the data actually received
                        const int readChunkSize = 4096;
                        ByteArray messageBytes = new ByteArray();
                        // The body has its own fixed 3-second budget, independent of the timeout
                        // argument. If the body does not fully arrive, null is returned.
                        DateTime deadLine = RealTimeClock.UtcNow.Add(TimeSpan.FromSeconds(3));
                        while (messageBytes.Count < MSGLen)
                        {
                            TimeSpan remaining = deadLine - RealTimeClock.UtcNow;
                            if (remaining <= TimeSpan.Zero)
                            {
                                break;
                            }

                            // A 10000-byte body is read in requests of 4096, 4096 and then 1808
                            // bytes. A null or empty chunk ends the loop early.
                            int chunkSize = (int)Math.Min(MSGLen - messageBytes.Count, readChunkSize);
                            ByteArray chunk = socket.Read(chunkSize, remaining);
                            if (chunk == null || chunk.Count == 0)
                            {
                                break;
                            }
                            messageBytes.Append(chunk);
                        }

                        if (messageBytes.Count == MSGLen)
                        {
                            message = StringEncoder.Decode(messageBytes, System.Text.Encoding.UTF8);
                        }
                    }
                    else
                    {
                        message = "";
                    }
                }
            }

            return message;
        }
    
        public void SendRequest(string request)
        {
            ThrowOnDisposed();
            try
            {
                // convert request from string to bytes
                ByteArray requestBytes = StringEncoder.Encode(request, System.Text.Encoding.UTF8);

                // Header is 4bytes MSB second order
                ByteArray bytes = new ByteArray(4);
                // The header holds the count of encoded bytes, not characters: a 300-byte UTF-8
                // body gets 00 00 01 2C.
                NumberEncoding.MSB.NumberToBytes(requestBytes.Count, 0, 4, bytes);

                bytes.Append(requestBytes);
                socket_.Write(bytes);

                // Sending counts as ping activity: the next ping is due one interval from now, and
                // the ping-timeout clock restarts.
                nextPing_ = RealTimeClock.UtcNow.Add(pingInterval_);
                lastPing_ = RealTimeClock.UtcNow;           
                logger_.LogDebug("Sent {0}", request);
            }
            catch
            {
                // The failure is recorded instead of thrown, and the following WaitForResponse
                // throws CommsFailureException.
                error_ = true;
            }
        }
    
        public string WaitForResponse(TimeSpan timeout)
        {
            ThrowOnDisposed();
                                                    
            if (error_)
            {
                throw new CommsFailureException();
            }

            string response = null;
            RealTimeClock.Mark();
            bool closedExplicitly = false;
            // The loop ends on end of stream, a data response or the overall timeout. Each pass
            // reads for up to half a second, so the timeout is checked at about that granularity.
            while (!socket_.EndOfStream && !closedExplicitly && (response == null))
            {   
                string message = ReadMessage(socket_, TimeSpan.FromSeconds(0.5));
                if (message == "")
                {
                    logger_.LogDebug("*** Ping received ***");
                    lastPing_ = RealTimeClock.UtcNow;
                }
                else if (message != null)
                {
                    response = message;
                    logger_.LogDebug("Received {0}", message);
                }
                else // message == null, the request timed out
                {        
                    if (RealTimeClock.UtcNow > nextPing_)
                    {
                        socket_.Write(new ByteArray(4, 0));
                        nextPing_ = RealTimeClock.UtcNow.Add(pingInterval_);
                        logger_.LogDebug("*** Ping sent ***");
                    }
                }

                // Checked on every pass. With a 10-second ping timeout, more than 10 seconds
                // without a received ping since the last send throws PingFailureException, even
                // during a longer overall wait such as the 60-second download.
                if (RealTimeClock.UtcNow - lastPing_ > pingTimeout_)
                {
                    logger_.LogError("Terminal failed to respond to ping requests. Session closed.");
                    throw new PingFailureException();
                }

                if (RealTimeClock.MarkDuration > timeout)
                {
                    closedExplicitly = true;
                }
            }            

            // If the connection was closed before a response was received
            // Throw an exception
            if (socket_.EndOfStream && (response == null))
            {
                logger_.LogWarning("Request session closed before a response received");
                throw new CommsFailureException();
            }

            return response;
        } 
    
        // Fields (7) 

        private static ClassLogger logger_ = new ClassLogger();

        private TcpSocket socket_ = new TcpSocket();
        private bool error_ = false;

        private TimeSpan pingTimeout_;
        private TimeSpan pingInterval_;
        private DateTime nextPing_;
        private DateTime lastPing_;
    }
}
