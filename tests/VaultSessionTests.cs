/*
 * Exercises the Vault POS library directly. VaultFixture opens one VaultSessionEx for the whole
 * class against a PinPad on the adapter's fixed port. Each test sends either typed transactions
 * through CompleteTransaction or raw FieldCollection requests built by Request. The Terminal
 * collection keeps these tests and the plug-in tests from running together, since both bind that
 * one port. A separate class starts the adapter executable by hand from the test folder and reads
 * the one-byte init result it sends when it connects.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.POSInterface;
using TerminalStub;
using Xunit;

namespace Tests {
  /// <summary>
  /// One Vault session (the library, the adapter it installs and starts, and the stand-in
  /// terminal on the adapter's fixed port) shared by the tests of a class.
  /// </summary>
  public class VaultFixture : IDisposable {
    /// <summary>
    /// Opened in the constructor and disposed in Dispose before the terminal is stopped.
    /// </summary>
    public readonly VaultSessionEx Session = new VaultSessionEx();
    public readonly StringWriter TerminalLog = new StringWriter();
    /// <summary>
    /// The same random 'T' plus six hex digits serves as both POS and lane identifier, so each run
    /// gets a fresh lane folder that Dispose deletes.
    /// </summary>
    public readonly string Lane = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);
    public PinPad Terminal;
    /// <summary>
    /// Kept as a flag rather than asserted here; the constructor of each test class instance
    /// asserts it, so a failed open fails every test.
    /// </summary>
    public readonly bool Opened;

    public VaultFixture() {
      StartTerminal(TimeSpan.Zero);
      SessionConfiguration config = new SessionConfiguration();
      config.SetPINPadAddress("127.0.0.1");
      // A failed result waits this long (the shortest the lane allows) for the operator.
      config.Items["Acknowledgement.FailureTimeout"] = "7000";
      // The callback answers true to every call the library makes to it; Open returns whether the
      // session started.
      Opened = Session.Open(Lane, Lane, (text, type, result, prefix) => true, config);
    }

    public void StartTerminal(TimeSpan cardDelay) {
      // The old terminal is disposed first so the fixed port is free. cardDelay holds the card
      // back; the abort test uses 30 seconds.
      if (Terminal != null) {
        Terminal.Dispose();
      }
      Terminal = new PinPad(PinPad.DefaultPort, false, null, cardDelay) { Log = TextWriter.Synchronized(TerminalLog) };
      Terminal.Start();
    }

    /// <summary>A request the POS library has no class for, sent as the POS protocol offers it.</summary>
    public FieldCollection Request(string type, string id, Action<FieldCollection> fields) {
      FieldCollection request = new FieldCollection();
      request.SetField(VaultField.TxType, type);
      request.SetField(VaultField.TxID, id);
      if (fields != null) {
        fields(request);
      }
      return Session.Send(request);
    }

    public void Dispose() {
      Session.Dispose();
      Terminal.Dispose();
      // Deletes the lane folder for this fixture's random lane, so runs do not accumulate lanes
      // under the Vault folder.
      Directory.Delete(LaneServices.GetLaneRoot(Lane), true);
    }
  }

  /// <summary>
  /// With DisableParallelization, this collection never runs alongside another; the plug-in tests
  /// join it as well.
  /// </summary>
  [CollectionDefinition("Terminal", DisableParallelization = true)]
  public class TerminalCollection {
  }

  [Collection("Terminal")]
  public class VaultSessionTests : IClassFixture<VaultFixture> {
    private readonly VaultFixture vault_;

    public VaultSessionTests(VaultFixture vault) {
      vault_ = vault;
      // Restarts the terminal accepting cards with no delay, which undoes the abort test's
      // 30-second delay and the lost-terminal test's disposal.
      Assert.True(vault_.Opened);
      vault_.StartTerminal(TimeSpan.Zero);
    }

    /// <summary>
    /// Twelve hex digits from a new GUID, used as TxID or account ID so tests on the shared session
    /// never collide.
    /// </summary>
    private static string Id() {
      return Guid.NewGuid().ToString("N").Substring(0, 12);
    }

    [Fact]
    public void CashOutChequeAndCardSwipeRequestsAreServed() {
      Assert.Equal("Success", vault_.Request("CashOutTransaction", Id(), r => r.SetField(VaultField.CashAmount, 40m)).GetField<string>(VaultField.Result));
      Assert.Equal("Success", vault_.Request("ChequeAuthTransaction", Id(), r => { r.SetField(VaultField.SaleAmount, 60m); r.SetField("AccountNo", "123456"); }).GetField<string>(VaultField.Result));
      FieldCollection swipe = vault_.Request("CardSwipeTransaction", Id(), null);
      Assert.Equal("Success", swipe.GetField<string>(VaultField.Result));
    }

    [Fact]
    public void TabAccountOpensOnceAndCloses() {
      string account = Id();
      Action<FieldCollection> open = r => { r.SetField("AccountID", account); r.SetField(VaultField.SaleAmount, 50m); };
      Assert.Equal("Success", vault_.Request("OpenAccountTransaction", Id(), open).GetField<string>(VaultField.Result));
      // A second open of the same account gets the name of InvalidAccount as its Result, so an
      // account opens only once.
      Assert.Equal(TransactionResult.InvalidAccount.ToString(), vault_.Request("OpenAccountTransaction", Id(), open).GetField<string>(VaultField.Result));
      FieldCollection close = vault_.Request("CloseAccountTransaction", Id(), r => { r.SetField("AccountID", account); r.SetField(VaultField.SaleAmount, 45m); });
      Assert.Equal("Success", close.GetField<string>(VaultField.Result));
    }

    [Fact]
    public void RepeatGivesTheJournaledOutcomeOrCancelledForAnUnknownID() {
      PurchaseTransaction purchase = new PurchaseTransaction(Id(), 7m);
      Assert.Equal(TransactionResult.Success, vault_.Session.CompleteTransaction(purchase));
      // Asking by TxID alone replays what the journal holds: the purchase's result and its
      // acquirer reference. A TxID that was never used gives Cancelled.
      UnknownVaultTransaction known = new UnknownVaultTransaction(purchase.TxID);
      Assert.Equal(TransactionResult.Success, vault_.Session.CompleteTransaction(known));
      Assert.Equal(purchase.TxInfo.AcquirerReference, known.TxInfo.AcquirerReference);
      Assert.Equal(TransactionResult.Cancelled, vault_.Session.CompleteTransaction(new UnknownVaultTransaction(Id())));
    }

    [Fact]
    public void ARepeatedTxIDIsNotChargedAgain() {
      string id = Id();
      Assert.Equal(TransactionResult.Success, vault_.Session.CompleteTransaction(new PurchaseTransaction(id, 3m)));
      // The same TxID and amount sent again is refused as InvalidData rather than charged a second
      // time.
      TransactionResult again = vault_.Session.CompleteTransaction(new PurchaseTransaction(id, 3m));
      Assert.Equal(TransactionResult.InvalidData, again);
    }

    // The operator's X on the adapter's window, while the terminal waits for the card, aborts the
    // request at the terminal; the POS gets Cancelled and the next purchase goes through.
    [Fact]
    public void OperatorAbortCancelsThePurchaseAtTheTerminal() {
      // The 30-second card delay keeps the terminal waiting long enough for the operator's X to
      // arrive.
      vault_.StartTerminal(TimeSpan.FromSeconds(30));
      Task abort = VaultPluginTests.Operator("X");
      Assert.Equal(TransactionResult.Cancelled, vault_.Session.CompleteTransaction(new PurchaseTransaction(Id(), 61m)));
      abort.Wait();
      // The abort reached the terminal as an AbortRequest; the terminal is then restarted without
      // delay so the next purchase completes.
      Assert.Contains("CardServiceRequest(AbortRequest", vault_.TerminalLog.ToString());
      vault_.StartTerminal(TimeSpan.Zero);
      Assert.Equal(TransactionResult.Success, vault_.Session.CompleteTransaction(new PurchaseTransaction(Id(), 62m)));
    }

    [Fact]
    public void ALostTerminalLeavesTheOutcomeToRecoverLater() {
      // With no terminal listening, the purchase ends in CommunicationError; the next test's
      // constructor starts a terminal again.
      vault_.Terminal.Dispose();
      Assert.Equal(TransactionResult.CommunicationError, vault_.Session.CompleteTransaction(new PurchaseTransaction(Id(), 4m)));
    }
  }

  public class AdapterStartTests {
    [Fact]
    public void AnAdapterOutsideItsInstalledFolderAnswersTheInitError() {
      // Port 0 lets the OS choose a free loopback port; it is passed to the adapter as its session
      // port, and the adapter connects to it.
      TcpListener pos = new TcpListener(IPAddress.Loopback, 0);
      pos.Start();
      // The executable is taken from the test's own base directory, not from a Versions folder
      // created by InstallAdapter.
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VaultSessionEx.AdapterFileName);
      AdapterArguments arguments = new AdapterArguments("P1", "T" + Guid.NewGuid().ToString("N").Substring(0, 6), ((IPEndPoint)pos.LocalEndpoint).Port, 5000, 0, true);
      // Runs under mono with the seven arguments from ToCommandLine, so the adapter also reads the
      // interface version.
      Process adapter = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", arguments.ToCommandLine)) { UseShellExecute = false });
      try {
        using (Socket session = pos.AcceptSocket()) {
          byte[] init = new byte[1];
          // Waits up to 60 seconds for the first byte; a timeout throws rather than hanging the
          // run.
          session.ReceiveTimeout = 60000;
          Assert.Equal(1, session.Receive(init));
          Assert.Equal(AdapterInitResult.InitError, (AdapterInitResult)init[0]);
        }
      } finally {
        // Kill, Stop and the lane folder removal run even when the asserts fail.
        adapter.Kill();
        pos.Stop();
        Directory.Delete(LaneServices.GetLaneRoot(arguments.LaneIdentifier), true);
      }
    }
  }
}
