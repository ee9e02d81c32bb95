/*
 * Drives Windcave HIT card payments for the EFTPOS base controller. DoTransaction opens a modal
 * form for the requested action and, once it closes, copies the worked-on _EftposAction back to
 * the caller's action. A purchase, cash-out or refund is started through WindcaveHITApi and saved
 * as in progress, and a BackgroundWorker then waits for its status. The completion handler prints
 * receipts, sets the status, updates or closes the form and saves again. API events feed log
 * lines, receipts, feedback text and button captions to whichever form is open, and form button
 * clicks go back to the API. An unknown outcome or a Reset leads into RecoverTransaction, where
 * ExecuteRecovery either queries by the saved transaction reference or turns a poll that is still
 * running into the recovery poll.
 */
using System;
using System.Linq;
using WelraRix.Eftpos.Base;
using System.Windows.Forms;
using WelraRix.Eftpos.WindcaveHIT.Models;
using System.ComponentModel;
using WelraRix.Eftpos.WindcaveHIT.Extensions;

namespace WelraRix.Eftpos.WindcaveHIT
{
    /// <summary>
    /// Holds one WindcaveHITApi and one BackgroundWorker for its lifetime. _EftposAction, the form
    /// fields and the poll arguments are shared between the UI handlers and the worker, and with a
    /// single worker only one status poll runs at a time.
    /// </summary>
    public class WindcaveHITController : EftposControllerBase, IDisposable
    {
        /// <summary>
        /// Carries receipt text raised by WindcaveHITApi's PrintReceiptEvent; the handler here
        /// prints it straight away.
        /// </summary>
        public class PrintReceiptEventArgs : EventArgs
        {
            public PrintReceiptEventArgs(string receiptText)
            {
                ReceiptText = receiptText;
            }
            public string ReceiptText { get; private set; }
        }

        /// <summary>
        /// Carries one update from WindcaveHITApi: the text for the Ibis forms or log, the lines
        /// the terminal shows, up to two button captions, and whether it belongs to a recovery
        /// poll, which decides the form that receives it. The log event uses only IbisText.
        /// </summary>
        public class TextEventArgs : EventArgs
        {
            public TextEventArgs(string ibisText, string windcaveDisplayLines,string button1Text,string button2Text, bool isRecovery)
            {
                IbisText = ibisText;
                WindcaveDisplayLines = windcaveDisplayLines;
          
                IsRecovery = isRecovery;
                Button1Text = button1Text;
                Button2Text = button2Text;
            }
            public string IbisText { get; private set; }
            public bool IsRecovery { get; private set; }
            public string WindcaveDisplayLines { get; private set; }
            public string Button1Text { get; private set; }
            public string Button2Text { get; private set; }
    

        }

        /// <summary>
        /// Carries the two extra button captions.
        /// </summary>
        public class ExtraButtonsEventArgs : EventArgs
        {
            public ExtraButtonsEventArgs(string button1Text, string button2Text)
            {
                Button1Text = button1Text;
                Button2Text = button2Text;
            }
            public string Button1Text { get; private set; }
            public string Button2Text { get; private set; }


        }

        /// <summary>
        /// The single API client, built in the constructor, where its three events are also
        /// attached.
        /// </summary>
        private WindcaveHITApi WindcaveHITApi { get; set; }
        /// <summary>
        /// User message from the last purchase, refund or poll result. UpdatePurchaseRefundForm
        /// shows it, and the recovery path copies it into _EftposAction.Message.
        /// </summary>
        private string LastPurchaseRefundFeedback { get; set; }
        /// <summary>
        /// Shared by the purchase poll and the recovery poll, so at most one status poll runs at a
        /// time. Its handlers are attached once, in the constructor.
        /// </summary>
        private BackgroundWorker BackgroundWorker { get; set; } = new BackgroundWorker();
        /// <summary>
        /// Arguments of the poll that is running or last ran. They are kept so ExecuteRecovery can
        /// switch a running purchase poll into recovery mode by setting IsRecovery on this same
        /// object.
        /// </summary>
        private CheckStatusArgs PollArgs { get; set; }

        /// <summary>
        /// Creates a new controller, which is able to run multiple actions via the various
        /// Execute methods.
        /// </summary>
        /// <param name="settings">ref to the settings being used</param>
        /// <param name="baseUrl">Windcave base url to identify us.</param>
        /// <param name="ibisSystemCode">System code to identify us.</param>
        /// <param name="timeoutSeconds">Timeout in seconds for the Windcave requests</param>
        public WindcaveHITController(SettingsObj settings,string baseUrl,string ibisSystemCode,int timeoutSeconds)
            : base(settings)
        {
            // The handlers are attached here, before any request is sent, so that log lines,
            // receipts and status changes raised during a request or poll reach the log, the
            // printer and the open form.
            WindcaveHITApi = new WindcaveHITApi(baseUrl, settings, ibisSystemCode, timeoutSeconds);
            WindcaveHITApi.LogEvent += WindcaveHITApi_LogEvent;
            WindcaveHITApi.PrintReceiptEvent += WindcaveHITApi_PrintReceiptEvent;
            WindcaveHITApi.StatusUpdateEvent += WindcaveHITApi_StatusUpdateEvent;

            // DoWork runs the blocking status wait away from the UI thread, and RunWorkerCompleted
            // handles the result it produces.
            BackgroundWorker.DoWork += BackgroundWorker_DoWork;
            BackgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            BackgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
        }

        private void WindcaveHITApi_PrintReceiptEvent(object sender, PrintReceiptEventArgs e)
        {
            string err;
            // A failed print is reported in the purchase form's feedback; the transaction itself
            // carries on.
            if (!PrintReceiptNow(e.ReceiptText, out err))
            {
                //we have a problem
                _PurchaseRefundForm.FeedbackText = "An unexpected error occurred trying to print a receipt :" + err;
            }
        }


        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //not implemented
        }

        /// <summary>
        /// Runs when the poll ends, and the order matters. The response is checked first, then the
        /// form is updated or closed, and the transaction is saved last so the stored record holds
        /// the final status and InTransaction value.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result is the IbisResponse returned by WaitForStatusComplete in
            // BackgroundWorker_DoWork.
            IbisResponse response = (IbisResponse)e.Result;
            
            // Prints receipts and sets EftposStatus and LastPurchaseRefundFeedback, so the
            // switches below read the outcome it decided.
            CheckPurchaseRefundResponse(response);
            
            // The response's own recovery flag, not the form that started the poll, decides
            // whether the recovery form or the purchase form is updated.
            if (response.IsRecovery)
            {
                // Every case queues the recovery form update with BeginInvoke. OK and Failed also
                // copy the feedback into Message, while NotSet leaves Message unchanged.
                switch (_EftposAction.EftposStatus)
                {
                    case EftposAction.eStatus.OK:
                        _EftposAction.Message = LastPurchaseRefundFeedback;
                        _RecoverTransactionForm.BeginInvoke(new BasicDelegate(UpdateRecoverTransactionForm));
                        break;

                    case EftposAction.eStatus.NotSet:
                        _RecoverTransactionForm.BeginInvoke(new BasicDelegate(UpdateRecoverTransactionForm));
                        break;

                    case EftposAction.eStatus.Failed:
                        _EftposAction.Message = LastPurchaseRefundFeedback;
                        _RecoverTransactionForm.BeginInvoke(new BasicDelegate(UpdateRecoverTransactionForm));
                        break;

                    // Any other status gets a generic hardware message that points at the log
                    // file.
                    default:
                        string msg = string.Format("There were problems communicating with the EFTPOS hardware{0}" +
                           "See the Ibis eftpos log '{1}' for more details.{0}" +
                           "Check all your EFTPOS connections and try again.", Environment.NewLine, LogFileName);
                        _EftposAction.Message = msg;
                        _RecoverTransactionForm.BeginInvoke(new BasicDelegate(UpdateRecoverTransactionForm));
                        break;
                }

            }
            else
            {
                // OK and NotSet close the purchase form with DialogResult.OK, and DoTransaction
                // then calls RecoverTransaction for NotSet. Failed keeps the form open with its
                // controls re-enabled and clears InTransaction. Other statuses leave the form as
                // it is.
                switch (_EftposAction.EftposStatus)
                {
                    case EftposAction.eStatus.OK:
                        _PurchaseRefundForm.DialogResult = DialogResult.OK;
                        break;

                    case EftposAction.eStatus.NotSet:
                        _PurchaseRefundForm.DialogResult = DialogResult.OK;
                        break;

                    case EftposAction.eStatus.Failed:
                        _PurchaseRefundForm.BeginInvoke(new BasicDelegate(UpdatePurchaseRefundForm));
                        _EftposAction.InTransaction = false;
                        break;
                }
            }
            //do this after everything else is done.
            SaveTransaction();
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The arguments are stored in PollArgs before the wait so that ExecuteRecovery can
            // change IsRecovery on this same object while the wait runs.
            CheckStatusArgs args = PollArgs = (CheckStatusArgs)e.Argument;
            // Shows any button captions and display lines from the initial response before the
            // wait starts.
            SetExtraButtons(args.IsRecovery, args.Button1Text, args.Button2Text, args.DisplayLines);
            // Blocks this worker thread until WaitForStatusComplete returns. The purchase poll
            // passes UseTimeout false; the recovery poll passes true.
            var response = WindcaveHITApi.WaitForStatusComplete(args);
            e.Result = response;
        }

        /// <summary>
        /// Sends the captions and terminal text to the form that matches the recovery flag,
        /// skipping a null form. RecoverTransaction nulls its form after closing it, so later
        /// updates for recovery are dropped.
        /// </summary>
        private void SetExtraButtons(bool isRecovery, string captionButton1, string captionButton2, string info)
        {
            if (isRecovery)
            {
                if (_RecoverTransactionForm != null)
                {
                    _RecoverTransactionForm.SetExtraButtons(captionButton1, captionButton2, info);
                }
            }
            else
            {
                if (_PurchaseRefundForm != null)
                {
                    _PurchaseRefundForm.SetExtraButtons(captionButton1, captionButton2, info);
                }
            }
        }

        /// <summary>
        /// Purchase updates are appended as extra feedback, while recovery updates replace the
        /// recovery form's feedback, and both end with a line break. The button captions and
        /// display lines then go to the same form.
        /// </summary>
        private void WindcaveHITApi_StatusUpdateEvent(object sender, TextEventArgs e)
        {
            if (!e.IsRecovery)
            {
                if (_PurchaseRefundForm != null)
                { 
                    _PurchaseRefundForm.SetExtraFeedbackText(e.IbisText + Environment.NewLine);
                }
            }

            if (e.IsRecovery)
            {
                if (_RecoverTransactionForm != null)
                {
                    _RecoverTransactionForm.SetFeedbackText(e.IbisText + Environment.NewLine);
                }
            }

            SetExtraButtons(e.IsRecovery, e.Button1Text, e.Button2Text,e.WindcaveDisplayLines);
        }

        /// <summary>
        /// Forwards the API's log text to the controller log.
        /// </summary>
        private void WindcaveHITApi_LogEvent(object sender, TextEventArgs e)
        {
            LogAdd(e.IbisText,true);
        }

        /// <summary>
        /// Returns the eftpos vendor name and version of the eftpos driver
        /// </summary>
        public override string VersionInfo
        {
            get
            {
                // Returns the API's version text unchanged.
                return WindcaveHITApi.VersionInfo;
            }
        }

        /// <summary>
        /// Performs a single Eftpos action based on the passed in action 
        /// </summary>
        /// <param name="eftposAction">Action to perform (ie logon, purchasre etc)</param>
        public override  void DoTransaction(EftposAction eftposAction)
        {
            // The rest of the method works on _EftposAction and copies its values back to
            // eftposAction once the switch is done.
            base.DoTransaction(eftposAction);
            base._Message = "";

            EftposAction.eAction wa = _EftposAction.ActionToDo;
            {
                //from here we will execute the required action using the Show method,
                //which will stay in a loop in these forms until the action is complete 
                switch (wa)
                {
                    // Initialise and ReversePurchaseCash both use the simple action form. When
                    // ExecuteSimpleAction runs for ReversePurchaseCash, it falls to its default
                    // case, which fails with a not-available message.
                    case EftposAction.eAction.Initialise: //simple operations - only one action
                    case EftposAction.eAction.ReversePurchaseCash: //tolerance is checked before items control
                        // The form is modal. The using block disposes it once ShowDialog returns,
                        // but _SimpleActionForm still refers to it afterwards.
                        using (var sa = _SimpleActionForm = new SimpleActionForm(this, _EftposAction))
                        {
                            _SimpleActionForm.ShowDialog();
                        }
                        // Any status other than OK after the form closes is shown with LastMessage
                        // in a stop box.
                        if (_EftposAction.EftposStatus != EftposAction.eStatus.OK)
                        {
                            MessageBox.Show("The EFTPOS Action could not be completed because of the following errors:\r\n\r\n" + LastMessage, "EFTPOS error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        break;

                    case EftposAction.eAction.PurchaseCash:
                    case EftposAction.eAction.CashOut:
                    case EftposAction.eAction.Refund:
                        // The click handlers are attached only while the form is shown and are
                        // removed before it is disposed, so terminal button clicks reach the API
                        // only during this dialog.
                        using (var prf = _PurchaseRefundForm = new PurchaseRefundForm(this, _EftposAction))
                        {
                            _PurchaseRefundForm.Button1ClickedEvent += _PurchaseRefundForm_Button1ClickedEvent;
                            _PurchaseRefundForm.Button2ClickedEvent += _PurchaseRefundForm_Button2ClickedEvent;
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                            _PurchaseRefundForm.ShowDialog();
                            _PurchaseRefundForm.Button1ClickedEvent -= _PurchaseRefundForm_Button1ClickedEvent;
                            _PurchaseRefundForm.Button2ClickedEvent -= _PurchaseRefundForm_Button2ClickedEvent;
                        }
                        LogAdd("DoTransaction: form exited", false);
                        // NotSet after the form exits means no outcome is known, for example after
                        // a poll returned an incomplete response. Recovery then looks up the
                        // result by the saved reference.
                        if (_EftposAction.EftposStatus == EftposAction.eStatus.NotSet)
                        {
                            LogAdd("DoTransaction: entering recover transaction after eftpos screen shown", false);
                            RecoverTransaction();
                        }
                        break;


                    // Actions the terminal does not support are logged and reported as OK, so the
                    // caller carries on.
                    case EftposAction.eAction.Logoff:
                    case EftposAction.eAction.ManualEntry:
                    case EftposAction.eAction.Preauth:
                    case EftposAction.eAction.PurchaseWithoutCash:
                    case EftposAction.eAction.VisaGiftcard:
                        LogAdd(string.Format("Skipped {0} - not supported by Windcave HIT", _EftposAction.ActionToDo.ToString()), false);
                        _EftposAction.EftposStatus = EftposAction.eStatus.OK;
                        break;

                    //These occur when another cashier has logged on already in the session
                    case EftposAction.eAction.Logon:
                        //update the EFTPOS action
                        _EftposAction.EftposStatus = EftposAction.eStatus.OK;
                        // Windcave HIT has no terminal logon, so Logon only marks the controller
                        // as logged on.
                        HasLoggedOn = true;
                        break;


                    case EftposAction.eAction.ReprintLastReceipt:
                        // ExecuteSimpleAction's ReprintLastReceipt case does the reprint; a status
                        // other than OK afterwards is shown with LastMessage.
                        using (var sa = _SimpleActionForm = new SimpleActionForm(this, _EftposAction))
                        {
                            _SimpleActionForm.ShowDialog();
                        }
                        if (_EftposAction.EftposStatus != EftposAction.eStatus.OK)
                        {
                            MessageBox.Show("The EFTPOS Action could not be completed because of the following errors:\r\n\r\n" + LastMessage, "EFTPOS error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }

                        break;

                    default:
                        // Any other action is rejected before anything is shown. The message uses
                        // the action object's ToString, not ActionToDo.
                        throw new ArgumentException(String.Format("ActionToDo: {0} not implemented or incorrect value passed", _EftposAction.ToString()));
                }


            }
            //update the calling passed in eftposaction with all our newly calculated values
            CopyPropertiesFrom(eftposAction, _EftposAction);

            // Debug action 3003 ends the process after the values are copied back to the caller's
            // action but before DoTransaction returns.
            if (DebugAction == 3003)
            {
                LogAdd("EFTPOS debug action 3003 - 'ExitBeforeCommit'",false);
                System.Windows.Forms.MessageBox.Show("EFTPOS debug action 3003 - 'ExitBeforeCommit'");
                Environment.Exit(0);
            }

            LogAdd("DoTransaction: exiting succesful=" + _EftposAction.EftposStatus.ToString(),false);

         
        }

        /// <summary>
        /// Both purchase-form handlers pass SendButtonRequest the button that was pressed and its
        /// caption. The sender is cast directly to Button.
        /// </summary>
        private void _PurchaseRefundForm_Button2ClickedEvent(object sender, EventArgs e)
        {
            string buttonText = ((Button)sender).Text;
            WindcaveHITApi.SendButtonRequest(WindcaveHITApi.eButtonPressed.Button2, buttonText);
        }

        private void _PurchaseRefundForm_Button1ClickedEvent(object sender, EventArgs e)
        {
            string buttonText = ((Button)sender).Text;
            WindcaveHITApi.SendButtonRequest(WindcaveHITApi.eButtonPressed.Button1, buttonText);
        }

        /// <summary>
        /// Set any Ibis data to a static value required to perform a simple action (ie logon,logoff,display version)
        /// before triggering the simple action to  display on screen.
        /// </summary>
        public override void ExecuteSimpleAction()
        {
            // Every case except Logon sets the simple action form's DialogResult, which ends
            // ShowDialog in DoTransaction.
            string err;
            switch (_EftposAction.ActionToDo)
            {
                case EftposAction.eAction.Initialise:
                    // On failure, the API's error text becomes the action message, and the form
                    // still closes.
                    if (WindcaveHITApi.Initialise(out err))
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.OK;
                        _SimpleActionForm.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                        _EftposAction.Message = err;
                        _SimpleActionForm.DialogResult = DialogResult.OK;
                    }
                    break;

                case EftposAction.eAction.ReprintLastReceipt:
                    //load the details from the last transaction for the current ibis sale ID
                    LoadLastCompletedTransaction();

                    // only a completed transaction is saved with a final outcome, so none was loaded without one
                    if (!_EftposAction.IsFinal)
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                        _EftposAction.Message = "The details for the last Eftpos receipt could not be found.";
                         _SimpleActionForm.DialogResult = DialogResult.OK;
                        break;
                    }

                    //now show the user a form with options for the receipt to reprint
                    WindcaveHITApi.eReceiptType receiptType = WindcaveHITApi.eReceiptType.NotSet;
                    // The reprint form returns the chosen receipt type.
                    using (var reprintReceiptForm = new UI.ReprintReceiptForm(_EftposAction))
                    {
                    

                    reprintReceiptForm.ShowDialog();
                        receiptType = reprintReceiptForm.ReceiptType;
                    }
                    //cancelled
                    if (receiptType == WindcaveHITApi.eReceiptType.NotSet)
                    {
                        _SimpleActionForm.DialogResult = DialogResult.OK;
                        break;
                    }

                    //now we can ask for the duplicate receipt from the eftpos vendor, based on the transaction ref
                    IbisResponse ibisResponse = WindcaveHITApi.SendReceiptRequest(receiptType,
                        WindcaveHITApi.eDuplicateReceiptText.DuplicateReceiptText, _EftposAction.IbisTxnRef);

                    // An empty or whitespace receipt counts as a failed retrieval and is reported
                    // with the response's invalid-response text.
                    if (string.IsNullOrWhiteSpace(ibisResponse.ReceiptText))
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                        _EftposAction.Message = "There was a problem retrieving the Eftpos receipt :" + ibisResponse.InvalidResponseText;
                        _SimpleActionForm.DialogResult = DialogResult.OK;
                        break;
                    }
                    //print the receipt
                    string err2;
                    // The reprinted receipt uses the same print path as live receipts, so its text
                    // also refreshes IsSignedReceipt.
                    if (PrintReceiptNow(ibisResponse.ReceiptText, out err2))
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.OK;
                    }
                    else
                    {
                        _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                        _EftposAction.Message = err2;
                    }

                    _SimpleActionForm.DialogResult = DialogResult.OK;
                    break;

                case EftposAction.eAction.Logon:
                    //not applicable to Windcave HIT
                    HasLoggedOn = true;
                    LogAdd("No initial logon required",true);
                    _EftposAction.EftposStatus = EftposAction.eStatus.OK;
                    break;


                default:
                    // Every other action, including ReversePurchaseCash, fails with a fixed
                    // not-available message.
                    _EftposAction.Message = "This function is not available for Windcave HIT";
                    _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                    _SimpleActionForm.DialogResult = DialogResult.OK;
                    break;
            }
        }

        #region EFTPOS Purchase and Refund

        /// <summary>
        /// This starts the terminal transaction and returns without waiting. The result arrives
        /// later through the BackgroundWorker. A zero total, with the signs of both amounts
        /// ignored, is logged, nothing is sent and the transaction fails with that message.
        /// </summary>
        public override void ExecutePurchaseRefund()
        {
            //do not send another Eftpos transaction if the amount is 0.
            decimal cashoutDollars = Math.Abs(_EftposAction.AmountCashout);
            // Example: AmountPayment -25.00 with AmountCashout 0 gives spendDollars 25.00 and goes
            // ahead, while both zero stops here. The API also receives these absolute values, so
            // the direction comes from the action type, not the sign.
            decimal spendDollars = Math.Abs(_EftposAction.AmountPayment);

            if ((spendDollars + cashoutDollars) == 0)
            {
                // The exception is only logged, not thrown, and LastMessage is then used as the
                // feedback on the purchase form.
                LogAdd(new Exception("A transaction cannot be performed for $0"));
                _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                this.LastPurchaseRefundFeedback = LastMessage;
                UpdatePurchaseRefundForm();
                return;
            }


            _PurchaseRefundForm.SetFeedbackText("Processing. Please Wait....");

            //firt assume the transaction is in progress - if we don't know about the outcome.
            //this is alsoneeded to stop the message box BLOCKING the thread when auto-enabling EFT amounts.
            _EftposAction.EftposStatus = EftposAction.eStatus.NotSet;
            // Saving NotSet with InTransaction true before contacting the terminal leaves a record
            // that ExecuteRecovery can load if the program stops before a result arrives.
            _EftposAction.InTransaction = true;
            SaveTransaction();



            //START the Windcave HIT purchase or refund via the API
            IbisResponse response;
            EftposAction.eAction wa = _EftposAction.ActionToDo;
            if (wa == EftposAction.eAction.PurchaseCash || wa == EftposAction.eAction.CashOut)
            {
                // Purchase sends both the spend and cash-out amounts, while Refund below sends
                // only the spend amount.
                response = WindcaveHITApi.Purchase(spendDollars, cashoutDollars, _EftposAction.IbisTxnRef, _EftposAction.SaleID);
            }
            else if (wa == EftposAction.eAction.Refund)
            {
                response = WindcaveHITApi.Refund(spendDollars, _EftposAction.IbisTxnRef, _EftposAction.SaleID);
            }
            else
            {
                throw new Exception(String.Format("{0} is not a valid action type for method DoPurchaseRefund", _EftposAction.ActionToDo));
            }


            //clear old feedback
            this.LastPurchaseRefundFeedback = "";
            LogAdd("Initial Response:" + response.WindcaveXMLResponse,false);

            string err;
            // Only an accepted initial response starts a poll. Otherwise the purchase form shows
            // the reason and stays usable.
            if (response.IsIntialResponseOK(out err))
            {
                //Poll Windcave for a result
                CheckStatusArgs args = new CheckStatusArgs
                {
                    TxnRef = _EftposAction.IbisTxnRef,
                    IbisSaleId = _EftposAction.SaleID,
                    UseTimeout = false
                };

                // Buttons shown at the start are passed to the worker, which puts them on the form
                // before it starts waiting.
                if (response.DoButtonsNeedToBeSet)
                {
                    //set up the buttons
                    args.Button1Text = response.Button1Text;
                    args.Button2Text = response.Button2Text;
                    args.DisplayLines = response.DisplayLines;
                }

                // Saved again just before the poll starts.
                SaveTransaction();
                // RunWorkerAsync throws if the worker is still busy, so only one poll may be
                // running at a time across purchase and recovery; a recovery takes over this one.
                BackgroundWorker.RunWorkerAsync(args);

            }
            else
            {
                // Both branches end with status Failed. The in-progress case gives instructions
                // instead of Windcave's error text.
                string sMsg;
                //error occured
                if (response.IsTransactionInProgress)
                {
                    sMsg =
                        "There is another transaction in progress on this terminal.\r\n" +
                        ".PLEASE CONTACT WINDCAVE to get the results of that transaction.\r\n" +
                        "Unplug the Eftpos terminal and re-logon to be able to continue.";
                }
                else
                {
                    _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                    sMsg = "The transaction FAILED.An unexpected error was received from Windcave :" + err;
                }
                _EftposAction.EftposStatus = EftposAction.eStatus.Failed;

                this.LastPurchaseRefundFeedback = sMsg;
                // Re-enables the purchase form with sMsg as its feedback so the user can retry or
                // cancel.
                UpdatePurchaseRefundForm();
            }

        }


        /// <summary>
        /// Turns a finished poll into the action's state: it prints the receipt, and optionally a
        /// second copy, then sets EftposStatus and LastPurchaseRefundFeedback. HasUnexpectedError
        /// leaves the status as it was, and a complete response becomes OK or Failed depending on
        /// approval. Anything else becomes NotSet, which later leads to recovery.
        /// </summary>
        private void CheckPurchaseRefundResponse(IbisResponse response)
        {
            // Debug action 2002 ends the process before any receipt is printed or status saved, so
            // the saved record still shows the transaction as in progress.
            if (DebugAction == 2002)
            {
                LogAdd("EFTPOS debug action 2002 - 'ExitBeforeReturn'", false);
                MessageBox.Show("EFTPOS debug action 2002 - 'ExitBeforeReturn'");
                Environment.Exit(0);
            }

            //print a receipt
            bool printResult=false;
            string err;
            // printResult holds the result of the last print attempted, and an empty receipt
            // counts as printed.
            printResult=PrintReceiptNow(response.ReceiptText,out err);

            //duplicat receipt?
            if (printResult && Settings.PrintDuplicateEftposReceipt)
            {
                //send another copy of the receipt to be printed - don't care if this succeeds or not
                printResult = PrintReceiptNow(response.ReceiptText, out err);

            }

           // Feedback is rebuilt from this response alone.
           this.LastPurchaseRefundFeedback = "";

            if (response.HasUnexpectedError)
            {
                //do nothing in this case - we just want to return
            }
            //transaction has COMPLETED, but not sure of the result
            else if (response.IsComplete)
            {
                if (response.IsTransactionApproved)
                {
                    ResolveOKResponse(response);
                }
                else
                {
                    // On a decline, the matching form is updated at once and its extra buttons are
                    // cleared, while the terminal's display lines stay. RunWorkerCompleted updates
                    // the form again afterwards, which also shows any print-error suffix added
                    // below.
                    _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                    this.LastPurchaseRefundFeedback = "The Transaction FAILED. " + response.InvalidResponseText;
                    if (response.IsRecovery)
                    {
                        UpdateRecoverTransactionForm();
                    }
                    else
                    {
                        UpdatePurchaseRefundForm();
                    }
                    SetExtraButtons(response.IsRecovery, "", "", response.DisplayLines);
                }
            }
            else
            {
                _EftposAction.EftposStatus = EftposAction.eStatus.NotSet;
                //otherwise just keep waiting
            }
            // The print error is appended unless the response had an unexpected error. After an
            // approval the feedback is empty, so it becomes just " PRINT ERROR.See log.".
            if (!printResult && !response.HasUnexpectedError)
            {
                this.LastPurchaseRefundFeedback = this.LastPurchaseRefundFeedback + " PRINT ERROR.See log.";
             }
        }

        private void ResolveOKResponse(IbisResponse response)
        {
            _EftposAction.EftposStatus = EftposAction.eStatus.OK;

            // Card name and provider reference are recorded only for purchase, cash-out and
            // refund. Example: IbisTxnRef A1 and WindcaveTxnRef W9 give ProviderTxnRef
            // "TxnRef:A1|W9".
            EftposAction.eAction wa = _EftposAction.ActionToDo;
            if (wa == EftposAction.eAction.PurchaseCash || wa == EftposAction.eAction.CashOut || wa == EftposAction.eAction.Refund)
            {
                _EftposAction.CardType = response.CardName;
                _EftposAction.ProviderTxnRef = "TxnRef:" + response.IbisTxnRef + "|" + response.WindcaveTxnRef;
            }
        }

        /// <summary>
        /// Redraws the recovery form from _EftposAction. It is called either directly or queued
        /// with BeginInvoke.
        /// </summary>
        private void UpdateRecoverTransactionForm()
        {
            _RecoverTransactionForm.UpdateDisplay(_EftposAction);
        }

        private void UpdatePurchaseRefundForm()
        {
            //start the timer which will reset the controlls
            _PurchaseRefundForm.ConfigureResetTimer();

            //set the form feedback text
            _PurchaseRefundForm.FeedbackText = LastPurchaseRefundFeedback;

            //allow the user to try again or cancel
            _PurchaseRefundForm.ControlsEnabled = true;
        }


        private void LogResponse(string message, IbisResponse response)
        {
            string text =  "";

            LogAdd(text, true);
        }

        private bool PrintReceiptNow(string receiptText, out string err)
        {
            err = "";
            // A missing receipt is treated as success without printing, so IsSignedReceipt keeps
            // its previous value.
            if (string.IsNullOrWhiteSpace(receiptText))
            {
               return true;
            }
            try
            {
                receiptText = receiptText + Environment.NewLine;
                // A signature receipt is recognised by the text "WITH SIG" anywhere in the
                // receipt.
                _EftposAction.IsSignedReceipt = receiptText.Contains("WITH SIG");
                base.PrintReceipt(receiptText);
                return true;
            }
            catch (Exception ex)
            {
                // The user sees a general message that names the log file, while the log gets the
                // printer name and the innermost exception message.
                err = string.Format("An unexpected error occured when printing a receipt.{0}See the Ibis eftpos log '{1}' for more details.", Environment.NewLine, LogFileName);
                LogAdd(string.Format("Error printing from PrintReceiptNow : '{0}'{1}{2}",Settings.ReceiptPrinterName,Environment.NewLine,ex.GetBaseException().Message),true);
                return false;
            }
        }

        /// <summary>
        /// A Reset marks the outcome unknown and opens the recovery form to find it.
        /// </summary>
        public override void CancelPurchaseRefund()
        {
            LogAdd("CancelPurchaseRefund: Reset clicked by user",true);
            _EftposAction.EftposStatus = EftposAction.eStatus.NotSet;
            RecoverTransaction();
        }

        /// <summary>
        /// Recover an EFTPOS transaction from the last known state.
        /// This is authoritative since we have a transaction reference number that we
        /// can use to query the EFT device about the status.
        /// </summary>
        public override void RecoverTransaction()
        {
            // Starts from NotSet so that only a result found during recovery changes the status.
            _EftposAction.EftposStatus = EftposAction.eStatus.NotSet;

            
            // The modal recovery form stays open until recovery finishes, and its button handlers
            // are attached only while it is shown.
            using (var rt = _RecoverTransactionForm = new RecoverTransactionForm(this, _EftposAction))
            {
                _RecoverTransactionForm.Button1ClickedEvent += _RecoverTransactionForm_Button1ClickedEvent;
                _RecoverTransactionForm.Button2ClickedEvent += _RecoverTransactionForm_Button2ClickedEvent;

                _RecoverTransactionForm.ShowDialog();
                _RecoverTransactionForm.Button1ClickedEvent -= _RecoverTransactionForm_Button1ClickedEvent;
                _RecoverTransactionForm.Button2ClickedEvent -= _RecoverTransactionForm_Button2ClickedEvent;
            }
            

            // Nulling the field makes later status and button updates skip the closed form.
            _RecoverTransactionForm = null;

            // Closes the purchase form if one is still referenced, so a Reset from that form ends
            // it once recovery returns.
            if (_PurchaseRefundForm != null)
            {
                _PurchaseRefundForm.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Works like the purchase-form handlers, but is attached only while the recovery form is
        /// shown.
        /// </summary>
        private void _RecoverTransactionForm_Button2ClickedEvent(object sender, EventArgs e)
        {
            string buttonText = ((Button)sender).Text;
            WindcaveHITApi.SendButtonRequest(WindcaveHITApi.eButtonPressed.Button2, buttonText);
        }

        private void _RecoverTransactionForm_Button1ClickedEvent(object sender, EventArgs e)
        {
            string buttonText = ((Button)sender).Text;
            WindcaveHITApi.SendButtonRequest(WindcaveHITApi.eButtonPressed.Button1, buttonText);
        }

        /// <summary>
        /// start a background polling of the Windcave API until 
        ///  1) We get a result or 2)we timeout
        /// </summary>
        /// <param name="runInitialiseNow"></param>
        public override void ExecuteRecovery(bool runInitialiseNow = false)
        {
            LogAdd("Beginning ExecuteRecovery",false);
            
            //read in the saved transaction
            LoadLastTransaction();

            // Without a saved reference there is nothing to query, so the action fails and the
            // recovery form shows the message.
            if (string.IsNullOrWhiteSpace(_EftposAction.IbisTxnRef))
            {
                _EftposAction.EftposStatus = EftposAction.eStatus.Failed;
                string sMsg9 = "The Eftpos transaction reference could not be retrieved, so the outcome could not be determined.";
                _EftposAction.Message = sMsg9;
                _RecoverTransactionForm.BeginInvoke(new BasicDelegate(UpdateRecoverTransactionForm));
                _RecoverTransactionForm.SetFeedbackText(sMsg9);
                return;
            }
            // A Reset while the purchase's own poll still runs: that poll asks about this same
            // transaction, so it goes on and its outcome is shown on the recovery form.
            if (BackgroundWorker.IsBusy)
            {
                PollArgs.IsRecovery = true;
                return;
            }
            //start the poll
            CheckStatusArgs args = new CheckStatusArgs
            {
                TxnRef = _EftposAction.IbisTxnRef,
                IbisSaleId = _EftposAction.SaleID,
                UseTimeout = true,
                IsRecovery = true
            };

            // Saved before the poll starts, and saved again by RunWorkerCompleted when it ends.
            SaveTransaction();
            BackgroundWorker.RunWorkerAsync(args);
        }



        #endregion EFTPOS Purchase and Refund
    }
}
