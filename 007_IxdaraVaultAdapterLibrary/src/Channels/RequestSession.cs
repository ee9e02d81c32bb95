/*
 * Drives one POS request to an IFSF terminal as a polled state machine: the caller constructs the
 * session, then calls WaitForResponse repeatedly until it returns true, and reads Result and
 * Response. The states run in order: WaitForLogon, then WaitForPendingResponse, which recovers an
 * incomplete journaled request through RepeatLastMessage, then WaitForResponse, which sends the
 * new request and awaits its reply, then RequestComplete, reached through EndSession.
 * ProcessStateChange runs each state's entry action, so one poll can move through several states.
 * The journal keys every transaction by POS request ID, and the Convert methods translate between
 * FieldCollection and IFSF messages. Repeats and receipt reprints are answered locally.
 */
using System;
using System.Collections.Generic;
using GardaZo.POD;
using GardaZo.POD.Logging;
using Ixdara.Common.IFSF;
using Ixdara.Vault.Common;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;

namespace Ixdara.Vault.AdapterLibrary.Channels
{
    /// <summary>
    /// Owns the XML session for its own messages and uses the terminal-wide session state. The
    /// StartRequest call in the constructor is paired with EndRequest in OnDispose, so each
    /// instance should be disposed once its result has been read.
    /// </summary>
    internal class RequestSession : DisposableObject, IServiceRequestSession
    {
        /// <summary>
        /// Terminal-wide state shared across requests: logon state, console, printer, request ID
        /// generator and card restrictions. Changes made through it, such as LogonState, outlive
        /// this session.
        /// </summary>
        ITerminalSessionState sessionState_;
        /// <summary>
        /// Connection for the latest outgoing message. SendRequest replaces it on every send and
        /// OnDispose disposes it. It is null before the first send and again after a failed send.
        /// </summary>
        IXMLRequestSession xmlSession_;
        /// <summary>
        /// POS request fields as received. They are read throughout the session and never written
        /// here.
        /// </summary>
        FieldCollection request_;

        /// <summary>
        /// WaitForResponse dispatches on this value, and RequestComplete ends all further
        /// processing.
        /// </summary>
        RequestSessionState state_ = RequestSessionState.WaitForLogon;
        /// <summary>
        /// Fields returned to the POS. This stays null when the session ends with no terminal or
        /// local answer, for example Busy or a connection failure.
        /// </summary>
        FieldCollection response_ = null;

        /// <summary>
        /// TxType, or Unknown when the field is absent. HandleLocally and PreProcessTransaction use
        /// this copy. EndSession and ConvertFieldsToRequest read the field again directly.
        /// </summary>
        string txType_;
        /// <summary>
        /// Remains InProgress until EndSession overwrites it with the final outcome.
        /// </summary>
        ServiceRequestResult result_ = ServiceRequestResult.InProgress;

        /// <summary>
        /// Key for every journal call made for this request, including the lookups that answer
        /// repeats.
        /// </summary>
        string posRequestID_;
        /// <summary>
        /// ID sent to the terminal. BeginRequest generates a fresh one, so it differs from
        /// posRequestID_.
        /// </summary>
        string terminalRequestID_;

        /// <summary>
        /// Persistent transaction and account store taken from the session state. It is used for
        /// duplicate IDs, recovery, account STANs and receipts.
        /// </summary>
        IJournal journal_;

        // Timeout when waiting for login
        DateTime logonAndSendTimeout_;

        // Communication channel to the terminal
        IXMLRequestSessionManager sessionManager_;

        // Message to send to the terminal for this request
        IFSFRequest terminalRequest_ = null;

        /// <summary>
        /// Abort sets this flag. WaitForTerminalResponse consumes it on the next poll that receives
        /// no reply.
        /// </summary>
        bool abortNow_ = false;

        // Last uncompleted request to be retried
        TransactionState pendingRequest_;

        // Repeat request
        IFSFRequest repeatRequest_ = null;

        // Flag used to show the waiting message only once
        bool waiting_ = false;

        /// <summary>
        /// Runs the WaitForLogon entry action before returning, so a printer that is not online
        /// ends the session before the first poll. An exception during construction leaves result_
        /// as SystemError.
        /// </summary>
        public RequestSession(FieldCollection request, ITerminalSessionState state,
            IXMLRequestSessionManager xmlSessionManager)
        {
            try
            {
                request_ = request;

                sessionState_ = state;
                journal_ = sessionState_.Journal;

                sessionManager_ = xmlSessionManager;

                // Registers this request with the shared session state. OnDispose makes the
                // matching EndRequest call.
                sessionState_.StartRequest();

                txType_ = request_.GetField<String>("TxType", "Unknown");
                posRequestID_ = request_.GetField<String>("TxID", terminalRequestID_);

                // Start processing the message
                ProcessStateChange(RequestSessionState.WaitForLogon);
            }
            catch (Exception e)
            {
                logger_.LogError("Unable to create RequestSession - {0}", e);
                result_ = ServiceRequestResult.SystemError;
            }
        }

        /// <summary>
        /// Releases the request registered in the constructor, then disposes any XML session still
        /// held.
        /// </summary>
        protected override void OnDispose()
        {
            // Tell the Dialog Manager to clear any dialogs.
            sessionState_.EndRequest();

            if( xmlSession_ != null )
            {
                xmlSession_.Dispose();
                xmlSession_ = null;
            }
        }

        /// <summary>
        /// Waits for the terminal response and handles the possible cases.
        /// </summary>
        void WaitForTerminalResponse(TimeSpan timeout)
        {
            IFSFResponse response = null;
            // Blocks for up to the given timeout. A null string means nothing arrived; the state
            // stays WaitForResponse and the next poll waits again.
            String responseString = xmlSession_.WaitForResponse(timeout);
            if (responseString != null)
            {
                try
                {
                    response = IFSFMessage.Parse<IFSFResponse>(responseString);
                    // Replies that do not match terminalRequest_ are logged and ignored, and the
                    // session keeps waiting on later polls.
                    if (response.IsValidResponseTo(terminalRequest_))
                    {
                        // Handle the response based on the overall result
                        CompleteRequest(response);
                    }
                    else
                    {
                        logger_.LogWarning("Received unexpected response from terminal - {0}", response);
                    }
                }
                catch (Exception e)
                {
                    logger_.LogError("Parsing error with '{0}' - {1}", responseString, e);
                    // An unparsable reply ends the session. No journal entry is completed on this
                    // path.
                    EndSession(ServiceRequestResult.UnrecoverableParseError);
                }
            }
            else
            {
                // If no response, do nothing, it might come back later
                // Note: Logoff/Logon, ShowError, etc. has already occurred if required
                if (abortNow_)
                {
                    // The flag is cleared before sending, so one Abort call yields one abort
                    // message. The session does not end here; it keeps waiting for the terminal's
                    // answer to the original request.
                    abortNow_ = false;
                    // The abort carries its own new request ID and names terminalRequestID_ as the
                    // request to cancel.
                    IFSFCardServiceAbortRequest abort = new IFSFCardServiceAbortRequest(sessionState_.WorkstationID,
                        sessionState_.GenerateRequestID(), terminalRequestID_);
                    xmlSession_.SendRequest(abort.GetXmlString());
                }
            }
        }

        void WaitForLogon(TimeSpan timeout)
        {
            // The deadline is set on entering WaitForLogon: 15 seconds, or 60 for repeats. The
            // same deadline also bounds the later pending-response wait.
            if (RealTimeClock.UtcNow < logonAndSendTimeout_)
            {
                // Contacts the terminal only when the shared logon state is not already OK, so a
                // logon made by an earlier session is reused.
                EnsureLoggedOn();

                switch (sessionState_.LogonState)
                {
                    case ServiceRequestResult.OK:
                        // Once logged on, recovery of any incomplete journaled request runs before
                        // the new request is sent.
                        ProcessStateChange(RequestSessionState.WaitForPendingResponse);
                        break;

                    case ServiceRequestResult.Busy:
                        // Logon not possible due to existing Pending request
                        EndSession(ServiceRequestResult.Busy);
                        break;

                    default:
                        // Any other logon state is retried on later polls until the deadline. The
                        // waiting message is shown on the first miss only. Each poll makes at most
                        // one logon attempt, then sleeps one second regardless of the caller's
                        // timeout.
                        if (!waiting_)
                        {
                            sessionState_.Console.ExecuteAction(
                                new DisplayOutputAction("Waiting for terminal...", TimeSpan.Zero, true));
                            waiting_ = true;
                        }
                        // Wait for a while for the terminal/host to come back
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1.0));
                        break;
                }
            }
            else
            {
                // After the deadline the session ends with the last recorded logon state, so
                // Result reports why logon did not succeed.
                logger_.LogDebug("Logon timed out");
                // Abort because the terminal didn't logon
                EndSession(sessionState_.LogonState);
            }
        }

        /// <summary>
        /// Completes the request by notifying the UI to abort any dialogs and sets
        /// appropriate abort response or result code.
        /// </summary>
        void EndSession(ServiceRequestResult result)
        {
            // Chooses any UI for the final result, then records it and enters RequestComplete.
            // That state's entry action aborts dialogs and hides the console.
            switch (result)
            {
                // Both communication failures abort the current dialog and show a message the
                // operator acknowledges, with a ten-second timeout.
                case ServiceRequestResult.ConnectionDropped:
                    sessionState_.Console.AbortAction();
                    sessionState_.Console.ExecuteAction(
                        new AcknowledgementAction("Communication failure - check terminal and connections.", TimeSpan.FromSeconds(10.0)));
                    break;
                case ServiceRequestResult.PingTimeout:
                    sessionState_.Console.AbortAction();
                    sessionState_.Console.ExecuteAction(
                        new AcknowledgementAction("Communication failure - check terminal and connections.", TimeSpan.FromSeconds(10.0)));
                    break;
                case ServiceRequestResult.OK:
                    // Special edge cases:
                    //   - Requests handled locally with console visible UI eg. reprint, etc.
                    //   - Requests with no UI that terminate on completion eg. prequest open
                    switch (request_.GetField<String>("TxType"))
                    {
                        // Special cases that don't need further action
                        case "DisplayAdminMenuTransaction":
                        case "ReprintReceiptTransaction":
                        case "CardSwipeTransaction":
                        case "UploadOfflineTransaction":
                        case "SettlementCutoverTransaction":
                            break;

                        default:
                            // Repeat requests end without confirmation. Every other OK outcome not
                            // listed above asks the operator for confirmation first, including
                            // local rejections such as InvalidAccount or InvalidID.
                            if (!request_.HasField("Repeat"))
                            {
                                sessionState_.GetOperatorConfirmation();
                            }
                            break;
                    }
                    break;
            }

            // Overwrites any earlier value, including the SystemError left by a failed
            // constructor.
            result_ = result;
            ProcessStateChange(RequestSessionState.RequestComplete);
        }

        void BeginRequest()
        {
            // ConvertFieldsToRequest and the journal both use this ID, so it is generated before
            // either runs.
            terminalRequestID_ = sessionState_.GenerateRequestID();

            // HandleLocally returns true, and PreProcessTransaction returns false, exactly when
            // they have already called EndSession. A terminal request is built only when neither
            // did.
            if (!HandleLocally())
            {
                // AccountID is optional. It is null for transactions that use no account and is
                // journaled that way.
                String accountID = request_.GetField<String>("AccountID", null);

                if (PreProcessTransaction(accountID))
                {
                    // An unknown TxType throws NotSupportedException before any journal entry is
                    // made. WaitForResponse turns this into SystemError.
                    terminalRequest_ = ConvertFieldsToRequest(request_);

                    // The last argument flags card-service requests; BeginPendingRequest retries
                    // only those with RepeatLastMessage and cancels others. A false return ends
                    // the request with InvalidID.
                    if (journal_.BeginTx(posRequestID_, terminalRequestID_, accountID, terminalRequest_ is IFSFCardServiceRequest))
                    {
                        ServiceRequestResult res = SendRequest(terminalRequest_);
                        switch (res)
                        {
                            case ServiceRequestResult.ConnectionDropped:
                                // Connection got dropped at some point after we sent the message,
                                // so we go into a bit of a wait/retry loop
                                ProcessStateChange(RequestSessionState.WaitForPendingResponse);
                                break;

                            case ServiceRequestResult.OK:
                                // Do nothing (message sent OK), we now wait for a response on the next loop
                                break;

                            // ConnectionFailed is the only other result SendRequest returns,
                            // meaning no session could be created. Nothing reached the terminal,
                            // so the journal entry is closed straight away.
                            default:
                                // Journal the Tx, but as no connection, no need to wait for response.
                                journal_.CompleteTx(posRequestID_, StandardResponse.JournaledNoConnection);
                                EndSession(ServiceRequestResult.ConnectionFailed);
                                break;
                        }
                    }
                    else
                    {
                        // The rejection reaches the POS through Response, while Result reports OK.
                        response_ = StandardResponse.InvalidID;

                        // End on this pass with out going through WaitForResponse
                        EndSession(ServiceRequestResult.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to handle the current request locally. Returns true if it is
        /// handled locally.
        /// </summary>
        bool HandleLocally()
        {
            // Two cases are answered without the terminal. Repeats replay the journaled response
            // for the same POS ID. Receipt reprints let the operator choose from the journal's
            // duplicate receipts.
            bool result = false;
            if (request_.HasField("Repeat"))
            {
                // Looked up by posRequestID_. A repeat therefore returns whatever was stored when
                // that transaction completed, including a result recovered earlier in this same
                // session through RepeatLastMessage.
                response_ = journal_.GetTxState(posRequestID_).Response;

                // If for some reason the state wasn't set, just assume it was cancelled
                if (response_ == null)
                {
                    response_ = StandardResponse.Cancelled;
                }

                EndSession(ServiceRequestResult.OK);

                result = true;
            }
            else if (txType_ == "ReprintReceiptTransaction")
            {
                // First count receipts, if there's zero don't show anything
                List<string> receipts = journal_.GetDuplicateReceipts();
                if (receipts.Count > 0)
                {
                    SelectReceiptAction select = new SelectReceiptAction(receipts);
                    // Receipt is read right after ExecuteAction. A null value is reported to the
                    // POS as Cancelled.
                    sessionState_.Console.ExecuteAction(select);
                    if (select.Receipt != null)
                    {
                        // Printed as a duplicate with an unknown transaction result; the original
                        // outcome is not looked up here.
                        sessionState_.Printer.Print(select.Receipt, PrintType.Duplicate,
                            TransactionResult.Unknown, null);

                        response_ = StandardResponse.Success;
                    }
                    else
                    {
                        response_ = StandardResponse.Cancelled;
                    }
                }
                else
                {
                    var ack = new AcknowledgementAction("No receipts exist to be reprinted.", TimeSpan.FromSeconds(3.0));
                    sessionState_.Console.ExecuteAction(ack);

                    response_ = StandardResponse.NoReceipts;
                }

                // Reprints are among EndSession's special cases, so no operator confirmation
                // follows the dialog.
                EndSession(ServiceRequestResult.OK);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Determines if the transaction can proceed based on any open account.
        /// </summary>
        bool PreProcessTransaction(string accountID)
        {
            // Returns false only after ending the session itself. Every transaction type other
            // than opening or closing an account passes straight through.
            bool result = false;
            AccountState account;

            switch (txType_)
            {
                case "OpenAccountTransaction":
                    if (accountID != null)
                    {
                        // Opening is allowed only for an ID the journal does not know yet.
                        account = journal_.GetAccountState(accountID);

                        if (account == null)
                        {
                            // The account is recorded before the pre-authorisation is sent, keyed
                            // to terminalRequestID_. CompleteRequest later stores the STAN under
                            // the same key.
                            journal_.OpenAccount(request_.GetField<String>("AccountID"), null, terminalRequestID_);
                            result = true;
                        }
                        else
                        {
                            // An ID already in use is rejected whether that account is open or
                            // closed.
                            response_ = StandardResponse.InvalidAccount;
                            EndSession(ServiceRequestResult.OK);
                        }
                    }
                    else
                    {
                        response_ = StandardResponse.InvalidAccount;
                        EndSession(ServiceRequestResult.OK);
                    }
                    break;

                case "CloseAccountTransaction":
                    if (accountID != null)
                    {
                        account = journal_.GetAccountState(accountID);

                        if (account != null)
                        {
                            // Closing an account that is already closed does not send a second
                            // financial advice. The response stored when it closed is replayed and
                            // journaled under the new POS ID.
                            if (account.Closed)
                            {
                                logger_.LogDebug("Account '{0}' already closed", account.AccountID);
                                // BeginTx and CompleteTx back to back create and finish the
                                // journal entry in one step. A false BeginTx is answered with
                                // InvalidID.
                                if (journal_.BeginTx(posRequestID_, terminalRequestID_, null, true))
                                {
                                    logger_.LogDebug("Retrieving close account result from database");
                                    response_ = account.Response;
                                    result_ = ServiceRequestResult.OK;
                                    journal_.CompleteTx(posRequestID_, response_);
                                    EndSession(ServiceRequestResult.OK);
                                }
                                else
                                {
                                    logger_.LogWarning("Attempt to use existing POS request ID '{0}'", terminalRequestID_);
                                    response_ = StandardResponse.InvalidID;
                                    EndSession(ServiceRequestResult.OK);
                                }
                            }
                            else
                            {
                                logger_.LogDebug("Account '{0}' is open", account.AccountID);
                                // An open account goes on to the terminal; ConvertCloseAccount
                                // then looks up its STAN.
                                result = true;
                            }
                        }
                        else
                        {
                            // A close for an unknown account ends here and never reaches the
                            // terminal.
                            logger_.LogWarning("Account '{0}' does not exist", accountID);
                            response_ = StandardResponse.InvalidAccount;
                            EndSession(ServiceRequestResult.OK);
                        }
                    }
                    else
                    {
                        logger_.LogError("Account ID not present", terminalRequestID_);
                        response_ = StandardResponse.InvalidAccount;
                        EndSession(ServiceRequestResult.OK);
                    }
                    break;

                default:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Attempts to retry any pending terminal request by sending a RepeatLastMessage
        /// request to the terminal and waiting for a response.
        /// </summary>
        void BeginPendingRequest()
        {
            // Check if we have already sent an RLM for this message
            if (pendingRequest_ == null)
            {
                // Try to find a request that has not completed - we should have only one at a time
                List<TransactionState> pending = journal_.GetPendingPOSRequests();

                // We expect at most 1 pending request.
                // If there is more, fail them all except the latest.
                if (pending.Count > 1)
                {
                    // After sorting with TransactionStateTimeCompare, entries 0 to Count-2 are
                    // completed as SystemError, leaving one pending. The journal is read again so
                    // pending[0] is that entry. Example: three pending entries log a count of 2
                    // and make two SystemError completions.
                    logger_.LogWarning("Completing {0} excess pending requests", pending.Count - 1);

                    // Ensure all all the requests are completed except one 
                    pending.Sort(new TransactionStateTimeCompare());

                    for (int i = 0; i < pending.Count - 1; ++i)
                    {
                        journal_.CompleteTx(pending[i].POSRequestID, StandardResponse.SystemError);
                    }

                    pending = journal_.GetPendingPOSRequests();
                }

                if (pending.Count > 0)
                {
                    // A non-null pendingRequest_ marks recovery as started. Later calls skip the
                    // lookup, including the call ProcessStateChange makes below.
                    pendingRequest_ = pending[0];
                }

                // With nothing pending this method does nothing. The next poll's
                // WaitForPendingResponse then moves straight to WaitForResponse.
                if (pendingRequest_ != null)
                {
                    // If we found a pending terminal request, try to get it back.
                    if (pendingRequest_.IsCardServiceRequest)
                    {
                        // Try a repeat last message - poll for result on the next loop
                        logger_.LogWarning("Attempting to get result for request '{0}'", pendingRequest_.TerminalRequestID);
                        // RepeatLastMessage gets its own new request ID. Replies are validated
                        // against repeatRequest_, and the original header's request ID is compared
                        // with the pending entry's TerminalRequestID.
                        repeatRequest_ = new IFSFCardServiceRequest("RepeatLastMessage",
                            sessionState_.WorkstationID, sessionState_.GenerateRequestID(), null, null);

                        // Associate journal POSRequestID with the new RepeatRequest
                        journal_.SetTerminalRequestID(pendingRequest_.POSRequestID, repeatRequest_.RequestID);
                        sessionState_.Console.ExecuteAction(
                            new DisplayOutputAction("Recovering from power or link failure. Please wait...", TimeSpan.FromSeconds(1.0), true)
                        );
                        ServiceRequestResult logonRes = SendRequest(repeatRequest_);

                        // If there's any error, abort the whole thing. The interface should only send repeats when everything
                        // should still be online.
                        if (logonRes != ServiceRequestResult.OK)
                        {
                            // A failed send ends the new request as Busy. The pending entry is not
                            // completed on this path.
                            EndSession(ServiceRequestResult.Busy);
                        }
                        else
                        {
                            // If we have a pending request progress to that state, otherwise go straight to waiting for response
                            ProcessStateChange(RequestSessionState.WaitForPendingResponse);
                        }
                    }
                    else
                    {
                        // Let it go, it's not coming back. We do nothing and tell the interface to cancel (generic response)
                        journal_.CompleteTx(pendingRequest_.POSRequestID, StandardResponse.Cancelled);
                        // Cleared so the next poll's WaitForPendingResponse finds no pending
                        // request and starts the new one.
                        pendingRequest_ = null;
                    }
                }
            }
        }

        /// <summary>
        /// Waits for the response to an outstanding pending request.
        /// </summary>
        void WaitForPendingResponse(TimeSpan timeout)
        {
            // Waiting applies only while a recovery is in progress. Otherwise the new request is
            // started in this same poll.
            if (pendingRequest_ != null)
            {
                // Uses the deadline set in WaitForLogon, so time spent logging on shortens
                // recovery. Once the deadline passes, the new request ends as Busy without being
                // sent.
                if (RealTimeClock.UtcNow < logonAndSendTimeout_)
                {
                    IFSFResponse response = null;
                    // A null reply leaves the state unchanged, and the next poll waits again.
                    String responseString = xmlSession_.WaitForResponse(timeout);
                    if (responseString != null)
                    {
                        try
                        {
                            response = IFSFMessage.Parse<IFSFResponse>(responseString);
                            logger_.LogDebug("Received response to RepeatLastMessage");
                            // Validity is checked against the repeat message, not the original
                            // request.
                            if (response.IsValidResponseTo(repeatRequest_))
                            {
                                // Convert response back to field collection and send it back
                                string requestID;
                                // requestID comes from the original header of the reply. It stays
                                // empty when the header is missing, the outer result is not
                                // Success, or the reply is not a card-service response.
                                FieldCollection fields = ConvertRepeatResponseToFields(response, out requestID);
                                if (requestID == "")
                                {
                                    // Request could not be found - let it go
                                    journal_.CompleteTx(pendingRequest_.POSRequestID, StandardResponse.Cancelled);
                                    logger_.LogWarning("Previous message not found - assuming cancelled");
                                }
                                else if (requestID != pendingRequest_.TerminalRequestID)
                                {
                                    // The terminal's last message belonged to a different request.
                                    // The pending entry is closed with a system error so another
                                    // transaction's data is not stored against it.
                                    journal_.CompleteTx(pendingRequest_.POSRequestID, 
                                        StandardResponse.GetSystemErrorResponse("Transaction data unavailable"));
                                    logger_.LogError("Failed to recover result for request '{0}' - ID mismatch", pendingRequest_.TerminalRequestID);
                                }
                                else
                                {
                                    // The recovered fields get the journal's duplicate receipt
                                    // before they are stored as the transaction's final response.
                                    AddDuplicateReceipt(fields, pendingRequest_.POSRequestID);

                                    // Get the preauth stan so that it can be repeated without having to obtain it again
                                    journal_.CompleteTx(pendingRequest_.POSRequestID, fields);

                                    // If it was an Account Restore, update the account stan and 
                                    // close the account if this is a financial advice.
                                    if (response is IFSFCardServiceResponse)
                                    {
                                        var csr = (IFSFCardServiceResponse)response;

                                        OriginalHeader oh = csr.OriginalHeader;
                                        if (oh != null)
                                        {
                                            // A recovered pre-authorisation stores its STAN under
                                            // the original request ID from the header, just as
                                            // CompleteRequest keys it by terminalRequestID_.
                                            if (oh.RequestType == "CardPreAuthorisation")
                                            {
                                                TerminalInfo ti = csr.TerminalInfo;
                                                if (ti != null)
                                                {
                                                    journal_.UpdateAccount(oh.RequestID, ti.STAN);
                                                }
                                            }
                                            else if (oh.RequestType == "CardFinancialAdvice")
                                            {
                                                // A financial advice that finished on the terminal
                                                // closes its account here. Accounts that are already
                                                // closed or unknown are left alone.
                                                logger_.LogDebug("Recovering from failure to close account");
                                                // Check that the account is closed, close it if not
                                                string account = pendingRequest_.AccountID;
                                                logger_.LogDebug("Pending Account ID = '{0}'", account);

                                                var open = journal_.GetAccountState(account);
                                                if (open != null)
                                                {
                                                    if (!open.Closed)
                                                    {
                                                        journal_.CloseAccount(account, fields);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    logger_.LogDebug("Recovered result for request '{0}'", pendingRequest_.TerminalRequestID);
                                }

                                // Now wait for the POS to retry the request and then try to see if it reappears
                                // in the Journal DB, then return any result we have
                                ProcessStateChange(RequestSessionState.WaitForResponse);
                            }
                            else
                            {
                                logger_.LogError("Received unexpected response from terminal - {0}", response);

                                // Try again...
                                ProcessStateChange(RequestSessionState.WaitForPendingResponse);
                            }
                        }
                        catch (Exception e)
                        {
                            logger_.LogError("Failed to recover result for request '{0}' - {1}", pendingRequest_.TerminalRequestID, e);
                            // The pending entry is closed, but the state and pendingRequest_ stay
                            // as they are. Later polls keep waiting until a reply arrives or the
                            // deadline ends the session as Busy.
                            journal_.CompleteTx(pendingRequest_.POSRequestID, StandardResponse.UnrecoverableParseError);
                        }
                    }
                }
                else
                {
                    EndSession(ServiceRequestResult.Busy);
                }
            }
            else
            {
                // No pending request
                ProcessStateChange(RequestSessionState.WaitForResponse);
            }
        }

        /// <summary>
        /// Performs appropriate tasks when the request state machine changes state---
        ///     -   Sending a request for a Logon
        ///     -   Sending a transaction request
        ///     -   Handling a completed request
        /// </summary>
        void ProcessStateChange(RequestSessionState newState)
        {
            // state_ is set before the entry action runs. An entry action that calls EndSession or
            // ProcessStateChange therefore leaves its later state in place.
            state_ = newState;

            switch (newState)
            {
                case RequestSessionState.WaitForLogon:

                    logger_.LogDebug("Request FC = {0}", request_);

                    // Both deadlines count from entering WaitForLogon: 15 seconds normally, 60 for
                    // repeats.
                    logonAndSendTimeout_ = RealTimeClock.UtcNow.AddSeconds(15.0); // start logon and send timer
                    if (request_.HasField("Repeat"))
                    {
                        logonAndSendTimeout_ = RealTimeClock.UtcNow.AddSeconds(60.0);
                    }
                    // Printer must be NOT be busy or offline
                    if (sessionState_.Printer.PrinterStatus != PrinterStatus.Online)
                    {
                        // A printer that is not online ends the request before any logon attempt
                        // or journal entry.
                        EndSession(ServiceRequestResult.PrinterNotReady);
                    }
                    break;

                case RequestSessionState.WaitForPendingResponse:
                    // Has effect at most once per recovery, because BeginPendingRequest returns
                    // early while pendingRequest_ is set.
                    BeginPendingRequest();
                    break;

                case RequestSessionState.WaitForResponse:
                    // Builds and sends the terminal request at once. WaitForTerminalResponse then
                    // polls for the reply.
                    BeginRequest();
                    break;

                case RequestSessionState.RequestComplete:
                    // Clears any dialog still open and hides the console, whatever the result.
                    sessionState_.Console.AbortAction();
                    sessionState_.Console.HideConsole();

                    logger_.LogDebug("Response SR = {0}", result_);
                    if (response_ != null)
                    {
                        logger_.LogDebug("Response FC = {0}", response_);
                    }

                    break;
            }
        }

        /// <summary>
        /// WaitForResponse polls for the result of the transaction within the given timeout.
        /// </summary>
        public bool WaitForResponse(TimeSpan timeout)
        {
            // Each call runs one step of the current state. The waiting states pass timeout to the
            // XML session, while an unsuccessful logon step sleeps one second. Once complete,
            // further calls do nothing and return true.
            if (state_ != RequestSessionState.RequestComplete)
            {
                try
                {
                    switch (state_)
                    {
                        case RequestSessionState.WaitForLogon:
                            WaitForLogon(timeout);
                            break;

                        case RequestSessionState.WaitForPendingResponse:
                            WaitForPendingResponse(timeout);
                            break;

                        case RequestSessionState.WaitForResponse:
                            WaitForTerminalResponse(timeout);
                            break;
                    }
                }
                catch (PingFailureException)
                {
                    // Ping and comms exceptions from any step map to results that EndSession
                    // reports with the communication-failure message. Any other exception becomes
                    // SystemError.
                    EndSession(ServiceRequestResult.PingTimeout);
                }
                catch (CommsFailureException)
                {
                    EndSession(ServiceRequestResult.ConnectionDropped);
                }
                catch (Exception e)
                {
                    logger_.LogError("Failed to get response - {0}", e);
                    EndSession(ServiceRequestResult.SystemError);
                }
            }

            // True once RequestComplete is reached, whether through a terminal reply, local
            // handling or a failure. Result and Response are final from then on.
            return state_ == RequestSessionState.RequestComplete;
        }

        /// <summary>
        /// Allows the session to be abandoned and the pending transaction to be
        /// recovered once normal communications with the terminal are resumed.
        /// </summary>
        public void Abort()
        {
            // Complete request
            abortNow_ = true;
        }

        /// <summary>
        /// Gets any response that has been received after WaitForResponse()
        /// returns true.
        /// </summary>
        public FieldCollection Response
        {
            // Null when the session ended without an answer, for example Busy, LogonRequired,
            // DeviceNotReady or a connection failure.
            get { return response_; }
        }

        /// <summary>
        /// Gets the result of the request. 
        /// If WaitForResponse() has not returned true, this value will be ServiceRequestResult.InProgress
        /// </summary>
        public ServiceRequestResult Result
        {
            get { return result_; }
        }

        #region Communications machinery

        /// <summary>
        /// The outcome is stored in the shared session state, so other requests on the same
        /// terminal see it.
        /// </summary>
        ServiceRequestResult ForceLogon()
        {
            sessionState_.LogonState = sessionManager_.Logon();
            return sessionState_.LogonState;
        }

        /// <summary>
        /// Logs on only when the shared state is not OK, and returns the state after any attempt.
        /// </summary>
        ServiceRequestResult EnsureLoggedOn()
        {
            if (sessionState_.LogonState != ServiceRequestResult.OK)
            {
                ForceLogon();
            }

            return sessionState_.LogonState;
        }

        /// <summary>
        /// Calls the session manager only while the shared state shows a logon. LogonState itself
        /// is not changed here.
        /// </summary>
        void LogOff(bool explicitLogOff)
        {
            // Only bother logging off if we need to
            if (sessionState_.LogonState == ServiceRequestResult.OK)
            {
                sessionManager_.Logoff(explicitLogOff);
            }
        }

        /// <summary>
        /// Connects to the Terminal, gets it ready and sends the request.
        /// </summary>
        ServiceRequestResult SendRequest(IFSFRequest request)
        {
            // Each send uses a new XML session and disposes the previous one, so replies are read
            // from the session of the latest message. Returns OK, ConnectionDropped when sending
            // failed on a created session, or ConnectionFailed when no session could be created.
            ServiceRequestResult result = ServiceRequestResult.ConnectionFailed;
            try
            {
                if (xmlSession_ != null)
                {
                    xmlSession_.Dispose();
                    xmlSession_ = null;
                }
                xmlSession_ = sessionManager_.CreateXMLRequestSession();

                try
                {
                    xmlSession_.SendRequest(request.GetXmlString());
                    result = ServiceRequestResult.OK;
                }
                catch (Exception e)
                {
                    logger_.LogError("Failed to send request to terminal - {0}", e);
                    // The failed session is disposed and left null. BeginRequest responds by
                    // moving to WaitForPendingResponse.
                    result = ServiceRequestResult.ConnectionDropped;
                    xmlSession_.Dispose();
                    xmlSession_ = null;
                }
            }
            catch (Exception e)
            {
                logger_.LogError("Failed to connect to terminal - {0}", e.Message);
                result = ServiceRequestResult.ConnectionFailed;
            }

            return result;
        }

        /// <summary>
        /// Converts the FieldCollection into the IFSF terminal request.
        /// </summary>
        IFSFRequest ConvertFieldsToRequest(FieldCollection request)
        {
            // Builds the message for TxType, then adds the card restrictions and optional merchant
            // ID common to every type. An unsupported type throws before any restriction is read.
            IFSFRequest result = null;

            switch (request.GetField<String>("TxType"))
            {
                case "PurchaseTransaction":
                    result = ConvertPurchase(request);
                    break;

                case "RefundTransaction":
                    result = ConvertRefund(request);
                    break;

                case "CashOutTransaction":
                    result = ConvertCashOut(request);
                    break;

                case "ChequeAuthTransaction":
                    result = ConvertChequeAuth(request);
                    break;

                case "OpenAccountTransaction":
                    result = ConvertOpenAccount(request);
                    break;

                case "CloseAccountTransaction":
                    result = ConvertCloseAccount(request);
                    break;

                case "DisplayAdminMenuTransaction":
                    result = new IFSFServiceRequest("Administration", sessionState_.WorkstationID, terminalRequestID_);
                    // The admin menu is a generic service request marked by this private
                    // sub-request type.
                    result.AddPrivateData("Param SubRequestType", "EpsMenu");
                    break;

                case "ReprintReceiptTransaction":
                    result = new IFSFCardServiceRequest("TicketReprint", sessionState_.WorkstationID, terminalRequestID_,
                        null, null);
                    break;

                case "SettlementCutoverTransaction":
                    result = new IFSFServiceRequest("ReconciliationWithClosure", sessionState_.WorkstationID, terminalRequestID_);
                    break;

                case "UploadOfflineTransaction":
                    result = new IFSFServiceRequest("SendOfflineTransactions", sessionState_.WorkstationID, terminalRequestID_);
                    break;

                case "CardSwipeTransaction":
                    result = new IFSFCardServiceRequest("CardSwipe", sessionState_.WorkstationID, terminalRequestID_,
                        null, null);
                    break;

                default:
                    throw new NotSupportedException(String.Format("The transaction type {0} is not supported",
                        request.GetField<String>("TxType")));
            }

            // Restrictions are read from CardRestriction.0, CardRestriction.1 and so on, stopping
            // at the first missing index, so a gap ends the scan. Each value is split on ':'. The
            // first segment is the card and the second is parsed as a PermittedTransactionType
            // name. A value with no colon, or an unknown name, throws and ends the request as
            // SystemError.
            var cardRestrictions = new List<CardRestriction>();

            // Look up multiple CardRestriction fields
            bool haveCardRestriction = true;
            int i = 0;
            while (haveCardRestriction)
            {
                string key = String.Format("{0}.{1}", "CardRestriction", i);
                if (request.HasField(key))
                {
                    string card_restriction_value = request.GetField<String>(key);
                    string[] card_restriction_split = card_restriction_value.Split(new char[] { ':' });
                    var ptt = (PermittedTransactionType)Enum.Parse(typeof(PermittedTransactionType), card_restriction_split[1]);
                    cardRestrictions.Add(new CardRestriction(card_restriction_split[0], ptt));
                }
                else
                {
                    haveCardRestriction = false;
                }

                ++i;
            }

            // Passed to the session state even when the list is empty.
            sessionState_.SetCardRestrictions(cardRestrictions);

            if (request.HasField("MerchantIndex"))
            {
                // Read as an integer and sent as its decimal string, so 3 becomes "3".
                int merchantID = request.GetField<Int32>("MerchantIndex");
                result.AddPrivateData("Param MerchantID", merchantID.ToString());
            }

            return result;
        }

        IFSFRequest ConvertPurchase(FieldCollection request)
        {
            IFSFRequest result;

            // Items are read from SaleItem-1 upward until the first missing index. Items without a
            // product code are skipped but still use up their index, so IDs keep the POS
            // numbering. Example: if SaleItem-1 has no code and SaleItem-2 has one, the single
            // item sent has ID 2.
            var items = new List<SaleItemInfo>();
            int itemIdx = 1;
            String saleItem = "SaleItem-" + itemIdx.ToString();
            while (request.HasField(saleItem))
            {
                SaleItem item = request.GetField<SaleItem>(saleItem);
                if (item.ProductCode != null)
                {
                    // Only need to pass UnitMeasure and UnitAmount and Quantity if they are set together
                    if (item.UnitMeasure != null)
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount, item.UnitMeasure, item.UnitAmount, item.Quantity));
                    }
                    else
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount));
                    }
                }
                ++itemIdx;
                saleItem = "SaleItem-" + itemIdx.ToString();
            }

            // Cash-out and tip default to zero when their fields are absent.
            Decimal cashOut = 0.00M;
            Decimal tip = 0.00M;
            Decimal total = request.GetField<Decimal>("TotalAmount");
            if (request.HasField("CashAmount"))
            {
                cashOut = request.GetField<Decimal>("CashAmount");
            }
            if (request.HasField("TipAmount"))
            {
                tip = request.GetField<Decimal>("TipAmount");
            }

            // The authorised total includes tip and cash-out. TotalAmount 20.00, TipAmount 2.00
            // and CashAmount 50.00 give 72.00, with a payment amount of 20.00 and cash back of
            // 50.00.
            var amounts = new AmountInfo(total + tip + cashOut);
            amounts.PaymentAmount = total;
            amounts.CashBackAmount = cashOut;
            // Tip is set only when the field exists. Cash back is always set, as zero when absent.
            if (request.HasField("TipAmount"))
            {
                amounts.TipAmount = tip;
            }

            result = new IFSFCardServiceRequest("CardPayment", sessionState_.WorkstationID, terminalRequestID_,
                amounts, items);

            return result;
        }

        IFSFRequest ConvertRefund(FieldCollection request)
        {
            IFSFRequest result;

            var items = new List<SaleItemInfo>();
            int itemIdx = 1;
            String saleItem = "SaleItem-" + itemIdx.ToString();
            while (request.HasField(saleItem))
            {
                SaleItem item = request.GetField<SaleItem>(saleItem);
                if (item.ProductCode != null)
                {
                    // Only need to pass UnitMeasure, UnitAmount and Quantity if they are set together
                    if (item.UnitMeasure != null)
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount, item.UnitMeasure, item.UnitAmount, item.Quantity));
                    }
                    else
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount));
                    }
                }
                ++itemIdx;
                saleItem = "SaleItem-" + itemIdx.ToString();
            }

            // Refunds carry only TotalAmount. Any CashAmount or TipAmount field is not read.
            Decimal total = request.GetField<Decimal>("TotalAmount");

            var amounts = new AmountInfo(total);
            amounts.PaymentAmount = total;

            result = new IFSFCardServiceRequest("PaymentRefund", sessionState_.WorkstationID, terminalRequestID_,
                amounts, items);

            return result;
        }

        IFSFRequest ConvertCashOut(FieldCollection request)
        {
            IFSFRequest result;

            // Cash-out is sent as a CardPayment whose only amount is cash back, with no sale
            // items. CashAmount is required here.
            Decimal cashout = request.GetField<Decimal>("CashAmount");

            var amounts = new AmountInfo(cashout);
            amounts.CashBackAmount = cashout;

            result = new IFSFCardServiceRequest("CardPayment", sessionState_.WorkstationID, terminalRequestID_,
                amounts, null);

            return result;
        }

        IFSFRequest ConvertChequeAuth(FieldCollection request)
        {
            IFSFRequest result;

            var amounts = new AmountInfo(request.GetField<Decimal>("TotalAmount"));
            result = new IFSFCardServiceRequest("ChequeVerification", sessionState_.WorkstationID, terminalRequestID_,
                amounts, null);

            // Each cheque detail is optional and is added as private data only when present.
            if (request.HasField("BranchNo"))
            {
                result.AddPrivateData("Param ChequeBranchNo", request.GetField<String>("BranchNo"));
            }
            if (request.HasField("AccountNo"))
            {
                result.AddPrivateData("Param ChequeAccountNo", request.GetField<String>("AccountNo"));
            }
            if (request.HasField("SerialNo"))
            {
                result.AddPrivateData("Param ChequeSerialNo", request.GetField<String>("SerialNo"));
            }

            return result;
        }

        IFSFRequest ConvertOpenAccount(FieldCollection request)
        {
            IFSFRequest result;

            // The pre-authorisation sends TotalAmount as its total, with no payment amount and no
            // items.
            Decimal preauth = request.GetField<Decimal>("TotalAmount");

            var amounts = new AmountInfo(preauth);

            result = new IFSFCardServiceRequest("CardPreAuthorisation", sessionState_.WorkstationID, terminalRequestID_,
                amounts, null);

            return result;
        }

        IFSFRequest ConvertCloseAccount(FieldCollection request)
        {
            IFSFRequest result;

            var items = new List<SaleItemInfo>();
            int itemIdx = 1;
            String saleItem = "SaleItem-" + itemIdx.ToString();
            while (request.HasField(saleItem))
            {
                SaleItem item = request.GetField<SaleItem>(saleItem);
                if (item.ProductCode != null)
                {
                    // Only need to pass UnitMeasure, UnitAmount and Quantity if they are set together
                    if (item.UnitMeasure != null)
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount, item.UnitMeasure, item.UnitAmount, item.Quantity));
                    }
                    else
                    {
                        items.Add(new SaleItemInfo(itemIdx.ToString(), item.ProductCode, item.TotalAmount));
                    }
                }
                ++itemIdx;
                saleItem = "SaleItem-" + itemIdx.ToString();
            }

            Decimal total = request.GetField<Decimal>("TotalAmount");

            var amounts = new AmountInfo(total);
            amounts.PaymentAmount = total;

            // The STAN saved when the pre-authorisation completed links this advice to it.
            // originalSTAN stays null when AccountID reads as null.
            string preauthID = request.GetField<String>("AccountID");
            string originalSTAN = null;
            if (preauthID != null)
            {
                originalSTAN = journal_.GetAccountSTAN(preauthID);
            }

            result = new IFSFCardServiceRequest("CardFinancialAdvice", sessionState_.WorkstationID, terminalRequestID_,
                amounts, items, originalSTAN);

            return result;
        }

        FieldCollection ConvertRepeatResponseToFields(IFSFResponse response, out String requestID)
        {
            // The outer result only says whether the repeat itself worked. On Success, the
            // original header supplies the real result and the original request ID returned
            // through requestID.
            FieldCollection result = new FieldCollection();
            requestID = "";

            if (response is IFSFCardServiceResponse)
            {
                IFSFCardServiceResponse csr = (IFSFCardServiceResponse)response;
                AuthorisationInfo auth = csr.AuthorisationInfo;
                TerminalInfo terminal = csr.TerminalInfo;
                Dictionary<String, String> privateData = csr.PrivateData;
                String track2 = csr.CardValue;

                var overallResult = response.OverallResult;

                if (response.OverallResult == "Success")
                {
                    OriginalHeader oh = csr.OriginalHeader;
                    if (oh != null)
                    {
                        overallResult = oh.OverallResult;
                        requestID = oh.RequestID;
                        switch (overallResult)
                        {
                            // Replace busy (which means that the transaction is still in progress)
                            // with failure, since to the POS client it is no longer in progress but
                            // failed.
                            case "Busy":
                                overallResult = "Failure";
                                break;
                        }
                    }
                    else
                    {
                        logger_.LogError("Header missing from repeat last message response.");
                        result = new FieldCollection();
                        // Without the header the result becomes FormatError. SetTransactionResult
                        // turns that into SystemError with the text "A system error occurred
                        // (FormatError).".
                        overallResult = "FormatError";
                    }
                }
                else
                {
                    logger_.LogError("RepeatLastMessage did not succeed");
                    result = new FieldCollection();
                    // A failed repeat is reported as Failure, which maps to
                    // TransactionResult.Error.
                    overallResult = "Failure";
                }
                
                // Default values aren't in the Output table because we don't need them and will
                // screw up the display if they are displayed
                result.SetField("AccountSelected", AccountType.UnselectedType.ToString());
                // Defaults are written first, so these three fields always exist. Only recognised
                // private data overwrites them; an account code other than CR, SAV or CHQ leaves
                // UnselectedType.
                result.SetField("CardType", "UNKNOWN");
                result.SetField("ProcessingMode", ProcessingMode.UnknownProcessingMode.ToString());
                if (privateData.ContainsKey("Param AccountSelected"))
                {
                    switch (privateData["Param AccountSelected"])
                    {
                        case "CR":
                            result.SetField("AccountSelected", AccountType.CreditSelected.ToString());
                            break;
                        case "SAV":
                            result.SetField("AccountSelected", AccountType.SavingsSelected.ToString());
                            break;
                        case "CHQ":
                            result.SetField("AccountSelected", AccountType.ChequeSelected.ToString());
                            break;
                    }
                }
                if (privateData.ContainsKey("Param CardLogo"))
                {
                    result.SetField("CardType", privateData["Param CardLogo"]);
                }
                if (privateData.ContainsKey("Param EftState"))
                {
                    switch (privateData["Param EftState"])
                    {
                        case "Online":
                            result.SetField("ProcessingMode", ProcessingMode.OnlineProcessing.ToString());
                            break;
                        case "Offline":
                            result.SetField("ProcessingMode", ProcessingMode.OfflineProcessing.ToString());
                            break;
                    }
                }
                if (terminal != null)
                {
                    result.SetField("AcquirerRef", terminal.STAN);
                }
                if (csr.AmountInfo != null)
                {
                    result.SetField("FinalAmount", csr.AmountInfo.TotalAmount);
                    if (csr.AmountInfo.TipAmount != null)
                    {
                        result.SetField("TerminalTipAmount", (Decimal)csr.AmountInfo.TipAmount);
                    }
                }
                if (auth != null)
                {
                    result.SetField("CardPAN", auth.CardPAN);
                    result.SetField("CardExpiry", auth.CardExpiry);
                    result.SetField("TimeStamp", auth.TimeStamp);
                    result.SetField("AuthCode", auth.ApprovalCode);
                }
                if (track2 != null)
                {
                    result.SetField("Track2Data", track2);
                }
                // Included only when the session state reports a non-negative index.
                if (sessionState_.AppliedCardRestrictionIndex >= 0)
                {
                    result.SetField("CardRestrictionIndex", sessionState_.AppliedCardRestrictionIndex);
                }

                // Result fields are written last, after the card details.
                SetTransactionResult(overallResult, result);
            }
            else
            {
                // Any other response type gives the standard SystemError fields and leaves
                // requestID empty. WaitForPendingResponse treats that as a message not found.
                result = StandardResponse.SystemError;
            }

            return result;
        }

        /// <summary>
        /// Converts a terminal associate response into a FieldCollection.
        /// </summary>
        FieldCollection ConvertResponseToFields(IFSFResponse response)
        {
            FieldCollection result = new FieldCollection();

            // Unlike the repeat conversion, the reply's own overall result is used directly. A
            // reply that is not a card-service response yields only the result fields.
            SetTransactionResult(response.OverallResult, result);

            if (response is IFSFCardServiceResponse)
            {
                IFSFCardServiceResponse csr = (IFSFCardServiceResponse)response;
                AuthorisationInfo auth = csr.AuthorisationInfo;
                TerminalInfo terminal = csr.TerminalInfo;
                Dictionary<String, String> privateData = csr.PrivateData;
                String track2 = csr.CardValue;

                // Default values aren't in the Output table because we don't need them and will
                // screw up the display if they are displayed
                result.SetField("AccountSelected", AccountType.UnselectedType.ToString());
                result.SetField("CardType", "UNKNOWN");
                result.SetField("ProcessingMode", ProcessingMode.UnknownProcessingMode.ToString());
                if (privateData.ContainsKey("Param AccountSelected"))
                {
                    switch (privateData["Param AccountSelected"])
                    {
                        case "CR":
                            result.SetField("AccountSelected", AccountType.CreditSelected.ToString());
                            break;
                        case "SAV":
                            result.SetField("AccountSelected", AccountType.SavingsSelected.ToString());
                            break;
                        case "CHQ":
                            result.SetField("AccountSelected", AccountType.ChequeSelected.ToString());
                            break;
                    }
                }
                if (privateData.ContainsKey("Param CardLogo"))
                {
                    result.SetField("CardType", privateData["Param CardLogo"]);
                }
                if (privateData.ContainsKey("Param EftState"))
                {
                    switch (privateData["Param EftState"])
                    {
                        case "Online":
                            result.SetField("ProcessingMode", ProcessingMode.OnlineProcessing.ToString());
                            break;
                        case "Offline":
                            result.SetField("ProcessingMode", ProcessingMode.OfflineProcessing.ToString());
                            break;
                    }
                }
                if (terminal != null)
                {
                    result.SetField("AcquirerRef", terminal.STAN);
                }
                if (auth != null)
                {
                    result.SetField("CardPAN", auth.CardPAN);
                    result.SetField("CardExpiry", auth.CardExpiry);
                    result.SetField("TimeStamp", auth.TimeStamp);
                    result.SetField("AuthCode", auth.ApprovalCode);
                }
                if (csr.AmountInfo != null)
                {
                    result.SetField("FinalAmount", csr.AmountInfo.TotalAmount);
                    if (csr.AmountInfo.TipAmount != null)
                    {
                        result.SetField("TerminalTipAmount", (Decimal)csr.AmountInfo.TipAmount);
                    }
                }
                if (track2 != null)
                {
                    result.SetField("Track2Data", track2);
                }
                if (sessionState_.AppliedCardRestrictionIndex >= 0)
                {
                    result.SetField("CardRestrictionIndex", sessionState_.AppliedCardRestrictionIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the required Result and ResultText fields depending on the IFSF overall result given.
        /// </summary>
        static void SetTransactionResult(string ifsfResult, FieldCollection fields)
        {
            // Success and Failure set only Result. The other known values also set a fixed
            // ResultText. Unknown values become SystemError, with the raw value quoted in the
            // text.
            switch (ifsfResult)
            {
                case "Success":
                    fields.SetField("Result", TransactionResult.Success.ToString());
                    break;
                case "PartialFailure":
                    fields.SetField("Result", TransactionResult.PartialError.ToString());
                    fields.SetField("ResultText", "A partial failure was detected.");
                    break;
                case "Failure":
                    fields.SetField("Result", TransactionResult.Error.ToString());
                    break;
                case "DeviceUnavailable":
                    fields.SetField("Result", TransactionResult.SystemError.ToString());
                    fields.SetField("ResultText", "A device was unavailable");
                    break;
                case "Aborted":
                    fields.SetField("Result", TransactionResult.Cancelled.ToString());
                    fields.SetField("ResultText", "The transaction was cancelled.");
                    break;
                case "TimedOut":
                    fields.SetField("Result", TransactionResult.Timedout.ToString());
                    fields.SetField("ResultText", "The transaction timed out.");
                    break;
                case "Busy":
                    fields.SetField("Result", TransactionResult.Busy.ToString());
                    fields.SetField("ResultText", "The terminal is busy. Try again later.");
                    break;
                default:
                    fields.SetField("Result", TransactionResult.SystemError.ToString());
                    fields.SetField("ResultText", String.Format("A system error occurred ({0}).", ifsfResult));
                    break;
            }
        }

        /// <summary>
        /// Handles the request completion depending on the overall result in the
        /// response to the Terminal.
        /// </summary>
        void CompleteRequest(IFSFResponse terminalResponse)
        {
            try
            {
                if (terminalResponse != null)
                {
                    // Handle preauths specially - they can choose to reuse a preauth
                    bool isPreauth = false;
                    // isPreauth is passed to ForgetTx in the three cases below.
                    if (terminalResponse.RequestType == "CardPreAuthorisation")
                    {
                        isPreauth = true;
                    }

                    switch (terminalResponse.OverallResult)
                    {
                        // For LoggedOut, Busy and DeviceUnavailable the journal entry is forgotten
                        // rather than completed. The session ends as LogonRequired, Busy or
                        // DeviceNotReady without setting response_.
                        case "LoggedOut":
                            logger_.LogDebug("Forgetting transaction - result was '{0}'", terminalResponse.OverallResult);
                            journal_.ForgetTx(posRequestID_, isPreauth);
                            EndSession(ServiceRequestResult.LogonRequired);
                            break;
                        case "Busy":
                            logger_.LogDebug("Forgetting transaction - result was '{0}'", terminalResponse.OverallResult);
                            journal_.ForgetTx(posRequestID_, isPreauth);
                            EndSession(ServiceRequestResult.Busy);
                            break;
                        case "DeviceUnavailable":
                            logger_.LogDebug("Forgetting transaction - result was '{0}'", terminalResponse.OverallResult);
                            journal_.ForgetTx(posRequestID_, isPreauth);
                            EndSession(ServiceRequestResult.DeviceNotReady);
                            break;
                        default:
                            // Convert response back to field collection and send it back
                            response_ = ConvertResponseToFields(terminalResponse);

                            // Get the preauth stan so that it can be repeated without having to obtain it again
                            if (terminalResponse.RequestType == "CardPreAuthorisation")
                            {
                                // The cast expects a card-service reply for pre-authorisations.
                                // Any exception here ends the session as SystemError through the
                                // catch below.
                                IFSFCardServiceResponse csr = (IFSFCardServiceResponse)terminalResponse;
                                TerminalInfo ti = csr.TerminalInfo;
                                if (ti != null)
                                {
                                    // Stored under terminalRequestID_, the key
                                    // PreProcessTransaction gave the account when it was opened.
                                    journal_.UpdateAccount(terminalRequestID_, ti.STAN);
                                }
                            }
                            else if (terminalResponse.RequestType == "CardFinancialAdvice")
                            {
                                // The account is closed with the terminal's response, whatever its
                                // result.
                                journal_.CloseAccount(request_.GetField<String>("AccountID"), response_);
                            }

                            // The receipt is added before CompleteTx, so the fields passed to the
                            // journal and those returned to the POS both include it.
                            AddDuplicateReceipt(response_, posRequestID_);

                            logger_.LogDebug("Completing transaction - result was '{0}'", terminalResponse.OverallResult);
                            journal_.CompleteTx(posRequestID_, response_);
                            EndSession(ServiceRequestResult.OK);
                            break;
                    }
                }
                else
                {
                    logger_.LogError("Terminal response was null");
                    EndSession(ServiceRequestResult.SystemError);
                }
            }
            catch (Exception e)
            {
                logger_.LogError("Failed to complete request - {0}", e);
                EndSession(ServiceRequestResult.SystemError);
            }
        }

        void AddDuplicateReceipt(FieldCollection response, string posRequestID)
        {
            // Any ReceiptImage field already present is replaced by the journal's duplicate
            // receipt for the given POS ID.
            response.SetField("ReceiptImage", journal_.GetDuplicateReceipt(posRequestID));
        }

        #endregion

        /// <summary>
        /// One logger shared by all sessions. Because it is static, it exists before any
        /// constructor runs.
        /// </summary>
        static ClassLogger logger_ = new ClassLogger();
    }
}
