/*
 * Holds one lane's terminal session. It owns the journal, operator console and printer, built from
 * the lane configuration and adapter arguments, plus per-request values that StartRequest resets.
 * Card restrictions form an ordered list, searched first to last, that decides which transaction
 * types a card prefix allows. Request IDs combine the seconds elapsed since a fixed epoch with a
 * call counter. The device channel port is read once, at construction, from an XML file under the
 * common application data folder, and disposal releases the journal and console.
 */
using GardaZo.POD;
using GardaZo.POD.Logging;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixdara.Vault.AdapterLibrary
{
    using Channels;
    using Ixdara.Vault.Common;

    class TerminalSessionState : DisposableObject, ITerminalSessionState
    {
        public TerminalSessionState(Ixdara.Vault.Common.Internal.AdapterArguments args, LaneConfiguration config)
        {
            arguments_ = args;
            logonState_ = ServiceRequestResult.InProgress;
            laneConfig_ = config;
            journal_ = new Journal(arguments_.LaneIdentifier, arguments_.POSIdentifier);
            console_ = new ConsoleUserInterface(laneConfig_.TopLeftPosition, TimeSpan.FromMilliseconds(laneConfig_.SuccessResultDelay), laneConfig_.SmallWindow);
            printer_ = AdapterPrinter.Printer.CreatePrinter(laneConfig_.Printer, arguments_);
            // Read only here, so a changed file takes effect only for a new session.
            deviceChannelPort_ = GetDeviceChannelPort(args.LaneIdentifier);
        }

        protected override void OnDispose()
        {
            if (journal_ != null)
            {
                journal_.Dispose();
            }

            if (console_ != null)
            {
                console_.Dispose();
            }
        }

        /// <summary>
        /// Clears what the previous request left behind. The restriction index is -1 until
        /// CheckCardRestrictions records a match.
        /// </summary>
        public void StartRequest()
        {
            POSRequestInProgress = true;
            appliedCardRestrictionIndex_ = -1;
            finalMessage_ = null;
            lastPrefix_ = null;
            provisionalResult_ = default(TransactionResult);
        }

        public void EndRequest()
        {
            POSRequestInProgress = false;
        }

        public bool POSRequestInProgress { get; private set; }

        public ServiceRequestResult LogonState
        {
            get { return logonState_; }
            set { logonState_ = value; }
        }

        public IJournal Journal
        {
            get { return journal_; }
        }

        public ConsoleUserInterface Console
        {
            get { return console_; }
        }

        /// <summary>
        /// Shows the final message for acknowledgement, if one was set. A success is shown only
        /// when the lane requires acknowledgement, for SuccessResultDelay; any other result is
        /// always shown, for FailureResultTimeout. AbortAction first clears whatever the console is
        /// showing, and ExecuteAction blocks until the acknowledgement action completes.
        /// </summary>
        public void GetOperatorConfirmation()
        {
            if (finalMessage_ != null)
            {
                if (provisionalResult_ == TransactionResult.Successful)
                {
                    if (laneConfig_.AcknowledgeSuccessResults)
                    {
                        console_.AbortAction();
                        // if we don't acknowledge, we just time out
                        console_.ExecuteAction(new UI.DialogActions.AcknowledgementAction(finalMessage_, TimeSpan.FromMilliseconds(laneConfig_.SuccessResultDelay)));
                    }
                }
                else
                {
                    console_.AbortAction();
                    console_.ExecuteAction(new UI.DialogActions.AcknowledgementAction(finalMessage_, TimeSpan.FromMilliseconds(laneConfig_.FailureResultTimeout)));
                }
            }
        }

        public string FinalMessage
        {
            get { return finalMessage_; }
            set { finalMessage_ = value; }
        }

        public IPrinter Printer
        {
            get { return printer_; }
        }

        public string GenerateRequestID()
        {
            // For example, 123456789 seconds with increment_ 42 gives 12345678942, whose last
            // eight digits give "45678942". Only the last six digits of the seconds survive the
            // modulo, so IDs repeat every million seconds, and also after 100 calls within one
            // second.
            TimeSpan timeElapsed = RealTimeClock.UtcNow - new DateTime(2010, 1, 1);
            long secondsElapsed = (long)timeElapsed.TotalSeconds;
            long id = secondsElapsed * 100 + (increment_ % 100);
            increment_ += 1;

            return (id % 100000000).ToString("00000000");
        }

        public Ixdara.Vault.Common.Internal.AdapterArguments Arguments
        {
            get { return arguments_; }
        }

        public LaneConfiguration LaneConfiguration
        {
            get { return laneConfig_; }
        }


        public bool IsSerialChannel
        {
            // A lane with no IP address is treated as serial, so IsSerialChannel and
            // IsTCPIPChannel are always opposite.
            get { return laneConfig_.Channel.IPAddress == null; }
        }

        public bool IsTCPIPChannel
        {
            get { return laneConfig_.Channel.IPAddress != null; }
        }

        public string WorkstationID
        {
            get { return arguments_.POSIdentifier; }
        }

        public PermittedTransactionType GetPermittedType(string pan)
        {
            // The first matching restriction whose type is not None decides. A match whose type is
            // None does not stop the search, and no match at all gives None.
            PermittedTransactionType result = PermittedTransactionType.None;
            int i = 0;
            while (i < restrictions_.Count && result == PermittedTransactionType.None)
            {
                if (restrictions_[i].Matches(pan))
                {
                    result = restrictions_[i].TransactionType;
                }
                ++i;
            }
            return result;
        }

        public void SetCardRestrictions(List<CardRestriction> restrictions)
        {
            // The restrictions are copied, so later changes to the caller's list do not affect
            // them; null just clears them.
            restrictions_.Clear();

            if (restrictions != null)
            {
                foreach (CardRestriction r in restrictions)
                {
                    restrictions_.Add(r);
                }
            }
        }

        public string PrefixOfLastCard
        {
            get { return lastPrefix_; }
            set { lastPrefix_ = value; }
        }

        public TransactionResult ProvisionalTransactionResult
        {
            get { return provisionalResult_; }
            set { provisionalResult_ = value; }
        }

        /// <summary>
        /// Returns false when a restriction matching the prefix allows one of restrictedTypes, and
        /// records that restriction's index. Returns true when none does, leaving the index
        /// unchanged.
        /// </summary>
        public bool CheckCardRestrictions(string prefix, params PermittedTransactionType[] restrictedTypes)
        {
            bool pass = false;
            int i = 0;
            // Only the first six characters are compared; a prefix shorter than six characters
            // throws ArgumentOutOfRangeException.
            prefix = prefix.Substring(0, 6);

            // The search stops after the first restriction that passes, so the recorded index is
            // the earliest match.
            while (i < restrictions_.Count && !pass)
            {
                if (restrictions_[i].Matches(prefix))
                {
                    foreach (PermittedTransactionType type in restrictedTypes)
                    {
                        if (restrictions_[i].TransactionType == type)
                        {
                            pass = true;
                            appliedCardRestrictionIndex_ = i;
                        }
                    }
                }
                  
                ++i;
            }

            return !pass;
        }

        public int AppliedCardRestrictionIndex
        {
            get { return appliedCardRestrictionIndex_; }
        }

        public int DeviceChannelPort
        {
            get
            {
                return deviceChannelPort_;
            }
        }

        #region Trace Layer Interface

        /// <summary>
        /// Both trace accessors pass straight through to the journal.
        /// </summary>
        internal DateTime GetPOSFileTimestamp()
        {
            return this.journal_.POSFileTimestamp;
        }

        internal ByteArray GetPOSFile()
        {
            return this.journal_.POSFile;
        }

        #endregion

        /// <summary>
        /// Returns 0 when the file is missing, has neither a lane entry nor a default entry, lacks
        /// device-channel-port, or fails to load or parse. Errors are logged, not thrown.
        /// </summary>
        private int GetDeviceChannelPort(string laneName)
        {
            int result = 0;

            string filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Vault");
            filePath = System.IO.Path.Combine(filePath, "DeviceChannelPorts.xml.txt");

            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(filePath);

                    // now parse the document
                    if (doc.DocumentElement.Name == "ports")
                    {
                        // The lane name becomes a step in an XPath path, selecting the element
                        // named after the lane under lanes. A name that is not a valid XPath step
                        // throws and ends in the catch with 0.
                        XmlNode laneNode = doc.DocumentElement.SelectSingleNode("lanes/" + laneName);

                        if (laneNode == null)
                        {
                            // look up the default node instead
                            laneNode = doc.DocumentElement.SelectSingleNode("default");
                        }

                        if (laneNode != null)
                        {
                            XmlNode portNode = laneNode.SelectSingleNode("device-channel-port");

                            if (portNode != null)
                            {
                                result = int.Parse(portNode.InnerText);
                            }
                        }
                    }
                    else
                    {
                        // Thrown so that a wrong root element is logged by the same catch as a
                        // load failure.
                        throw new ApplicationException("root node '<ports>' not found");
                    }
                }
                catch (Exception ex)
                {
                    logger_.LogError("Unable to parse file '{0}' - {1}", filePath, ex.Message);
                }
            }

            // log what we found
            logger_.LogDebug("Device channel for lane '{0}' configured to use port {1}", laneName, result);

            return result;
        }

        private int deviceChannelPort_ = 0;

        private Ixdara.Vault.Common.Internal.AdapterArguments arguments_;
        private LaneConfiguration laneConfig_;
        private Journal journal_;
        private ConsoleUserInterface console_;
        private IPrinter printer_;
        private ServiceRequestResult logonState_;
        /// <summary>
        /// Counter for GenerateRequestID; only its value modulo 100 enters an ID.
        /// </summary>
        private long increment_ = 0;
        private List<CardRestriction> restrictions_ = new List<CardRestriction>();
        private string lastPrefix_ = null;
        private int appliedCardRestrictionIndex_;
        private string finalMessage_ = null;
        private TransactionResult provisionalResult_ = default(TransactionResult);

        private static ClassLogger logger_ = new ClassLogger();
    }

    class RestartRequiredException : System.Exception
    {
        public RestartRequiredException()
        {
        }
    }

}
