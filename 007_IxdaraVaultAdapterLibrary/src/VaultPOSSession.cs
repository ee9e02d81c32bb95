/*
 * Links the adapter to the POS over TCP on the loopback address, at the session port from the
 * arguments, and carries length-prefixed FieldCollection messages both ways. The constructor
 * connects and sends a one-byte init result. GetNextRequest reads a 4-byte size, most significant
 * byte first, and then that many bytes, and a size of zero marks an orderly logoff. SendResponse
 * writes the same framing back. TestConnection reads ahead with a zero timeout and keeps any
 * request in pendingRequest_, which the next GetNextRequest returns first.
 */
#region Using Directives
using System;
using System.Net.Sockets;
using System.IO;
using System.Net;

using GardaZo.POD;
using GardaZo.POD.Net.TCP;
using GardaZo.POD.Logging;
using GardaZo.POD.Encoders;
using GardaZo.POD.Streams;

using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
#endregion
namespace Ixdara.Vault.AdapterLibrary
{
    //------------------------------------------------------------------------------
    /// <summary>
    /// Summary description for VaultPOSSession.
    /// </summary>
    internal class VaultPOSSession : DisposableObject
    {
        #region Public Members

        public VaultPOSSession(AdapterArguments arguments,
                               AdapterInitResult configResult)
        {
            arguments_ = arguments;
            configResult_ = configResult;
            // Initialise catches connection failures, so a constructed session may have no socket.
            // Active and TestConnection then return false, and GetNextRequest returns null.
            Initialise();
        }

        /// <summary>
        /// Closes the POS session channel
        /// </summary>
        protected override void OnDispose()
        {
            // Only the stream stack is disposed here; it was built over sessionSocket_.
            if (sessionChannel_ != null)
            {
                sessionChannel_.Dispose();
            }
            logger_.LogDebug("POS Session closed");
        }

        /// <summary>
        /// Causes a running POS session to close, and begin again from scratch.
        /// </summary>
        /// <param name="arguments"></param>
        public static void SendRestart(AdapterArguments arguments)
        {
            using (TcpSocket request = new TcpSocket())
            {
                try
                {
                    // If the connect fails, for example because nothing listens on the port, a
                    // warning is logged and nothing is sent.
                    request.Connect(new IPEndPoint(IPAddress.Loopback, arguments.SessionPort));
                }
                catch (Exception ex)
                {
                    logger_.LogWarning("Connect failed - {0}", ex.Message);
                    return;
                }
                request.Write(new ByteArray(1, (byte)1));
                request.EndStream();
            }
        }

        /// <summary>
        /// Indicates whether there is a POS attached tothe adapter.
        /// </summary>
        public bool Active
        {
            get
            {
                // False when no socket was made or Initialise failed; otherwise true until the
                // socket reports end of stream.
                return sessionSocket_ == null ? false : !sessionSocket_.EndOfStream;
            }
        }

        /// <summary>
        /// Indicates whether a graceful logoff has occured, normally an empty message,
        /// from the POS indicates the pending POS session is complete.
        /// </summary>
        public bool OrderlySessionClose
        {
            get
            {
                return logOffIndicatorSent_;
            }
        }

        /// <summary>
        /// Returns the request kept by TestConnection if there is one, and otherwise reads one
        /// framed message. It returns null when nothing is read, on a zero-size message, or when
        /// there is no socket, and throws ApplicationException when the size prefix or the body
        /// comes up short.
        /// </summary>
        public FieldCollection GetNextRequest(TimeSpan timeout)
        {
            FieldCollection result = pendingRequest_;
            // The slot is cleared before any read, so a kept request is handed out once only.
            pendingRequest_ = null;

            if (result == null && sessionSocket_ != null)
            {
                ByteArray sizeData = new ByteArray(4);
                int bytesRead = sessionSocket_.Read(sizeData, 0, 4, timeout);
                if (bytesRead != 0)
                {
                    if (bytesRead < 4)
                    {
                        // A partial prefix gets one more read for the bytes still missing, e.g. 1
                        // byte first and then up to 3 more. If the total is still not 4, the
                        // message is rejected.
                        bytesRead += sessionSocket_.Read(sizeData, bytesRead, 4 - bytesRead, timeout);
                    }
                    if (bytesRead == 4)
                    {
                        // Most significant byte first, so the bytes 00 00 01 2C give a size of
                        // 300.
                        int size = (int)IntegerEncoder.Decode(sizeData, 4, NumberEncoding.MSB);
                        if (size > 0)
                        {
                            ByteArray buffer = new ByteArray(size);
                            // The body must arrive in a single read within three seconds, whatever
                            // timeout the caller gave, and any shortfall throws.
                            if (sessionSocket_.Read(buffer, 0, size, TimeSpan.FromSeconds(3)) != size)
                            {
                                throw new ApplicationException("invalid message");
                            }
                            result = new FieldCollection(new MemoryStream(buffer.Bytes));
                        }
                        else
                        {
                            // Zero-length message means the POS has QUIT normally.
                            // The connection should now be closed.
                            logger_.LogDebug("Normal POS session closure detected");
                            // Nothing resets this flag, so OrderlySessionClose stays true from
                            // here on.
                            logOffIndicatorSent_ = true;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("invalid message");
                    }
                }
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns false instead of throwing on any failure, including a null socket.
        /// </summary>
        public bool SendResponse(FieldCollection request, FieldCollection response)
        {
            bool result = false;
            try
            {
                MemoryStream stream = new MemoryStream();
                response.Write(stream);
                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // the data, so only stream.Length bytes are written.
                ByteArray fieldData = new ByteArray(stream.GetBuffer());

                // Uses the same framing that GetNextRequest reads: 300 bytes of fields go out as
                // 00 00 01 2C followed by the 300 bytes.
                sessionSocket_.Write(IntegerEncoder.Encode(stream.Length, 4, NumberEncoding.MSB));
                sessionSocket_.Write(fieldData, 0, (int)stream.Length, TimeSpan.FromSeconds(1));
                result = true;
            }
            catch (Exception ex)
            {
                logger_.LogError("Failed to send response to POS - {0}", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Tests whether a client is still connected.
        /// This should be the point where heartbeats etc are sent etc
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            if (sessionSocket_ != null)
            {
                // Checks for the logout signal; a request read here is kept for the next
                // GetNextRequest.
                if (pendingRequest_ == null)
                {
                    // A zero timeout makes this a poll. A zero-size message read here sets the
                    // logoff flag, a real request is kept for later, and an invalid frame's
                    // exception passes up to the caller.
                    pendingRequest_ = GetNextRequest(TimeSpan.Zero);
                }

                // Checks for disconnection
                //
                return !sessionSocket_.EndOfStream;
            }
            return false;
        }
        #endregion

        #region Privates

        /// <summary>
        /// Connects as a client to the POS's listening port on loopback and sends the init result
        /// as one byte; the cast keeps only the low byte of the value. On failure it logs, sets the
        /// process exit code to 1 and drops the socket, which leaves the session inactive.
        /// </summary>
        private void Initialise()
        {
            try
            {
                sessionSocket_ = new TcpSocket();
                sessionSocket_.Connect(new IPEndPoint(IPAddress.Loopback, arguments_.SessionPort));
                // Send the initialisation result code to the POS
                sessionChannel_ = new StreamStack(sessionSocket_);

                sessionSocket_.Write(new ByteArray(1, (byte)configResult_));
                logger_.LogDebug("POS Session open - connected to POS on port {0}", arguments_.SessionPort);
            }
            catch (Exception ex)
            {
                logger_.LogError("Failed to start POS Session - {0}", ex.Message);
                Environment.ExitCode = 1;
                if (sessionSocket_ != null)
                {
                    sessionSocket_.Dispose();
                    sessionSocket_ = null;
                }
            }
        }

        #endregion

        #region Private Class Membership
        // Class members
        //
        private AdapterArguments arguments_;
        private AdapterInitResult configResult_;
        private StreamStack sessionChannel_;
        private bool logOffIndicatorSent_ = false;
        /// <summary>
        /// Holds a request that TestConnection read ahead, until GetNextRequest hands it out.
        /// </summary>
        private FieldCollection pendingRequest_;
        /// <summary>
        /// Null when no connection was made; every read and write goes through this socket.
        /// </summary>
        private TcpSocket sessionSocket_;

        // Class Logger
        //
        private static ClassLogger logger_ = new ClassLogger();
        #endregion Private Class Membership

    }
    //------------------------------------------------------------------------------
}
