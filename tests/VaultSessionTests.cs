using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.POSInterface;
using TerminalStub;
using Xunit;

namespace Tests {
  /// <summary>
  /// The Vault library against the adapter it installs and starts, and the stand-in terminal on
  /// the adapter's fixed port.
  /// </summary>
  [Collection("Terminal")]
  public class VaultSessionTests : IDisposable {
    private readonly PinPad terminal_;
    private readonly VaultSessionEx session_ = new VaultSessionEx();
    private readonly List<string> receipts_ = new List<string>();
    private readonly string pos_ = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);

    public VaultSessionTests() {
      terminal_ = new PinPad(PinPad.DefaultPort, false, null, TimeSpan.Zero);
      terminal_.Start();
    }

    public void Dispose() {
      session_.Dispose();
      terminal_.Dispose();
      Directory.Delete(LaneServices.GetLaneRoot(pos_), true);
    }

    private void Open() {
      SessionConfiguration config = new SessionConfiguration();
      config.SetPINPadAddress("127.0.0.1");
      Assert.True(session_.Open(pos_, pos_, (text, type, result, prefix) => { lock (receipts_) receipts_.Add(text); return true; }, config));
    }

    [Fact]
    public void PurchaseIsApprovedWithCardDetailsAndReceipt() {
      Open();
      PurchaseTransaction purchase = new PurchaseTransaction("P1", 12.34m);
      Assert.Equal(TransactionResult.Success, session_.CompleteTransaction(purchase));
      Assert.Equal("VISA", purchase.CardInfo.CardType);
      Assert.Contains("12.34", purchase.TxInfo.DuplicateReceiptImage);
      Assert.NotEmpty(receipts_);
    }
  }
}
