// A stand-in for the Windcave HIT host: the program that serves HitHost on 127.0.0.1 until it is
// stopped (Ctrl+C or kill).
//   mono WindcaveHost.exe <port> [--polls N] [--user NAME --key KEY]
using System;
using System.Threading;

namespace WindcaveHost {
  public static class Program {
    public static int Main(string[] args) {
      int port;
      if (args.Length < 1 || !int.TryParse(args[0], out port)) {
        Console.Error.WriteLine("usage: WindcaveHost <port> [--polls N] [--user NAME --key KEY]");
        return 2;
      }
      int polls = 3;
      string user = null;
      string key = null;
      for (int i = 1; i + 1 < args.Length; i += 2) {
        switch (args[i]) {
          case "--polls": polls = int.Parse(args[i + 1]); break;
          case "--user": user = args[i + 1]; break;
          case "--key": key = args[i + 1]; break;
          default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
        }
      }
      var stop = new ManualResetEvent(false);
      Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
      using (var host = new HitHost(port, polls, user, key)) {
        host.Log = Console.Out;
        host.Start();
        Console.WriteLine("Windcave HIT host stand-in listening on " + host.BaseUrl + " (status polls to complete: " + polls + ")");
        stop.WaitOne();
      }
      return 0;
    }
  }
}
