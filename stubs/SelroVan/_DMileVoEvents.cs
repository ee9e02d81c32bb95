// A stand-in for the COM payment control's event interop type (SelroVan._DMileVoEvents): the
// interface the control calls back on its event sink, one void method per event.
namespace SelroVan {
  public interface _DMileVoEvents {
    void PinpadDisplayStartEvent();
    void PinpadDisplayDoneEvent();
    void PrintPendingReceiptEvent();
    void EditTenderEvent();
    void CapabilitiesChangedEvent();
    void LogonDoneEvent();
    void UserInterfaceEvent();
    void SettlementDoneEvent();
    void EnterDataEvent();
    void AuthorizeEvent();
    void CardReadEvent();
    void OnlineEvent();
    void OutputReceiptEvent();
    void StatusChangedEvent();
    void GetLastReceiptEvent();
    void GetLastTransactionEvent();
    void ConfigDoneEvent();
    void MaintDoneEvent();
    void SetIdlePromptDoneEvent();
    void VoidLastTransactionEvent();
    void GetESignatureEvent();
    void OutputESignatureEvent();
    void PayAtTableEvent();
    void OnBoardPrintDoneEvent();
    void SearchTransactionEvent();
    void UploadTransactionEvent();
    void UpdateTransactionEvent();
  }
}
