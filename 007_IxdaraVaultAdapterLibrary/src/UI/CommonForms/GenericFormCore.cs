/*
 * Base form that hosts one DialogAction at a time. BeginAction, callable from any thread, brings
 * the window to the front, asks the action for its control, swaps it in for the previous one and
 * starts the action. The current control and action are shared by the cancel, dim, hide and close
 * paths. A cancel either cancels the action itself or raises OnCancel, depending on the action's
 * CanCancelDirectly, and Escape goes to the subclass's cancel button. Subclasses supply that
 * button, the control location and whether a small window is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
using Ixdara.Common;
using GardaZo.POD.Logging;
using GardaZo.POD.Threading;
using GardaZo.POD;
using System.Threading;
using Glass;

namespace Ixdara.Vault.AdapterLibrary.UI.CommonForms
{
    public class GenericFormCore : Form
    {
        /// <summary>
        /// Control of the running action; it is replaced on each BeginAction and disposed when
        /// replaced, hidden or when the form closes.
        /// </summary>
        protected Control currentControl_ = null;
        protected DialogAction currentAction_ = null;
        protected static ClassLogger logger_ = new ClassLogger();

        /// <summary>
        /// Reset to false by BeginAction and set to true by every cancel click, even when no action
        /// is running.
        /// </summary>
        private bool lastActionCancelled_ = false;
        private bool foregroundWindowFailure_ = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Raised on cancel in place of cancelling the action, when the action does not allow
        /// direct cancel.
        /// </summary>
        public EventHandler OnCancel;

        // begin form\actions 
        public GenericFormCore() {
            InitializeComponent();
        }

        // ===== properties =====
        protected virtual GlassButton CommonCancelButton { get { return null; } }

        // dialog position
        protected virtual Point GetLocation() { return new Point(); }

        // set small window for pinpads etc
        protected virtual bool SmallWindow { get { return false; } }

        // returns if the last action was cancelled 
        public bool LastActionCancelled {
            get { return lastActionCancelled_; }
            protected set { lastActionCancelled_ = value; }
        }

        // ============================================ actions ==========================================

        // common methods
        public void BeginAction(DialogAction action) {
            // set state 
            LastActionCancelled = false;

            // must do this on main thread 
            if (this.InvokeRequired) {
                // Invoke blocks the calling thread until InternalBeginAction has run on the UI
                // thread.
                this.Invoke(new UIDelegate(() => {
                    this.InternalBeginAction(action);
                }));
            }
            else {
                this.InternalBeginAction(action);
            }
        }

        private void InternalBeginAction(DialogAction action) {
            try {
                // 4500 ms puts the deadline 4.5 s ahead; the loop checks it before each one-second
                // sleep, so a window that never gets focus is retried about five times and the
                // wait ends near five seconds.
                long timeLimit = 4500;       // ms
                DateTime exitTime = DateTime.UtcNow.AddSeconds((double)timeLimit / 1000);

                // need to make window active
                WIN32.SetForegroundWindow( this.Handle );
                ForegroundWindowFailureDetected = (WIN32.GetForegroundWindow() != this.Handle);

                // but where does it fail on desktop ?
                while (ForegroundWindowFailureDetected && DateTime.UtcNow < exitTime) {
                    logger_.LogDebug("Failed to set foreground window - retrying");
                    Thread.Sleep(TimeSpan.FromSeconds(1));

                    WIN32.SetForegroundWindow(this.Handle);
                    ForegroundWindowFailureDetected = (WIN32.GetForegroundWindow() != this.Handle);
                }

                // A lasting failure does not stop the action: it is still shown and begun, then
                // cancelled below.
                if (ForegroundWindowFailureDetected) {
                    logger_.LogError("Failed to set foreground window");
                }

                // appear on top
                this.TopMost = true;

                // create the control
                this.SuspendLayout();
                Control newControl;

                try {
                    newControl = action.CreateControl(SmallWindow);
                    newControl.Location = this.GetLocation();
                    // The new control is added before the old one is removed and disposed, all
                    // inside SuspendLayout, so layout runs once for the swap.
                    this.Controls.Add(newControl);

                    if (currentControl_ != null) {
                        this.Controls.Remove(currentControl_);
                        currentControl_.Dispose();
                    }
                    // The base CommonCancelButton is null, so a subclass must override it;
                    // otherwise enabling it throws and the outer catch aborts the action.
                    currentAction_ = action;
                    currentControl_ = newControl;

                    // default behaviour -> cancel button don't need change for every operation
                    // thos can update if required 
                    this.CommonCancelButton.Enabled = true;
                }
                finally {
                    this.ResumeLayout();
                    this.Visible = true;
                    // Runs even when CreateControl threw; in that case it focuses the previous
                    // control, if there was one, and the original exception goes on to the catch.
                    if (currentControl_ != null) {
                        currentControl_.Focus();
                    }
                }
                // Begin starts the action's timeout only when it is above zero and below
                // TimeSpan.MaxValue.
                currentAction_.Begin();

                if (ForegroundWindowFailureDetected) {
                    // Cancels through the same path as the cancel button, so the action is
                    // cancelled directly or OnCancel is raised.
                    this.Cancel_Click(null, null);
                }
            }
            catch (Exception ex) {
                logger_.LogError("Failed to begin action - {0}", ex);
                // Abort has effect only if the action has not completed yet, since completion is
                // signalled once.
                action.Abort();
            }
        }

        //
        // We allow the action currently set in the dialog to be aborted, we do this in the destructor so
        // that the dialog can be closed when the application exits 
        //
        public void AbortAction() {
            // Does nothing when no action has been begun.
            if (currentAction_ != null) {
                currentAction_.Abort();
            }
        }

        //
        // This function is largely intended for backup operations to allow for the user not to want to see the dialog
        // temporarily.
        //
        public void HideConsole() {
            // Invoke runs the hide on the UI thread; the disposed control stays in currentControl_
            // until the next BeginAction replaces it.
            this.Invoke(new UIDelegate(() => {
                this.Visible = false;
                if (currentControl_ != null) {
                    this.Controls.Remove(currentControl_);
                    currentControl_.Dispose();
                }
            }));
        }

        public DialogAction CurrentAction {
            get { return currentAction_; }
        }

        // ===== general =====

        // all user input can be locked here when 

        public void DimAction() {
            // currentControl_ must be set, so call this only after an action has begun.
            this.Invoke(new UIDelegate(() => {
                this.CommonCancelButton.Enabled = false;
                currentControl_.Enabled = false;
            }));
        }

        public bool ForegroundWindowFailureDetected {
            get { return foregroundWindowFailure_; }
            protected set { foregroundWindowFailure_ = value; }
        }

        // ============================================= event handlers ========================================================

        // events
        protected virtual void Cancel_Click(object sender, EventArgs e) {
            this.OnCancelClick(sender, e);
        }

        /// <summary>
        /// With no running action, only LastActionCancelled is set.
        /// </summary>
        protected void OnCancelClick(object sender, EventArgs e)
        {
            if (currentAction_ != null)
            {
                if (currentAction_.CanCancelDirectly)
                {
                    currentAction_.Cancel();
                }
                else
                {
                    if (this.OnCancel != null)
                    {
                        this.OnCancel(this, null);
                    }
                }
            }

            this.LastActionCancelled = true;
        }


        #region UI Event Handlers

        private void MasterGenericForm_Load(object sender, EventArgs e) {
        }

        private void MasterGenericForm_FormClosing(object sender, FormClosingEventArgs e) {
            this.OnFormClosing(sender, e);
        }
        protected void OnFormClosing(object sender, FormClosingEventArgs e) {
            // Only closes started by the user are blocked; closes from code or at application or
            // Windows shutdown go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
        }

        protected void MasterGenericForm_FormClosed(object sender, FormClosedEventArgs e) {
            this.OnFormClosed(sender, e);
        }

        /// <summary>
        /// Disposes the running action's control once the form has closed.
        /// </summary>
        protected void OnFormClosed(object sender, FormClosedEventArgs e) {
            // clear locations
            if (currentControl_ != null) {
                this.Controls.Remove(currentControl_);
                currentControl_.Dispose();
            }
        }

        private void MasterGenericForm_KeyUp(object sender, KeyEventArgs e) {
            this.OnKeyUp(sender, e);
        }
        protected void OnKeyUp(object sender, KeyEventArgs e) {
            // Escape presses the subclass's cancel button when there is one; any other key goes to
            // the current control if it implements IKeyPressHandler, and its return value sets
            // e.Handled.
            if (e.KeyCode == Keys.Escape) {
                if (this.CommonCancelButton != null) {
                    this.CommonCancelButton.PerformClick();
                }
            }
            else {
                IKeyPressHandler key = currentControl_ as IKeyPressHandler;
                if (key != null)
                {
                    e.Handled = key.ProcessKeyUp(sender, e);
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region UI Definition

        /// <summary>
        /// ControlBox is off, so the title bar has no close button; KeyUp is routed to OnKeyUp.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericFormCore));
            this.SuspendLayout();
            // 
            // Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ControlBox = false;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(20, 20);
            this.Name = "GenericFormCore";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Vault";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MasterGenericForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MasterGenericForm_FormClosed);
            this.Load += new System.EventHandler(this.MasterGenericForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
