// A stand-in for the PIN pad terminal device: the program that runs PinPad on 127.0.0.1 (or on
// its end of a serial line) until it is stopped (Ctrl+C or kill).
//   mono Ixdara.Terminal.Stub.exe [--port N | --serial DEVICE] [--decline] [--update FILE] [--delay SECONDS]
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace TerminalStub {
  public static class Program {
    private const string Usage = "usage: Ixdara.Terminal.Stub [--port N | --serial DEVICE] [--decline] [--update FILE] [--delay SECONDS]";

    public static int Main(string[] args) {
      int port = PinPad.DefaultPort;
      bool decline = false;
      string updateFile = null;
      double delay = 0;
      string serial = null;
      for (int i = 0; i < args.Length; i++) {
        bool hasValue = i + 1 < args.Length;
        switch (args[i]) {
          case "--port":
            if (!hasValue || !int.TryParse(args[++i], NumberStyles.Integer, CultureInfo.InvariantCulture, out port)) {
              Console.Error.WriteLine(Usage);
              return 2;
            }
            break;
          case "--serial":
            if (!hasValue) {
              Console.Error.WriteLine(Usage);
              return 2;
            }
            serial = args[++i];
            break;
          case "--decline":
            decline = true;
            break;
          case "--update":
            if (!hasValue) {
              Console.Error.WriteLine(Usage);
              return 2;
            }
            updateFile = Path.GetFullPath(args[++i]);
            if (!File.Exists(updateFile)) {
              Console.Error.WriteLine("update file not found: " + updateFile);
              return 2;
            }
            break;
          case "--delay":
            if (!hasValue || !double.TryParse(args[++i], NumberStyles.Float, CultureInfo.InvariantCulture, out delay) || delay < 0) {
              Console.Error.WriteLine(Usage);
              return 2;
            }
            break;
          default:
            Console.Error.WriteLine("unknown option " + args[i]);
            Console.Error.WriteLine(Usage);
            return 2;
        }
      }

      var stop = new ManualResetEvent(false);
      Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
      using (var pinPad = new PinPad(port, decline, updateFile, TimeSpan.FromSeconds(delay))) {
        pinPad.Log = Console.Out;
        pinPad.SerialLinePath = serial;
        pinPad.Start();
        stop.WaitOne();
      }
      return 0;
    }
  }
}
