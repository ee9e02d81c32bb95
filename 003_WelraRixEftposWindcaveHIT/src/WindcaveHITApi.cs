/*
 * Talks to a HIT payment terminal endpoint by HTTP POST: it sends XML requests built from the
 * stored credentials and terminal settings, and turns each XML reply into an IbisResponse.
 * Initialise checks the settings, but nothing forces callers to run it before sending requests. A
 * Purchase or Refund starts a transaction, and WaitForStatusComplete then polls the same
 * transaction reference with Status requests until the reply reports completion or the optional
 * time limit passes. Button and receipt requests answer terminal prompts and fetch receipts. Every
 * request goes through ExecuteRequest and Execute, and the host learns of progress, log text and
 * receipts only through the three events.
 */
using WelraRix.Eftpos.Base;
using WelraRix.Eftpos.WindcaveHIT.Extensions;
using WelraRix.Eftpos.WindcaveHIT.Helpers;
using WelraRix.Eftpos.WindcaveHIT.Models;
using RestSharp;
using RestSharp.Serialization.Xml;
using RestSharp.Serializers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using static WelraRix.Eftpos.Base.EftposControllerBase;
using static WelraRix.Eftpos.WindcaveHIT.WindcaveHITController;

namespace WelraRix.Eftpos.WindcaveHIT
{
    //https://onlinestore.windcave.com/media/1080/7.04.166%20-%20HIT%20Interface.pdf
    public class WindcaveHITApi
    {
        #region Public EventHandlers

        /// <summary>
        /// Receives each outgoing request XML with the API key masked, the raw XML of each status
        /// reply, and polling progress messages.
        /// </summary>
        public event EventHandler<TextEventArgs> LogEvent;
        /// <summary>
        /// Raised during polling with the terminal's display lines and button captions, so the host
        /// can mirror the terminal screen.
        /// </summary>
        public event EventHandler<TextEventArgs> StatusUpdateEvent;
        /// <summary>
        /// Raised during polling only when a non-blank receipt text differs from the last one
        /// raised in that wait, so repeated polls do not print the same receipt twice.
        /// </summary>
        public event EventHandler<PrintReceiptEventArgs> PrintReceiptEvent;

        #endregion Public EventHandlers

        #region EventHandlerMethods

        protected virtual void OnPrintReceipt(string receiptText)
        {
            PrintReceiptEventArgs arg = new PrintReceiptEventArgs(receiptText);
            PrintReceiptEvent?.Invoke(this, arg);
        }

        /// <summary>
        /// Only the first TextEventArgs field carries the text; the display and button fields are
        /// empty strings and the recovery flag is false.
        /// </summary>
        protected virtual void OnLog(string text)
        {
            var args = new TextEventArgs(text, "", "", "", false);
            LogEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Converts the polling state into TextEventArgs in the same field order that OnLog uses,
        /// with IbisText holding the optional extra message.
        /// </summary>
        protected virtual void OnStatusUpdate(CheckStatusArgs args)
        {
            var textArgs = new TextEventArgs(args.IbisText, args.DisplayLines, args.Button1Text, args.Button2Text, args.IsRecovery);
            StatusUpdateEvent?.Invoke(this, textArgs);
        }

        #endregion EventHandlerMethods

        #region Windcave Parameter

        /// <summary>
        /// Custom format for amounts sent to the terminal; for example 12.5m formats as "12.50".
        /// </summary>
        public const string Format_Money = "#.#0";

        /// <summary>
        /// Values sent as the TxnType field; transaction requests convert them with GetDescription,
        /// while button and receipt requests use ToString.
        /// </summary>
        public enum eTxnType
        {
            Unknown = 0,
            Purchase = 1,
            Validate = 2,
            Auth = 3,
            Refund = 4,
            Status = 5,

            /// <summary>
            /// UI is the transaction type that will elicit a button from the hit.
            /// </summary>
            UI = 6,

            Receipt = 7
        }

        /// <summary>
        /// The Description text of the pressed button is sent as the button request's Name, for
        /// example Button1 sends "B1".
        /// </summary>
        public enum eButtonPressed
        {
            [Description("Unknown")]
            Unknown = 0,

            [Description("B1")]
            Button1 = 1,

            [Description("B2")]
            Button2 = 2
        }

        public enum eButtonValue
        {
            [Description("Not set")]
            NotSet = 0,

            [Description("YES")]
            Yes = 1,

            [Description("NO")]
            No = 2,

            [Description("CANCEL")]
            Cancel = 3
        }

        /// <summary>
        /// Sent as its numeric value in the receipt request's DuplicateFlag, so
        /// DuplicateReceiptText becomes "1".
        /// </summary>
        public enum eDuplicateReceiptText
        {
            NoDuplicateText=0,
            DuplicateReceiptText = 1
        }

        /// <summary>
        /// Sent as its numeric value in ReceiptType, so CustomerCopy becomes "2".
        /// </summary>
        public enum eReceiptType
        {
            NotSet = 0,
            MerchantCopyWithSig = 1,
            CustomerCopy = 2,
            MerchantCopy = 3
        }

        public enum eTxnStatusId
        {
            [Description("Idle")]
            Idle = 1,

            [Description("Present Or Insert Card")]
            PresentOrInsertCard = 2,

            [Description("Select Account")]
            SelectAccount = 3,

            [Description("Select App")]
            SelectApp = 4,

            [Description("Enter Pin")]
            EnterPin = 5,

            [Description("Processing")]
            Processing = 6,

            [Description("Verifying Signature")]
            VerifyingSignature = 7,

            [Description("Display Result")]
            DisplayResult = 8
        }

        #endregion Windcave Parameter

        #region Properties

        private string BaseUrl { get; set; }

        private string TillName { get; set; }

        private string IbisSystemCode { get; set; }

        private string ApiUsername { get; set; }

        private string ApiKey { get; set; }

        private string UniqueTerminalId { get; set; }

        private string CurrencyCodeISO4217 { get; set; }

        /// <summary>
        /// Upper limit for WaitForStatusComplete when the caller asks for a timeout; it is not
        /// applied to a single HTTP call.
        /// </summary>
        private int MaxWaitPollSeconds { get; set; }

        #endregion Properties

        /// <summary>
        /// Copies the values and does no validation; blank or malformed values are reported only by
        /// Initialise.
        /// </summary>
        public WindcaveHITApi(string baseUrl, SettingsObj settings, string ibisSystemCode, int maxWaitPollSeconds)
        {
            BaseUrl = baseUrl;
            TillName = settings.TillName;
            IbisSystemCode = ibisSystemCode;
            ApiUsername = settings.ApiUsername;
            ApiKey = settings.ApiKey;
            UniqueTerminalId = settings.TerminalId;
            CurrencyCodeISO4217 = settings.CurrencyCodeISO4217;
            MaxWaitPollSeconds = maxWaitPollSeconds;
        }

        /// <summary>
        /// Gathers every problem instead of stopping at the first, so two missing values give two
        /// lines under one heading. The URL format is checked only when the URL is not blank.
        /// </summary>
        public bool Initialise(out string errorMsg)
        {
            StringBuilder sbb = new StringBuilder();
            if (string.IsNullOrWhiteSpace(BaseUrl))
            {
                sbb.AppendLine("The url for the Windcave HIT api has not been specified.");
            }
            else if (!IsValidBaseUrl())
            {
                sbb.AppendLine(string.Format("The url for Windcave HIT (" + BaseUrl + ") appears to be invalid."));
            }
            if (string.IsNullOrWhiteSpace(ApiKey))
            {
                sbb.AppendLine("The key for the Windcave HIT api has not been specified.");
            }
            if (string.IsNullOrWhiteSpace(ApiUsername))
            {
                sbb.AppendLine("The user name for the Windcave HIT api has not been specified.");
            }
            if (string.IsNullOrWhiteSpace(UniqueTerminalId))
            {
                sbb.AppendLine("The Station id for the Windcave terminal that is being used has not been specified.");
            }
            // The heading is inserted only after all checks have run, so that it sits at the top
            // of the message.
            if (sbb.Length > 0)
            {
                sbb.Insert(0, "The following issues were found with the settings:" + System.Environment.NewLine);
                errorMsg = sbb.ToString();
                return false;
            }
            errorMsg = "";
            return true;
        }

        public string VersionInfo
        {
            get
            {
                string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                return "EXPL-WH-" + assemblyVersion;
            }
        }

        /// <summary>
        /// Needs an absolute URI with an http or https scheme; a relative path or an ftp URL fails.
        /// </summary>
        public bool IsValidBaseUrl()
        {
            return Uri.TryCreate(BaseUrl, UriKind.Absolute, out Uri url) && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Blocks the calling thread. Each pass sends one Status request, raises any new receipt,
        /// and then either stops or sleeps two seconds. Without UseTimeout it stops only when a
        /// reply is complete. With UseTimeout the elapsed time is checked after each request, so
        /// the wait can overrun MaxWaitPollSeconds by one request. It returns the last reply, which
        /// is incomplete if the wait timed out.
        /// </summary>
        public IbisResponse WaitForStatusComplete(CheckStatusArgs argument)
        {
            // this will keep polling for the outcome of the final transation.
            // The transaction should be complete by then.
            // This is to prevent the transaction being sent more than once.
            Stopwatch sw = Stopwatch.StartNew();
            bool keepRunning = true;
            int polls = 0;
            IbisResponse ibisResponse = null;
            string lastReceiptText = "";
            while (keepRunning)
            {
                OnLog("In polling loop.Calling SendStatusRequest");
                // SendStatusRequest catches its own exceptions and returns a response holding
                // UnexpectedError, so a failed poll does not end the loop by throwing.
                ibisResponse = SendStatusRequest(argument.TxnRef, argument.IbisSaleId);
                ibisResponse.IsRecovery = argument.IsRecovery;
                OnLog(ibisResponse.WindcaveXMLResponse);
                // On completion the status is shown with no extra message, and no receipt is
                // raised from this final reply.
                if (ibisResponse.IsComplete)
                {
                    OnLog(string.Format("Response is Complete.Elapsed Seconds:{0}", sw.Elapsed.TotalSeconds));
                    ShowStatus(ibisResponse);
                    break;
                }
                // Compares with the last raised text, so a receipt that stays the same across
                // several polls is printed once.
                if (!string.IsNullOrWhiteSpace(ibisResponse.ReceiptText) && ibisResponse.ReceiptText != lastReceiptText)
                {
                    lastReceiptText = ibisResponse.ReceiptText;
                    OnPrintReceipt(ibisResponse.ReceiptText);
                }
                keepRunning = true;
                if (keepRunning && argument.UseTimeout)
                {
                    // Once the limit is passed, the last reply is shown and the loop ends without
                    // sleeping again.
                    if (sw.Elapsed.TotalSeconds > MaxWaitPollSeconds)
                    {
                        ShowStatus(ibisResponse);
                        OnLog(string.Format("Max Wait on polling of {0} seconds reached. Stopping polling loop.", MaxWaitPollSeconds));
                        keepRunning = false;
                    }
                }
                if (keepRunning)
                {
                    string extraMsg;
                    if (argument.UseTimeout)
                    {
                        // Elapsed time is truncated to whole seconds: with a 30 second limit and
                        // 12.7 s elapsed, 30 - 12 gives 18. It is clamped so it never shows a
                        // negative count.
                        int remaining = MaxWaitPollSeconds - (int)sw.Elapsed.TotalSeconds;
                        if (remaining < 0)
                        {
                            remaining = 0;
                        }
                        extraMsg = string.Format("Transaction outcome check will stop in {0} seconds.", remaining);
                        ShowStatus(ibisResponse, extraMsg);
                    }
                    else
                    {
                        // The dot count runs 1 to 10, and on the eleventh pass it resets to 0, so
                        // the message visibly changes on every poll even when the terminal display
                        // does not.
                        polls++;
                        if (polls > 10)
                        {
                            polls = 0;
                        }
                        extraMsg = "The transaction is still in progress with an unknown outcome." + new string('.', polls);
                        ShowStatus(ibisResponse, extraMsg);
                    }
                    OnLog("In polling loop.Outcome still pending.Sleeping thread for 2 seconds.");
                    // Fixed two second gap between Status requests.
                    Thread.Sleep(2000);
                }
            }
            return ibisResponse;
        }

        /// <summary>
        /// Carries the recovery flag from the response, which WaitForStatusComplete copied from the
        /// caller's arguments.
        /// </summary>
        private void ShowStatus(IbisResponse response, string extraMsg = null)
        {
            CheckStatusArgs arg = new CheckStatusArgs()
            {
                IbisText = extraMsg,
                DisplayLines = response.DisplayLines,
                IsRecovery =  response.IsRecovery,
                Button1Text = response.Button1Text,
                Button2Text = response.Button2Text
            };

            OnStatusUpdate(arg);
        }

        /// <summary>
        /// Reuses the sale's transaction reference and merchant reference, so the reply describes
        /// the transaction already sent and not a new one.
        /// </summary>
        private IbisResponse SendStatusRequest(string txnRef, int ibisSaleId)
        {
            try
            {
                var txnRequest = CreateTransactionRequest(ibisSaleId, txnRef, eTxnType.Status);
                return ExecuteRequest(txnRequest);
            }
            catch (Exception ex)
            {
                // Wraps an empty WindcaveHITResponse so callers always get a non-null
                // IbisResponse, with the failure text in UnexpectedError.
                IbisResponse ibisResponse = new IbisResponse(new WindcaveHITResponse());
                ibisResponse.UnexpectedError = ex.GetBaseException().Message;
                OnLog("Unexpected error in Status request:" + ibisResponse.UnexpectedError);
                return ibisResponse;
            }
        }

        /// <summary>
        /// Answers a terminal prompt. Each press gets a fresh GUID as its TxnRef, unlike
        /// transaction and status requests, which reuse the caller's reference. Exceptions are
        /// turned into a response carrying UnexpectedError.
        /// </summary>
        public IbisResponse SendButtonRequest(eButtonPressed buttonPressed, string buttonText)
        {
            try
            {
                var buttonRequest = new WindcaveButtonRequest
                {
                    User = ApiUsername,
                    Key = ApiKey,
                    Station = UniqueTerminalId,
                    TxnType = eTxnType.UI.ToString(),
                    Name = buttonPressed.GetDescription(),
                    UiType = "Bn",
                    Val = buttonText,
                    TxnRef = Guid.NewGuid().ToString()
                };
                return ExecuteRequest(buttonRequest);
            }
            catch (Exception ex)
            {
                IbisResponse ibisResponse = new IbisResponse(new WindcaveHITResponse());
                ibisResponse.UnexpectedError = ex.GetBaseException().Message;
                OnLog("Unexpected error in Status request:" + ibisResponse.UnexpectedError);
                return ibisResponse;
            }
        }

        /// <summary>
        /// Uses the caller's transaction reference to select the transaction whose receipt is
        /// wanted. Exceptions come back as a response with UnexpectedError instead of being thrown.
        /// </summary>
        public IbisResponse SendReceiptRequest(eReceiptType receiptType, eDuplicateReceiptText duplicateFlag, string txnRef)
        {
            try
            {
                var receiptRequest = new WindcaveReceiptRequest
                {
                    User = ApiUsername,
                    Key = ApiKey,
                    Station = UniqueTerminalId,
                    TxnType = eTxnType.Receipt.ToString(),
                    DuplicateFlag = ((int)duplicateFlag).ToString(),
                    ReceiptType = ((int)receiptType).ToString(),
                    TxnRef = txnRef
                };
                return ExecuteRequest(receiptRequest);
            }
            catch (Exception ex)
            {
                IbisResponse ibisResponse = new IbisResponse(new WindcaveHITResponse());
                ibisResponse.UnexpectedError = ex.GetBaseException().Message;
                OnLog("Unexpected error in Status request:" + ibisResponse.UnexpectedError);
                return ibisResponse;
            }
        }

        /// <summary>
        /// The amount goes as text in Format_Money. Any failure, including an unsuccessful HTTP
        /// status, comes back through CreateErrorResponse with the base URL appended.
        /// </summary>
        public IbisResponse Refund(decimal refundAmount, string txnRef, int ibisSaleId)
        {
            try
            {
                var txnRequest = CreateTransactionRequest(ibisSaleId, txnRef, eTxnType.Refund);
                txnRequest.Amount = refundAmount.ToString(Format_Money);
                return ExecuteRequest(txnRequest);
            }
            catch (Exception ex)
            {
                return CreateErrorResponse(ex);
            }
        }

        public IbisResponse Purchase(decimal purchaseAmount, decimal cashoutAmount, string txnRef, int ibisSaleId)
        {
            try
            {
                var txnRequest = CreateTransactionRequest(ibisSaleId, txnRef, eTxnType.Purchase);
                txnRequest.Amount = purchaseAmount.ToString(Format_Money);
                // A cash-out of zero or less leaves AmountCash unset, so only the purchase amount
                // is sent.
                if (cashoutAmount > 0)
                {
                    txnRequest.AmountCash = cashoutAmount.ToString(Format_Money);
                }
                return ExecuteRequest(txnRequest);
            }
            catch (Exception ex)
            {
                return CreateErrorResponse(ex);
            }
        }

        /// <summary>
        /// Uses the innermost exception's message and appends the configured base URL, to help
        /// trace connection problems back to the setting.
        /// </summary>
        private IbisResponse CreateErrorResponse(Exception ex)
        {
            IbisResponse ibisResponse = new IbisResponse(new WindcaveHITResponse());
            ibisResponse.UnexpectedError = ex.GetBaseException().Message + Environment.NewLine + "BaseUrl: " + BaseUrl;
            return ibisResponse;
        }

        /// <summary>
        /// The request serialises itself to XML, and that string is sent as the raw application/xml
        /// body. The XmlSerializer set here is therefore not what produces the body.
        /// </summary>
        private IbisResponse ExecuteRequest(WindcaveRequest_Base request)
        {
            RestRequest restRequest = new RestRequest(Method.POST);
            restRequest.RequestFormat = DataFormat.Xml;
            restRequest.XmlSerializer = new DotNetXmlSerializer();
            var strReq = request.SerializeToXML();
            OnLog("Executing Request");
            // The key is masked before logging. The Replace is skipped when the key is empty
            // because string.Replace rejects an empty search string, and it is skipped when the
            // XML is null.
            OnLog(string.IsNullOrEmpty(ApiKey) || strReq == null ? strReq : strReq.Replace(ApiKey, "****"));
            restRequest.AddParameter("application/xml", strReq, ParameterType.RequestBody);
            return Execute(restRequest, BaseUrl);
        }

        /// <summary>
        /// Creates a new RestClient for every call. Any non-success result, including a transport
        /// failure with no HTTP status, becomes an error response. Deserialisation exceptions are
        /// not caught here and reach the calling method's catch.
        /// </summary>
        private IbisResponse Execute(RestRequest request, string url)
        {
            RestClient client = new RestClient();
            client.BaseUrl = new Uri(url);
            client.FailOnDeserializationError = true;

            OnLog(string.Format("Calling  {0}", url));
            IRestResponse response = client.Execute(request);
            if (response.IsSuccessful)
            {
                // Parses the body as WindcaveHITResponse XML and wraps it in IbisResponse.
                var ibisResponse = new IbisResponse(new RestSharp.Deserializers.DotNetXmlDeserializer().Deserialize<WindcaveHITResponse>(response));
                return ibisResponse;
            }
            else
            {
                return CreateErrorResponse(new Exception(string.Format("The response from Windcave was not successful.StatusCode :{0}({1})", response.StatusCode, response.StatusDescription)));
            }
        }

        /// <summary>
        /// Fields shared by Purchase, Refund and Status requests. MRef joins the system code and
        /// sale id with a hyphen, so "ABC" and 42 give "ABC-42". The vendor and POS names are fixed
        /// strings.
        /// </summary>
        private WindcaveTransactionRequest CreateTransactionRequest(int ibisSaleId, string txnRef, eTxnType txnType)
        {
            return new WindcaveTransactionRequest
            {
                User = ApiUsername,
                Key = ApiKey,
                Station = UniqueTerminalId,
                DeviceId = TillName,
                VendorId = "Example Vendor Technology",
                PosName = "ExamplePOS",
                PosVersion = VersionInfo,
                MRef = string.Format("{0}-{1}", IbisSystemCode, ibisSaleId),
                Cur = CurrencyCodeISO4217,
                TxnRef = txnRef,
                TxnType = txnType.GetDescription()
            };
        }
    }
}
