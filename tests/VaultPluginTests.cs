/*
 * Drives the Ixdara Vault plug-in controller end to end, the way the host does. A fixture opens
 * one controller per test class by sending PingTerminal. Each test then runs EftposAction jobs
 * through Till.DoTransaction and checks their status, card data, the terminal's log and the
 * receipts file. A PinPad on its default port answers the adapter; tests restart it, declining or
 * not, or dispose it to make the terminal fail. Operator clicks buttons on the adapter's window
 * from outside the process, while the Till helpers User and Click are handed the plug-in's own
 * forms; both run as tasks beside the blocking job and are waited on afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixdara.Vault.Common.Internal;
using TerminalStub;
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.IxdaraVault;
using Xunit;
using static Tests.Till;

namespace Tests {
  /// <summary>
  /// The 002 plug-in as the host runs it: its session opened with PingTerminal, the Vault library
  /// and the adapter it starts, and the stand-in terminal on the adapter's fixed port.
  /// </summary>
  public sealed class VaultPluginFixture : IDisposable {
    /// <summary>
    /// Each fixture has its own temporary folder: the controller's log goes here, the Receipts
    /// property reads Receipts.txt from here, and Dispose deletes it.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "VaultPluginTests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// A random till name, 'V' plus six hex digits, so each run gets its own Vault lane; Dispose
    /// removes that lane's root by this name.
    /// </summary>
    public readonly string Till = "V" + Guid.NewGuid().ToString("N").Substring(0, 6);
    /// <summary>
    /// Collects everything every terminal logs for the life of the class, so a test either searches
    /// the whole text or, like the zero-purchase test, only what was added after a length it
    /// remembered.
    /// </summary>
    public readonly StringWriter TerminalLog = new StringWriter();
    public PinPad Terminal;
    public IxdaraVaultController Controller;

    /// <summary>
    /// The terminal must already be listening when Open runs, because Open asserts that its
    /// PingTerminal succeeded.
    /// </summary>
    public VaultPluginFixture() {
      Directory.CreateDirectory(Folder);
      StartTerminal(false);
      Controller = Open();
    }

    /// <summary>
    /// Any running terminal is disposed first so the new one can bind the same fixed port. The
    /// synchronized wrapper serializes writes to TerminalLog.
    /// </summary>
    public void StartTerminal(bool decline) {
      Terminal?.Dispose();
      Terminal = new PinPad(PinPad.DefaultPort, decline, null, TimeSpan.Zero) { Log = TextWriter.Synchronized(TerminalLog) };
      Terminal.Start();
    }

    /// <summary>A new controller whose session is opened as the host opens it.</summary>
    public IxdaraVaultController Open() {
      // TillName picks the lane; the printer name 'Receipts' is the same as the file name the
      // Receipts property reads.
      var settings = new SettingsObj { TillName = Till, CurrencyCodeISO4217 = "NZD", ReceiptPrinterName = "Receipts" };
      var controller = new IxdaraVaultController(settings, "127.0.0.1") { LogFileName = Path.Combine(Folder, "Eftpos.log") };
      // PingTerminal opens the session as the host opens it; any status other than Succeeded fails
      // here, so later tests can rely on an initialised controller.
      var ping = new EftposAction { ActionToDo = EftposAction.eAction.PingTerminal };
      DoTransaction(controller, ping);
      Assert.Equal(EftposAction.eStatus.Succeeded, ping.EftposStatus);
      return controller;
    }

    /// <summary>
    /// The file is read again on every access and holds every receipt printed since the fixture
    /// started, across tests, so tests count amounts that only they use.
    /// </summary>
    public string Receipts => File.ReadAllText(Path.Combine(Folder, "Receipts.txt"));

    public void Dispose() {
      Controller.Dispose();
      Terminal.Dispose();
      // Puts back the process-wide Windows Forms setting that DoTransaction turns off, so code
      // that runs later sees the default.
      WindowsFormsSynchronizationContext.AutoInstall = true;
      Directory.Delete(LaneServices.GetLaneRoot(Till), true);
      Directory.Delete(Folder, true);
    }
  }

  /// <summary>
  /// Shares the Terminal collection with the session tests, so these classes never run at the same
  /// time; both bind the terminal on PinPad.DefaultPort.
  /// </summary>
  [Collection("Terminal")]
  public class VaultPluginTests : IClassFixture<VaultPluginFixture> {
    private readonly VaultPluginFixture vault_;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with a fresh terminal that
    /// accepts cards, even after an earlier test declined or disposed it.
    /// </summary>
    public VaultPluginTests(VaultPluginFixture vault) {
      vault_ = vault;
      vault_.StartTerminal(false);
    }

    /// <summary>
    /// Each job gets a fresh IbisTxnRef, 'R' plus 12 hex digits, so no two jobs share a reference.
    /// amount is the payment (negative for refunds) and cash is the cash-out.
    /// </summary>
    private EftposAction Run(EftposAction.eAction what, decimal amount = 0, decimal cash = 0) {
      var action = new EftposAction { ActionToDo = what, AmountPayment = amount, AmountCashout = cash, IbisTxnRef = "R" + Guid.NewGuid().ToString("N").Substring(0, 12) };
      DoTransaction(vault_.Controller, action);
      return action;
    }

    /// <summary>The operator at the adapter's window (another program) presses a button.</summary>
    internal static Task Operator(string button) {
      // Returns a running task straight away; the caller starts the blocking job and then waits on
      // the task, which rethrows the TimeoutException if no button ever appeared.
      return Task.Run(() => {
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed < TimeSpan.FromSeconds(30)) {
          // xdotool searches for a visible window titled exactly as the button (the pattern is
          // anchored by ^ and $), moves 5,5 into the first match and clicks. Exit code 0 is taken
          // as the click having happened.
          var xdotool = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^" + button + "$\" mousemove --window %1 5 5 click 1") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
          xdotool.WaitForExit();
          if (xdotool.ExitCode == 0) {
            return;
          }
          // Tries again every 250 ms for up to 30 seconds, because the window appears only while
          // the job is running.
          Thread.Sleep(250);
        }
        throw new TimeoutException("no '" + button + "' button on the adapter");
      });
    }

    [Fact]
    public void LogonIsTheSessionPingTerminalOpened() {
      Assert.True(vault_.Controller.IsInitialised);
      Assert.Equal(EftposAction.eStatus.Succeeded, Run(EftposAction.eAction.Logon).EftposStatus);
    }

    [Fact]
    public void PurchaseAndCashOutSucceedWithTheCard() {
      EftposAction purchase = Run(EftposAction.eAction.Purchase, 12.5m);
      Assert.Equal(EftposAction.eStatus.Succeeded, purchase.EftposStatus);
      Assert.Equal("VISA", purchase.CardType);
      // A successful purchase stays InTransaction until the host commits it, which the next-start
      // recovery test depends on.
      Assert.StartsWith("VISA 411111******1111 TRAN:", purchase.ProviderTxnRef);
      Assert.True(purchase.InTransaction);
      EftposAction cash = Run(EftposAction.eAction.CashOut, 0m, 20m);
      Assert.Equal(EftposAction.eStatus.Succeeded, cash.EftposStatus);
      Assert.Equal(20m, cash.AmountCashout);
    }

    [Fact]
    public void RefundGoesToTheTerminalPositiveAndStaysNegativeForTheHost() {
      // The host passes a refund as a negative payment. The terminal receives a PaymentRefund
      // request and the receipt prints TOTAL 5.00, while AmountPayment on the job stays -5.
      EftposAction refund = Run(EftposAction.eAction.Refund, -5m);
      Assert.Equal(EftposAction.eStatus.Succeeded, refund.EftposStatus);
      Assert.Equal(-5m, refund.AmountPayment);
      Assert.Contains("CardServiceRequest(PaymentRefund", vault_.TerminalLog.ToString());
      Assert.Matches(@"TOTAL +5\.00", vault_.Receipts);
    }

    [Fact]
    public void SettlementEnquiryCutsOverAndOfflineTransactionsUpload() {
      Assert.Equal(EftposAction.eStatus.Succeeded, Run(EftposAction.eAction.SettlementEnquirty).EftposStatus);
      Assert.Equal(EftposAction.eStatus.Succeeded, Run(EftposAction.eAction.UploadOfflineTransactions).EftposStatus);
      Assert.Contains("SETTLEMENT", vault_.Receipts);
    }

    [Fact]
    public void AdminMenuLetsTheOperatorChooseOnTheTerminalMenu() {
      // The click task starts before the job because the menu exists only while Run blocks inside
      // DisplayAdminMenu.
      Task choice = Operator("Settlement");
      Assert.Equal(EftposAction.eStatus.Succeeded, Run(EftposAction.eAction.DisplayAdminMenu).EftposStatus);
      choice.Wait();
    }

    [Fact]
    public void ReprintPrintsTheReceiptTheOperatorPicks() {
      Run(EftposAction.eAction.Purchase, 3.21m);
      Task pick = Operator("Print");
      Assert.Equal(EftposAction.eStatus.Succeeded, Run(EftposAction.eAction.ReprintReceipt).EftposStatus);
      pick.Wait();
      // Splitting on the amount and subtracting one counts its occurrences. The purchase and the
      // reprint each print 3.21, so the text splits into three pieces, which gives 2.
      Assert.Equal(2, vault_.Receipts.Split(new[] { "3.21" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void DuplicateReceiptIsPrintedWhenTheHostAsks() {
      // This changes the shared controller's settings, so the finally block resets the flag even
      // if the purchase throws; without it, later tests would print duplicates too.
      vault_.Controller.Settings.PrintDuplicateEftposReceipt = true;
      try {
        Run(EftposAction.eAction.Purchase, 6.54m);
      } finally {
        vault_.Controller.Settings.PrintDuplicateEftposReceipt = false;
      }
      Assert.Equal(2, vault_.Receipts.Split(new[] { "6.54" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void ZeroPurchaseIsRefusedBeforeAnythingIsSent() {
      // Remembers how much the terminal has logged so far, so only what this job adds is searched.
      int sent = vault_.TerminalLog.ToString().Length;
      EftposAction zero = Run(EftposAction.eAction.Purchase, 0m);
      Assert.NotEqual(EftposAction.eStatus.Succeeded, zero.EftposStatus);
      Assert.DoesNotContain("CardServiceRequest(", vault_.TerminalLog.ToString().Substring(sent));
    }

    [Fact]
    public void DeclinedPurchaseFailsAndLeavesNothingToRecover() {
      // Restarts the terminal in declining mode for this test only; the next test's constructor
      // restarts it accepting cards.
      vault_.StartTerminal(true);
      // The decline leaves an OK button on the adapter's window, and Run returns only after it is
      // pressed.
      Task acknowledge = Operator("OK");
      EftposAction declined = Run(EftposAction.eAction.Purchase, 9m);
      acknowledge.Wait();
      Assert.Equal(EftposAction.eStatus.Failed, declined.EftposStatus);
      Assert.False(declined.InTransaction);
    }

    [Fact]
    public void UnknownOutcomeStaysInTransactionUntilRecovered() {
      // The terminal is gone: the outcome is unknown and the form leaves only Reset, which leads
      // to recovery once the terminal is back. The adapter never reached the terminal, so the
      // recovered outcome is final and nothing is left in transaction.
      vault_.Terminal.Dispose();
      // Captured inside the form step while the outcome is still unknown, because by the time Run
      // returns recovery has settled it.
      bool inTransactionWhileUnknown = false;
      // Waits for the purchase form whose feedback offers Reset, then restarts the terminal before
      // clicking Reset, so the recovery that Reset leads to can reach the terminal.
      Task user = User(f => f is PurchaseRefundForm && f.Controls["feedbackBox"].Text.Contains("Reset"), f => {
        inTransactionWhileUnknown = vault_.Controller.LoadLastTransaction().InTransaction;
        vault_.StartTerminal(false);
        return Click(f, b => b.Text == "Reset");
      });
      // Reset shows the recovery form from within its click, so the two run side by side.
      Task accept = User(f => f is RecoverTransactionForm, f => Click(f, b => b.Text == "Continue"));
      EftposAction recovered = Run(EftposAction.eAction.Purchase, 4m);
      user.Wait();
      accept.Wait();
      Assert.True(inTransactionWhileUnknown);
      Assert.Equal(EftposAction.eStatus.Failed, recovered.EftposStatus);
      Assert.False(recovered.InTransaction);
    }

    [Fact]
    public void ATransactionTheHostNeverCommittedIsRecoveredAtTheNextStart() {
      EftposAction purchase = Run(EftposAction.eAction.Purchase, 7.77m);
      Assert.True(purchase.InTransaction);
      // The host stops before it commits; at its next start it recovers the saved transaction.
      vault_.Controller.Dispose();
      vault_.Controller = vault_.Open();
      Assert.True(vault_.Controller.LoadLastTransaction().InTransaction);
      Task user = User(f => f is RecoverTransactionForm, f => Click(f, b => b.Text == "Continue"));
      // RecoverTransaction blocks while its form is shown; the user task presses Continue on that
      // form.
      vault_.Controller.RecoverTransaction();
      user.Wait();
      EftposAction recovered = vault_.Controller.LoadLastTransaction();
      Assert.Equal(EftposAction.eStatus.Succeeded, recovered.EftposStatus);
      // The recovered job carries the original provider reference, so it is the saved purchase
      // being reported, not a new one.
      Assert.Equal(purchase.ProviderTxnRef, recovered.ProviderTxnRef);
    }
  }
}
