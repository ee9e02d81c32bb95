// A stand-in for the point-of-sale host's plug-in base class (WelraRix.Eftpos.Base): the host
// calls DoTransaction on a plug-in derived from it; the plug-in runs its job inside the host's
// forms (SimpleActionForm, PurchaseRefundForm, RecoverTransactionForm), which call back into the
// overridden Execute... methods. Logging and receipt printing go to text files beside LogFileName
// (receipts also to the console).
using System;
using System.IO;

namespace WelraRix.Eftpos.Base {
  public delegate void BasicDelegate();

  public abstract partial class EftposControllerBase : IDisposable {
    private static readonly object fileLock_ = new object();

    protected EftposAction _EftposAction;
    protected string _Message;
    protected SimpleActionForm _SimpleActionForm;
    protected PurchaseRefundForm _PurchaseRefundForm;
    protected RecoverTransactionForm _RecoverTransactionForm;

    protected EftposControllerBase(SettingsObj settings) {
      Settings = settings;
      // A fresh controller holds an empty action, so the host can start a recovery before any
      // DoTransaction.
      _EftposAction = new EftposAction();
      LogFileName = Path.Combine(Environment.CurrentDirectory, "Eftpos.log");
    }

    public SettingsObj Settings { get; private set; }

    /// <summary>The log file; the saved transaction and the printed receipts sit beside it.</summary>
    public string LogFileName { get; set; }

    /// <summary>Set by the host to simulate a crash at a point of the job (for example 3003).</summary>
    public int DebugAction { get; set; }

    public bool HasLoggedOn { get; protected set; }
    public bool IsInitialised { get; protected set; }

    /// <summary>The last error text of the job, else the action's message.</summary>
    public string LastMessage {
      get { return string.IsNullOrEmpty(_Message) ? _EftposAction?.Message : _Message; }
    }

    public abstract string VersionInfo { get; }

    /// <summary>
    /// The plug-in works on its own copy of the host's action and copies the outcome back at the
    /// end with CopyPropertiesFrom.
    /// </summary>
    public virtual void DoTransaction(EftposAction eftposAction) {
      _EftposAction = new EftposAction();
      CopyPropertiesFrom(_EftposAction, eftposAction);
      _Message = "";
      LogAdd(string.Format("DoTransaction: {0} ref {1} amount {2} cash {3}", eftposAction.ActionToDo, eftposAction.IbisTxnRef, eftposAction.AmountPayment, eftposAction.AmountCashout));
    }

    /// <summary>Called by SimpleActionForm when it is shown.</summary>
    public abstract void ExecuteSimpleAction();

    /// <summary>Called by PurchaseRefundForm when it is shown and on Retry.</summary>
    public abstract void ExecutePurchaseRefund();

    /// <summary>Called by PurchaseRefundForm's Reset button.</summary>
    public abstract void CancelPurchaseRefund();

    public abstract void RecoverTransaction();

    /// <summary>Called by RecoverTransactionForm off the UI thread; true on a retry.</summary>
    public abstract void ExecuteRecovery(bool runInitialiseNow = false);

    public virtual void Dispose() {
    }

    /// <summary>Copies every property of source onto target.</summary>
    protected static void CopyPropertiesFrom(EftposAction target, EftposAction source) {
      target.ActionToDo = source.ActionToDo;
      target.EftposStatus = source.EftposStatus;
      target.Message = source.Message;
      target.InTransaction = source.InTransaction;
      target.AmountPayment = source.AmountPayment;
      target.AmountCashout = source.AmountCashout;
      target.IbisTxnRef = source.IbisTxnRef;
      target.SaleID = source.SaleID;
      target.CardType = source.CardType;
      target.ProviderTxnRef = source.ProviderTxnRef;
      target.IsSignedReceipt = source.IsSignedReceipt;
    }

    /// <summary>
    /// Appends a line to the log file. The stand-in logs every line, so forceLogAdd (which asks
    /// for a line to be logged even when the host's logging is reduced) changes nothing here.
    /// </summary>
    public void LogAdd(string text, bool forceLogAdd = false) {
      string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, text, Environment.NewLine);
      lock (fileLock_) {
        File.AppendAllText(LogFileName, line);
      }
    }

    /// <summary>Logs the error and keeps its text as the job's LastMessage.</summary>
    public void LogAdd(Exception ex) {
      _Message = ex.Message;
      LogAdd("ERROR: " + ex, true);
    }

    /// <summary>
    /// The stand-in's receipt printer: appends the receipt to a text file named after
    /// Settings.ReceiptPrinterName beside the log, and writes it to the console.
    /// </summary>
    protected void PrintReceipt(string receiptText) {
      string printer = string.IsNullOrWhiteSpace(Settings.ReceiptPrinterName) ? "Receipts" : Settings.ReceiptPrinterName;
      string text = "----- receipt " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " -----" + Environment.NewLine + receiptText + Environment.NewLine;
      lock (fileLock_) {
        File.AppendAllText(Path.Combine(DataFolder, printer + ".txt"), text);
      }
      Console.Write(text);
      Console.Out.Flush();
    }

    private string DataFolder {
      get {
        string folder = Path.GetDirectoryName(Path.GetFullPath(LogFileName));
        Directory.CreateDirectory(folder);
        return folder;
      }
    }
  }
}
