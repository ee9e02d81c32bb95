// A stand-in for a serial receipt printer, on its end of a serial line (one end of a socat
// pseudo-terminal pair). It answers the status enquiry the adapter sends (DLE EOT 2: 0x10 0x04
// 0x02) with one status byte: 0x12 when ready, with 0x04 added while its cover is open, 0x20 while
// it is out of paper and 0x40 while it is offline for another error. Every other byte it receives
// (the print jobs with their control codes) is appended to its output file.
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace SerialPrinterStub {
  public class ReceiptPrinter : IDisposable {
    private static readonly byte[] StatusEnquiry = { 0x10, 0x04, 0x02 };

    private const byte ReadyStatus = 0x12;
    private const byte CoverOpenBit = 0x04;
    private const byte PaperOutBit = 0x20;
    private const byte ErrorBit = 0x40;

    private readonly SerialPort port_;
    private readonly string outputFile_;
    private readonly Thread reader_;
    private volatile bool stopping_;
    // How many bytes of a status enquiry have come in so far.
    private int enquiryMatched_;

    /// <summary>
    /// Opens the printer's end of the line and starts serving it; what is printed is appended to
    /// outputFile.
    /// </summary>
    public ReceiptPrinter(string portName, int baudRate, string outputFile) {
      outputFile_ = outputFile;
      port_ = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One) { Handshake = Handshake.None, ReadTimeout = 100 };
      port_.Open();
      reader_ = new Thread(Read) { IsBackground = true, Name = "Receipt printer" };
      reader_.Start();
    }

    public bool CoverOpen { get; set; }

    public bool PaperOut { get; set; }

    public bool Offline { get; set; }

    public TextWriter Log { get; set; }

    public byte Status {
      get {
        return (byte)(ReadyStatus | (CoverOpen ? CoverOpenBit : 0) | (PaperOut ? PaperOutBit : 0) | (Offline ? ErrorBit : 0));
      }
    }

    public void Dispose() {
      stopping_ = true;
      reader_.Join();
      port_.Dispose();
    }

    private void Read() {
      byte[] buffer = new byte[4096];
      while (!stopping_) {
        int count;
        try {
          count = port_.Read(buffer, 0, buffer.Length);
        } catch (TimeoutException) {
          continue;
        } catch (Exception e) when (e is IOException || e is InvalidOperationException) {
          WriteLog("the line failed: " + e.Message);
          break;
        }
        using (MemoryStream printed = new MemoryStream()) {
          for (int i = 0; i < count; i++) {
            Take(buffer[i], printed);
          }
          if (printed.Length > 0) {
            using (FileStream output = new FileStream(outputFile_, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) {
              printed.WriteTo(output);
            }
            WriteLog(string.Format("printed {0} bytes", printed.Length));
          }
        }
      }
    }

    /// <summary>
    /// Answers a whole status enquiry at once; bytes that only began one are printed after all.
    /// </summary>
    private void Take(byte b, MemoryStream printed) {
      if (b == StatusEnquiry[enquiryMatched_]) {
        enquiryMatched_++;
        if (enquiryMatched_ == StatusEnquiry.Length) {
          enquiryMatched_ = 0;
          byte status = Status;
          port_.Write(new[] { status }, 0, 1);
          WriteLog(string.Format("status enquiry answered 0x{0:x2}", status));
        }
        return;
      }
      printed.Write(StatusEnquiry, 0, enquiryMatched_);
      enquiryMatched_ = 0;
      if (b == StatusEnquiry[0]) {
        enquiryMatched_ = 1;
      } else {
        printed.WriteByte(b);
      }
    }

    private void WriteLog(string text) {
      TextWriter log = Log;
      if (log != null) {
        lock (log) {
          log.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, text);
          log.Flush();
        }
      }
    }
  }
}
