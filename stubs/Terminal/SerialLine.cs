// A stand-in for the PIN pad terminal device: its end of a serial line to the adapter (--serial),
// framed as the adapter's serial session frames it: STX (0x02), UTF-8 XML, ETX (0x03) and a check
// byte (0x03 XOR every body byte); the receiver of a frame answers ACK (0x06) or NAK (0x15), and
// the adapter ends each of its sessions with the byte 0x05. A frame holding a DeviceResponse
// answers one of this end's device requests; every other frame is a request from the adapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace TerminalStub {
  internal class SerialLine : IDisposable {
    private const byte STX = 0x02, ETX = 0x03, EndOfSession = 0x05, ACK = 0x06, NAK = 0x15;

    // How long a sent frame waits for its ACK or NAK.
    private static readonly TimeSpan AckTimeout = TimeSpan.FromSeconds(5);

    private readonly SerialPort port_;
    private readonly Action<string> onRequest_;
    private readonly Action<string, string> log_;
    private readonly object writeLock_ = new object();
    private readonly object sendLock_ = new object();
    private readonly object mutex_ = new object();
    private readonly Queue<byte> answers_ = new Queue<byte>();
    private readonly Queue<string> deviceResponses_ = new Queue<string>();
    private readonly Thread reader_;
    private volatile bool stopping_;

    // The frame being read: null between frames; frameEnded_ once its ETX is in.
    private MemoryStream frame_;
    private bool frameEnded_;

    /// <summary>
    /// Opens the line (8N1, no handshake) and starts reading it; each request frame is passed to
    /// onRequest on a thread of its own.
    /// </summary>
    public SerialLine(string portName, int baudRate, Action<string> onRequest, Action<string, string> log) {
      onRequest_ = onRequest;
      log_ = log;
      port_ = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One) { Handshake = Handshake.None, ReadTimeout = 200 };
      port_.Open();
      reader_ = new Thread(Read) { IsBackground = true, Name = "PIN pad serial line" };
      reader_.Start();
    }

    /// <summary>
    /// Sends one frame and waits for the adapter to acknowledge it; false on NAK or silence.
    /// </summary>
    public bool Send(string message) {
      lock (sendLock_) {
        lock (mutex_) {
          answers_.Clear();
        }
        byte[] body = Encoding.UTF8.GetBytes(message);
        byte[] frame = new byte[body.Length + 3];
        frame[0] = STX;
        body.CopyTo(frame, 1);
        frame[body.Length + 1] = ETX;
        frame[body.Length + 2] = Check(body);
        Write(frame);
        lock (mutex_) {
          DateTime deadline = DateTime.UtcNow + AckTimeout;
          while (answers_.Count == 0 && Wait(deadline)) {
          }
          return answers_.Count > 0 && answers_.Dequeue() == ACK;
        }
      }
    }

    /// <summary>
    /// The next DeviceResponse frame, or null when none comes within timeout.
    /// </summary>
    public string ReadDeviceResponse(TimeSpan timeout) {
      lock (mutex_) {
        DateTime deadline = DateTime.UtcNow + timeout;
        while (deviceResponses_.Count == 0 && Wait(deadline)) {
        }
        return deviceResponses_.Count > 0 ? deviceResponses_.Dequeue() : null;
      }
    }

    // Waits on mutex_ (held) until pulsed; false once the deadline has passed.
    private bool Wait(DateTime deadline) {
      TimeSpan left = deadline - DateTime.UtcNow;
      if (left <= TimeSpan.Zero) {
        return false;
      }
      Monitor.Wait(mutex_, left);
      return true;
    }

    public void Dispose() {
      stopping_ = true;
      reader_.Join();
      port_.Dispose();
    }

    private void Read() {
      byte[] buffer = new byte[1024];
      while (!stopping_) {
        int count;
        try {
          count = port_.Read(buffer, 0, buffer.Length);
        } catch (TimeoutException) {
          continue;
        } catch (Exception e) when (e is IOException || e is InvalidOperationException) {
          log_("serial", "the line failed: " + e.Message);
          break;
        }
        for (int i = 0; i < count; i++) {
          Take(buffer[i]);
        }
      }
    }

    private void Take(byte b) {
      if (frame_ == null) {
        switch (b) {
          case STX:
            frame_ = new MemoryStream();
            break;
          case ACK:
          case NAK:
            lock (mutex_) {
              answers_.Enqueue(b);
              Monitor.PulseAll(mutex_);
            }
            break;
          case EndOfSession:
            break;
          default:
            log_("serial", string.Format("ignored byte 0x{0:x2} outside a frame", b));
            break;
        }
      } else if (!frameEnded_) {
        if (b == ETX) {
          frameEnded_ = true;
        } else {
          frame_.WriteByte(b);
        }
      } else {
        byte[] body = frame_.ToArray();
        frame_ = null;
        frameEnded_ = false;
        bool good = Check(body) == b;
        Write(new[] { good ? ACK : NAK });
        if (!good) {
          log_("serial", "refused a frame with a wrong check byte");
          return;
        }
        string message = Encoding.UTF8.GetString(body);
        if (message.Contains("DeviceResponse")) {
          lock (mutex_) {
            deviceResponses_.Enqueue(message);
            Monitor.PulseAll(mutex_);
          }
        } else {
          // Served off the reader, which must go on reading the ACKs of the answers.
          new Thread(() => onRequest_(message)) { IsBackground = true, Name = "PIN pad request" }.Start();
        }
      }
    }

    private void Write(byte[] bytes) {
      lock (writeLock_) {
        port_.Write(bytes, 0, bytes.Length);
      }
    }

    private static byte Check(byte[] body) {
      byte check = ETX;
      foreach (byte b in body) {
        check ^= b;
      }
      return check;
    }
  }
}
