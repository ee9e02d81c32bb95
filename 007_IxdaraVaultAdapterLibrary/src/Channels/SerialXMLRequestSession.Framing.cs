/*
 * Frames XML text for the serial link and unframes what comes back. Outgoing text is UTF-8 encoded
 * and sent as STX, payload, ETX and an XOR check byte (LRC); the sender then waits up to two
 * seconds for an ACK or NAK. Incoming bytes are read in 50 ms slices by ProcessPort and split by
 * OnReceiveData into two queues, one of control bytes and one of checked messages, which
 * GetNextControlByte and GetNextMessage drain. The sending and reading methods shown take lock
 * (port_), and that lock is re-entrant, so SendMessage can poll for its acknowledgement while
 * still holding it.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.IO.Ports;

using GardaZo.POD;
using GardaZo.POD.Logging;
using GardaZo.POD.Encoders;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    /// <summary>
    /// Comms object passed to adapters
    /// </summary>
    internal partial class SerialXMLRequestSession : DisposableObject, IXMLRequestSession
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;

        /// <summary>
        /// List of fully read messages
        /// </summary>
        private Queue<string> messages_ = new Queue<string>();
        /// <summary>
        /// ACK and NAK bytes from the peer are kept apart from messages, so SendMessage can wait
        /// for its acknowledgement while messages that arrive meanwhile stay queued.
        /// </summary>
        private Queue<byte> controlBytes_ = new Queue<byte>();
        /// <summary>
        /// Holds bytes that are received but not yet consumed; a frame that is only partly read
        /// stays here until the rest of it arrives.
        /// </summary>
        private ByteArray intermediateBuffer_ = new ByteArray();

        /// <summary>
        /// Send a request to the Terminal
        /// </summary>
        /// <param name="request">Request to send</param>
        public void SendRequest(string request)
        {
            ThrowOnDisposed();
            // The flag follows the last send: it is true when no ACK came and false after an ACK,
            // and that false also clears an error set earlier by OnReceiveData.
            error_ = !SendMessage(request);
        }

        /// <summary>
        /// Send a message via the serial port
        /// </summary>
        private bool SendMessage(string message)
        {
            bool sent = false;
            lock (port_)
            {
                sent = false;
                try
                {
                    // For an n-byte payload the frame is STX at index 0, the payload at 1..n, ETX
                    // at n+1 and the LRC at n+2, so it needs n + 3 bytes. The byte count sizes the
                    // buffer, not message.Length, because UTF-8 can take several bytes per
                    // character.
                    int length = Encoding.UTF8.GetByteCount(message);
                    ByteArray buffer = new ByteArray(length + 3);
                    Encoding.UTF8.GetBytes(message, 0, message.Length, buffer.Bytes, 1);
                    buffer[0] = STX;
                    buffer[length + 1] = ETX;
                    // For example, the payload "A" (0x41) gives an LRC of 0x03 ^ 0x41 = 0x42, so
                    // the frame sent is 02 41 03 42.
                    buffer[length + 2] = CalcLRC(buffer, 1, length);
                    port_.Write(buffer.Bytes, 0, buffer.Count);
                    logger_.LogDebug("Sent message '{0}'", message);

                    // While it waits for the answer, this call also processes any frames the peer
                    // sends, acknowledging them and queueing them for GetNextMessage. A negative
                    // result means nothing arrived within two seconds.
                    int ack = GetNextControlByte(TimeSpan.FromSeconds(2));
                    sent = (ack == ACK);
                    if (ack < 0)
                    {
                        logger_.LogError("No acknowlegdement received");
                    }
                    else if (ack == NAK)
                    {
                        logger_.LogError("Negative acknowledgement received");
                    }
                }
                catch (Exception e)
                {
                    logger_.LogError("Failed to send request - {0}", e);
                }

                return sent;
            }
        }

        /// <summary>
        /// Get next control byte from port.  Non-blocking.
        /// </summary>
        /// <param name="timeout">Maximum length of time to block</param>
        /// <returns>Byte read. -1 if none available</returns>
        private int GetNextControlByte(TimeSpan timeout)
        {
            lock (port_)
            {
                int ret = -1;
                // A byte that is already queued is returned at once, even with a zero timeout.
                if (controlBytes_.Count > 0)
                {
                    ret = controlBytes_.Dequeue();
                }
                else
                {
                    DateTime endTime = RealTimeClock.UtcNow.Add(timeout);
                    bool done = false;
                    // The loop runs at least once, so even a zero timeout reads the port for one
                    // 50 ms slice. The deadline is checked only after each slice, so the wait can
                    // overrun the timeout by up to one slice.
                    while (!done && ret < 0)
                    {
                        ProcessPort(TimeSpan.FromMilliseconds(50));
                        if (controlBytes_.Count > 0)
                        {
                            ret = controlBytes_.Dequeue();
                        }
                        done = RealTimeClock.UtcNow > endTime;
                    }
                }
                return ret;
            }
        }


        /// <summary>
        /// Get a message from the port.  Non-blocking.
        /// </summary>
        /// <param name="timeout">Maximum length of time to block</param>
        /// <returns>Message read. Null if none available</returns>
        /// <exception cref="InvalidOperationException">Thrown if serial port is not open</exception>
        /// <remarks>Synching to message boundaries is the responsibility of this function</remarks>
        private string GetNextMessage(TimeSpan timeout)
        {
            lock (port_)
            {
                string msg = null;

                //If user has messages
                if (messages_.Count > 0)
                {
                    msg = messages_.Dequeue();
                }
                else
                {
                    DateTime endTime = RealTimeClock.UtcNow.Add(timeout);
                    bool done = false;
                    // Polls the same way as GetNextControlByte: at least one 50 ms slice, stopping
                    // at the first queued message or once the deadline has passed.
                    while (!done && msg == null)
                    {
                        ProcessPort(TimeSpan.FromMilliseconds(50));
                        if (messages_.Count > 0)
                        {
                            msg = messages_.Dequeue();
                        }
                        done = RealTimeClock.UtcNow > endTime;
                    }
                }

                return msg;
            }
        }

        /// <summary>
        /// Takes the next whole message, reading the port for at most one 50 ms slice.
        /// </summary>
        private string PopMessage()
        {
            return GetNextMessage(TimeSpan.Zero);
        }

        /// <summary>
        /// Read bytes from the serial port and process them
        /// </summary>
        /// <param name="timeout">Maximum amount of time to wait for bytes to be read</param>
        private void ProcessPort(TimeSpan timeout)
        {
            ByteArray buffer = new ByteArray(1000);
            int count = 0;
            try
            {
                // ReadTimeout is set on every call because Read blocks for at most this long; when
                // nothing arrives, the TimeoutException below ends the call quietly.
                port_.ReadTimeout = (int)timeout.TotalMilliseconds;

                // Reads at most 1000 bytes per call; a longer frame is completed by later calls
                // through intermediateBuffer_.
                count = port_.Read(buffer.Bytes, 0, 1000);
                if (count > 0)
                {
                    OnReceiveData(buffer.SubArray(0, count));
                }
            }
            catch (IOException e)
            {
                // Ignore exceptions from port.  Faulty SerialPort implementations can throw this.
                logger_.LogError("Ignoring exception expected from faulty SerialPort implementation - ({0})", e.Message);
            }
            catch (TimeoutException)
            {
                //No data is available.  Nothing to do.
            }
        }

        /// <summary>
        /// Splits received bytes into ACK/NAK control bytes and STX..ETX,LRC messages; a message
        /// is answered with ACK (LRC good, queued) or NAK (dropped).
        /// </summary>
        private void OnReceiveData(ByteArray data)
        {
            intermediateBuffer_.Append(data);
            // Despite its name, done being true means keep parsing. It turns false when the buffer
            // is empty, when a frame is incomplete, or when the buffer was discarded.
            bool done = true;
            while (done)
            {
                if (intermediateBuffer_.Count > 0)
                {
                    switch (intermediateBuffer_[0])
                    {
                        case ACK:
                            {
                                controlBytes_.Enqueue(ACK);
                                intermediateBuffer_ = intermediateBuffer_.SubArray(1, intermediateBuffer_.Count - 1);
                            }
                            break;
                        case NAK:
                            {
                                controlBytes_.Enqueue(NAK);
                                intermediateBuffer_ = intermediateBuffer_.SubArray(1, intermediateBuffer_.Count - 1);
                            }
                            break;
                        case STX:
                            {
                                int index = 0;
                                // Looks for the first ETX; index ends at Count when no ETX has
                                // arrived yet.
                                while (index < intermediateBuffer_.Count
                                    && intermediateBuffer_[index] != ETX)
                                {
                                    ++index;
                                }
                                // The LRC byte after the ETX must also have arrived; otherwise the
                                // partial frame is left in the buffer for the next read.
                                if (index + 1 < intermediateBuffer_.Count)
                                {
                                    // For example, the buffer 02 41 03 42 gives index 2 and the
                                    // payload SubArray(1, 1) = 41. Its LRC of 0x42 matches byte 3,
                                    // so ACK is sent and SubArray(4, 0) leaves the buffer empty.
                                    string msg = StringEncoder.Decode(intermediateBuffer_.SubArray(1, index - 1), Encoding.UTF8);
                                    byte crc = CalcLRC(intermediateBuffer_, 1, index - 1);

                                    if (crc == intermediateBuffer_[index + 1])
                                    {
                                        port_.Write(new byte[] { ACK }, 0, 1);
                                        messages_.Enqueue(msg);
                                    }
                                    else
                                    {
                                        // A frame with a bad LRC is answered with NAK and dropped;
                                        // the buffer still moves past it below.
                                        logger_.LogError("LRC failure for message {0}", msg);
                                        port_.Write(new byte[] { NAK }, 0, 1);
                                    }

                                    intermediateBuffer_ =
                                        intermediateBuffer_.SubArray(index + 2, intermediateBuffer_.Count - (index + 2));
                                }
                                else
                                    done = false;
                            }
                            break;

                        default:
                            {
                                // Any other leading byte means the stream is out of step. The
                                // buffer and the port's pending input are dropped and error_ is
                                // set, so parsing starts again with the next read.
                                logger_.LogError("Unexpected message start '{0}', clearing buffer", intermediateBuffer_.Count < 16 ? intermediateBuffer_ : intermediateBuffer_.SubArray(0, 16));
                                intermediateBuffer_ = new ByteArray();
                                error_ = true;
                                port_.DiscardInBuffer();
                                done = false;
                            }
                            break;
                    }
                }
                else
                    done = false;
            }
        }

        private byte CalcLRC(ByteArray buffer, int index, int size)
        {
            // Starting from ETX folds the ETX byte into the XOR, so the result is the XOR of the
            // payload bytes and ETX; an empty payload gives 0x03.
            byte crc = ETX;
            for (int x = 0; x < size; x++)
            {
                crc ^= buffer[index + x];
            }
            return crc;
        }

		private bool SendXML(string response)
		{
			// Unlike SendRequest, this leaves error_ untouched and hands the acknowledgement
			// result back to the caller as the return value.
			return SendMessage(response);
		}
    }
}
