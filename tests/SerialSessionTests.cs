using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixdara.Common.IFSF;
using Xunit;

namespace Tests {
  // The adapter's serial request session (SerialChannel's port, SerialXMLRequestSession with its
  // SerialDeviceRequestSession) against a terminal on the other end of a socat pseudo-terminal pair.
  // Mono opens a pseudo-terminal only with stubs/PtyModemLines preloaded (LD_PRELOAD).
  public class SerialSessionTests : IDisposable {
    const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15;
    static readonly Assembly Lib = Assembly.Load("Ixdara.Vault.AdapterLibrary");
    readonly string dir_ = Path.Combine(Path.GetTempPath(), "serialtest-" + Guid.NewGuid().ToString("N"));
    readonly Process socat_;
    readonly SerialPort adapterPort_, terminal_;
    readonly object session_;

    public SerialSessionTests() {
      Directory.CreateDirectory(dir_);
      string a = Path.Combine(dir_, "adapter"), t = Path.Combine(dir_, "terminal");
      socat_ = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={t}") { UseShellExecute = false });
      try {
        for (int i = 0; i < 100 && !(File.Exists(a) && File.Exists(t)); i++) Thread.Sleep(50);
        // Opened as SerialChannel.EnsurePortOpen opens it.
        adapterPort_ = new SerialPort(a, 9600, Parity.None, 8, StopBits.One) { Handshake = Handshake.None, Encoding = Encoding.UTF8, WriteBufferSize = 8192 };
        adapterPort_.Open();
        terminal_ = new SerialPort(t, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 5000 };
        terminal_.Open();
        object device = Activator.CreateInstance(Type("SerialDeviceRequestSession"), new object[] { null });
        session_ = Activator.CreateInstance(Type("SerialXMLRequestSession"), adapterPort_, device);
      } catch {
        Dispose();
        throw;
      }
    }

    public void Dispose() {
      try {
        (session_ as IDisposable)?.Dispose();
        adapterPort_?.Dispose();
        terminal_?.Dispose();
      } finally {
        socat_.Kill();
        socat_.WaitForExit();
        Directory.Delete(dir_, true);
      }
    }

    static Type Type(string name) { return Lib.GetType("Ixdara.Vault.AdapterLibrary.Channels." + name, true); }

    object Call(string method, params object[] args) {
      try { return session_.GetType().GetMethod(method).Invoke(session_, args); }
      catch (TargetInvocationException e) { throw e.InnerException; }
    }

    static byte[] Frame(string text, bool goodLrc = true) {
      byte[] body = Encoding.UTF8.GetBytes(text), frame = new byte[body.Length + 3];
      frame[0] = STX;
      body.CopyTo(frame, 1);
      frame[body.Length + 1] = ETX;
      byte lrc = ETX;
      foreach (byte b in body) lrc ^= b;
      frame[body.Length + 2] = goodLrc ? lrc : (byte) ~lrc;
      return frame;
    }

    // Reads STX..ETX and the LRC after it; returns the body, checking the LRC.
    string ReadFrame() {
      Assert.Equal(STX, terminal_.ReadByte());
      var body = new MemoryStream();
      for (int b; (b = terminal_.ReadByte()) != ETX; ) body.WriteByte((byte) b);
      byte lrc = ETX;
      foreach (byte b in body.ToArray()) lrc ^= b;
      Assert.Equal(lrc, terminal_.ReadByte());
      return Encoding.UTF8.GetString(body.ToArray());
    }

    void Send(byte[] bytes) { terminal_.Write(bytes, 0, bytes.Length); }

    // A Login request longer than 255 bytes and not ASCII goes out as one frame the terminal
    // acknowledges; the terminal's framed answer comes back as the response and is acknowledged;
    // closing the session sends the end-of-stream byte.
    [Fact]
    public async Task RequestIsFramedAndAnswerIsParsedAndAcknowledged() {
      var request = new IFSFServiceRequest("Login", "POS1", "7");
      request.AddPrivateData("Param Operator", new string('é', 200));
      string answer = request.GenerateResponse("Success").GetXmlString();
      Task<int> terminal = Task.Run(() => {
        Assert.Equal(request.GetXmlString(), ReadFrame());
        Send(new[] { ACK });
        Send(Frame(answer));
        return terminal_.ReadByte();
      });

      Call("SendRequest", request.GetXmlString());
      Assert.Equal(answer, Call("WaitForResponse", TimeSpan.FromSeconds(5)));
      Assert.Equal(ACK, await terminal);

      ((IDisposable) session_).Dispose();
      Assert.Equal(5, terminal_.ReadByte());
    }

    // A frame whose LRC does not match is refused with NAK and never taken as the response; the
    // resent frame is.
    [Fact]
    public void FrameWithBadLrcIsRefused() {
      string answer = new IFSFServiceRequest("Login", "POS1", "8").GenerateResponse("Success").GetXmlString();
      Send(Frame(answer, false));
      Assert.Null(Call("WaitForResponse", TimeSpan.FromMilliseconds(500)));
      Assert.Equal(NAK, terminal_.ReadByte());

      Send(Frame(answer));
      Assert.Equal(answer, Call("WaitForResponse", TimeSpan.FromSeconds(5)));
      Assert.Equal(ACK, terminal_.ReadByte());
    }
  }
}
