/*
 * Handles device requests parsed from IFSF XML by running them against the terminal's console,
 * printer and journal, and returns responses through the subclass's SendXML. ProcessRequest parses
 * the text and then, under requestMutex_, checks that the POS has a request in progress and that
 * no input request is active before dispatching on the request type. Upload, output and event
 * requests are answered on the calling thread. Input requests run on a thread-pool worker so that
 * an abort request arriving later can interrupt the console action. The abort flag, the current
 * request and the current handler are shared between the caller and the worker, and closing stops
 * all further responses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GardaZo.POD;
using GardaZo.POD.Logging;
using GardaZo.POD.Encoders;
using Ixdara.Common;
using Ixdara.Common.IFSF;
using Ixdara.Vault.AdapterLibrary.Channels;
using Ixdara.Vault.AdapterLibrary.UI;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.Common;





namespace Ixdara.Vault.AdapterLibrary.Channels
{
    /// <summary>
    /// Subclasses feed incoming text to ProcessRequest and supply SendXML for outgoing responses.
    /// </summary>
    internal abstract class DeviceRequestSession
    {
        public DeviceRequestSession(ITerminalSessionState state)
        {
            state_=state;
        }


        /// <summary>
        /// The public close logs that it is forced and the protected overload closes quietly; both
        /// go through the same one-time close path.
        /// </summary>
        public virtual void Close()
        {
            InternalClose(true);
        }


        /// <summary>
        /// Receives each serialized response; it is not called once the session is closed.
        /// </summary>
        protected abstract void SendXML(string message);


        protected virtual void InternalClose()
        {
            InternalClose(false);
        }


        /// <summary>
        /// Runs only once because closed_ guards repeats. Setting abortInputNow_ means an input
        /// request that has not yet started its console action skips it, while one already running
        /// is aborted through the console.
        /// </summary>
        private void InternalClose(bool forced)
        {
            if(!closed_)
            {
                closed_=true;
            
                if(forced)
                {
                    logger_.LogDebug(@"Forcibly closing device request session");
                }

                abortInputNow_=true;

                lock(requestMutex_)
                {
                    if(currentHandler_ != null)
                    {
                        state_.Console.AbortAction();
                    }
                }
            }
        }


        /// <summary>
        /// Signature of the work that BeginAbortableRequest runs on the thread pool.
        /// </summary>
        private delegate IFSFDeviceResponse RequestHandler(IFSFDeviceRequest request);

        /// <summary>
        /// Static, so one logger is shared by all sessions.
        /// </summary>
        protected static ClassLogger logger_=new ClassLogger();

        
        /// <summary>
        /// A parse failure leaves request null, which is only logged, and no response is sent for
        /// it.
        /// </summary>
        protected void ProcessRequest(string requestText)
        {
            IFSFDeviceRequest request=null;

            try
            {
                logger_.LogDebug(@"RequestText = {0}",requestText);

                request=IFSFMessage.Parse<IFSFDeviceRequest>(requestText);
            }
            catch
            {
                logger_.LogError(@"Invalid message received - '{0}'",requestText);
            }

            // The whole dispatch is serialized, and the busy check here pairs with the clearing of
            // the same fields in RequestProcessorTask.
            lock(requestMutex_)
            {
                try
                {
                    logger_.LogDebug(@"-> {0}",request);

                    if(request != null)
                    {
                        if(state_.POSRequestInProgress)
                        {
                            // currentRequest_ is set only while an input request runs on a worker,
                            // because the other request kinds finish before the lock is released.
                            if(currentRequest_ == null)
                            {
                                // Clears any abort left over from an earlier input or from an
                                // abort that arrived between requests, which is only logged.
                                abortInputNow_=false;

                                if(request is IFSFFileUploadRequest)
                                {
                                    Send(request,ProcessUploadRequest((IFSFFileUploadRequest) request));
                                }
                                else if(request is IFSFDeviceInputAbortRequest)
                                {
                                    logger_.LogWarning(@"Abort request received between requests");
                                }
                                else if(request is IFSFDeviceInputRequest)
                                {
                                    // Returns at once; the worker thread sends the response later.
                                    BeginAbortableRequest(new RequestHandler(ProcessDeviceInputRequest),request);
                                }
                                else if(request is IFSFDeviceOutputRequest)
                                {
                                    Send(request,ProcessDeviceOutputRequest(request));
                                }
                                else if(request is IFSFDeviceEventRequest)
                                {
                                    Send(request,ProcessDeviceEventRequest(request));
                                }
                                else
                                {
                                    // Any other request type is answered with FormatError.
                                    Send(request,request.GenerateResponse("FormatError"));
                                }
                            }
                            else
                            {
                                // While input is active only an abort is acted on; the abort gets
                                // no reply here, and the worker answers the interrupted input
                                // request with Aborted.
                                if(request is IFSFDeviceInputAbortRequest)
                                {
                                    abortInputNow_=true;
                                    state_.Console.AbortAction();

                                    logger_.LogDebug(@"Abort actions completed");
                                }
                                else
                                {
                                    logger_.LogError(@"Received request whilst another request is active - ignoring request");
                                    Send(request,request.GenerateResponse("Busy"));
                                }
                            }
                        }
                        else
                        {
                            logger_.LogError(@"Received DeviceRequest when POS is not executing a request.");
                            // Device requests are refused when the POS has no request of its own
                            // in progress.
                            Send(request,request.GenerateResponse("DeviceUnavailable"));
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Exceptions from handlers run under the lock are answered with Failure for
                    // that request.
                    logger_.LogError(@"Request processing error: {0}",ex);
                    Send(request,request.GenerateResponse("Failure"));
                }
            }
        }


        /// <summary>
        /// Called while ProcessRequest holds the lock; setting both fields marks the session busy
        /// until the worker clears them.
        /// </summary>
        private void BeginAbortableRequest(RequestHandler handler,IFSFDeviceRequest request)
        {
            currentRequest_=request;
            currentHandler_=handler;
            
            ThreadPool.QueueUserWorkItem(RequestProcessorTask);
        }


        private void RequestProcessorTask(object unused)
        {
            try
            {
                IFSFDeviceRequest currentRequest=null;

                // Copied to a local so the response still goes to the processed request after the
                // shared fields are cleared.
                currentRequest=currentRequest_;

                IFSFDeviceResponse response=currentHandler_(currentRequest);

                lock(requestMutex_)
                {
                    // Cleared under the lock before the response is sent, so the next request can
                    // be accepted as soon as the reply goes out.
                    this.currentRequest_=null;
                    this.currentHandler_=null;
                }

                Send(currentRequest,response);
            }
            catch(Exception ex)
            {
                logger_.LogError(@"Unexpected exception - {0}",ex);
            }
        }


        /// <summary>
        /// Works in two passes. The first applies every CashierDisplay command, which may set the
        /// provisional transaction result. The second pass prints, so receipts carry the result
        /// from the same request whatever order the commands arrive in.
        /// </summary>
        private IFSFDeviceResponse ProcessDeviceOutputRequest(IFSFDeviceRequest request)
        {
            IFSFDeviceOutputRequest outputRequest=(IFSFDeviceOutputRequest) request;
            IFSFDeviceOutputResponse response=new IFSFDeviceOutputResponse(outputRequest,"Success");

            List<OutputCommand> commands=outputRequest.OutputCommands;

            foreach(OutputCommand command in commands)
            {
                switch(command.Target)
                { 
                    case("CashierDisplay"):
                    {
                        // A present result other than "Approved" or "Declined" becomes Error; an
                        // absent one keeps the value from earlier requests.
                        if(command.Properties["TransactionResult"] != null)
                        {
                            if(command.Properties["TransactionResult"] == "Approved")
                            {
                                state_.ProvisionalTransactionResult=TransactionResult.Approved;
                            }
                            else if(command.Properties["TransactionResult"] == "Declined")
                            {
                                state_.ProvisionalTransactionResult=TransactionResult.Declined;
                            }
                            else
                            {
                                state_.ProvisionalTransactionResult=TransactionResult.Error; 
                            }
                        }

                        DisplayOutputAction displayAction=new DisplayOutputAction(command.ToString(),TimeSpan.FromSeconds(0));
                        state_.Console.ExecuteAction(displayAction);
                        // Keeps the last displayed text as the final message; input requests reset
                        // it to null.
                        state_.FinalMessage=command.ToString();

                        break;
                    }
                }
            }

            foreach(OutputCommand command in commands)
            {
                switch(command.Target)
                { 
                    case("Printer"):
                    case("PrinterReceipt"):
                    {
                        // One failed print makes the whole response Failure, but the remaining
                        // commands are still processed.
                        if(!PrintImage(command))
                        {
                            response=new IFSFDeviceOutputResponse(outputRequest,"Failure");
                        }

                        break;
                    }
                    case("PrinterJournal"):
                    {
                        // Journal output is recorded against the request ID instead of being
                        // printed.
                        state_.Journal.RecordReceipt(outputRequest.RequestID,command.ToString());
                        break;
                    }
                }
            }

            return response;
        }



        /// <summary>
        /// Checks card restrictions for CardRead and OfflineTransaction events; every other event
        /// type is answered with Success.
        /// </summary>
        private IFSFDeviceResponse ProcessDeviceEventRequest(IFSFDeviceRequest request)
        {
            IFSFDeviceEventResponse response=null;
            IFSFDeviceEventRequest eventRequest=(IFSFDeviceEventRequest) request;

            string card=eventRequest.CardPAN;

            logger_.LogDebug(@"Received Event ({0},{1})",eventRequest.EventType,card);

            switch(eventRequest.EventType)
            {
                case("CardRead"):
                {
                    // Keeps at most the first six characters of the PAN as the print prefix, so
                    // "4921123456" gives "492112" and a four-character PAN is kept whole; a
                    // missing PAN clears the prefix.
                    state_.PrefixOfLastCard=(card != null) ? card.Substring(0,Math.Min(card.Length,6)) : null;

                    // With no PAN there is nothing to check, so the event succeeds; otherwise a
                    // failed restriction check answers Aborted.
                    if(card == null || state_.CheckCardRestrictions(card,PermittedTransactionType.Payment))
                    {
                        response=new IFSFDeviceEventResponse(eventRequest,"Success");
                    }
                    else
                    {
                        logger_.LogDebug(@"Aborting - card restriction rule #{0} applied.",state_.AppliedCardRestrictionIndex);

                        response=new IFSFDeviceEventResponse(eventRequest,"Aborted");
                    }

                    break;
                }

                case("OfflineTransaction"):
                {
                    state_.PrefixOfLastCard=(card != null) ? card.Substring(0,Math.Min(card.Length,6)) : null;

                    // Offline transactions are checked against both the payment and the
                    // pre-authorisation transaction types.
                    if(card == null || state_.CheckCardRestrictions(card,PermittedTransactionType.Payment,PermittedTransactionType.PreAuthorisation))
                    {
                        response=new IFSFDeviceEventResponse(eventRequest,"Success");
                    }
                    else
                    {
                        logger_.LogDebug(@"Aborting - card restriction rule #{0} applied.",state_.AppliedCardRestrictionIndex);

                        response=new IFSFDeviceEventResponse(eventRequest,"Aborted");
                    }

                    break;
                }
                
                default:
                {
                    response=new IFSFDeviceEventResponse(eventRequest,"Success");
                    break;
                }
            }

            return response;
        }


        /// <summary>
        /// Maps the target to a print type: Printer gives Both, PrinterReceipt gives Receipt, and
        /// anything else gives Journal. It passes the provisional result and the card prefix set by
        /// earlier requests.
        /// </summary>
        private bool PrintImage(OutputCommand output)
        {
            bool retVal=false;

            switch(output.Target)
            {
                case("Printer"):
                {
                    retVal=state_.Printer.Print(output.ToString(),PrintType.Both,state_.ProvisionalTransactionResult,state_.PrefixOfLastCard);
                    break;
                }
                case("PrinterReceipt"):
                {
                    retVal=state_.Printer.Print(output.ToString(),PrintType.Receipt,state_.ProvisionalTransactionResult,state_.PrefixOfLastCard);
                    break;
                }
                default:
                {
                    retVal=state_.Printer.Print(output.ToString(),PrintType.Journal,state_.ProvisionalTransactionResult,state_.PrefixOfLastCard);
                    break;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Runs on the worker thread. It builds a dialog from the input command and starts it
        /// unless an abort has already arrived. It then blocks until the console finishes and maps
        /// the dialog result to an IFSF response.
        /// </summary>
        private IFSFDeviceResponse ProcessDeviceInputRequest(IFSFDeviceRequest request)
        {
            IFSFDeviceInputResponse response=null;
            IFSFDeviceInputRequest inputRequest=(IFSFDeviceInputRequest) request;

            // Cleared so that a display from an earlier output request is not taken as this
            // request's final message.
            state_.FinalMessage=null;

            try
            {
                bool aborted=false;
                
                OutputCommand displayCommand=inputRequest.CashierDisplayPrompt;
                InputCommand inputCommand=inputRequest.CashierInputCommand;

                DialogAction dialogAction=null;

                switch(inputCommand.Command)
                {
                    case("GetAmount"):
                    case("GetDecimals"):
                    {
                        // Entry with decimal places starts at "0", while whole-number entry starts
                        // empty.
                        if(inputCommand.DecimalPlaces > 0)
                        {   
                            dialogAction=new DecimalEntryAction(displayCommand.ToString(),@"0",inputCommand.MinLength,inputCommand.MaxLength,inputCommand.DecimalPlaces);
                        }
                        else
                        {   
                            dialogAction=new NumericEntryAction(displayCommand.ToString(),@"",inputCommand.MinLength,inputCommand.MaxLength);
                        }
                        break;
                    }

                    case("GetChar"):
                    {
                        dialogAction=new GeneralEntryAction(displayCommand.ToString(),"",inputCommand.MinLength,inputCommand.MaxLength);
                        break;
                    }

                    case("GetMenu"):
                    {
                        // The first display line becomes the menu title, and each later line
                        // becomes an option tagged with its MenuItem, which is returned as the
                        // selection.
                        MenuAction menuAction=new MenuAction(displayCommand.Lines[0].Text); 

                        for(int i=1; i < displayCommand.Lines.Count; i++)
                        {
                            menuAction.AddMenuOption(displayCommand.Lines[i].Text,displayCommand.Lines[i].MenuItem);
                        }

                        dialogAction=menuAction;
                        break;
                    }

                    case("GetConfirmation"):
                    {
                        dialogAction=new BooleanChoiceAction(displayCommand.ToString()); 
                        break;
                    }

                    case("GetAnyKey"):
                    {
                        dialogAction=new AcknowledgementAction(displayCommand.ToString(),inputCommand.Timeout);
                        break;
                    }
                }

                if(dialogAction != null)
                {
                    // Only a positive, finite timeout overrides the dialog's own; zero or
                    // TimeSpan.MaxValue keep the default.
                    if(inputCommand.Timeout > TimeSpan.Zero && inputCommand.Timeout < TimeSpan.MaxValue)
                    {
                        dialogAction.Timeout=inputCommand.Timeout;
                    }
                }

                // The flag is checked and the action started under the same lock that the abort
                // path uses, so an abort either prevents the start or finds the running action to
                // abort.
                lock(requestMutex_)
                {
                    if(!abortInputNow_)
                    {
                        state_.Console.BeginAction(dialogAction);
                    }
                    else
                    {
                        logger_.LogDebug(@"Input action aborted before execution");
                        aborted=true;
                    }
                }
                
                if(!aborted)
                {
                    // Blocks outside the lock so that an abort request can be processed meanwhile.
                    state_.Console.WaitForAction();

                    switch(dialogAction.Result)
                    {
                        case ActionResult.Completed:
                            response=new IFSFDeviceInputResponse(inputRequest,@"Success",GetInputResult(dialogAction));
                            break;
                        case ActionResult.Cancelled:
                        // A cancel by the user and an abort are both reported as Aborted.
                        case ActionResult.Aborted:
                            response=new IFSFDeviceInputResponse(inputRequest,@"Aborted");
                            break;
                        case ActionResult.TimedOut:
                            response=new IFSFDeviceInputResponse(inputRequest,@"TimedOut");
                            break;
                        default:
                            response=new IFSFDeviceInputResponse(inputRequest,@"Failure");
                            break;
                    }

                    state_.Console.Dim();
                }
                else
                {
                    response=new IFSFDeviceInputResponse(inputRequest,@"Aborted");
                }
            }
            catch(Exception ex)
            {
                // Errors during entry are reported as Failure instead of reaching the worker's
                // handler.
                logger_.LogError(@"Data entry exception detected - {0}",ex);
                response=new IFSFDeviceInputResponse(inputRequest,@"Failure");
            }

            return response;
        }


        /// <summary>
        /// Turns a completed dialog into text. Subclasses of DataEntryAction (not the base type
        /// itself) give their entered text, yes/no dialogs give "Y" or "N", and menus give the
        /// selected tag. Anything else, or any dialog that did not complete, gives null.
        /// </summary>
        private static string GetInputResult(DialogAction action)
        {
            string result=null;

            if(action.Result == ActionResult.Completed)
            {
                if(action.GetType().IsSubclassOf(typeof(DataEntryAction)))
                {
                    result=((DataEntryAction) action).DataEntryText;
                }
                else if(action is BooleanChoiceAction)
                {
                    result="N";
                    
                    if(((BooleanChoiceAction) action).Choice == BooleanChoice.Yes)
                    {
                        result="Y";
                    }
                }
                else if(action is MenuAction)
                {
                    result=((MenuAction) action).GetSelectedTag<string>();
                }
            }

            return result;
        }


        /// <summary>
        /// Rebuilds a file from blocks sent across several requests. Block 0 allocates a buffer of
        /// the declared size and records the CRC, the timestamp and its own length as the block
        /// size. Each block is copied at BlockIndex times that block size, so a 2500-byte file in
        /// 1024-byte blocks fills 0, 1024 and 2048, and the last 452 bytes end at 2500.
        /// </summary>
        private IFSFFileUploadResponse ProcessUploadRequest(IFSFFileUploadRequest request)
        {
            IFSFFileUploadResponse response=new IFSFFileUploadResponse(request,"Success");
            BlockInfo blockInfo=request.BlockInfo;

            if(blockInfo.BlockIndex == 0)
            {
                if(blockInfo.FileSize < 0)
                {
                    logger_.LogDebug(@"Download failed - invalid file size {0}",blockInfo.FileSize);
                    uploadedFile_=null;
                    return new IFSFFileUploadResponse(request,"Aborted");
                }

                uploadedFile_=new ByteArray(blockInfo.FileSize);
                fileCRC_=blockInfo.FileCRC.Value;
                fileTimestamp_=blockInfo.Timestamp;
                blockSize_=blockInfo.Block.Count;
                
                logger_.LogDebug(@"Initiating download of file '{0}' - timestamp={1} size={2} CRC={3}",blockInfo.Filename,fileTimestamp_,uploadedFile_.Count,fileCRC_);
            }

            // Rejects a block that arrives before block 0, has a negative index or would run past
            // the buffer; the long multiplication avoids int overflow. A rejection discards the
            // partial file, so the upload must restart from block 0.
            if(uploadedFile_ == null || blockInfo.BlockIndex < 0 || (long) blockInfo.BlockIndex * blockSize_ + blockInfo.Block.Count > uploadedFile_.Count)
            {
                logger_.LogDebug(@"Download failed - block {0} does not fit within the file",blockInfo.BlockIndex);
                uploadedFile_=null;
                return new IFSFFileUploadResponse(request,"Aborted");
            }

            blockInfo.Block.CopyInto(uploadedFile_,blockInfo.Block.Count,0,blockInfo.BlockIndex * blockSize_);

            // Completion is decided by the index of the last block, not by counting the blocks
            // received.
            if(blockInfo.BlockIndex == blockInfo.TotalBlocks-1)
            {
                logger_.LogDebug(@"Uploaded last block of {0} bytes",blockInfo.Block.Count);

                uint uploadCRC=CRC32.Compute(uploadedFile_.Bytes);

                // The file is saved only when the CRC matches; on a mismatch the response is
                // Aborted and nothing is saved.
                if(uploadCRC == fileCRC_)
                {
                    state_.Journal.SavePOSFile(fileTimestamp_,uploadedFile_);
                    uploadedFile_=null;
                    logger_.LogDebug(@"Download complete - CRC matches");
                }
                else
                {
                    logger_.LogDebug(@"Download failed - CRC mismatch (CRC was {0})",uploadCRC);
                    response=new IFSFFileUploadResponse(request,"Aborted");
                }
            }

            return response;
        }

        
        /// <summary>
        /// A null response is only logged, and responses after close are dropped, for example from
        /// an input request that finishes after the session closes.
        /// </summary>
        private void Send(IFSFRequest request,IFSFResponse response)
        {
            if(response == null)
            {
                logger_.LogDebug(@"Ignoring sequence ID '{0}'",request.SequenceID);
            }
            else
            {
                if(!closed_)
                {
                    logger_.LogDebug(@"<= {0}",response);

                    SendXML(response.GetXmlString());
                }
            }
        }
        
        
        private ITerminalSessionState state_;

        /// <summary>
        /// Buffer for the file being assembled; null when no upload is in progress or after a
        /// rejected block.
        /// </summary>
        private ByteArray uploadedFile_;
        private uint fileCRC_;
        private DateTime fileTimestamp_;
        /// <summary>
        /// Length of block 0, used as the stride for every later block.
        /// </summary>
        private int blockSize_;

        /// <summary>
        /// Guards the busy fields, the abort flag check and the starting or aborting of console
        /// actions.
        /// </summary>
        private object requestMutex_=new object();
        /// <summary>
        /// Set by abort requests and by close, and cleared when a new request is accepted.
        /// </summary>
        private bool abortInputNow_=false;
        /// <summary>
        /// Non-null while an input request runs on the worker; ProcessRequest treats the session as
        /// busy then.
        /// </summary>
        private IFSFDeviceRequest currentRequest_=null;
        private RequestHandler currentHandler_=null;

        private bool closed_=false;
    }
}
