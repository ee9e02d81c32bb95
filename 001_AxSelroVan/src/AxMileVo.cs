/*
 * Gives outside code one plain .NET event to subscribe to for each control callback, while raising
 * them stays inside this assembly because every RaiseOn... method is internal. Each of the 27
 * events is a System.EventHandler field-like event with a matching raise method. That method
 * passes the sender and arguments through untouched, so handlers receive whatever object and
 * EventArgs the caller supplied. The class keeps no state beyond the subscriber lists, and needs
 * no call order: an event raised before anyone subscribes is simply dropped.
 */
namespace AxSelroVan {

    /// <summary>
    /// The project's wrapper of the COM payment control: AxMileVoEventMulticaster forwards each
    /// of the control's callbacks to the RaiseOn... method here, which raises the event of that name.
    /// </summary>
    public class AxMileVo {

        /// <summary>
        /// All events share the untyped EventHandler signature, so a handler that needs callback
        /// data must cast e to whatever EventArgs subclass the raising code passes; nothing here
        /// checks that type.
        /// </summary>
        public event System.EventHandler PinpadDisplayStartEvent;
        public event System.EventHandler PinpadDisplayDoneEvent;
        public event System.EventHandler PrintPendingReceiptEvent;
        public event System.EventHandler EditTenderEvent;
        public event System.EventHandler CapabilitiesChangedEvent;
        public event System.EventHandler LogonDoneEvent;
        public event System.EventHandler UserInterfaceEvent;
        public event System.EventHandler SettlementDoneEvent;
        public event System.EventHandler EnterDataEvent;
        public event System.EventHandler AuthorizeEvent;
        public event System.EventHandler CardReadEvent;
        public event System.EventHandler OnlineEvent;
        public event System.EventHandler OutputReceiptEvent;
        public event System.EventHandler StatusChangedEvent;
        public event System.EventHandler GetLastReceiptEvent;
        public event System.EventHandler GetLastTransactionEvent;
        public event System.EventHandler ConfigDoneEvent;
        public event System.EventHandler MaintDoneEvent;
        public event System.EventHandler SetIdlePromptDoneEvent;
        public event System.EventHandler VoidLastTransactionEvent;
        public event System.EventHandler GetESignatureEvent;
        public event System.EventHandler OutputESignatureEvent;
        public event System.EventHandler PayAtTableEvent;
        public event System.EventHandler OnBoardPrintDoneEvent;
        public event System.EventHandler SearchTransactionEvent;
        public event System.EventHandler UploadTransactionEvent;
        public event System.EventHandler UpdateTransactionEvent;

        /// <summary>
        /// The ?. operator reads the delegate once before testing it, so a handler removed on
        /// another thread between the test and the call cannot cause a NullReferenceException; with
        /// no subscribers the call does nothing.
        /// </summary>
        internal void RaiseOnPinpadDisplayStartEvent(object sender, System.EventArgs e) {
            this.PinpadDisplayStartEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Subscribers run synchronously on the caller's thread, in the order they subscribed, and
        /// this method returns only after the last one finishes.
        /// </summary>
        internal void RaiseOnPinpadDisplayDoneEvent(object sender, System.EventArgs e) {
            this.PinpadDisplayDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnPrintPendingReceiptEvent(object sender, System.EventArgs e) {
            this.PrintPendingReceiptEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// The same e instance reaches every handler, so when the caller passes a mutable EventArgs
        /// subclass, changes made by one handler are visible to later handlers and to the caller
        /// after this returns.
        /// </summary>
        internal void RaiseOnEditTenderEvent(object sender, System.EventArgs e) {
            this.EditTenderEvent?.Invoke(sender, e);
        }

        internal void RaiseOnCapabilitiesChangedEvent(object sender, System.EventArgs e) {
            this.CapabilitiesChangedEvent?.Invoke(sender, e);
        }

        internal void RaiseOnLogonDoneEvent(object sender, System.EventArgs e) {
            this.LogonDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnUserInterfaceEvent(object sender, System.EventArgs e) {
            this.UserInterfaceEvent?.Invoke(sender, e);
        }

        internal void RaiseOnSettlementDoneEvent(object sender, System.EventArgs e) {
            this.SettlementDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnEnterDataEvent(object sender, System.EventArgs e) {
            this.EnterDataEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// An exception thrown by a handler propagates out of this method to the caller, and
        /// handlers subscribed after it are not run for that raise.
        /// </summary>
        internal void RaiseOnAuthorizeEvent(object sender, System.EventArgs e) {
            this.AuthorizeEvent?.Invoke(sender, e);
        }

        internal void RaiseOnCardReadEvent(object sender, System.EventArgs e) {
            this.CardReadEvent?.Invoke(sender, e);
        }

        internal void RaiseOnOnlineEvent(object sender, System.EventArgs e) {
            this.OnlineEvent?.Invoke(sender, e);
        }

        internal void RaiseOnOutputReceiptEvent(object sender, System.EventArgs e) {
            this.OutputReceiptEvent?.Invoke(sender, e);
        }

        internal void RaiseOnStatusChangedEvent(object sender, System.EventArgs e) {
            this.StatusChangedEvent?.Invoke(sender, e);
        }

        internal void RaiseOnGetLastReceiptEvent(object sender, System.EventArgs e) {
            this.GetLastReceiptEvent?.Invoke(sender, e);
        }

        internal void RaiseOnGetLastTransactionEvent(object sender, System.EventArgs e) {
            this.GetLastTransactionEvent?.Invoke(sender, e);
        }

        internal void RaiseOnConfigDoneEvent(object sender, System.EventArgs e) {
            this.ConfigDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnMaintDoneEvent(object sender, System.EventArgs e) {
            this.MaintDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnSetIdlePromptDoneEvent(object sender, System.EventArgs e) {
            this.SetIdlePromptDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnVoidLastTransactionEvent(object sender, System.EventArgs e) {
            this.VoidLastTransactionEvent?.Invoke(sender, e);
        }

        internal void RaiseOnGetESignatureEvent(object sender, System.EventArgs e) {
            this.GetESignatureEvent?.Invoke(sender, e);
        }

        internal void RaiseOnOutputESignatureEvent(object sender, System.EventArgs e) {
            this.OutputESignatureEvent?.Invoke(sender, e);
        }

        internal void RaiseOnPayAtTableEvent(object sender, System.EventArgs e) {
            this.PayAtTableEvent?.Invoke(sender, e);
        }

        internal void RaiseOnOnBoardPrintDoneEvent(object sender, System.EventArgs e) {
            this.OnBoardPrintDoneEvent?.Invoke(sender, e);
        }

        internal void RaiseOnSearchTransactionEvent(object sender, System.EventArgs e) {
            this.SearchTransactionEvent?.Invoke(sender, e);
        }

        internal void RaiseOnUploadTransactionEvent(object sender, System.EventArgs e) {
            this.UploadTransactionEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Field-like events can only be invoked from inside their declaring class, which is why
        /// each event needs a method like this; a new callback needs both an event line and its own
        /// raise method.
        /// </summary>
        internal void RaiseOnUpdateTransactionEvent(object sender, System.EventArgs e) {
            this.UpdateTransactionEvent?.Invoke(sender, e);
        }
    }
}
