/*
 * Accepts TCP connections from a device on the port taken from the session state and runs one
 * request session per connection, with at most one session kept open at a time. Each new
 * connection closes the previous session under a shared lock, and disposing the channel stops the
 * listener and then closes whichever session is current. A session reads a four-byte MSB length
 * header, then exactly that many payload bytes. It decodes the payload as UTF-8 XML and hands it
 * to ProcessRequest, then re-arms the header read. Replies go out through SendXML using the same
 * length-prefixed framing.
 */
using System;
using System.Net.Sockets;
using GardaZo.POD;
using GardaZo.POD.Logging;
using GardaZo.POD.Net.TCP;
using GardaZo.POD.Streams;
using GardaZo.POD.Threading;
using GardaZo.POD.Encoders;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    /// <summary>
    /// TCP/IP communication used by pinpad and signature capture device managers
    /// </summary>
    internal class TCPIPDeviceRequestChannel : DisposableObject
    {
        /// <summary>
        /// Kept so every new session is built with the same terminal state the listener port came
        /// from.
        /// </summary>
        private ITerminalSessionState state_;
        private TcpSocketListener deviceChannelListener_;

        /// <summary>
        /// Guards lastSession_ between the listener's connection callback and OnDispose.
        /// </summary>
        private object mutex_ = new object();
        private ClassLogger logger_ = new ClassLogger();
        /// <summary>
        /// Only the newest session is tracked; older ones are closed when replaced, so they no
        /// longer receive requests.
        /// </summary>
        private TCPIPDeviceRequestSession lastSession_;

        public TCPIPDeviceRequestChannel(ITerminalSessionState state)
        {
            try
            {
                state_ = state;

                deviceChannelListener_ = new TcpSocketListener();
                deviceChannelListener_.StartListening(
                    new TcpConnectionHandler(HandleNewDeviceChannelConnection),
                    state.DeviceChannelPort
                    );
                logger_.LogDebug("Device channel listening on port {0}", deviceChannelListener_.Address.Port);
            }
            catch
            {
                // Runs the base class's constructor-failure handling before rethrowing, since a
                // half-built object is never returned to the caller.
                HandleConstructorException();
                throw;
            }
        }

        protected override void OnDispose()
        {
            // The listener is disposed before the session is closed, so no new connection can
            // replace lastSession_ after it has been closed.
            if (deviceChannelListener_ != null)
            {
                deviceChannelListener_.Dispose();
                lock (mutex_)
                {
                    if (lastSession_ != null)
                    {
                        lastSession_.Close();
                    }
                }
            }
        }

        public int Port
        {
            get { return deviceChannelListener_.Address.Port; }
        }

        #region Packetizer Logic

        private void HandleNewDeviceChannelConnection( TcpSocket socket )
        {
            // A connection can still arrive while the channel is being disposed; it is ignored
            // then and no session is created for it.
            if (!Disposed)
            {
                lock (mutex_)
                {
                    // Closing the old session before assigning the new one leaves one live device
                    // connection per channel.
                    if (lastSession_ != null)
                    {
                        lastSession_.Close();
                    }
                    lastSession_ = new TCPIPDeviceRequestSession(socket, state_);
                    logger_.LogDebug("Terminal has connected to device channel");
                }
            }
        }
        #endregion Packetizer Logic

        #region TCPIPDeviceRequestSession Class Definition

        /// <summary>
        /// Use to execute a Device Channel Session
        /// </summary>
        private class TCPIPDeviceRequestSession : DeviceRequestSession
        {
            private TcpSocket deviceSocket_;
			private bool closing_ = false;

            public TCPIPDeviceRequestSession( TcpSocket socket, ITerminalSessionState state )
                : base(state)
            {
                deviceSocket_ = socket;
                // Reading starts inside the constructor, so a session is active as soon as it
                // exists.
                StartHeaderRead();
            }

            public override void Close()
            {
                base.Close();
                // Disposing the socket makes any pending BeginRead complete, which lands in
                // HeaderReadComplete's ObjectDisposedException path.
                deviceSocket_.Dispose();
            }
            
            private void StartHeaderRead()
            {
                deviceSocket_.BeginRead(4, new EventHandler(HeaderReadComplete));
            }

            private void HeaderReadComplete(object sender, EventArgs args)
            {
                IStreamReadOperation operation = (IStreamReadOperation)sender;
				try
                {
                    ByteArray hdrBytes = operation.End();
                    string xmlText = null;
                    // A short or empty header means the peer disconnected or sent a partial frame;
                    // either way the session is marked closing.
                    if (hdrBytes.Count == 4)
                    {
                        long paylen = IntegerEncoder.Decode(hdrBytes, 4, NumberEncoding.MSB);
                        // The payload must arrive in full within three seconds. For a header value
                        // of 300, exactly 300 bytes must come back.
                        ByteArray buffer = deviceSocket_.Read((int)paylen, TimeSpan.FromSeconds(3));
                        // A zero-length payload also fails this check, so a header value of 0
                        // closes the session instead of processing an empty request.
                        if (buffer.Count > 0 && buffer.Count == paylen)
                        {
                            xmlText = StringEncoder.Decode(buffer, System.Text.Encoding.UTF8);
                            ProcessRequest(xmlText);
                        }
                        else
						{
							logger_.LogError("Failed to read request payload");
							closing_ = true;
						}
                    }
                    else
                    {
						if (hdrBytes.Count > 0)
						{
							logger_.LogWarning("Unable to read complete header from {0} (count={1}) ", deviceSocket_.RemoteEndPoint, hdrBytes.Count);
						}
						else
						{
							logger_.LogDebug("Socket disconnect detected from {0}", deviceSocket_.RemoteEndPoint);
						}
                        closing_ = true;
                    }
                }
                catch (ObjectDisposedException)
                {
					logger_.LogDebug("Socket closed forcibly");
                }
                catch (SocketException e)
                {
					// Errors caused by a close already under way are expected, so they are logged
					// only when the session was not closing.
					if (!closing_)
					{
						logger_.LogError("Unexpected socket exception: {0}", e.SocketErrorCode);
					}
					closing_ = true;
				}
                catch (Exception e)
                {
					if (!closing_)
					{
						logger_.LogError("Unexpected exception: {0}", e.Message);
					}
					closing_ = true;
				}
                finally
                {
                    // When the socket is already disposed, for example by Close, nothing more is
                    // done here. Otherwise the loop continues with another header read, or the
                    // session shuts down and releases the socket.
                    if (!deviceSocket_.Disposed)
                    {
                        if (!closing_)
                        {
                            StartHeaderRead();
                        }
                        else
                        {
                            InternalClose();
                            logger_.LogDebug("Disposing device socket '{0}'", deviceSocket_.RemoteEndPoint);
                            deviceSocket_.Dispose();
                        }
                    }
                }
            }

			protected override void InternalClose()
			{
				base.InternalClose();
				// Setting closing_ stops SendXML from writing and stops the read loop from
				// re-arming.
				closing_ = true;
			}

			protected override void SendXML(string xmlText)
            {
                if (!closing_)
                {
                    ByteArray payload = StringEncoder.Encode(xmlText, System.Text.Encoding.UTF8);
                    ByteArray buffer = new ByteArray(4);
                    // The frame is a four-byte MSB length followed by the UTF-8 bytes, matching
                    // what HeaderReadComplete expects on input.
                    NumberEncoding.MSB.NumberToBytes((long)payload.Count, 0, 4, buffer);
                    buffer.Append(payload);
                    // The Disposed check and the Write happen under the socket's LifetimeMutex, so
                    // the check and the write are not split by another caller holding that mutex.
                    lock (deviceSocket_.LifetimeMutex)
                    {
                        if (!deviceSocket_.Disposed)
                        {
                            deviceSocket_.Write(buffer);
                        }
                    }
                }
            }
        }
        #endregion TCPIPDeviceRequestSession Class Definition
    }
}
