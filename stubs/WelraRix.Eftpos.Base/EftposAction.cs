// A stand-in for the point-of-sale host's EFTPOS action (WelraRix.Eftpos.Base): the job a plug-in
// is asked to do and the outcome it reports back. eAction and eStatus hold the names that both
// payment plug-ins use.
namespace WelraRix.Eftpos.Base {
  public class EftposAction {
    public enum eAction {
      Initialise,
      Logon,
      Logoff,
      PingTerminal,
      Purchase,
      PurchaseCash,
      PurchaseWithoutCash,
      CashOut,
      Refund,
      ReversePurchaseCash,
      Preauth,
      ManualEntry,
      VisaGiftcard,
      ReprintReceipt,
      ReprintLastReceipt,
      Settlement,
      SettlementEnquirty,
      SettlementCutover,
      DisplayAdminMenu,
      UploadOfflineTransactions
    }

    /// <summary>
    /// NotSet and Unknown both mean no final outcome yet; OK, Succeeded and Failed are final.
    /// </summary>
    public enum eStatus {
      NotSet,
      OK,
      Succeeded,
      Failed,
      Unknown
    }

    public eAction ActionToDo { get; set; }
    public eStatus EftposStatus { get; set; }
    public string Message { get; set; }
    public bool InTransaction { get; set; }

    /// <summary>The sale amount; the host holds a refund as a negative amount.</summary>
    public decimal AmountPayment { get; set; }
    public decimal AmountCashout { get; set; }

    /// <summary>The host's reference for the transaction, set before the plug-in is called.</summary>
    public string IbisTxnRef { get; set; }
    public int SaleID { get; set; }
    public string CardType { get; set; }
    public string ProviderTxnRef { get; set; }
    public bool IsSignedReceipt { get; set; }

    public bool IsFinal {
      get { return EftposStatus == eStatus.OK || EftposStatus == eStatus.Succeeded || EftposStatus == eStatus.Failed; }
    }
  }
}
