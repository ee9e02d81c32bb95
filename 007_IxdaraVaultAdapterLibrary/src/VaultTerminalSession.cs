/*
 * Runs a terminal session for the adapter and hosts the static start-up routines that choose the
 * lane configuration, run the console configuration wizard and keep the adapter software current.
 * An instance loads the configuration, builds a shared TerminalSessionState from it, and wraps
 * either a TCP/IP or a serial channel over that state; request sessions and logoff go through the
 * channel. The static side picks configuration in a fixed order: dynamic first, then static, then
 * the persisted lane store. Only the persisted store path runs the wizard, which edits one store
 * transaction through a chain of Configure steps, each gated by its own Reconfigure flag. Update
 * checks are throttled by an earliest-update time kept in a separate lane state store, and a
 * successful download signals that the process must restart.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.IO.Ports;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Drawing.Printing;
using System.Runtime.Serialization;

using GardaZo.POD;
using GardaZo.POD.Logging;

using Ixdara.Common;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.AdapterLibrary.AdapterPrinter;
using Ixdara.Vault.AdapterLibrary.Channels;
using Ixdara.Vault.AdapterLibrary.UI;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;

#endregion



namespace Ixdara.Vault.AdapterLibrary
{
    #region Terminal Session Class

    /// <summary>
    /// Terminal session class implements a session with the terminal.
    /// </summary>
    internal class VaultTerminalSession : DisposableObject
    {
        #region Constructor Logic

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="args">Adapter command line arguments</param>
        public VaultTerminalSession(AdapterArguments args)
        {
            // Any failure after a member has been created must be cleaned up here. The constructor
            // does not return an object to the caller, so OnDispose can never run for it.
            try
            {
                /*
                 * Initialise object members that do not need initialisation
                 * based on the posted request data.
                 */
                this.arguments_ = args;

                /*
                 * Load the configuration data.
                 */
                LaneConfiguration lane = LoadConfiguration(this.arguments_);

                /*
                 * Create the terminal state object.
                 */
                this.state_ = new TerminalSessionState(args, lane);

                /*
                 * Now create a channel for use in the session. The channel
                 * type is based on the configuration data.
                 */
                if (state_.IsTCPIPChannel)
                {
                    /*
                     * Create the TCP/IP Channel implementation.
                     */
                    this.channel_ = new TCPIPChannel(this.state_);

                    // The branch is decided by the state object built from the configuration that
                    // LoadConfiguration returned. The log line records the endpoint the channel
                    // was created for.
                    logger_.LogDebug(
                        "Terminal session created - connected to '{0}:{1}'",
                        state_.LaneConfiguration.Channel.IPAddress,
                        state_.LaneConfiguration.Channel.IPPort);
                }
                else
                {
                    /*
                     * Create the serial channel implementation.
                     */
                    this.channel_ = new SerialChannel(this.state_);

                    // Any configuration for which IsTCPIPChannel is false falls through to a
                    // serial channel, and only the COM port is logged.
                    logger_.LogDebug(
                        "Terminal session created - connected to '{0}'",
                        state_.LaneConfiguration.Channel.COMPort);
                }
            }
            catch
            {
                /*
                 * Perform generic capture of the construction 
                 * exception, then release any resources allocated
                 * at this stage before rethrowing.
                 */
                HandleConstructorException();

                // Members are released in reverse order of creation. The null checks are needed
                // because the failure may come before either member is assigned, for example when
                // LoadConfiguration throws.
                if (this.channel_ != null)
                {
                    this.channel_.Dispose();
                }

                if (this.state_ != null)
                {
                    this.state_.Dispose();
                }
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers see the real construction failure rather than a new exception.
                throw;
            }
        }
        #endregion

        #region Disposal Support

        /// <summary>
        /// Called by <see cref="M:DisposableObject.Dispose"/> 
        /// Release managed and unmanaged resources associated with the object.
        /// </summary>
        protected override void OnDispose()
        {
            // The channel is disposed before the state it was built over, in the same order as the
            // clean-up in the constructor's catch block.
            if (this.channel_ != null)
            {
                this.channel_.Dispose();
            }

            if (this.state_ != null)
            {
                this.state_.Dispose();
            }

            logger_.LogDebug("Terminal session closed");

        }
        #endregion

        #region Terminal Session Public Members

        /// <summary>
        /// Gets the Console UI dispatcher.
        /// </summary>
        /// <value>The console.</value>
        public ConsoleUserInterface Console
        {
            // Exposes the console held by the session state. CreateRequestSession attaches its
            // Ctrl-C abort handler to this same console.
            get { return this.state_.Console; }
        }

        /// <summary>
        /// Gets a copy of the current configuration.
        /// </summary>
        /// <value>The current configuration.</value>
        public LaneConfiguration CurrentConfiguration
        {
            // Returns the lane configuration held by the session state, which is the one
            // LoadConfiguration selected when the session was constructed.
            get { return this.state_.LaneConfiguration; }
        }

        /// <summary>
        /// Logs off and terminates the terminal session.
        /// </summary>
        /// <param name="sendRequest"><B>true</B> to send a Logoff 
        /// request to the terminal, otherwise <B>false</B>.</param>
        public void LogOff(bool sendRequest)
        {
            // Fails fast on a disposed session before the channel is touched. sendRequest is
            // passed straight through, so the channel decides whether a logoff message goes to the
            // terminal.
            ThrowOnDisposed();
            this.channel_.Logoff(sendRequest);
        }

        /// <summary>
        /// Creates a request session to process the given request.
        /// </summary>
        /// <param name="request">Service request to process.</param>
        /// <returns>A <see cref="ServiceRequestResult"/> value 
        /// indicating the result of the operation.</returns>
        public IServiceRequestSession CreateRequestSession(FieldCollection request)
        {
            /*
             * Create the request session and return it.
             */
            IServiceRequestSession session = this.channel_.CreateRequestSession(request);

            /*
             * Register the session abort handler with the console Ctrl-C handler.
             */
            this.state_.Console.SetCancelHandler(new ConsoleCancelHandler(session.Abort));

            // Before it is returned, the session's Abort has been registered as the console cancel
            // handler, so a Ctrl-C while it runs calls Abort on this session.
            return session;
        }
        #endregion

        /// <summary>
        /// Returns the lane configuration by priority. A dynamic configuration for the lane and POS
        /// identifiers wins; otherwise a static one is used; otherwise the persisted lane store is
        /// read. The first two wrap a SessionConfiguration in a LaneConfiguration, while the third
        /// takes the stored root object. Read or parse exceptions are not caught here, so the
        /// constructor, Reconfigure and CheckForUpdates receive them.
        /// </summary>
        public static LaneConfiguration LoadConfiguration(AdapterArguments arguments)
        {
            LaneConfiguration lane = null;

            /*
             * If we have a dynamic configuration set at a higher
             * priority than a static config.
             */
            if (LaneServices.HasDynamicConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
            {
                SessionConfiguration config = LaneServices.ReadDynamicConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier);
                lane = new LaneConfiguration(config);
                logger_.LogDebug("Loaded dynamic configuration");
            }
            else if (LaneServices.HasStaticConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
            {
                SessionConfiguration config = LaneServices.ReadStaticConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier);
                lane = new LaneConfiguration(config);
                logger_.LogDebug("Loaded static configuration");
            }
            else
            {
                /*
                 * Open the lane configuration (auto configuration since
                 * dynamic and static are not available.
                 */
                using (PersistentStore<LaneConfiguration> config = 
                    new PersistentStore<LaneConfiguration>(
                        LaneServices.GetLaneConfigName(arguments.POSIdentifier, DataFileVersion.Version2),
                        LaneServices.GetLaneConfigDirectory(arguments.LaneIdentifier)))
                {
                    // The transaction is opened with true and never committed. It is used only to
                    // read Root, and lane keeps that root object after the store and the
                    // transaction are disposed.
                    using (IPersistentStoreTransaction<LaneConfiguration> tx = config.CreateTransaction(true))
                    {
                        lane = tx.Root;
                    }
                }
                logger_.LogDebug("Loaded auto configuration");
            }
            return lane;
        }

        /// <summary>
        /// Reads the time before which automatic update checks are skipped. The value comes from
        /// the lane state store, which uses the fixed name State in the lane data directory. The
        /// current-time default is replaced by the stored value whenever the read succeeds, and a
        /// failure to open the store propagates to the caller.
        /// </summary>
        private static DateTime GetEarliestUpdateTime(string laneID)
        {
            DateTime upgradeTime = RealTimeClock.UtcNow;
            using (PersistentStore<LaneState> config =
                new PersistentStore<LaneState>(
                LaneServices.GetLaneConfigName("State", DataFileVersion.Version2),
                LaneServices.GetLaneDataDirectory(laneID)))
            {
                using (IPersistentStoreTransaction<LaneState> tx = config.CreateTransaction(true))
                {
                    upgradeTime = tx.Root.EarliestUpdateTime;
                }
            }
            return upgradeTime;
        }

        /// <summary>
        /// Writes the next allowed update-check time into the same State store that
        /// GetEarliestUpdateTime reads. Unlike the read, the transaction is opened without an
        /// argument and committed, so the value persists across runs.
        /// </summary>
        private static void SetEarliestUpdateTime(string laneID, DateTime time)
        {
            using (PersistentStore<LaneState> config =
                new PersistentStore<LaneState>(
                LaneServices.GetLaneConfigName("State", DataFileVersion.Version2),
                LaneServices.GetLaneDataDirectory(laneID)))
            {
                using (IPersistentStoreTransaction<LaneState> tx = config.CreateTransaction())
                {
                    tx.Root.EarliestUpdateTime = time;
                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Checks the configuration source in the same priority order as LoadConfiguration and
        /// returns true only when that source is usable or the user agreed to a reset. For a
        /// dynamic or static source, success means a LaneConfiguration could be built from it;
        /// failure shows a five-second acknowledgement and returns false. When neither source
        /// exists, the persisted files are treated as corrupt and the user is offered a factory
        /// reset.
        /// </summary>
        public static bool CheckConfigFiles(AdapterArguments arguments)
        {
            bool isOK = false;
            using (ConsoleUserInterface ui = new ConsoleUserInterface())
            {
                /*
                 * If we have a dynamic configuration set at a higher
                 * priority than a static config.
                 */
                if (LaneServices.HasDynamicConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
                {
                    try
                    {
                        SessionConfiguration config = LaneServices.ReadDynamicConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier);
                        // The constructed object is discarded. Building it only proves that the
                        // session configuration contains every item that LaneConfiguration
                        // requires.
                        LaneConfiguration lane = new LaneConfiguration(config);
                        isOK = true;
                    }
                    catch
                    {
                        ui.ExecuteAction(new AcknowledgementAction("The dynamic configuration supplied by the POS Application is missing one or more required items. Please contact technical support.", TimeSpan.FromSeconds(5.0)));
                    }
                }
                else if (LaneServices.HasStaticConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
                {
                    try
                    {
                        SessionConfiguration config = LaneServices.ReadStaticConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier);
                        LaneConfiguration lane = new LaneConfiguration(config);
                        isOK = true;
                    }
                    catch
                    {
                        ui.ExecuteAction(new AcknowledgementAction("The static configuration supplied is corrupt or missing one or more required items. Please contact technical support.", TimeSpan.FromSeconds(5.0)));
                    }
                }
                else
                {
                    BooleanChoiceAction resetChoice = new BooleanChoiceAction("Internal Vault data files have been corrupted. Do you want to reset them back to factory defaults?");
                    ui.ExecuteAction(resetChoice);
                    // Choice 1 is the first answer offered. Only that answer deletes the lane
                    // configuration and journal and returns true, so the caller can go on with
                    // defaults; any other answer leaves the files alone and returns false.
                    if (resetChoice.Choice == 1)
                    {
                        LaneServices.DeleteConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier);
                        LaneServices.DeleteJournal(arguments.LaneIdentifier, arguments.POSIdentifier);
                        isOK = true;
                    }
                }
            }
            return isOK;
        }

        /// <summary>
        /// Returns true only when a newer adapter was downloaded and installed, which means the
        /// caller must restart. A check runs only once the stored earliest-update time has passed,
        /// unless forceCheck is set. Each outcome sets the next check time: a failed download moves
        /// it two days ahead, an unforced up-to-date result one day ahead, and a forced up-to-date
        /// result leaves it unchanged but tells the user. For example, if the stored time is
        /// tomorrow and forceCheck is false, the terminal is not contacted and false is returned.
        /// </summary>
        private static bool PerformAutoUpgrade(ConsoleUserInterface ui, AdapterArguments arguments, LaneConfiguration config, bool forceCheck)
        {
            bool result = false;

            if (GetEarliestUpdateTime(arguments.LaneIdentifier) <= RealTimeClock.UtcNow || forceCheck)
            {
                if (!AdapterUpToDate(config, arguments))
                {
                    bool downloadOK = false;
                    logger_.LogDebug("Adapter out of date - attempting download");
                    // BeginAction shows the wait message without blocking. The finally block makes
                    // sure WaitForAction is reached even if the download throws, so the console is
                    // not left in the middle of an action.
                    ui.BeginAction(new DisplayOutputAction("Downloading software update. Please wait...", TimeSpan.FromSeconds(1)));
                    try
                    {
                        downloadOK = DownloadLatestAdapter(config, arguments);
                    }
                    finally
                    {
                        ui.WaitForAction();
                    }

                    if (downloadOK)
                    {
                        result = true;
                        logger_.LogDebug("Adapter downloaded and installed OK - restart required");
                    }
                    else
                    {
                        // The retry time is kept in UTC to match the RealTimeClock.UtcNow
                        // comparison in the gate above. It is converted to local time only for the
                        // log message.
                        DateTime tryAgain = RealTimeClock.UtcNow.Add(TimeSpan.FromDays(2));
                        SetEarliestUpdateTime(arguments.LaneIdentifier, tryAgain);
                        ui.ExecuteAction(new AcknowledgementAction("The software update failed.\n" +
                            "Vault will continue with the current software for two days before trying again. " + 
                            "To retry the update before this time, use the Vault system tray menu."));
                        logger_.LogError("Adapter upgrade failed. Another update will be attempted after {0}.", tryAgain.ToLocalTime());
                    }
                }
                else
                {
                    logger_.LogDebug("Adapter is up-to-date.");
                    if (forceCheck)
                    {
                        ui.ExecuteAction(new AcknowledgementAction("The Vault client software is up-to-date.", TimeSpan.FromSeconds(3)));
                    }
                    else
                    {
                        // A successful unforced check pushes the next check back by one day. A
                        // forced check skips this branch and does not change the schedule.
                        SetEarliestUpdateTime(arguments.LaneIdentifier, RealTimeClock.UtcNow.Add(TimeSpan.FromDays(1)));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the unforced configuration check, exactly as Reconfigure(arguments, false).
        /// </summary>
        public static AdapterInitResult Reconfigure(AdapterArguments arguments)
        {
            return Reconfigure(arguments, false);
        }

        /// <summary>
        /// Prepares the lane for use and returns an AdapterInitResult. Dynamic and static sources
        /// are never edited: with force the user is only told why, and otherwise the configuration
        /// is loaded and an update check may yield RestartRequired. Any exception on those two
        /// paths becomes FatalError. Only when neither source exists is the persisted store opened
        /// and the wizard in PerformReconfigure run.
        /// </summary>
        public static AdapterInitResult Reconfigure(AdapterArguments arguments, bool force)
        {
            AdapterInitResult result = AdapterInitResult.Error;
            logger_.LogDebug("Checking adapter configuration (args = '{0}')", arguments.ToString());

            ConsoleUserInterface ui = new ConsoleUserInterface();
            try
            {
                // ThrowOnCancel stays false on the dynamic and static paths. It is set to true
                // only before the wizard, whose ActionCancelledException handler turns a cancel
                // into AdapterInitResult.Cancelled.
                ui.ThrowOnCancel = false;
                ui.MakeAllActionsDirectlyCancellable = true;

                if (LaneServices.HasDynamicConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
                {
                    logger_.LogDebug("Using dynamic configuration");

                    try
                    {
                        // The result is set to OK before any work starts, so a forced run that
                        // only shows a message still reports success. A later exception replaces
                        // it with FatalError.
                        result = AdapterInitResult.OK;
                        if (force)
                        {
                            ui.ExecuteAction(new AcknowledgementAction("The session could not be re-configured because the POS Application is managing the configuration."));
                        }
                        else
                        {
                            LaneConfiguration lane = LoadConfiguration(arguments);

                            if (PerformAutoUpgrade(ui, arguments, lane, false))
                            {
                                result = AdapterInitResult.RestartRequired;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        result = AdapterInitResult.FatalError;
                        logger_.LogError("Failed to read dynamic config - {0}", e);
                    }
                }
                else if (LaneServices.HasStaticConfiguration(arguments.LaneIdentifier, arguments.POSIdentifier))
                {
                    logger_.LogDebug("Using static configuration");
                    try
                    {
                        result = AdapterInitResult.OK;
                        if (force)
                        {
                            ui.ExecuteAction(new AcknowledgementAction("The session could not be re-configured because a static configuration has been set up."));
                        }
                        else
                        {
                            LaneConfiguration lane = LoadConfiguration(arguments);

                            if (PerformAutoUpgrade(ui, arguments, lane, false))
                            {
                                result = AdapterInitResult.RestartRequired;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        result = AdapterInitResult.FatalError;
                        logger_.LogError("Failed to read static config - {0}", e);
                    }
                }
                else
                {
                    ui.ThrowOnCancel = true;

                    using (PersistentStore<LaneConfiguration> config =
                        new PersistentStore<LaneConfiguration>(
                            LaneServices.GetLaneConfigName(arguments.POSIdentifier, DataFileVersion.Version2),
                            LaneServices.GetLaneConfigDirectory(arguments.LaneIdentifier)))
                    {
                        result = PerformReconfigure(ui, arguments, config, force);
                    }
                }
                // HideConsole runs only when the method completes normally. If an exception
                // escapes the wizard path, which has no handler in this method, the finally block
                // still disposes the console.
                ui.HideConsole();
            }
            finally
            {
                ui.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Run the configure / reconfigure wizard
        /// </summary>
        /// <param name="ui">The reconfigure console.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="config">The lane configuration store.</param>
        /// <param name="force">Whether all settings are reconfigured.</param>
        /// <returns></returns>
        private static AdapterInitResult PerformReconfigure(ConsoleUserInterface ui, AdapterArguments arguments, PersistentStore<LaneConfiguration> config, bool force)
        {
            AdapterInitResult result = AdapterInitResult.Error;
            try
            {
                // Every wizard step edits tx.Root inside this one transaction. Commit is called
                // only on full success or when a restart is required; the cancel and error paths
                // return without calling it.
                using (IPersistentStoreTransaction<LaneConfiguration> tx = config.CreateTransaction())
                {
                    try
                    {
                        // Forcing sets WizardActive and every per-step flag, so each Configure
                        // step below runs. Without force, only the steps whose flags are already
                        // stored as true do any work.
                        if (force)
                        {
                            tx.Root.WizardActive = true;
                            tx.Root.ReconfigureChannel = true;
                            tx.Root.ReconfigurePrinter = true;
                            tx.Root.ReconfigurePosition = true;
                            tx.Root.ReconfigureWindowSize = true;
                            tx.Root.ReconfigureResultDisplay = true;
                        }

                        // The welcome prompt appears only for an active wizard that has no channel
                        // yet. The second answer throws ActionCancelledException, which the
                        // handler below maps to Cancelled.
                        if (tx.Root.WizardActive && tx.Root.Channel == null)
                        {
                            /*
                             * Inform user about the wizard and ask if they want to proceed.
                             */
                            BooleanChoiceAction cfgConfirm = new BooleanChoiceAction("Welcome to the Vault Configuration Wizard.\n" +
                                    string.Format("This wizard will configure the local settings for session '{0}'. Do you wish to continue?", arguments.SessionIdentifier));
                            ui.ExecuteAction(cfgConfirm);
                            if (cfgConfirm.Choice == 2)
                            {
                                throw new ActionCancelledException();
                            }
                            logger_.LogDebug("Configuration wizard started");
                        }

                        /*
                         * Perform the individual configuration wizards.
                         */
                        ConfigureChannel(ui, arguments, tx);
                        // The update check runs straight after the channel step because it
                        // contacts the terminal through the channel in tx.Root. A true result
                        // throws RestartRequiredException, which skips every remaining step.
                        if (PerformAutoUpgrade(ui, arguments, tx.Root, false))
                        {
                            throw new RestartRequiredException();
                        }
                        // The steps run in a fixed order and each clears its own flag when done.
                        // After a restart the committed root therefore has a channel and
                        // ReconfigureChannel false, but WizardActive and the later flags still
                        // true. The next run then skips the welcome prompt and the channel step
                        // and resumes at the printer step.
                        ConfigurePrinter(ui, arguments, tx);
                        ConfigureWindowSize(ui, tx);
                        ConfigurePosition(ui, tx);
                        ConfigureResultDisplay(ui, tx);

                        // WizardActive is captured before it is cleared. The final message is then
                        // shown only for a wizard run, while the committed root records the wizard
                        // as finished.
                        bool wizardActive = tx.Root.WizardActive;
                        tx.Root.WizardActive = false;
                        tx.Commit();
                        logger_.LogDebug("Configuration saved");
                        result = AdapterInitResult.OK;

                        /*
                         * Final sucess messages.
                         */
                        if (wizardActive)
                        {
                            // The result has just been set to OK at this point, so the five-second
                            // success acknowledgement is the one shown.
                            switch (result)
                            {
                                case AdapterInitResult.Cancelled:
                                    ui.ExecuteAction(new AcknowledgementAction("Lane configuration cancelled.", TimeSpan.FromSeconds(5)));
                                    break;
                                case AdapterInitResult.OK:
                                    ui.ExecuteAction(new AcknowledgementAction("Lane configuration successful.", TimeSpan.FromSeconds(5)));
                                    break;
                                case AdapterInitResult.Error:
                                    ui.ExecuteAction(new AcknowledgementAction("Lane configuration failed.", TimeSpan.FromSeconds(5)));
                                    break;
                            }
                        }
                    }
                    catch (ActionCancelledException)
                    {
                        /* Configuration cancelled by user. */
                        result = AdapterInitResult.Cancelled;
                    }
                    catch (RestartRequiredException)
                    {
                        // Committing here saves every step completed before the update, including
                        // the new channel settings and the cleared ReconfigureChannel flag, so the
                        // restarted adapter keeps them.
                        tx.Commit();
                        result = AdapterInitResult.RestartRequired;
                    }
                    catch (SerializationException e)
                    {
                        // A SerializationException is treated as data file corruption. It is
                        // logged and reported as FatalError without any message to the user.
                        logger_.LogError("PerformReconfiguration detected data file corruption - {0}", e);
                        result = AdapterInitResult.FatalError;
                    }
                    catch
                    {
                        /* Some other error occured. */
                        ui.ExecuteAction(new AcknowledgementAction("Unexpected system error. Please try again or contact technical support."));
                        // Any other exception shows a generic message and returns Error, and the
                        // transaction is not committed.
                        result = AdapterInitResult.Error;
                    }
                }
            }
            catch (Exception e)
            {
                // This outer handler catches failures from CreateTransaction itself, before any
                // inner handler is in scope, and reports them as FatalError.
                logger_.LogError("PerformReconfiguration detected data file corruption - {0}", e);
                result = AdapterInitResult.FatalError;
            }
            return result;
        }

        /// <summary>
        /// Runs only when ReconfigurePosition is set. The user moves the console to the wanted
        /// place, and the position read after they press OK becomes TopLeftPosition. Clearing the
        /// flag stops later runs from asking again.
        /// </summary>
        private static void ConfigurePosition(ConsoleUserInterface ui, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            if (tx.Root.ReconfigurePosition)
            {
                AcknowledgementAction display = new AcknowledgementAction("Move this window to the position where it should appear on the screen when processing transactions then press the 'OK' button.");
                ui.ExecuteAction(display);
                tx.Root.TopLeftPosition = ui.GetConsolePosition();
                tx.Root.ReconfigurePosition = false;
            }
        }

        /// <summary>
        /// The second option, Small, sets SmallWindow. The size is applied to the console at once,
        /// so the remaining wizard prompts appear at the chosen size.
        /// </summary>
        private static void ConfigureWindowSize(ConsoleUserInterface ui, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            if (tx.Root.ReconfigureWindowSize)
            {
                BooleanChoiceAction winSize = new BooleanChoiceAction("What size window would you like to use?", "Default", "Small");
                ui.ExecuteAction(winSize);
                tx.Root.SmallWindow = winSize.Choice == 2;
                ui.SetWindowSize(tx.Root.SmallWindow);
                tx.Root.ReconfigureWindowSize = false;
            }
        }

        /// <summary>
        /// Resets the result display settings to defaults before asking anything: no success
        /// acknowledgement, a 300000 ms failure timeout and a 1000 ms success delay. These values
        /// are kept if the user picks Default. The second option asks whether successful
        /// transactions need acknowledgement, then for a success time and a failure timeout in
        /// seconds, each stored in milliseconds.
        /// </summary>
        private static void ConfigureResultDisplay(ConsoleUserInterface ui, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            if (tx.Root.ReconfigureResultDisplay)
            {
                tx.Root.AcknowledgeSuccessResults = false;
                tx.Root.FailureResultTimeout = 300000;
                tx.Root.SuccessResultDelay = 1000;

                BooleanChoiceAction delayDefault = new BooleanChoiceAction("Do you want to use the default settings for displaying transaction results?",
                    "Default", "Choose...");
                ui.ExecuteAction(delayDefault);
                if (delayDefault.Choice == 2)
                {
                    BooleanChoiceAction acknowledgeSuccess = new BooleanChoiceAction("Should successful transactions require operator acknowledgement?");
                    ui.ExecuteAction(acknowledgeSuccess);
                    tx.Root.AcknowledgeSuccessResults = (acknowledgeSuccess.Choice == 1);

                    if (tx.Root.AcknowledgeSuccessResults)
                    {
                        DecimalEntryAction resultTimeout = new DecimalEntryAction("Enter the timeout (in seconds) to use when acknowledging a successful transaction:",
                            "3.0", 2, 4, 1);
                        ui.ExecuteAction(resultTimeout);
                        // The entry text is parsed with the invariant culture, so a period is the
                        // decimal separator. For example, 3.0 becomes 3000 ms and 2.5 becomes 2500
                        // ms, and the int cast drops any fraction of a millisecond.
                        tx.Root.SuccessResultDelay = (int)(Double.Parse(resultTimeout.DataEntryText, System.Globalization.CultureInfo.InvariantCulture) * 1000);
                    }
                    else
                    {
                        DecimalEntryAction resultDelay = new DecimalEntryAction("Enter the delay (in seconds) to use when displaying the result of a successful transaction:",
                            "2.0", 0, 3, 1);
                        ui.ExecuteAction(resultDelay);
                        // The display delay for unacknowledged results is stored in the same
                        // SuccessResultDelay field, so both branches go through the single minimum
                        // check below.
                        tx.Root.SuccessResultDelay = (int)(Double.Parse(resultDelay.DataEntryText, System.Globalization.CultureInfo.InvariantCulture) * 1000);
                    }

                    // Entered values below 2000 ms are raised to 2000 after the user is told. For
                    // example, an entry of 1.5 gives 1500, which is replaced by 2000. This check
                    // is reached only after a value is entered, so the 1000 ms default set above
                    // is not raised.
                    if (tx.Root.SuccessResultDelay < 2000)
                    {
                        AcknowledgementAction invalidDelay = new AcknowledgementAction("The delay cannot be less than 2 seconds. The minimum delay will be applied.");
                        ui.ExecuteAction(invalidDelay);
                        tx.Root.SuccessResultDelay = 2000;
                    }

                    DecimalEntryAction failTimeout = new DecimalEntryAction("Enter the timeout (in seconds) to use when acknowledging a failed transaction:",
                        "300.0", 2, 4, 1);
                    ui.ExecuteAction(failTimeout);
                    tx.Root.FailureResultTimeout = (int)(Double.Parse(failTimeout.DataEntryText, System.Globalization.CultureInfo.InvariantCulture) * 1000);
                    // Failure timeouts below 7000 ms are raised to 7000 in the same way. An entry
                    // of 5 gives 5000, which becomes 7000.
                    if (tx.Root.FailureResultTimeout < 7000)
                    {
                        AcknowledgementAction invalidTimeout = new AcknowledgementAction("The failed transaction timeout cannot be less than 7 seconds. The minimum timeount will be applied.");
                        ui.ExecuteAction(invalidTimeout);
                        tx.Root.FailureResultTimeout = 7000;
                    }
                }

                tx.Root.ReconfigureResultDisplay = false;
            }
        }

        /// <summary>
        /// Repeats choosing and testing until the user either declines a test print or confirms
        /// that the test receipt printed correctly. A print port of 1024 or more skips the method
        /// menu and stores a POS printer configuration. Otherwise the user picks Windows or serial
        /// printing, and that step replaces tx.Root.Printer.
        /// </summary>
        private static void ConfigurePrinter(ConsoleUserInterface ui, AdapterArguments arguments, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            if (tx.Root.ReconfigurePrinter)
            {
                bool printOK = false;

                /*
                 * Get the printer configuration from the user.
                 */
                while (!printOK)
                {
                    // The POS branch is taken again on every pass, so a failed test followed by
                    // Reconfigure repeats the same automatic setup.
                    if (arguments.PrintPort >= 1024)
                    {
                        tx.Root.Printer = new POSPrinterConfiguration();
                        ui.ExecuteAction(new AcknowledgementAction("Receipt printing has been automatically configured. Receipts will be printed by the POS Application."));
                    }
                    else
                    {
                        MenuAction printType = new MenuAction("Which method will be used to print receipts?");
                        printType.AddMenuOption("Windows Printer", "WINDOWS");
                        printType.AddMenuOption("Serial Printer", "SERIAL");
                        ui.ExecuteAction(printType);

                        if (printType.GetSelectedTag<string>() == "WINDOWS")
                        {
                            ConfigureWindowsPrinter(ui, tx);
                        }
                        else
                        {
                            ConfigureSerialPrinter(ui, tx);
                        }
                    }

                    /*
                     * Verify the configuration.
                     */
                    BooleanChoiceAction printTest = new BooleanChoiceAction("Do you want to print a test receipt?");
                    ui.ExecuteAction(printTest);
                    // Choice 1 asks for a test print. Any other answer reaches the else branch,
                    // which accepts the configuration without testing it.
                    if (printTest.Choice == 1)
                    {
                        bool tryAgain = true;
                        while (tryAgain)
                        {
                            // A new printer object is created from the current configuration on
                            // each retry, so its status reflects the printer as it is at that
                            // moment.
                            IPrinter printer = Printer.CreatePrinter(tx.Root.Printer, arguments);
                            if (printer.PrinterStatus != PrinterStatus.Online)
                            {
                                string msg = "The printer is not ready. Please re-configure and try again.";
                                switch (printer.PrinterStatus)
                                {
                                    case PrinterStatus.NotConnected:
                                        msg = "Please ensure that the printer cable is properly connected and the printer is turned on.";
                                        break;
                                    case PrinterStatus.ConfigError:
                                        msg = "Unable to communicate with the printer, the printer configuration may be incorrect.";
                                        break;
                                    case PrinterStatus.CoverOpen:
                                        msg = "Please close the printer cover.";
                                        break;
                                    case PrinterStatus.NoPaper:
                                        msg = "Please load some paper into the printer.";
                                        break;
                                    case PrinterStatus.Offline:
                                        msg = "The printer is offline please check that the printer has paper, the covers are closed, and all cables are connected.";
                                        break;
                                    case PrinterStatus.POSNotConfigured:
                                        msg = "POS printing has been enabled but the POS is not configured to accept print requests.";
                                        break;
                                }
                                // The first option, Reconfigure, ends this loop with printOK still
                                // false, which sends the outer loop back to choosing the printing
                                // method. Retry checks the status again.
                                BooleanChoiceAction tryAgainOrReconfigure = new BooleanChoiceAction(msg, "Reconfigure", "Retry");
                                ui.ExecuteAction(tryAgainOrReconfigure);
                                if (tryAgainOrReconfigure.Choice == 1)
                                {
                                    tryAgain = false;
                                }
                            }
                            else
                            {
                                // The test text is sent through the same Print call used for real
                                // output, as a journal print with a success result and a null last
                                // argument.
                                ui.BeginAction(new DisplayOutputAction("Printing. Please wait...", TimeSpan.FromSeconds(1)));
                                bool printerOK = printer.Print("----- Printer Test ----\n" +
                                                        "01234567890123456789012\n" +
                                                        "abcdefghijklm`-=[]\\;',\n" +
                                                        "nopqrstuvwxyz./~!@#$%^&\n" +
                                                        "ABCDEFGHIJKLM*()_+{}|:\"\n" +
                                                        "NOPQRSTUVWXYZ:\"<>?     \n" +
                                                        "01234567890123456789012\n" +
                                                        "--------- END ---------\n",
                                                        PrintType.Journal,
                                                        TransactionResult.Success,
                                                        null);
                                ui.WaitForAction();

                                // A successful send still needs the user's confirmation. A no
                                // answer also ends this loop without setting printOK, so the outer
                                // loop starts configuration again.
                                if (printerOK)
                                {
                                    tryAgain = false;
                                    BooleanChoiceAction printResult = new BooleanChoiceAction("Did the receipt print OK?"); ;
                                    ui.ExecuteAction(printResult);
                                    if (printResult.Choice == 1)
                                    {
                                        tryAgain = false;
                                        printOK = true;
                                    }
                                }
                                else
                                {
                                    // When Print returns false, the first option ends the retry
                                    // loop so the user can reconfigure, and Retry prints again
                                    // with a newly created printer.
                                    BooleanChoiceAction printFail = new BooleanChoiceAction("Failed to print receipt. Please check printer and/or configuration.",
                                        "Reconfigure", "Retry");
                                    ui.ExecuteAction(printFail);
                                    if (printFail.Choice == 1)
                                    {
                                        tryAgain = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        printOK = true;
                    }
                }
                // Clearing the flag marks the step as done, so a resumed or later wizard run does
                // not repeat it.
                tx.Root.ReconfigurePrinter = false;
            }
        }

        /// <summary>
        /// Replaces tx.Root.Printer with a serial configuration and fills it from a series of
        /// prompts: port, line settings, handshaking and control codes. Menus are executed first,
        /// and their selections are read with GetSelectedTag only after they have been answered.
        /// </summary>
        private static void ConfigureSerialPrinter(ConsoleUserInterface ui, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            /*
             * Build the printer configuration using the default
             * values.
             */
            SerialPrinterConfiguration printer = new SerialPrinterConfiguration();
            tx.Root.Printer = printer;

            /*
             * Now interact with the User and guide him through the customisations.
             */
            MenuAction portChoice = new MenuAction("Which serial port is the printer connected to?");
            // Only port names that start with COM are offered. Each name serves as both the label
            // and the tag that is later stored as the port.
            string[] searchPorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string port in searchPorts)
            {
                if (port.StartsWith("COM"))
                {
                    portChoice.AddMenuOption(port, port);
                }
            }
            ui.ExecuteAction(portChoice);

            MenuAction baudChoice = new MenuAction("What serial port settings should be used for the printer?");
            baudChoice.AddMenuOption("9600 N81", 9600);
            baudChoice.AddMenuOption("19200 N81", 19200);
            baudChoice.AddMenuOption("38400 N81", 38400);
            // Each preset entry carries its baud rate as the tag. The Custom entry's tag of 0 is
            // the signal to show the detailed menus below.
            baudChoice.AddMenuOption("Custom settings", 0);
            ui.ExecuteAction(baudChoice);

            int selectedBaudChoice = baudChoice.GetSelectedTag<int>();
            if (selectedBaudChoice == 0)
            {
                MenuAction baudRate = new MenuAction("What is the baud rate used by the printer?");
                baudRate.AddMenuOption("38400", 38400);
                baudRate.AddMenuOption("19200", 19200);
                baudRate.AddMenuOption("9600", 9600);
                baudRate.AddMenuOption("4800", 4800);

                MenuAction parityChoice = new MenuAction("What is the parity used by the printer?");
                parityChoice.AddMenuOption("None", Parity.None);
                parityChoice.AddMenuOption("Even", Parity.Even);
                parityChoice.AddMenuOption("Odd", Parity.Odd);

                MenuAction dataBits = new MenuAction("What is the number of data bits?");
                dataBits.AddMenuOption("8 Bits", 8);
                dataBits.AddMenuOption("7 Bits", 7);

                MenuAction stopBits = new MenuAction("What is the number of stop bits");
                stopBits.AddMenuOption("1", StopBits.One);
                stopBits.AddMenuOption("1.5", StopBits.OnePointFive);
                stopBits.AddMenuOption("2", StopBits.Two);
                stopBits.AddMenuOption("None", StopBits.None);

                // The four custom menus are built first and then shown in a row. Their tags are
                // copied into the configuration only after all of them have been answered.
                ui.ExecuteAction(baudRate);
                ui.ExecuteAction(parityChoice);
                ui.ExecuteAction(dataBits);
                ui.ExecuteAction(stopBits);

                printer.Port = portChoice.GetSelectedTag<string>();
                printer.BaudRate = baudRate.GetSelectedTag<int>();
                printer.Parity = parityChoice.GetSelectedTag<Parity>();
                printer.DataBits = dataBits.GetSelectedTag<int>();
                printer.StopBits = stopBits.GetSelectedTag<StopBits>();
            }
            else
            {
                printer.Port = portChoice.GetSelectedTag<string>();
                // A preset always means no parity, eight data bits and one stop bit, matching the
                // N81 in its label.
                printer.BaudRate = selectedBaudChoice;
                printer.Parity = Parity.None;
                printer.DataBits = 8;
                printer.StopBits = StopBits.One;
            }

            /*
             * Handshaking method.
             */
            BooleanChoiceAction handshakeMethod = new BooleanChoiceAction("Please select the handshaking method.", "Hardware", "None");
            ui.ExecuteAction(handshakeMethod);
            // The first option, Hardware, maps to RTS handshaking, and the second maps to none.
            if (handshakeMethod.Choice == 1)
            {
                printer.HandshakeMethod = Handshake.RequestToSend;
            }
            else
            {
                printer.HandshakeMethod = Handshake.None;
            }

            /*
             * Content formatting.
             */
            BooleanChoiceAction escPOS = new BooleanChoiceAction("Does the printer support ESC/POS control codes? Note: most EPSON compatible printers will support ESC/POS.");
            ui.ExecuteAction(escPOS);
            // Confirming ESC/POS support stores a fixed set of command sequences and status values
            // without further questions. Any other answer asks for each sequence as hexadecimal
            // text, offering a suggested default.
            if (escPOS.Choice == 1)
            {
                /*
                 * Transmit status returns a byte which contains the actual status 
                 * value in the following combinations:
                 *       BIT6  BIT5  BIT4  BIT3  BIT2  Meaning
                 * ON:   1     0     1     0     0     Status = standard return
                 * OFF:  1     0     0     1     0     Cover Open.
                 *       1     0     0     0     0     Out of Paper
                 */
                printer.StatusEnquiryCommand = new ByteArray(new byte[] { 0x10, 0x04, 2 });

                /*
                 * ESC @         &  Init
                 */
                printer.BeginPrintJobCommand = new ByteArray(new byte[] { 27, 64 });

                /*
                 * Vertical Tab +  Cut + GS V 0.
                 */
                printer.EndPrintJobCommand = new ByteArray(new byte[] { 27, 100, 4, 29, 86, 0 });

                /*
                 * Bit-Settings:
                 * Set the mask for cover open.
                 */
                printer.CoverOpenMask = 4;

                /*
                 * Set the mask for no-paper.
                 */
                printer.PaperOutMask = 32;

                /*
                 * Set the expected value.
                 */
                printer.ExpectedStatus = 18;
            }
            else
            {
                /*
                 * Beginning of print, e.g. set printer to standard conditions (font, always needed for EPOS).
                 */
                printer.BeginPrintJobCommand = GetHexEntry(ui, new HexadecimalEntryAction("Enter the control code sequence that should be sent prior to printing a receipt (or leave blank if not required).", "1B 40", 0, 128));

                /*
                 * EOT of print, e.g. cut paper after printing, etc.
                 */
                printer.EndPrintJobCommand = GetHexEntry(ui, new HexadecimalEntryAction("Enter the control code sequence that should be sent after printing a receipt (or leave blank if not required). You can use this sequence to execute a paper cut.", "1B 64 04 1D 56 00", 0, 128));

                /*
                 * Status readback support.
                 */
                printer.StatusEnquiryCommand = GetHexEntry(ui, new HexadecimalEntryAction("Enter the control code sequence that should be sent to get the printer status (or leave blank if status checking is not available).", "10 04 02", 0, 128));
                // The status values are asked for only when an enquiry command was entered. With
                // an empty command, ExpectedStatus and both masks keep whatever the new
                // SerialPrinterConfiguration started with.
                if (printer.StatusEnquiryCommand.Count > 0)
                {
                    /*
                     * Expected values:
                     */
                    printer.ExpectedStatus = GetHexEntry(ui, new HexadecimalEntryAction("Enter the expected value of the status byte if the printer is online.", "12", 1, 2))[0];
                    // Only the first byte of each status entry is used, through the [0] index.
                    printer.PaperOutMask = GetHexEntry(ui, new HexadecimalEntryAction("Enter the mask value to be used to determine if the printer is out of paper.", "20", 2, 2))[0];
                    printer.CoverOpenMask = GetHexEntry(ui, new HexadecimalEntryAction("Enter the mask value to be used to determine if the printer cover is open.", "04", 2, 2))[0];
                }

            }
        }

        /// <summary>
        /// Runs a hexadecimal entry prompt and returns the bytes that the action parsed from the
        /// user's text through its Binary property. No further checks are made here.
        /// </summary>
        private static ByteArray GetHexEntry(ConsoleUserInterface ui, HexadecimalEntryAction action)
        {
            /*
             * Initialise the return result.
             */
            ByteArray result = null;

            /*
             * Execute the action on the console.
             */
            ui.ExecuteAction(action);

            /*
             * Get the result.
             */
            result = action.Binary;

            return result;
        }

        /// <summary>
        /// Replaces tx.Root.Printer with a Windows printer configuration, then asks for the printer
        /// and its top and left margins in millimetres. The margin prompts are pre-filled with the
        /// values the new configuration starts with.
        /// </summary>
        private static void ConfigureWindowsPrinter(ConsoleUserInterface ui, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            /*
             * Build the printer configuration using the default
             * values.
             */
            WindowsPrinterConfiguration printer = new WindowsPrinterConfiguration();
            tx.Root.Printer = printer;

            /*
             * Now interact with the User and guide him through the customisations.
             */
            MenuAction printerChoice = new MenuAction("Which printer should be used?");
            // The Default entry carries a null tag, so choosing it stores a null PrinterName.
            // Every installed printer is then listed under its own name.
            printerChoice.AddMenuOption("<Default>", null);
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                printerChoice.AddMenuOption(printerName, printerName);
            }

            NumericEntryAction topMargin = new NumericEntryAction("Enter the top margin (in millimetres):", printer.TopMargin.ToString(), 1, 3);
            NumericEntryAction leftMargin = new NumericEntryAction("Enter the left margin (in millimetres):", printer.LeftMargin.ToString(), 1, 3);

            ui.ExecuteAction(printerChoice);
            ui.ExecuteAction(topMargin);
            ui.ExecuteAction(leftMargin);

            printer.PrinterName = printerChoice.GetSelectedTag<string>();
            // Both margins are parsed with int.Parse from the entry text exactly as typed.
            printer.TopMargin = int.Parse(topMargin.DataEntryText);
            printer.LeftMargin = int.Parse(leftMargin.DataEntryText);
        }

        /// <summary>
        /// Runs only when ReconfigureChannel is set, and it always produces a TCP/IP channel
        /// configuration. Each pass creates a fresh ChannelConfiguration with a fixed default
        /// address and port, proposes a gateway address found on the network, lets the user edit
        /// the address, and then tests it. The loop repeats until a test succeeds.
        /// </summary>
        private static void ConfigureChannel(ConsoleUserInterface ui, AdapterArguments arguments, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            bool configurationOK = false;
            if (tx.Root.ReconfigureChannel)
            {
                while (!configurationOK)
                {
                    tx.Root.Channel = new ChannelConfiguration();

                    tx.Root.Channel.IPAddress = "192.168.1.1";
                    tx.Root.Channel.IPPort = 20001;
                    // Only interfaces that are up, are of Ethernet type, and have "local" in their
                    // name in any letter case are considered.
                    foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (netInterface.OperationalStatus == OperationalStatus.Up &&
                            netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                            netInterface.Name.ToLower().Contains("local"))
                        {
                            IPInterfaceProperties properties = netInterface.GetIPProperties();

                            IPv4InterfaceProperties p = properties.GetIPv4Properties();

                            /*
                             * Find the first IPv4 gateway address.
                             */
                            foreach (GatewayIPAddressInformation gatewayAddress in properties.GatewayAddresses)
                            {
                                // Each IPv4 gateway found replaces the proposed address, so when
                                // there are several matches the last one seen is offered. IPv6
                                // gateways are skipped.
                                if (gatewayAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    tx.Root.Channel.IPAddress = gatewayAddress.Address.ToString();
                                }
                            }
                        }
                    }

                    GeneralEntryAction deviceAddress = new GeneralEntryAction(
                        "Please enter the IP address or DNS name of the terminal to connect to:",
                        tx.Root.Channel.IPAddress,
                        1, 100);
                    ui.ExecuteAction(deviceAddress);
                    // Only the address is edited here; the port keeps the default set above.
                    tx.Root.Channel.IPAddress = deviceAddress.DataEntryText;

                    // A false result means the user chose Back after a failed test. It starts
                    // another pass, which rebuilds the defaults and asks for the address again.
                    configurationOK = TestIPChannel(ui, arguments, tx);
                }
                tx.Root.ReconfigureChannel = false;
            }
        }

        /// <summary>
        /// Tries a logon over TCP/IP using a temporary session state built from the uncommitted
        /// tx.Root, so the settings are tested before they are saved. On success it logs off and
        /// returns true. On failure the user can retry, or go back, which returns false.
        /// </summary>
        private static bool TestIPChannel(ConsoleUserInterface ui, AdapterArguments arguments, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            bool result = false;
            bool tryAgain = true;

            while (!result && tryAgain)
            {
                DisplayOutputAction pleaseWait = new DisplayOutputAction("Testing connection. Please wait...", TimeSpan.FromSeconds(1));
                ui.BeginAction(pleaseWait);
                try
                {
                    using (TerminalSessionState sessionState = new TerminalSessionState(arguments, tx.Root))
                    {
                        using (TCPIPChannel testChannel = new TCPIPChannel(sessionState))
                        {
                            // Only a logon result of OK counts as success. The using blocks
                            // dispose the temporary channel and state on every path.
                            result = (testChannel.Logon() == ServiceRequestResult.OK);
                            if (result)
                            {
                                testChannel.Logoff(true);
                            }
                        }
                    }
                }
                finally
                {
                    // The wait message is ended in the finally block, so an exception from the
                    // test still closes it before propagating to the caller.
                    ui.WaitForAction();
                }

                if (!result)
                {
                    BooleanChoiceAction retryAnswer = new BooleanChoiceAction(string.Format("Unable to connect to terminal at address '{0}'. Please ensure that the terminal is connected to the LAN and that it has been correctly configured for network use.", tx.Root.Channel.IPAddress), "Retry", "Back");
                    ui.ExecuteAction(retryAnswer);
                    // Any answer other than Retry ends the loop, and the method returns false.
                    if (retryAnswer.Choice != 1)
                    {
                        tryAgain = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the same logon test as TestIPChannel, but over a serial channel, and names the
        /// configured COM port in the failure message.
        /// </summary>
        private static bool TestSerialChannel(ConsoleUserInterface ui, AdapterArguments arguments, IPersistentStoreTransaction<LaneConfiguration> tx)
        {
            bool result = false;
            bool tryAgain = true;

            while (!result && tryAgain)
            {
                DisplayOutputAction pleaseWait = new DisplayOutputAction("Testing connection. Please wait...", TimeSpan.FromSeconds(1));
                ui.BeginAction(pleaseWait);
                try
                {
                    using (TerminalSessionState sessionState = new TerminalSessionState(arguments, tx.Root))
                    {
                        using (SerialChannel testChannel = new SerialChannel(sessionState))
                        {
                            result = (testChannel.Logon() == ServiceRequestResult.OK);
                            if (result)
                            {
                                testChannel.Logoff(true);
                            }
                        }
                    }
                }
                finally
                {
                    ui.WaitForAction();
                }

                if (!result)
                {
                    BooleanChoiceAction retryAnswer = new BooleanChoiceAction(string.Format("Unable to connect to terminal on serial port '{0}'. Please ensure that the terminal is connected to the PC and that it has been correctly configured for serial port use.", tx.Root.Channel.COMPort), "Retry", "Back");
                    ui.ExecuteAction(retryAnswer);
                    if (retryAnswer.Choice != 1)
                    {
                        tryAgain = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Forces an update check for the lane's current configuration, from whichever source
        /// LoadConfiguration selects. The console is created with the stored position, success
        /// delay and window size. Passing true as forceCheck bypasses the earliest-update time and
        /// reports an up-to-date result to the user. Returns true when an update was installed and
        /// a restart is required.
        /// </summary>
        public static bool CheckForUpdates(AdapterArguments arguments)
        {
            bool updateExecuted = false;
            /*
             * Open the lane configuration (auto configuration since
             * dynamic and static are not available.
             */
            LaneConfiguration lane = LoadConfiguration(arguments);

            using (ConsoleUserInterface ui = new ConsoleUserInterface(lane.TopLeftPosition, TimeSpan.FromMilliseconds(lane.SuccessResultDelay), lane.SmallWindow))
            {
                updateExecuted = PerformAutoUpgrade(ui, arguments, lane, true);
            }

            return updateExecuted;
        }

        /// <summary>
        /// Checks if adapter is up to date
        /// </summary>
        /// <param name="lane">configuration info</param>
        /// <param name="arguments">command line arguments</param>
        /// <returns>true if up-to-date</returns>
        private static bool AdapterUpToDate(LaneConfiguration lane, AdapterArguments arguments)
        {
            // The value starts as true, so any exception while contacting the terminal is logged
            // and treated as up to date, which means no download is attempted.
            bool upToDate = true;

            PAYwareLinkChannel channel = null;
            try
            {
                using (TerminalSessionState sessionState = new TerminalSessionState(arguments, lane))
                {
                    // A non-null IP address in the channel configuration selects TCP/IP; otherwise
                    // a serial channel is used.
                    if (lane.Channel.IPAddress != null)
                    {
                        channel = new TCPIPChannel(sessionState);
                    }
                    else
                    {
                        channel = new SerialChannel(sessionState);
                    }
                    DateTime posFileTime = channel.GetPOSFileTimeStamp();
                    DateTime currentAdapterTime = LaneServices.GetLatestAdapterTimestamp(arguments.LaneIdentifier);
                    // The adapter counts as out of date only when the POS file on the terminal is
                    // strictly newer than the adapter timestamp recorded for the lane; equal times
                    // count as current.
                    if (posFileTime > currentAdapterTime)
                    {
                        upToDate = false;
                    }
                }
            }
            catch (Exception e)
            {
                /*
                 * log the exception
                 */
                logger_.LogError("Unable to determine up-to-date status of adapter - {0}", e.Message);
            }
            finally
            {
                if (channel != null)
                {
                    // The finally block logs off and disposes the channel whether the comparison
                    // succeeded or threw.
                    channel.Logoff(true);
                    channel.Dispose();
                }
            }
            return upToDate;
        }

        /// <summary>
        /// Downloads latest pos file from terminal and installs it
        /// </summary>
        /// <param name="lane">configuration</param>
        /// <param name="arguments">command line arguments</param>
        /// <returns>true if adapter was downloaded and installed</returns>
        private static bool DownloadLatestAdapter(LaneConfiguration lane,
            AdapterArguments arguments)
        {
            // Returns true only if the download reported success and the image was then
            // decompressed and installed. Any exception, including a missing downloaded file, is
            // logged and sets the result to false.
            bool imageDownloaded = false;

            PAYwareLinkChannel channel = null;

            try
            {
                using (TerminalSessionState sessionState = new TerminalSessionState(arguments, lane))
                {
                    /*
                     * Create channel based on type.
                     */
                    if (lane.Channel.IPAddress != null)
                    {
                        channel = new TCPIPChannel(sessionState);
                    }
                    else
                    {
                        channel = new SerialChannel(sessionState);
                    }

                    /*
                     * Run the transaction to download the application
                     * image.
                     */
                    imageDownloaded = channel.DownloadPOSFile();

                    /*
                     * If the download seems OK then fetch the data into memory
                     * and install it.
                     */
                    if (imageDownloaded)
                    {
                        // The timestamp and the image bytes are both read from the session state
                        // after the download, and the timestamp is later passed to the installer
                        // along with the image.
                        DateTime timestamp = sessionState.GetPOSFileTimestamp();
                        ByteArray latestAdapter = sessionState.GetPOSFile();
                        if (latestAdapter != null)
                        {
                            /*
                             * Decompress the downloaded image into memory.
                             */
                            using (MemoryStream output = new MemoryStream())
                            {
                                // The downloaded bytes are treated as a gzip stream and inflated
                                // into memory. Passing false as the last argument lets the
                                // GZipStream close its inner MemoryStream when it is disposed.
                                using (GZipStream input = new GZipStream(new MemoryStream(latestAdapter.Bytes), CompressionMode.Decompress, false))
                                {
                                    byte[] buffer = new byte[500000];
                                    bool finished = false;
                                    while (!finished)
                                    {
                                        // Reads up to 500000 bytes per pass and stops when Read
                                        // returns 0, which marks the end of the decompressed data.
                                        int count = input.Read(buffer, 0, 500000);
                                        if (count > 0)
                                        {
                                            output.Write(buffer, 0, count);
                                        }
                                        else
                                        {
                                            finished = true;
                                        }
                                    }
                                }
                                // MemoryStream.ToArray still returns the written contents after
                                // Close, so closing the stream here does not lose the image.
                                output.Close();

                                /*
                                 * Hand the image to the installer to upgrade all
                                 * files.
                                 */
                                ByteArray adapterImage = new ByteArray(output.ToArray());
                                // The installer receives the full decompressed image for the lane,
                                // together with the timestamp of the downloaded file.
                                LaneServices.InstallAdapter(arguments.LaneIdentifier, adapterImage.Bytes, timestamp);
                                logger_.LogDebug("Installed latest adapter file");
                            }
                        }
                        else
                        {
                            // A download reported as successful but with no file is turned into an
                            // exception, so the catch below logs it and returns false.
                            throw new ApplicationException("downloaded file not found");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                /*
                 * log the exception
                 */
                logger_.LogError("Unable to download and install adapter - {0}", e.Message);
                imageDownloaded = false;
            }
            finally
            {
                if (channel != null)
                {
                    // The finally block disposes the channel on every path, including after an
                    // exception.
                    channel.Dispose();
                }
            }

            return imageDownloaded;
        }

        #region Private Members

        /// <summary>
        /// Channel used to communicate with the terminal.
        /// </summary>
        private IPAYwareLinkChannel channel_;

        /// <summary>
        /// Adapter command line arguments.
        /// </summary>
        private AdapterArguments arguments_;

        /// <summary>
        /// Terminal session state.
        /// </summary>
        private TerminalSessionState state_;

        /// <summary>
        /// Module member that interfaces to the logging services.
        /// <remarks>One instance per adapter.</remarks>
        /// </summary>
        static private ClassLogger logger_ = new ClassLogger();

        #endregion
    }
    #endregion
}
