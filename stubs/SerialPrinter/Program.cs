// A stand-in for a serial receipt printer: the program that runs ReceiptPrinter on its end of a
// serial line until it is stopped (Ctrl+C or kill).
//   mono SerialPrinter.Stub.exe DEVICE OUTPUT-FILE [--cover-open] [--paper-out] [--offline]
using System;
using System.Threading;

namespace SerialPrinterStub {
  public static class Program {
    private const string Usage = "usage: SerialPrinter.Stub DEVICE OUTPUT-FILE [--cover-open] [--paper-out] [--offline]";

    public static int Main(string[] args) {
      if (args.Length < 2) {
        Console.Error.WriteLine(Usage);
        return 2;
      }
      bool coverOpen = false, paperOut = false, offline = false;
      for (int i = 2; i < args.Length; i++) {
        switch (args[i]) {
          case "--cover-open":
            coverOpen = true;
            break;
          case "--paper-out":
            paperOut = true;
            break;
          case "--offline":
            offline = true;
            break;
          default:
            Console.Error.WriteLine("unknown option " + args[i]);
            Console.Error.WriteLine(Usage);
            return 2;
        }
      }

      var stop = new ManualResetEvent(false);
      Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
      using (var printer = new ReceiptPrinter(args[0], 9600, args[1]) { CoverOpen = coverOpen, PaperOut = paperOut, Offline = offline }) {
        printer.Log = Console.Out;
        Console.WriteLine("receipt printer on {0}, status 0x{1:x2}, printing to {2}", args[0], printer.Status, args[1]);
        stop.WaitOne();
      }
      return 0;
    }
  }
}
