using WelraRix.Eftpos.Base;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdara.Vault.Common;
using Ixdara.Vault.POSInterface;

namespace WelraRix.Eftpos.IxdaraVault
{
    public class IxdaraVaultController : EftposControllerBase, IDisposable
    {

        private string TerminalIPAddress { get; set; }

        public IxdaraVaultController(SettingsObj settings, string terminalIPAddress)
            : base(settings)
        {
            this.TerminalIPAddress = terminalIPAddress;
        }

        public VaultSessionEx Session { get; set; }


        /// <summary>
        /// Call the required method for the EftposAction.Action, but also log, catch exceptions and update the EftposAction
        /// </summary>
        /// <param name="eftposAction">A copy of the EftposAction</param>
        public override void DoTransaction(EftposAction eftposAction)
        {
            base.DoTransaction(eftposAction);

            _Message = "";

            switch (this._EftposAction.ActionToDo)
            {
                case EftposAction.eAction.Logon:
                    this.LogAdd("Skipped - Logon.Session created in initialise");//handled by init
                    this._EftposAction.EftposStatus = EftposAction.eStatus.Succeeded;
                    this.HasLoggedOn = true;
                    break;
                case EftposAction.eAction.PingTerminal:
                case EftposAction.eAction.DisplayAdminMenu:
                case EftposAction.eAction.Settlement:
                case EftposAction.eAction.SettlementEnquirty:
                case EftposAction.eAction.SettlementCutover:
                case EftposAction.eAction.ReprintReceipt:
                case EftposAction.eAction.UploadOfflineTransactions:

                    this._SimpleActionForm = new SimpleActionForm(this, this._EftposAction);
                    this._SimpleActionForm.ShowDialog();
                    this._SimpleActionForm.Dispose();

                    if (this._EftposAction.EftposStatus != EftposAction.eStatus.Succeeded)
                    {
                        MessageBox.Show("The EFTPOS Action could not be completed because of the following errors:\r\n\r\n" + this.LastMessage, "EFTPOS error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;


                case EftposAction.eAction.Purchase:
                case EftposAction.eAction.CashOut:
                case EftposAction.eAction.Refund:
                    _PurchaseRefundForm = new PurchaseRefundForm(this, this._EftposAction);

                    Cursor.Current = Cursors.Default;

                    _PurchaseRefundForm.ShowDialog();
                    LogAdd("DoTransaction: Finished ShowDialog, about to call Dispose");
                    _PurchaseRefundForm.Dispose();
                    LogAdd("DoTransaction: form exited");

                    // An Unknown status after the dialog closes means the terminal never gave a
                    // final result, so recovery has to run before the sale can be committed or
                    // abandoned.
                    if (this._EftposAction.EftposStatus == EftposAction.eStatus.Unknown)
                    {
                        LogAdd("DoTransaction: entering recover transaction after eftpos screen shown");
                        this.RecoverTransaction(); //when recover transaction exits the istransaction flag will be set cleanly, or if it fails messagebox
                    }
                    else if (this.Settings.PrintDuplicateEftposReceipt && this._EftposAction.EftposStatus == EftposAction.eStatus.Succeeded && !_EftposAction.IsSignedReceipt)
                    {
                        //already failed - duplicate default signed receipt - attempt to print client receipt only
                        PrintReceiptNow(@"
<CUSTOMER DETAIL>"); ;//empty is ok
                        //bit not clean but ok
                    }

                    break;

                default:

                    throw new ArgumentException(string.Format("ActionToDo: {0} not implemented or incorrect value passed", this._EftposAction.ToString()));
            }

            // The results are copied back to the caller's object only after any recovery, so the
            // caller sees the final status.
            CopyPropertiesFrom(eftposAction, _EftposAction);

            // Debug action 3003 ends the process after the EFTPOS result is known but before the
            // caller can commit. This exercises recovery on the next start.
            if (this.DebugAction == 3003)
            {
                LogAdd("EFTPOS debug action 3003 - 'ExitBeforeCommit'");
                MessageBox.Show("EFTPOS debug action 3003 - 'ExitBeforeCommit'");
                Environment.Exit(0);
            }


            LogAdd("DoTransaction: exiting succesful=" + _EftposAction.EftposStatus);
        }

        /// <summary>
        /// Execute class methods to support the DoTransaction method
        /// </summary>
        public override void ExecuteSimpleAction()
        {
            var logPrefix = "ExecuteSimpleAction:";
            var pluginActionType = this._EftposAction.ActionToDo;

            this.LogAdd(logPrefix + pluginActionType.ToString());
            switch (pluginActionType)
            {
                case EftposAction.eAction.UploadOfflineTransactions:
                    var txn = new UploadOfflineTransaction();
                    this.Session.BeginExecuteTransaction(txn, SimpleActionCompleteHandler);
                    break;

                // PingTerminal re-opens the session. Initialise itself closes the SimpleActionForm
                // on both success and failure.
                case EftposAction.eAction.PingTerminal: //if initialise fails this is performed.
                    this.Initialise();
                    break;

                case EftposAction.eAction.ReprintReceipt:
                    var reprint = new ReprintReceiptTransaction();
                    this.Session.BeginExecuteTransaction(reprint, SimpleActionCompleteHandler);
                    break;

                case EftposAction.eAction.SettlementEnquirty:
                    var settlement = new SettlementCutoverTransaction();
                    this.Session.BeginExecuteTransaction(settlement, SimpleActionCompleteHandler);
                    break;

                //the next calls are the same
                case EftposAction.eAction.Settlement:
                // Settlement and cutover both open the terminal's admin menu, where the operator
                // picks the action. SettlementEnquirty instead sends a cutover transaction.
                case EftposAction.eAction.DisplayAdminMenu:
                case EftposAction.eAction.SettlementCutover:
                    var admin = new DisplayAdminMenuTransaction();
                    this.Session.BeginExecuteTransaction(admin, SimpleActionCompleteHandler);
                    break;

                default:
                    throw new Exception("Transaction type is not handled: " + this._EftposAction.ActionToDo.ToString());
            }
        }

        /// <summary>
        /// Execute class methods to support the DoTransaction method
        /// </summary>
        public override void ExecutePurchaseRefund()
        {
            // Ixdara raises an exception when sent a zero total, so a $0 request is logged and
            // dropped here before anything is saved. The status is left untouched, so the caller
            // still sees the value it had on entry.
            if(this._EftposAction.AmountPayment + this._EftposAction.AmountCashout == 0m) //can not send 0 to ixdara or it raises an exception
            {
                base.LogAdd(new Exception("A transaction cannot be performed for $0"));
                return;
            }

            //start the transaction as incomplete and user will recover in case of network fail/user off
            this._EftposAction.EftposStatus = Base.EftposAction.eStatus.Unknown;


            //SAVE TRANSACTION
            this._EftposAction.InTransaction = true;
            // The Unknown status and InTransaction flag must be committed before the terminal is
            // contacted. If the till then crashes or the network drops, ExecuteRecovery reloads
            // this row and resolves the outcome instead of losing the sale.
            this.SaveTransaction(); //throws on fail db issue - must commit before can call CartGrid DB functions

            PurchaseTransaction purchase;
            RefundTransaction refund;

            var action = this._EftposAction.ActionToDo;

            switch (action)
            {
                case EftposAction.eAction.Purchase:
                case EftposAction.eAction.CashOut:
                    LogAdd(string.Format("Starting Purchase or Cashout transaction Ref:{0} Amount:{1:C} Cashout:{2:C}", _EftposAction.IbisTxnRef, _EftposAction.AmountPayment, _EftposAction.AmountCashout));
                    purchase = new PurchaseTransaction(this._EftposAction.IbisTxnRef, this._EftposAction.AmountPayment);
                    purchase.CashOutAmount = this._EftposAction.AmountCashout;
                    Session.BeginExecuteTransaction(purchase, PurchaseRefundCompleteHandler);
                    break;

                case EftposAction.eAction.Refund:
                    LogAdd(string.Format("Starting Refund transaction Ref:{0} Amount:{1:C}", _EftposAction.IbisTxnRef, -1.00m * _EftposAction.AmountPayment));
                    // The refund amount is held negative in AmountPayment, so it is negated for
                    // Ixdara, which takes a positive figure. For example, AmountPayment -25.00
                    // is sent as 25.00, and the completion handler negates it back.
                    refund = new RefundTransaction(this._EftposAction.IbisTxnRef, -1.00m * _EftposAction.AmountPayment);
                    Session.BeginExecuteTransaction(refund, PurchaseRefundCompleteHandler);
                    break;

                default:
                    throw new Exception($"{this._EftposAction.ActionToDo} is not a valid action type for method DoPurchaseRefund");
            }
        }

        public override string VersionInfo => "IBIS-VV-" + Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override void CancelPurchaseRefund()
        {
            this.LogAdd("CancelPurchaseRefund: Reset clicked by user", forceLogAdd:true);

            this._EftposAction.EftposStatus = EftposAction.eStatus.Unknown;
            this.RecoverTransaction(); //return result means give up or corrected result
        }

        public override void RecoverTransaction()
        {
            this._EftposAction.EftposStatus = EftposAction.eStatus.Unknown;

            _RecoverTransactionForm = new RecoverTransactionForm(this, this._EftposAction, autoSelectOutcome:false);
            var dialogResult = _RecoverTransactionForm.ShowDialog();
            _RecoverTransactionForm.Dispose();
            _RecoverTransactionForm = null;

            // Abort means the user gave up on recovery. Any other result closes the purchase form
            // so DoTransaction can go on with whatever status recovery left.
            if(dialogResult != DialogResult.Abort && this._PurchaseRefundForm != null)    //hide the old form - now we can continue IF EftposStatus == Status.Succeded
            {
                this._PurchaseRefundForm.DialogResult = DialogResult.OK;
            }
        }

        public override void ExecuteRecovery(bool runInitialiseNow = false)
        {
            this.LogAdd("Starting Execute Recovery");

            if (runInitialiseNow)
            {
                this.LogAdd("Calling ResetSession");
                this.Session.ResetSession();
            }

            // Auto-complete is turned off again after a possible ResetSession, so the library
            // holds incomplete data rather than forwarding it during recovery.
            this.Session.EnableAutoComplete = false;

            // The state is reloaded from the database rather than taken from memory. Recovery can
            // run after a restart, when the in-memory action no longer matches what was committed.
            this.LoadLastTransaction(); //always reload from db in case computer shutdown etc

            var transaction = new UnknownVaultTransaction(this._EftposAction.IbisTxnRef);

            this.LogAdd($"Attempting to recover transaction Ref:{this._EftposAction.IbisTxnRef}");

            // CompleteTransaction is synchronous and is keyed only by the reference that was saved
            // before the original request. That reference must not change between the save and the
            // recovery.
            var result = this.Session.CompleteTransaction(transaction);

            this._EftposAction.Message = this.GetTransactionResultText(result, transaction);

            this.LogAdd($"Recovered transaction Ref:{this._EftposAction.IbisTxnRef}.Result:{this._EftposAction.Message}");

            //print the txn receipt not from the print function, but only after we get a result
            if (Settings.PrintDuplicateEftposReceipt && transaction.TxInfo != null)
            {
                this.PrintReceiptNow(transaction.TxInfo.DuplicateReceiptImage);
            }

            if (result == TransactionResult.Success)  //pos retried the thread and got a result
            {
                this._EftposAction.CardType = transaction.CardInfo.CardType;
                this.SetProviderTxnRef(transaction.TxInfo, transaction.CardInfo);
                
                this._EftposAction.EftposStatus = EftposAction.eStatus.Succeeded;
                this.SaveTransaction();
            }
            else
            {
                // A CommunicationError leaves the outcome undecided, so InTransaction stays true
                // and the next start or Reset will try recovery again. Any other non-success is
                // final and clears the flag.
                if (result == TransactionResult.CommunicationError) //user still doesnt know
                {
                    this._EftposAction.Message += $"Try again to recover the transaction.{Environment.NewLine}See the Ibis eftpos log '{this.LogFileName}' for more details";
                    this._EftposAction.EftposStatus = EftposAction.eStatus.Unknown;
                    this._EftposAction.InTransaction = true;
                }
                else
                {
                    this._EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                    this._EftposAction.InTransaction = false;
                }
                this.SaveTransaction();
            }

            // This may run off the UI thread, so the recover form is updated through BeginInvoke.
            // _RecoverTransactionForm must still be alive here, because RecoverTransaction only
            // sets it to null after ShowDialog returns.
            this._RecoverTransactionForm.BeginInvoke(new BasicDelegate(this.UpdateRecoverTransactionForm));
        }

        private void UpdateRecoverTransactionForm()
        {
            this._RecoverTransactionForm.UpdateDisplay(this._EftposAction);
        }


        /// <summary>
        /// Called when an async Ixdara SimpleAction like cutover, display menu is called.
        /// Assumes transaction is transaction is one of type Ixdara.Vault.POSInterface
        /// </summary>
        /// <param name="session"></param>
        /// <param name="transaction">The Ixdara.Vault.POSInterface type</param>
        private void SimpleActionCompleteHandler(VaultSessionEx session, VaultTransaction transaction)
        {
            try
            {
                var result = session.EndExecuteTransaction();

                switch (result)
                {
                    //ok transactions
                    case TransactionResult.Success:
                    case TransactionResult.Okay:
                        this._EftposAction.EftposStatus = EftposAction.eStatus.Succeeded;
                        break;

                    default:
                        this._EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                        this._EftposAction.Message = transaction.ResultText;

                        if (transaction is ReprintReceiptTransaction)
                        {
                            string message = $"A problem occurred and the receipt could not be re-printed{System.Environment.NewLine}{transaction.ResultText}";
                            MessageBox.Show(null, message, "Problem reprinting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (transaction is SettlementCutoverTransaction)
                        {
                            string message = $"A problem occurred and cutover could not be made{System.Environment.NewLine}{transaction.ResultText}";
                            MessageBox.Show(null, message, "Problem with cutover", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (transaction is DisplayAdminMenuTransaction)
                        {
                            string message = $"A problem occurred and administration menu could not be shown{System.Environment.NewLine}{transaction.ResultText}";
                            MessageBox.Show(null, message, "Problem with Administration Menu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if(transaction is UploadOfflineTransaction)
                        {
                            string message = $"A problem occurred and the offline transactions were not uploaded correctly{System.Environment.NewLine}{transaction.ResultText}";
                            MessageBox.Show(null, message, "Problem with Offline Transaction Upload Menu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogAdd(ex);
                this._EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                return;
            }
            finally
            {
                //close SimpleActionForm with the outcome set above
                this._SimpleActionForm.DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// THIS IS EFT SPECIFIC - GENERIC SIMPLE ACTION USES FORM VARIABLE FOR CALLBACK
        /// </summary>
        /// <param name="session"></param>
        /// <param name="transaction"></param>
        private void PurchaseRefundCompleteHandler(VaultSessionEx session, VaultTransaction transaction)
        {
            // This handler is called back by Ixdara on its own thread. Form changes in this
            // method go through BeginInvoke, except for setting DialogResult.
            var result = session.EndExecuteTransaction();

            this._EftposAction.Message = this.GetTransactionResultText(result, transaction);

            if (result == TransactionResult.Success)
            {
                this._EftposAction.EftposStatus = EftposAction.eStatus.Succeeded;

                if (transaction is PurchaseTransaction)
                {
                    var purchase = (PurchaseTransaction)transaction;

                    if (Settings.PrintDuplicateEftposReceipt)
                    {
                        this.PrintReceiptNow(purchase.TxInfo.DuplicateReceiptImage);
                    }

                    this._EftposAction.AmountCashout = purchase.CashOutAmount;
                    // Amounts are read back from the terminal's result rather than the request, so
                    // the saved record matches what was actually charged.
                    this._EftposAction.AmountPayment = purchase.SaleItems.Sum(si => si.TotalAmount);
                    //ixdara doesnt set this until later
                    this._EftposAction.IbisTxnRef = purchase.TxID;
                    this._EftposAction.CardType = purchase.CardInfo.CardType;

                    this.LogAdd(String.Format("Purchase Successful. Ref:{0}", purchase.TxID));

                    this.SetProviderTxnRef(purchase.TxInfo, purchase.CardInfo);
                }
                else if (transaction is RefundTransaction)
                {
                    var refund = (RefundTransaction)transaction;

                    if (Settings.PrintDuplicateEftposReceipt)
                    {
                        this.PrintReceiptNow(refund.TxInfo.DuplicateReceiptImage);
                    }

                    this._EftposAction.AmountPayment = -1m * refund.SaleItems.Sum(si => si.TotalAmount);
                    this._EftposAction.CardType = refund.CardInfo.CardType;
                    this._EftposAction.IbisTxnRef = refund.TxID;

                    this.LogAdd(String.Format("Refund Successful. Ref:{0}", refund.TxID));

                    this.SetProviderTxnRef(refund.TxInfo, refund.CardInfo);
                }


                // The success path saves and returns early. It must not reach the shared
                // SaveTransaction at the end, which serves the Unknown and Failed branches.
                this.SaveTransaction();
                this._PurchaseRefundForm.DialogResult = DialogResult.OK;
                return;
            }

            else if (result == TransactionResult.CommunicationError)  //for UX - form has an active thread - unknown until recover thread is fired off
            {
                this._EftposAction.EftposStatus = EftposAction.eStatus.Unknown;
                this._EftposAction.InTransaction = true;

                this.LogAdd(String.Format("Purchase/Refund outcome indeterminate. Ref:{0}", this._EftposAction.IbisTxnRef));

                // Controls are disabled so the only way forward is Reset, which leads to
                // CancelPurchaseRefund and then recovery. This stops a second charge being started
                // while the outcome is unknown.
                this._EftposAction.Message += "Use Reset to recover the transaction";
                this._PurchaseRefundForm.BeginInvoke(new BasicDelegate(this.UpdatePurchaseRefundFormResetOnly));
            }
            else    //failed
            {
                this._EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                this._EftposAction.InTransaction = false;

                this.LogAdd(String.Format("Purchase/Refund failed. Ref:{0}", this._EftposAction.IbisTxnRef));

                this._PurchaseRefundForm.BeginInvoke(new BasicDelegate(this.UpdatePurchaseRefundForm));
            }

            this.SaveTransaction();
        }

        
        private void SetProviderTxnRef(TransactionInfo txInfo, CardInfo cardInfo)
        {
            // The stored form is "<CardType> <PAN> TRAN:<AcquirerReference>", using the PAN
            // exactly as the library returns it.
            this._EftposAction.ProviderTxnRef = $"{cardInfo.CardType} {cardInfo.PAN} TRAN:{txInfo.AcquirerReference}"; 
        }

        private string GetTransactionResultText(TransactionResult result, VaultTransaction transaction)
        {
            string message = "";

            switch (result)
            {
                case TransactionResult.Success:
                    message = "The transaction succeeded";
                    break;

                case TransactionResult.CommunicationError: //unknown outcome
                    // A short text is used because the result may still resolve either way on
                    // retry. The caller appends the guidance for the user.
                    message = "Unknown outcome."; //smalland OKay because the session may have managed to commit successfully(if so they will retry),
                                                  //if not it will be failed (and the user must process a new purchase)
                    break;

                case TransactionResult.Declined:
                case TransactionResult.UserDeclined:
                    message = $"{result}:Card or signature was declined";
                    break;

                case TransactionResult.WrongPin:
                case TransactionResult.NotAllowed:
                case TransactionResult.Rejected:
                case TransactionResult.BadData:
                case TransactionResult.Timeout:
                case TransactionResult.InvalidAuthorise:
                case TransactionResult.PINTryLimitExceeded:
                    message = $"{result}:{transaction.ResultText}";
                    break;

                case TransactionResult.Failure:
                default:
                    message = "Failed transaction";
                    break;
            }

            return message;
        }

        /// <summary>
        /// Update the source form when a transaction command has returned results from EndTransaction.
        /// </summary>
        private void UpdatePurchaseRefundForm()
        {
            _PurchaseRefundForm.ConfigureResetTimer();
            _PurchaseRefundForm.FeedbackText = this.LastMessage;
            _PurchaseRefundForm.ControlsEnabled = true;
        }

        private void UpdatePurchaseRefundFormResetOnly()
        {
            _PurchaseRefundForm.FeedbackText = this.LastMessage;
            _PurchaseRefundForm.ControlsEnabled = false;
        }

        private bool Initialise()
        {
            try
            {
                this.IsInitialised = false;

                // a session already open is closed before it is replaced
                this.Session?.Dispose();
                this.Session = new VaultSessionEx();

                //field checks done in the EftposController and IxdaraVaultUIConfig
                string sessName = Settings.TillName;
                // The till name serves both as the session name and as the locale path.
                string localePath = sessName;


                SessionConfiguration sessconfig = new SessionConfiguration();
                sessconfig.SetPINPadAddress(this.TerminalIPAddress);

                // PrintDelegate is passed to Open, so receipts the terminal produces during any
                // transaction print through PrintReceiptNow.
                var initOkay = Session.Open(sessName, localePath, PrintDelegate, sessconfig);
                if (initOkay)
                {
                    LogAdd("Session Opened successfully");
                    //Library function to hold incomplete transactions.All updates are appended and store and forwarded when EnableAutoComplete is set true. Defaults to False.
                    //When in false state, any incomplete settlement data will not be uploaded in a session.Old data in hold will be overwritten
                    Session.EnableAutoComplete = false;

                    this.IsInitialised = true;
                    _EftposAction.EftposStatus = EftposAction.eStatus.Succeeded;//initialisation being complete means we can return success
                    _SimpleActionForm.DialogResult = DialogResult.OK;
                    return true;
                }

                LogAdd("Session Open failed");
                _EftposAction.Message = "There was a problem initialising Ixdara Vault";
                _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                _EftposAction.InTransaction = false;
                _SimpleActionForm.DialogResult = DialogResult.Cancel;
                return false;
            }
            catch (Exception ex)
            {
                LogAdd("Initialised failed: " + ex.Message, forceLogAdd: true);
                _EftposAction.Message = $"There was a problem initialising Ixdara Vault{Environment.NewLine}{ex.GetBaseException().Message}";
                _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                _EftposAction.InTransaction = false;
                _SimpleActionForm.DialogResult = DialogResult.Cancel;
                return false;
            }
        }

        //this print function is mandatory in V2 API
        private bool PrintDelegate(string printImage, PrintType printType, TransactionResult result, string cardPrefix)
        {
            this.PrintReceiptNow(printImage);

            // The return value tells the library the print was handled. It is always true,
            // whatever the printer outcome.
            return true; //autoprint doesnt depend on this
        }

        private void PrintReceiptNow(string receiptText)
        {
            // Null or blank receipt images are skipped. This lets callers pass TxInfo images
            // without checking them first.
            if(string.IsNullOrWhiteSpace(receiptText))
            {
                return;
            }

            // Terminal receipts use bare LF line endings. They are converted to CRLF and two blank
            // lines are added at the end. IsSignedReceipt is then overwritten on every printed
            // receipt.
            receiptText = receiptText.Replace("\n", "\r\n") + "\r\n\r\n"; //testing to see if this helps iBIS customer receipt formatting
            this._EftposAction.IsSignedReceipt = receiptText.Contains("WITH SIG");
            this.PrintReceipt(receiptText);
        }

        public override void Dispose()
        {
            // Cleanup
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Errors while disposing the session are swallowed so that shutdown always
                // completes.
                try
                {
                    if (this.Session != null)
                        this.Session.Dispose();
                }
                catch (Exception) { }
            }
        }
    }
}
