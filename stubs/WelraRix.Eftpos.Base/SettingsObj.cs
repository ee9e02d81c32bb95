// A stand-in for the point-of-sale host's plug-in settings (WelraRix.Eftpos.Base): only the
// settings that the payment plug-ins read.
namespace WelraRix.Eftpos.Base {
  public class SettingsObj {
    public string TillName { get; set; }
    public string ApiUsername { get; set; }
    public string ApiKey { get; set; }
    public string TerminalId { get; set; }
    public string CurrencyCodeISO4217 { get; set; }
    public bool PrintDuplicateEftposReceipt { get; set; }

    /// <summary>The stand-in's printer is a text file of this name beside the log.</summary>
    public string ReceiptPrinterName { get; set; }
  }
}
