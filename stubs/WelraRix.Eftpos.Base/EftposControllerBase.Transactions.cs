// A stand-in for the point-of-sale host's transaction store (WelraRix.Eftpos.Base): the host
// keeps the action of the transaction in progress so that a later start can recover it. The
// stand-in keeps it in a small XML file beside the log, and the last one with a final outcome in
// a second file.
using System.IO;
using System.Xml.Serialization;

namespace WelraRix.Eftpos.Base {
  public abstract partial class EftposControllerBase {
    private static readonly XmlSerializer actionSerializer_ = new XmlSerializer(typeof(EftposAction));

    private string LastTransactionFile { get { return Path.Combine(DataFolder, "EftposLastTransaction.xml"); } }
    private string LastCompletedTransactionFile { get { return Path.Combine(DataFolder, "EftposLastCompletedTransaction.xml"); } }

    protected void SaveTransaction() {
      EftposAction action = _EftposAction;
      lock (fileLock_) {
        Write(LastTransactionFile, action);
        if (action.IsFinal) {
          Write(LastCompletedTransactionFile, action);
        }
      }
    }

    /// <summary>
    /// The host's commit: once it has recorded the sale with the action's outcome, the saved
    /// action is no longer in transaction, so a later start has nothing to recover.
    /// </summary>
    public void CommitTransaction() {
      lock (fileLock_) {
        EftposAction saved = Read(LastTransactionFile);
        if (saved != null && saved.InTransaction && saved.IsFinal) {
          saved.InTransaction = false;
          Write(LastTransactionFile, saved);
        }
      }
    }

    /// <summary>
    /// Loads the saved action into the current one and returns it. With nothing saved the
    /// current action stays as it is.
    /// </summary>
    public EftposAction LoadLastTransaction() {
      EftposAction saved = Read(LastTransactionFile);
      if (saved != null) {
        CopyPropertiesFrom(_EftposAction, saved);
      }
      return _EftposAction;
    }

    /// <summary>
    /// Loads the details of the last transaction with a final outcome into the current action,
    /// which keeps its own ActionToDo and InTransaction. With none saved the current action stays
    /// as it is.
    /// </summary>
    protected void LoadLastCompletedTransaction() {
      EftposAction saved = Read(LastCompletedTransactionFile);
      if (saved != null) {
        saved.ActionToDo = _EftposAction.ActionToDo;
        saved.InTransaction = _EftposAction.InTransaction;
        CopyPropertiesFrom(_EftposAction, saved);
      }
    }

    private static void Write(string file, EftposAction action) {
      string temp = file + ".tmp";
      using (var stream = File.Create(temp)) {
        actionSerializer_.Serialize(stream, action);
      }
      if (File.Exists(file)) {
        File.Delete(file);
      }
      File.Move(temp, file);
    }

    private static EftposAction Read(string file) {
      lock (fileLock_) {
        if (!File.Exists(file)) {
          return null;
        }
        using (var stream = File.OpenRead(file)) {
          return (EftposAction)actionSerializer_.Deserialize(stream);
        }
      }
    }
  }
}
