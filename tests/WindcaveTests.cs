/*
 * Tests the Windcave HIT controller against two HitHost servers on loopback, one that finishes a
 * transaction at the first status poll and one at the second. It also checks the money format, the
 * response-code text and IbisResponse directly. Each test builds its own controller with a
 * distinct station ID and runs an EftposAction through Till.DoTransaction on the test's thread.
 * Forms and message boxes are handled by User tasks that start before the blocking call and are
 * waited on after it. The controller writes its log, and receipts are read, in a temporary folder
 * for each test instance; tests read both to check what was sent and printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.WindcaveHIT;
using WelraRix.Eftpos.WindcaveHIT.Models;
using WindcaveHost;
using Xunit;
using static Tests.Till;

namespace Tests {
  /// <summary>Two stand-in Windcave HIT hosts on free loopback ports: one that completes a
  /// transaction at the first status poll, one at the second (so the terminal's CANCEL can be
  /// pressed, and the host can drop out, in between).</summary>
  public sealed class WindcaveHostFixture : IDisposable {
    /// <summary>
    /// Both hosts take the same username and key; the second argument is the poll at which a
    /// transaction completes, 1 or 2.
    /// </summary>
    public readonly HitHost Fast = new HitHost(FreePort(), 1, "till1", "till1-key");
    public readonly HitHost Slow = new HitHost(FreePort(), 2, "till1", "till1-key");

    public WindcaveHostFixture() {
      // Started once for the class. The recovery test stops and restarts the slow host, so the
      // hosts' state carries over between tests.
      Fast.Start();
      Slow.Start();
    }

    public void Dispose() {
      Fast.Dispose();
      Slow.Dispose();
    }

    /// <summary>
    /// Binding port 0 makes the OS hand out a free port; the port is read and the listener released
    /// so that HitHost can bind it.
    /// </summary>
    private static int FreePort() {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }
  }

  /// <summary>The jobs show modal forms on the test's thread with a process-wide Windows Forms
  /// setting turned off (see DoTransaction), so they run apart from other tests.</summary>
  [CollectionDefinition("Windcave", DisableParallelization = true)]
  public class WindcaveCollection {
  }

  [Collection("Windcave")]
  public class WindcaveTests : IClassFixture<WindcaveHostFixture>, IDisposable {
    private readonly WindcaveHostFixture hosts_;
    /// <summary>
    /// xUnit builds the class once per test, so each test gets a new folder; Receipts then holds
    /// only that test's receipts, which the single-receipt counts rely on.
    /// </summary>
    private readonly string folder_ = Path.Combine(Path.GetTempPath(), "WindcaveTests-" + Guid.NewGuid().ToString("N"));

    public WindcaveTests(WindcaveHostFixture hosts) {
      hosts_ = hosts;
      Directory.CreateDirectory(folder_);
    }

    public void Dispose() {
      // Restores the process-wide setting that DoTransaction turns off. An IOException from the
      // delete is ignored, so a file that is still open does not fail the test.
      WindowsFormsSynchronizationContext.AutoInstall = true;
      try {
        Directory.Delete(folder_, true);
      } catch (IOException) {
      }
    }

    /// <summary>
    /// The username and key must match the host's; an empty or different key produces the
    /// missing-key and authentication-error failures. station becomes the TerminalId.
    /// </summary>
    private WindcaveHITController Controller(HitHost host, string station, string key = "till1-key") {
      var settings = new SettingsObj {
        TillName = "TILL1", ApiUsername = "till1", ApiKey = key, TerminalId = station,
        CurrencyCodeISO4217 = "NZD", ReceiptPrinterName = "Receipts"
      };
      return new WindcaveHITController(settings, host.BaseUrl, "TEST", 10) { LogFileName = Path.Combine(folder_, "Eftpos.log") };
    }

    private static EftposAction Action(EftposAction.eAction what, decimal amount = 0, decimal cash = 0) {
      // Each job gets its own IbisTxnRef, 'T' plus 12 hex digits; the purchase test expects
      // ProviderTxnRef to start with 'TxnRef:' followed by it.
      return new EftposAction { ActionToDo = what, AmountPayment = amount, AmountCashout = cash, IbisTxnRef = "T" + Guid.NewGuid().ToString("N").Substring(0, 12), SaleID = 7 };
    }

    private string Receipts => File.ReadAllText(Path.Combine(folder_, "Receipts.txt"));

    /// <summary>
    /// Closes the first form titled 'EFTPOS error' that is not a HostForm, and returns true once it
    /// is closed.
    /// </summary>
    private static Task CloseErrorMessageBox() {
      return User(f => !(f is HostForm) && f.Text == "EFTPOS error", f => {
        f.Close();
        return true;
      });
    }

    [Fact]
    public void Initialise_ReportsMissingKey() {
      var controller = Controller(hosts_.Fast, "S-INIT", key: "");
      // The error box appears while DoTransaction runs, so the task that closes it is started
      // first.
      Task user = CloseErrorMessageBox();
      var action = Action(EftposAction.eAction.Initialise);
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, action.EftposStatus);
      Assert.Contains("The key for the Windcave HIT api has not been specified.", action.Message);
      Assert.DoesNotContain("url", action.Message);
    }

    [Fact]
    public void PurchaseCash_IsApprovedWithoutCashOut() {
      var controller = Controller(hosts_.Fast, "S-PURCHASE");
      // PurchaseCash with no cash amount: the receipt shows NZD 12.50 and has no CASH line.
      var action = Action(EftposAction.eAction.PurchaseCash, 12.50m);
      DoTransaction(controller, action);
      Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
      Assert.Equal("VISA", action.CardType);
      Assert.StartsWith("TxnRef:" + action.IbisTxnRef + "|", action.ProviderTxnRef);
      Assert.Contains("NZD 12.50", Receipts);
      Assert.DoesNotContain("CASH", Receipts);
    }

    [Fact]
    public void CashOut_SendsOnlyTheCash() {
      var controller = Controller(hosts_.Fast, "S-CASHOUT");
      // Cash only. The payment of 0 goes out in Format_Money as '.00' (compare 0.5 giving '.50'),
      // while the receipt prints the cash as NZD 20.00.
      var action = Action(EftposAction.eAction.CashOut, 0, 20m);
      DoTransaction(controller, action);
      Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
      Assert.Matches(@"CASH\s+NZD 20\.00", Receipts);
      Assert.Contains("<Amount>.00</Amount>", File.ReadAllText(controller.LogFileName));
    }

    [Fact]
    public void Refund_SendsThePositiveAmount() {
      var controller = Controller(hosts_.Fast, "S-REFUND");
      // The host passes the refund as -15; the receipt shows REFUND and a positive TOTAL of NZD
      // 15.00.
      var action = Action(EftposAction.eAction.Refund, -15m);
      DoTransaction(controller, action);
      Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
      Assert.Contains("REFUND", Receipts);
      Assert.Matches(@"TOTAL\s+NZD 15\.00", Receipts);
    }

    [Fact]
    public void LostHost_IsRecoveredByStatusPolling() {
      // Only the slow host leaves a poll between the card prompt and completion, which gives time
      // to stop it mid-transaction.
      HitHost host = hosts_.Slow;
      var controller = Controller(host, "S-RECOVER");
      var action = Action(EftposAction.eAction.PurchaseCash, 30m, 5m);
      // The host drops out while the terminal waits for the card; the recovery form opens, and
      // the cashier retries once it is back.
      Task user = User(f => f is PurchaseRefundForm, f => f.Controls["terminalLabel"].Text.Contains("PRESENT/INSERT CARD"))
        .ContinueWith(t => host.Stop())
        .ContinueWith(t => User(f => f is RecoverTransactionForm, f => {
          // Until retryButton is enabled, nothing is done and false is returned. Only then is the
          // host started again and retry clicked, so the retry reaches a running host.
          if (!Buttons(f).Any(b => b.Name == "retryButton" && b.Enabled)) {
            return false;
          }
          host.Start();
          return Click(f, b => b.Name == "retryButton");
        })).Unwrap();
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
      Assert.Equal("VISA", action.CardType);
      // This log line shows the outcome came through recovery, not through the original polling.
      Assert.Contains("Beginning ExecuteRecovery", File.ReadAllText(controller.LogFileName));
    }

    [Fact]
    public void ZeroPurchase_FailsWithItsMessageAndRecoversNothing() {
      var controller = Controller(hosts_.Fast, "S-ZERO");
      // The refund prints one receipt first, so a single receipt at the end shows the zero
      // purchase printed none.
      DoTransaction(controller, Action(EftposAction.eAction.Refund, -5m));
      // Closes the purchase form that reports the zero-amount failure, which lets DoTransaction
      // return.
      Task user = User(f => f is PurchaseRefundForm, f => Click(f, b => b.Name == "cancelButton"));
      var action = Action(EftposAction.eAction.PurchaseCash, 0m);
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, action.EftposStatus);
      Assert.Equal("A transaction cannot be performed for $0", controller.LastMessage);
      Assert.Null(action.CardType);
      Assert.Single(Regex.Matches(Receipts, "----- receipt"));
    }

    // Reset while the purchase still polls hands it to the recovery form, which gets its outcome;
    // the receipt prints once. A recovery form that cannot settle is given up, so a fault ends.
    [Fact]
    public void ResetWhilePolling_RecoversThisTransactionOnce() {
      // On the slow host, the card prompt shows one poll before completion, which is the window in
      // which Reset is clicked.
      var controller = Controller(hosts_.Slow, "S-RESET");
      // Set once DoTransaction returns, which ends the loop that aborts recovery forms.
      var done = new ManualResetEventSlim();
      // Reset is clicked after the user's call returns, as its recovery form is modal.
      Task user = User(f => f is PurchaseRefundForm && f.Controls["terminalLabel"].Text.Contains("PRESENT/INSERT CARD"), f => f.BeginInvoke(new Func<bool>(() => Click(f, b => b.Name == "resetButton"))) != null)
        .ContinueWith(t => {
          // Every 50 ms, any visible recovery form is sent an abort click. An
          // InvalidOperationException, raised when a form closes or the open-forms list changes
          // during the search, is ignored and the loop tries again.
          while (!done.Wait(50)) {
            try {
              Form recovery = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is RecoverTransactionForm && f.IsHandleCreated && f.Visible);
              recovery?.BeginInvoke(new Func<bool>(() => Click(recovery, b => b.Name == "abortButton")));
            } catch (InvalidOperationException) {
            }
          }
        });
      var action = Action(EftposAction.eAction.PurchaseCash, 41m);
      DoTransaction(controller, action);
      done.Set();
      user.Wait();
      Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
      // LastMessage is passed as the assert message, so any leftover text appears in the failure.
      // One receipt shows that recovery printed the outcome once.
      Assert.True(string.IsNullOrEmpty(controller.LastMessage), controller.LastMessage);
      Assert.Single(Regex.Matches(Receipts, "----- receipt"));
    }

    [Fact]
    public void ReprintLastReceipt_PrintsTheChosenCopy() {
      var controller = Controller(hosts_.Fast, "S-REPRINT");
      var purchase = Action(EftposAction.eAction.PurchaseCash, 9.90m);
      DoTransaction(controller, purchase);
      // Choosing the merchant copy reprints the last purchase: the reprint job takes the
      // purchase's IbisTxnRef and the receipt is marked DUPLICATE.
      Task user = User(f => f is WelraRix.Eftpos.WindcaveHIT.UI.ReprintReceiptForm, f => Click(f, b => b.Name == "merchantCopyButton"));
      var reprint = Action(EftposAction.eAction.ReprintLastReceipt);
      DoTransaction(controller, reprint);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.OK, reprint.EftposStatus);
      Assert.Equal(purchase.IbisTxnRef, reprint.IbisTxnRef);
      Assert.Contains("*** DUPLICATE ***", Receipts);
      Assert.Contains("MERCHANT COPY", Receipts);
    }

    [Fact]
    public void ReprintLastReceipt_FailsWithNothingCompleted() {
      var controller = Controller(hosts_.Fast, "S-NOREPRINT");
      var reprint = Action(EftposAction.eAction.ReprintLastReceipt);
      // No copy is offered for this action's own reference; were it shown, it is cancelled.
      User(f => f is WelraRix.Eftpos.WindcaveHIT.UI.ReprintReceiptForm && f.Controls[0].Text.Contains(reprint.IbisTxnRef), f => Click(f, b => b.Name == "cancelButton"));
      Task user = CloseErrorMessageBox();
      DoTransaction(controller, reprint);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, reprint.EftposStatus);
      Assert.Equal("The details for the last Eftpos receipt could not be found.", reprint.Message);
    }

    [Fact]
    public void TerminalCancelButton_EndsTheTransactionDeclined() {
      // The slow host completes only at the second poll, which gives time to press the CANCEL key
      // shown on the form.
      var controller = Controller(hosts_.Slow, "S-BUTTONS");
      string feedback = "";
      // First presses the form's button1 showing CANCEL; then, on the purchase form again, records
      // its feedback text and closes it with cancelButton.
      Task user = User(f => f is PurchaseRefundForm, f => Click(f, b => b.Name == "button1" && b.Text == "CANCEL"))
        .ContinueWith(t => User(f => f is PurchaseRefundForm, f => {
          feedback = f.Controls["feedbackBox"].Text;
          return Click(f, b => b.Name == "cancelButton");
        })).Unwrap();
      var action = Action(EftposAction.eAction.PurchaseCash, 42m);
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, action.EftposStatus);
      Assert.False(action.InTransaction);
      Assert.Contains("CANCELLED", feedback);
    }

    [Fact]
    public void Logon_IsOkAndUnsupportedActionsAreSkipped() {
      var controller = Controller(hosts_.Fast, "S-LOGON");
      var logon = Action(EftposAction.eAction.Logon);
      DoTransaction(controller, logon);
      Assert.Equal(EftposAction.eStatus.OK, logon.EftposStatus);
      Assert.True(controller.HasLoggedOn);
      // Each of these actions ends OK, with a log line saying it was skipped as unsupported.
      foreach (var what in new[] { EftposAction.eAction.Logoff, EftposAction.eAction.ManualEntry, EftposAction.eAction.Preauth, EftposAction.eAction.PurchaseWithoutCash, EftposAction.eAction.VisaGiftcard }) {
        var action = Action(what);
        DoTransaction(controller, action);
        Assert.Equal(EftposAction.eStatus.OK, action.EftposStatus);
        Assert.Contains("Skipped " + what + " - not supported by Windcave HIT", File.ReadAllText(controller.LogFileName));
      }
    }

    [Fact]
    public void ReversePurchaseCash_IsNotAvailable() {
      var controller = Controller(hosts_.Fast, "S-REVERSE");
      Task user = CloseErrorMessageBox();
      var action = Action(EftposAction.eAction.ReversePurchaseCash, 10m);
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, action.EftposStatus);
      Assert.Equal("This function is not available for Windcave HIT", action.Message);
    }

    [Fact]
    public void InvalidInitialResponse_FailsWithTheHostsText() {
      // The host refuses this key on the first request; its text, Authentication error, follows
      // the fixed failure prefix in the form's feedback.
      var controller = Controller(hosts_.Fast, "S-BADKEY", key: "wrong-key");
      string feedback = "";
      Task user = User(f => f is PurchaseRefundForm, f => {
        feedback = f.Controls["feedbackBox"].Text;
        return Click(f, b => b.Name == "cancelButton");
      });
      var action = Action(EftposAction.eAction.PurchaseCash, 5m);
      DoTransaction(controller, action);
      user.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, action.EftposStatus);
      Assert.Equal("The transaction FAILED.An unexpected error was received from Windcave :Authentication error", feedback);
    }

    [Fact]
    public void AmountFormat_HasTwoDecimalsAndNoLeadingZero() {
      Assert.Equal("12.50", 12.5m.ToString(WindcaveHITApi.Format_Money));
      Assert.Equal(".50", 0.5m.ToString(WindcaveHITApi.Format_Money));
      Assert.Equal("1234.00", 1234m.ToString(WindcaveHITApi.Format_Money));
    }

    [Fact]
    public void ResponseCodeText_KnownUnknownAndRepeated() {
      // PG returns only its dictionary text because the host text is the same apart from case. PM
      // adds the host text on a second line. An unknown code is shown by its value. A blank code
      // gives just the trimmed text.
      Assert.Equal("Init Wait Timeout", ResponseCodeDictionary.GetResponseDescriptionForCode("PG", "init wait timeout"));
      Assert.Equal("Txn type not allowed" + Environment.NewLine + "NOT ALLOWED", ResponseCodeDictionary.GetResponseDescriptionForCode("PM", "NOT ALLOWED"));
      Assert.Equal("Response Code :'ZZ'" + Environment.NewLine + "ODD", ResponseCodeDictionary.GetResponseDescriptionForCode("ZZ", "ODD"));
      Assert.Equal("JUST TEXT", ResponseCodeDictionary.GetResponseDescriptionForCode(" ", " JUST TEXT "));
    }

    [Fact]
    public void DeclinedResult_IsNotApprovedAndRecoveryShowsTheDisplayFirst() {
      // Complete '1' with AP '0' is complete but not approved, and the text is the code line
      // followed by RT. Setting IsRecovery adds one more DECLINED line; DL1 and RT are equal here.
      var declined = new WindcaveHITResponse { Complete = "1", DL1 = "DECLINED", Result = new Result { AP = "0", RC = "51", RT = "DECLINED" } };
      var response = new IbisResponse(declined);
      Assert.True(response.IsComplete);
      Assert.False(response.IsTransactionApproved);
      Assert.Equal("Response Code :'51'" + Environment.NewLine + "DECLINED", response.InvalidResponseText);
      response.IsRecovery = true;
      Assert.Equal("Response Code :'51'" + Environment.NewLine + "DECLINED" + Environment.NewLine + "DECLINED", response.InvalidResponseText);
    }
  }
}
