// The host example: does the point-of-sale host's part for one job of a payment plug-in and
// prints the outcome.
//   HostExample <vault|windcave> <action> [amount] [cashout] [name=value ...]
//   action: an EftposAction.eAction name (Purchase, PurchaseCash, CashOut, Refund, Logon, ...) or
//           RecoverTransaction (recover the saved transaction if it is still in progress)
//   names:  url (windcave base URL, default http://127.0.0.1:18080/), user, key, station,
//           debug (DebugAction), duplicate (1: PrintDuplicateEftposReceipt)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.WindcaveHIT;

namespace HostExample {
  static partial class Program {
    static partial void CreateVault(SettingsObj settings, string action, ref EftposControllerBase controller);

    [STAThread]
    static int Main(string[] args) {
      if (args.Length < 2) {
        Console.WriteLine("usage: HostExample <vault|windcave> <action> [amount] [cashout] [url=..] [user=..] [key=..] [station=..] [debug=..] [duplicate=1]");
        return 2;
      }
      var options = args.Skip(2).Where(a => a.Contains("=")).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
      decimal[] amounts = args.Skip(2).Where(a => !a.Contains("=")).Select(a => decimal.Parse(a, CultureInfo.InvariantCulture)).ToArray();
      Func<string, string, string> option = (name, otherwise) => options.ContainsKey(name) ? options[name] : otherwise;
      var settings = new SettingsObj {
        TillName = "TILL1",
        ApiUsername = option("user", "till1"),
        ApiKey = option("key", "till1-key"),
        TerminalId = option("station", "STATION1"),
        CurrencyCodeISO4217 = "NZD",
        PrintDuplicateEftposReceipt = option("duplicate", "0") == "1",
        ReceiptPrinterName = "Receipts"
      };

      EftposControllerBase controller = null;
      if (args[0] == "vault") {
        CreateVault(settings, args[1], ref controller);
      } else if (args[0] == "windcave") {
        controller = new WindcaveHITController(settings, option("url", "http://127.0.0.1:18080/"), "EXPOS", 60);
      }
      if (controller == null) {
        Console.WriteLine("The plug-in '" + args[0] + "' is not built into this example.");
        return 2;
      }

      EftposAction action;
      using (controller) {
        controller.DebugAction = int.Parse(option("debug", "0"));
        if (args[1] == "RecoverTransaction") {
          // At start-up the host recovers a transaction that was still in progress when it stopped.
          if (controller.LoadLastTransaction().InTransaction) {
            controller.RecoverTransaction();
          }
          action = controller.LoadLastTransaction();
        } else {
          action = new EftposAction {
            ActionToDo = (EftposAction.eAction)Enum.Parse(typeof(EftposAction.eAction), args[1]),
            // The host holds a refund as a negative amount.
            AmountPayment = amounts.Length > 0 ? (args[1] == "Refund" ? -Math.Abs(amounts[0]) : amounts[0]) : 0,
            AmountCashout = amounts.Length > 1 ? amounts[1] : 0,
            IbisTxnRef = "EX" + DateTime.Now.ToString("yyMMddHHmmssfff"),
            SaleID = (int)DateTime.Now.TimeOfDay.TotalSeconds
          };
          controller.DoTransaction(action);
        }
        if (action.InTransaction && action.IsFinal) {
          // The host records the sale with its final outcome, then commits.
          controller.CommitTransaction();
          action.InTransaction = false;
        }
      }

      Console.WriteLine("Action:          " + action.ActionToDo);
      Console.WriteLine("Status:          " + action.EftposStatus);
      Console.WriteLine("Message:         " + action.Message);
      Console.WriteLine("Last message:    " + controller.LastMessage);
      Console.WriteLine("Amount / cash:   " + action.AmountPayment.ToString("0.00", CultureInfo.InvariantCulture) + " / " + action.AmountCashout.ToString("0.00", CultureInfo.InvariantCulture));
      Console.WriteLine("Card type:       " + action.CardType);
      Console.WriteLine("Host reference:  " + action.IbisTxnRef);
      Console.WriteLine("Provider ref:    " + action.ProviderTxnRef);
      Console.WriteLine("In transaction:  " + action.InTransaction);
      Console.WriteLine("Logged on:       " + controller.HasLoggedOn);
      Console.WriteLine("Receipts (file): " + System.IO.Path.Combine(System.IO.Path.GetDirectoryName(controller.LogFileName), settings.ReceiptPrinterName + ".txt"));
      Console.WriteLine("Log:             " + controller.LogFileName);
      return action.EftposStatus == EftposAction.eStatus.OK || action.EftposStatus == EftposAction.eStatus.Succeeded ? 0 : 1;
    }
  }
}
