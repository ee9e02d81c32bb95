using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Ixdara.Common;
using Ixdara.Vault.AdapterLibrary;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.POSInterface;
using SerialPrinterStub;
using TerminalStub;
using Xunit;

namespace Tests {
  /// <summary>
  /// A serial line made of a socat pseudo-terminal pair: A and B are its two ends. Mono's
  /// SerialPort opens them only with stubs/PtyModemLines preloaded (LD_PRELOAD).
  /// </summary>
  public sealed class PtyPair : IDisposable {
    private readonly string dir_ = Path.Combine(Path.GetTempPath(), "pty-" + Guid.NewGuid().ToString("N"));
    private readonly Process socat_;
    public readonly string A, B;

    public PtyPair() {
      Directory.CreateDirectory(dir_);
      A = Path.Combine(dir_, "a");
      B = Path.Combine(dir_, "b");
      socat_ = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false });
      for (int i = 0; i < 100 && !(File.Exists(A) && File.Exists(B)); i++) {
        Thread.Sleep(50);
      }
    }

    public void Dispose() {
      socat_.Kill();
      socat_.WaitForExit();
      Directory.Delete(dir_, true);
    }
  }

  /// <summary>
  /// A lane whose stored configuration (as the configuration wizard leaves it) puts the terminal
  /// on a serial port: the stand-in terminal serves the other end of the line.
  /// </summary>
  public class SerialTerminalFixture : IDisposable {
    public readonly PtyPair Line = new PtyPair();
    public readonly PinPad Terminal = new PinPad(PinPad.DefaultPort, false, null, TimeSpan.Zero);
    public readonly VaultSessionEx Session = new VaultSessionEx();
    public readonly List<string> Receipts = new List<string>();
    public readonly string Lane = "S" + Guid.NewGuid().ToString("N").Substring(0, 6);
    public readonly bool Opened;

    public SerialTerminalFixture() {
      Terminal.SerialLinePath = Line.B;
      Terminal.Start();
      LaneServices.CreateLaneDirectoryStructure(Lane);
      using (PersistentStore<LaneConfiguration> store = new PersistentStore<LaneConfiguration>(
        LaneServices.GetLaneConfigName(Lane, DataFileVersion.Version2), LaneServices.GetLaneConfigDirectory(Lane))) {
        using (IPersistentStoreTransaction<LaneConfiguration> tx = store.CreateTransaction()) {
          tx.Root = new LaneConfiguration {
            Channel = ChannelConfiguration.CreateSerialConfig(Line.A, 9600),
            WizardActive = false, ReconfigureChannel = false, ReconfigurePrinter = false, ReconfigurePosition = false,
            ReconfigureWindowSize = false, ReconfigureResultDisplay = false, FailureResultTimeout = 7000
          };
          tx.Commit();
        }
      }
      Opened = Session.Open(Lane, Lane, (text, type, result, prefix) => { lock (Receipts) Receipts.Add(text); return true; }, null);
    }

    public void Dispose() {
      Session.Dispose();
      Terminal.Dispose();
      Line.Dispose();
      Directory.Delete(LaneServices.GetLaneRoot(Lane), true);
    }
  }

  [Collection("Terminal")]
  public class SerialTerminalTests : IClassFixture<SerialTerminalFixture> {
    private readonly SerialTerminalFixture lane_;

    public SerialTerminalTests(SerialTerminalFixture lane) {
      lane_ = lane;
      Assert.True(lane_.Opened);
    }

    // The request, the terminal's device requests (card read, display, receipt, journal) and the
    // response all cross the serial line; the receipt reaches the POS through the adapter.
    [Fact]
    public void PurchaseRunsOverTheSerialLine() {
      PurchaseTransaction purchase = new PurchaseTransaction(Guid.NewGuid().ToString("N").Substring(0, 12), 23.45m);
      Assert.Equal(TransactionResult.Success, lane_.Session.CompleteTransaction(purchase));
      Assert.Equal("VISA", purchase.CardInfo.CardType);
      Assert.Contains("23.45", purchase.TxInfo.DuplicateReceiptImage);
      lock (lane_.Receipts) {
        Assert.Contains(lane_.Receipts, r => r.Contains("23.45") && r.Contains("APPROVED"));
      }
    }
  }

  /// <summary>
  /// A lane whose POS configuration gives a printer: the stand-in terminal on its TCP port, the
  /// printer set by the subclass.
  /// </summary>
  public abstract class PrinterLaneFixture : IDisposable {
    public readonly VaultSessionEx Session = new VaultSessionEx();
    public readonly PinPad Terminal = new PinPad(PinPad.DefaultPort, false, null, TimeSpan.Zero);
    public readonly string Lane = "P" + Guid.NewGuid().ToString("N").Substring(0, 6);
    public bool Opened;

    protected void Open(SessionConfiguration config) {
      Terminal.Start();
      config.SetPINPadAddress("127.0.0.1");
      config.Items["Acknowledgement.FailureTimeout"] = "7000";
      Opened = Session.Open(Lane, Lane, (text, type, result, prefix) => true, config);
    }

    public virtual void Dispose() {
      Session.Dispose();
      Terminal.Dispose();
      Directory.Delete(LaneServices.GetLaneRoot(Lane), true);
    }

    public TransactionResult Purchase(decimal amount) {
      return Session.CompleteTransaction(new PurchaseTransaction(Guid.NewGuid().ToString("N").Substring(0, 12), amount));
    }
  }

  public class SerialPrinterFixture : PrinterLaneFixture {
    public readonly PtyPair Line = new PtyPair();
    public readonly string Output = Path.GetTempFileName();
    public readonly ReceiptPrinter Printer;

    public SerialPrinterFixture() {
      Printer = new ReceiptPrinter(Line.B, 9600, Output);
      SessionConfiguration config = new SessionConfiguration();
      config.SetSerialPrinter(Line.A, 9600, Parity.None, 8, StopBits.One, false, null);
      Open(config);
    }

    public override void Dispose() {
      base.Dispose();
      Printer.Dispose();
      Line.Dispose();
      File.Delete(Output);
    }
  }

  [Collection("Terminal")]
  public class SerialPrinterTests : IClassFixture<SerialPrinterFixture> {
    private readonly SerialPrinterFixture lane_;

    public SerialPrinterTests(SerialPrinterFixture lane) {
      lane_ = lane;
      Assert.True(lane_.Opened);
    }

    // The terminal's receipt goes to the serial printer between the begin-job and end-job codes.
    [Fact]
    public void ReceiptPrintsOnTheSerialPrinter() {
      Assert.Equal(TransactionResult.Success, lane_.Purchase(34.56m));
      string printed = "";
      for (int i = 0; i < 50 && !printed.EndsWith("\x1d\x56\x00"); i++) {
        Thread.Sleep(100);
        printed = Encoding.ASCII.GetString(File.ReadAllBytes(lane_.Output));
      }
      int receipt = printed.IndexOf("34.56");
      Assert.True(receipt > 0, printed);
      Assert.True(printed.LastIndexOf("\x1b\x40", receipt) >= 0);
      Assert.True(printed.IndexOf("\x1b\x64\x04\x1d\x56\x00", receipt) > receipt);
    }

    // With the printer's cover open the adapter refuses the payment.
    [Fact]
    public void PrinterWithCoverOpenStopsThePurchase() {
      lane_.Printer.CoverOpen = true;
      try {
        Assert.Equal(TransactionResult.RepeatAndReversal, lane_.Purchase(5m));
      } finally {
        lane_.Printer.CoverOpen = false;
      }
    }
  }

  public class WindowsPrinterFixture : PrinterLaneFixture {
    public WindowsPrinterFixture() {
      SessionConfiguration config = new SessionConfiguration();
      // The PDF printer's queue (CUPS with cups-pdf).
      config.SetWindowsPrinter("PDF", 10, 10);
      Open(config);
    }
  }

  [Collection("Terminal")]
  public class WindowsPrinterTests : IClassFixture<WindowsPrinterFixture> {
    // Where cups-pdf writes each job of the user.
    private static readonly string Output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
    private readonly WindowsPrinterFixture lane_;

    public WindowsPrinterTests(WindowsPrinterFixture lane) {
      lane_ = lane;
      Assert.True(lane_.Opened);
    }

    // The text of the PDF files written since start, once one holds expected (or after 20 s).
    private static string PrintedSince(DateTime start, string expected) {
      string text = "";
      for (int i = 0; i < 100 && !text.Contains(expected); i++) {
        Thread.Sleep(200);
        if (Directory.Exists(Output)) {
          text = string.Concat(Directory.GetFiles(Output, "*.pdf").Where(f => File.GetLastWriteTime(f) >= start).Select(PdfText));
        }
      }
      return text;
    }

    private static string PdfText(string file) {
      Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"\"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true });
      string text = pdftotext.StandardOutput.ReadToEnd();
      pdftotext.WaitForExit();
      return text;
    }

    // The receipt is printed through the printing system and lands in the PDF printer's output.
    [Fact]
    public void ReceiptLandsInThePdfPrintersOutput() {
      DateTime start = DateTime.Now.AddSeconds(-1);
      Assert.Equal(TransactionResult.Success, lane_.Purchase(45.67m));
      string text = PrintedSince(start, "45.67");
      Assert.Contains("45.67", text);
      Assert.Contains("APPROVED", text);
    }

    // A POS configuration without a printer name prints on the system's default printer.
    [Fact]
    public void NoPrinterNameMeansTheDefaultPrinter() {
      SessionConfiguration config = new SessionConfiguration();
      config.SetPINPadAddress("127.0.0.1");
      config.SetWindowsPrinter(null, 10, 10);
      IPrinter printer = Ixdara.Vault.AdapterLibrary.AdapterPrinter.Printer.CreatePrinter(new LaneConfiguration(config).Printer, null);
      DateTime start = DateTime.Now.AddSeconds(-1);
      Assert.True(printer.Print("DEFAULT PRINTER 56.78", PrintType.Receipt, TransactionResult.Success, null));
      Assert.Contains("56.78", PrintedSince(start, "56.78"));
    }
  }
}
