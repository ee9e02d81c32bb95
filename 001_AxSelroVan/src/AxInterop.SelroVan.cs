/*
 * Relays callbacks from the component's _DMileVoEvents sink interface to the AxMileVo wrapper that
 * owns this object. The wrapper is passed in once, at construction, and kept in a single field.
 * Each sink method then creates a fresh, empty System.EventArgs and calls the matching RaiseOn
 * method on that wrapper, passing the wrapper itself as the sender. None of the sink methods takes
 * parameters, so a handler learns only which callback fired. No other state is kept, so callbacks
 * can arrive in any order and each is forwarded on its own.
 */
namespace AxSelroVan {


    /// <summary>
    /// ClassInterfaceType.None exposes no generated class interface to COM, so the component sees
    /// this object only through the _DMileVoEvents sink interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxMileVoEventMulticaster : SelroVan._DMileVoEvents {
        
        /// <summary>
        /// The one wrapper on which every forwarded event is raised; only the constructor sets it,
        /// and nothing here checks it for null.
        /// </summary>
        private AxMileVo parent;
        
        /// <summary>
        /// The parent must be non-null before any sink method runs, because each method calls into
        /// it directly and a null would throw a NullReferenceException at that first callback.
        /// </summary>
        public AxMileVoEventMulticaster(AxMileVo parent) {
            this.parent = parent;
        }
        
        /// <summary>
        /// Sets the pattern that every method below repeats: the sender is parent rather than this,
        /// so a handler sees the wrapper it subscribed to and never the multicaster.
        /// </summary>
        public virtual void PinpadDisplayStartEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnPinpadDisplayStartEvent(parent, e);
        }
        
        /// <summary>
        /// Being virtual, this method and its siblings can be overridden in a subclass to change or
        /// suppress one callback while the rest still forward unchanged.
        /// </summary>
        public virtual void PinpadDisplayDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnPinpadDisplayDoneEvent(parent, e);
        }
        
        public virtual void PrintPendingReceiptEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnPrintPendingReceiptEvent(parent, e);
        }
        
        public virtual void EditTenderEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnEditTenderEvent(parent, e);
        }
        
        public virtual void CapabilitiesChangedEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnCapabilitiesChangedEvent(parent, e);
        }
        
        /// <summary>
        /// As with the other callbacks, the EventArgs carries no data, so any result of the logon
        /// has to come from somewhere other than this argument.
        /// </summary>
        public virtual void LogonDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnLogonDoneEvent(parent, e);
        }
        
        public virtual void UserInterfaceEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnUserInterfaceEvent(parent, e);
        }
        
        public virtual void SettlementDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnSettlementDoneEvent(parent, e);
        }
        
        public virtual void EnterDataEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnEnterDataEvent(parent, e);
        }
        
        public virtual void AuthorizeEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnAuthorizeEvent(parent, e);
        }
        
        public virtual void CardReadEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnCardReadEvent(parent, e);
        }
        
        public virtual void OnlineEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnlineEvent(parent, e);
        }
        
        public virtual void OutputReceiptEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOutputReceiptEvent(parent, e);
        }
        
        public virtual void StatusChangedEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnStatusChangedEvent(parent, e);
        }
        
        /// <summary>
        /// Receipt and transaction lookups finish through separate callbacks: GetLastReceiptEvent
        /// and GetLastTransactionEvent raise different RaiseOn methods, so a handler on one does
        /// not hear the other.
        /// </summary>
        public virtual void GetLastReceiptEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnGetLastReceiptEvent(parent, e);
        }
        
        public virtual void GetLastTransactionEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnGetLastTransactionEvent(parent, e);
        }
        
        public virtual void ConfigDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnConfigDoneEvent(parent, e);
        }
        
        public virtual void MaintDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnMaintDoneEvent(parent, e);
        }
        
        public virtual void SetIdlePromptDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnSetIdlePromptDoneEvent(parent, e);
        }
        
        public virtual void VoidLastTransactionEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnVoidLastTransactionEvent(parent, e);
        }
        
        /// <summary>
        /// The electronic-signature pair is split the same way: GetESignatureEvent and
        /// OutputESignatureEvent each forward to their own RaiseOn method.
        /// </summary>
        public virtual void GetESignatureEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnGetESignatureEvent(parent, e);
        }
        
        public virtual void OutputESignatureEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOutputESignatureEvent(parent, e);
        }
        
        public virtual void PayAtTableEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnPayAtTableEvent(parent, e);
        }
        
        public virtual void OnBoardPrintDoneEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnBoardPrintDoneEvent(parent, e);
        }
        
        public virtual void SearchTransactionEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnSearchTransactionEvent(parent, e);
        }
        
        public virtual void UploadTransactionEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnUploadTransactionEvent(parent, e);
        }
        
        /// <summary>
        /// UpdateTransactionEvent and UploadTransactionEvent differ by only a few letters but
        /// forward to different RaiseOn methods, so when wiring or changing handlers, check which
        /// of the two you need.
        /// </summary>
        public virtual void UpdateTransactionEvent() {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnUpdateTransactionEvent(parent, e);
        }
    }
}
