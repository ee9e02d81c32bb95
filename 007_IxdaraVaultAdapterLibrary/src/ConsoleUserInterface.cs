/*
 * Runs the operator console on its own UI thread with a Windows Forms message loop, so other
 * threads can start dialog actions on it and wait for them. The first BeginAction creates the
 * thread, which builds a small or standard form, begins the action and runs the loop; later
 * actions go to the existing form. Each action sets a shared ManualResetEvent on completion, and
 * WaitForAction blocks on that event. created_ and uiThread_ let callers wait until the form
 * exists. DisposeUI ends the loop, so the next action starts a new thread and form.
 */
using System;
using GardaZo.POD;
using System.Windows.Forms;
using GardaZo.POD.Logging;
using System.Threading;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
using Ixdara.Vault.AdapterLibrary.UI.SmallForms;
using MediumForms = Ixdara.Vault.AdapterLibrary.UI.StandardForms;

namespace Ixdara.Vault.AdapterLibrary
{
    class ConsoleUserInterface : DisposableObject, IOperatorConsole
    {
        /// <summary>
        /// With this constructor no window position is set, so the form keeps its default start
        /// position, and the hide timeout is zero.
        /// </summary>
        public ConsoleUserInterface()
        {
        }

        public ConsoleUserInterface(System.Drawing.Point windowPos, TimeSpan hideTimeout, bool smallWindow)
        {
            windowPos_ = windowPos;
            hideTimeout_ = hideTimeout;
            smallWindow_ = smallWindow;
        }

        protected override void OnDispose()
        {
            DisposeUI();
            completeEvent_.Close();
        }

        /// <summary>
        /// Ends any UI thread and clears uiThread_, so the next BeginAction builds a new thread and
        /// form. Holding mutex_ keeps this from overlapping with BeginAction.
        /// </summary>
        void DisposeUI()
        {
            lock (mutex_)
            {
                if (uiThread_ != null)
                {
                    // wait for console to start before aborting else closing
                    // will deadlock; a thread whose loop has ended has nothing to stop
                    while (!created_ && uiThread_.IsAlive)
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(100));
                    }

                    // A pure 'Close()' on the form doesn't seem to actually cause the
                    // thread to exit - only ExitThread() works reliably.
                    // Under Mono the message loop ends only when ExitThread runs on its own thread.
                    if (created_)
                    {
                        console_.BeginInvoke(new MethodInvoker(appContext_.ExitThread));
                    }

                    // The thread gets one second to leave its message loop before it is aborted.
                    if (!uiThread_.Join(TimeSpan.FromSeconds(1)))
                    {
                        logger_.LogWarning("Forced to abort Console UI Thread");
                        uiThread_.Abort();
                    }
                }

                uiThread_ = null;
            }
        }

        #region IOperatorConsole Members

        /// <summary>
        /// Disposing the UI means the new size takes effect only when the next action starts a new
        /// thread and form.
        /// </summary>
        public void SetWindowSize(bool smallWindow)
        {
            smallWindow_ = smallWindow;

            DisposeUI();
        }

        /// <summary>
        /// Blocks the caller until the action completes. When ThrowOnCancel is set, a cancelled
        /// result throws ActionCancelledException.
        /// </summary>
        public void ExecuteAction(DialogAction action)
        {
            BeginAction(action);
            WaitForAction();
        }

        public void BeginAction(DialogAction action)
        {
            lock (mutex_)
            {
                logger_.LogDebug("Beginning action '{0}'", action.GetType().Name);

                // Actions that keep the hide timeout delay a later HideConsole by hideTimeout_
                // from now; all others let it hide at once.
                if (action.HideTimeoutApplies)
                {
                    modifiedHideTime_ = RealTimeClock.UtcNow.Add(hideTimeout_);
                }
                else
                {
                    modifiedHideTime_ = RealTimeClock.UtcNow;
                }

                executingAction_ = true;
                // The event is reset before the handler is attached, so this action's completion
                // can only be signalled after the reset.
                completeEvent_.Reset();
                action.OnComplete += CompletionHandler;

                if (MakeAllActionsDirectlyCancellable)
                {
                    action.CanCancelDirectly = true;
                }

                // throw if our disposed...
                ThrowOnDisposed();

                // The first action, or the first after DisposeUI, is handed to the new thread as
                // its start argument. Later actions go straight to the form, but only once the
                // thread has stored it in console_.
                if (uiThread_ == null)
                {
                    uiThread_ = new Thread(UIThreadMain);
                    uiThread_.Name = "Console UI Thread";
                    uiThread_.Start(action);
                }
                else
                {
                    if (console_ != null)
                    {
                        console_.BeginAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Aborting before the form exists would be lost, so this waits until the UI thread has
        /// created it, or has ended without it.
        /// </summary>
        public void AbortAction()
        {
            ThrowOnDisposed();

            // Nothing is aborted when no action is in progress, that is, before any BeginAction or
            // after WaitForAction has returned.
            if (executingAction_)
            {
                // console may not have started yet, or its thread may have ended...
                Thread uiThread = uiThread_;
                while (!created_ && uiThread != null && uiThread.IsAlive)
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(100));
                }
                
                if (console_ != null)
                {
                    console_.AbortAction();
                }
            }
        }

        public void HideConsole()
        {
            ThrowOnDisposed();
            SetCancelHandler(null);

            // The wait is capped at ten seconds from now. For example, a 30-second hide time set
            // by BeginAction is cut to ten seconds.
            if (modifiedHideTime_ > RealTimeClock.UtcNow.AddSeconds(10))
            {
                modifiedHideTime_ = RealTimeClock.UtcNow.AddSeconds(10);
            }

            // Polls every 50 ms and blocks the caller until the hide time has passed; a hide time
            // already in the past skips the wait.
            while (modifiedHideTime_ > RealTimeClock.UtcNow)
            {
                Thread.Sleep(50);
            }

            if (console_ != null)
            {
                console_.HideConsole();
            }
        }

        public void WaitForAction()
        {
            // mutex_ stays held during the wait, so BeginAction, SetWindowSize and disposal on
            // other threads wait until this action completes.
            lock (mutex_)
            {
                try
                {
                    completeEvent_.WaitOne();
                }
                catch (Exception ex)
                {
                    logger_.LogWarning("Exception thrown while waiting for action to complete - {0}", ex);
                }
                finally
                {
                    // The action counts as finished even if the wait threw, so a later AbortAction
                    // does nothing.
                    executingAction_ = false;
                    logger_.LogDebug("Completed action");
                }

                if (ThrowOnCancel)
                {
                    if (console_.CurrentAction.Result == UI.DialogActions.ActionResult.Cancelled)
                    {
                        throw new ActionCancelledException();
                    }
                }
            }
        }

        public bool ThrowOnCancel { get; set; }

        public bool MakeAllActionsDirectlyCancellable { get; set; }

        public System.Drawing.Point GetConsolePosition()
        {
            if (console_ != null)
            {
                return console_.Location;
            }
            else
            {
                // With no form yet, a fixed fallback position is returned.
                return new System.Drawing.Point(10, 10);
            }
        }

        public void Dim()
        {
            // LifetimeMutex together with the Disposed check keeps the form from being touched
            // during or after disposal.
            lock (LifetimeMutex)
            {
                if (!Disposed)
                {
                    if (console_ != null)
                    {
                        console_.DimAction();
                    }
                }
            }
        }

        /// <summary>
        /// CancelHandler reads the current value on each cancel. However, it is subscribed to the
        /// form only if a handler was already set when the form was created, and null makes it do
        /// nothing.
        /// </summary>
        public void SetCancelHandler(ConsoleCancelHandler handler)
        {
            cancelHandler_ = handler;
        }

        public bool ForegroundWindowFailureDetected
        {
            get
            {
                bool result = false;

                lock (LifetimeMutex)
                {
                    if (!Disposed)
                    {
                        if (console_ != null)
                        {
                            result = console_.ForegroundWindowFailureDetected;
                        }
                    }
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Subscribed to every action started through BeginAction; setting the event wakes
        /// WaitForAction.
        /// </summary>
        void CompletionHandler(object sender, EventArgs args)
        {
            // mark completion
            completeEvent_.Set();
        }

        void CancelHandler(object sender, EventArgs args)
        {
            if (cancelHandler_ != null)
            {
                cancelHandler_();
            }
        }

        void UIThreadMain(object arg)
        {
            logger_.LogDebug("Console UI Thread Started");

            // The argument is the action that BeginAction passed when it started this thread.
            DialogAction action = (DialogAction)arg;

            appContext_ = new ApplicationContext();

            using (appContext_)
            {
                GenericFormCore console;

                if (smallWindow_)
                {
                    console = new GenericForm();
                }
                else
                {
                    console = new MediumForms.GenericForm();
                }

                try
                {
                    using (console)
                    {
                        console_ = console;
                        console_.Load += OnConsoleLoad;

                        if (cancelHandler_ != null)
                        {
                            console_.OnCancel += CancelHandler;
                        }

                        // The action is begun before created_ is set, so waiters in DisposeUI and
                        // AbortAction proceed only once the form holds an action.
                        console_.BeginAction(action);
                        created_ = true;

                        // run the message loop - will get killed
                        // by Dispose
                        appContext_.MainForm = console_;
                        // Blocks until DisposeUI invokes ExitThread on this thread or the thread
                        // is aborted.
                        Application.Run(appContext_);
                    }
                }
                finally
                {
                    // Cleared even if the loop throws or is aborted, so waiters stop treating the
                    // form as usable.
                    created_ = false;
                }
            }

            logger_.LogDebug("Console UI Thread Stopped");
        }

        void OnConsoleLoad(object sender, EventArgs e)
        {
            // windowPos_ is null only after the parameterless constructor, and then the form
            // places itself.
            if (windowPos_ != null)
            {
                console_.StartPosition = FormStartPosition.Manual;
                console_.Location = (System.Drawing.Point)windowPos_;
            }
        }

        private object mutex_ = new object();
        private ApplicationContext appContext_;
        private GenericFormCore console_;
        private Thread uiThread_;
        private System.Drawing.Point? windowPos_;
        private ConsoleCancelHandler cancelHandler_;
        private TimeSpan hideTimeout_;
        /// <summary>
        /// Earliest time HideConsole may hide the form; each BeginAction sets it.
        /// </summary>
        private DateTime modifiedHideTime_;
        private bool executingAction_ = false;
        private bool smallWindow_;
        private bool created_ = false;
        private ManualResetEvent completeEvent_ = new ManualResetEvent(false);

        private static ClassLogger logger_ = new ClassLogger();
    }

    /// <summary>
    /// Thrown by WaitForAction when ThrowOnCancel is set and the completed action was cancelled.
    /// </summary>
    class ActionCancelledException : System.Exception
    {
        public ActionCancelledException()
        {
        }
    }
}
