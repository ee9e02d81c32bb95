using System;
using System.Windows.Forms;
using GardaZo.POD.Threading;
using GardaZo.POD;
using System.Threading;

namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    /**
     * @brief Base class for operations that the user will participate in.
     * 
     **/ 
    public abstract class DialogAction
    {
        /** 
         * Create a dialog with a timeout of zero.
         **/
        public DialogAction() {
            // With a zero timeout, Begin schedules nothing, so the action ends only through user
            // input, Cancel or Abort.
            this.Timeout = TimeSpan.Zero;
            this.canCancelDirectly_ = DefaultCanCancelDirectly;
        }
        public DialogAction(TimeSpan timeout) {
            this.Timeout = timeout;
            this.canCancelDirectly_ = DefaultCanCancelDirectly;
        }

        /**
         * @brief Create the UI representation of the UI.
         **/
        [Obsolete("Use CreatetControl(bool)")]
        public abstract Control CreateControl();

        /**
         * @brief Create a small UI representation of the UI for pin pad.
         **/
        public abstract Control CreateControl(bool smallControl);

        /**
         * @brief Get the result of processing the dialog.
         **/
        public ActionResult Result
        {
            get { return this.actionResult_; }
        }
        private ActionResult actionResult_ = ActionResult.InProgress;
        /**
         * @brief Signall for when the processing this dialog has completed.
         **/
        public event EventHandler OnComplete;

        private object mutex_ = new object();

        /**
         * @brief The timeout on the dialog.
         * 
         * @note Setting this to infinite appears to cause an exception.
         * 
         * The default is TimeSpan.Zero, which is instantenous, which tells the processes the action will be ignored.
         **/
        public TimeSpan Timeout
        {
            get { return this.timeout_; }
            set { this.timeout_ = value; }
        }
        private TimeSpan timeout_;
        /**
         * Have the dialog action begin (so may invole a UI).
         **/
        public virtual void Begin() {
            // Only a finite positive timeout arms the timer; a zero or negative timeout, or
            // TimeSpan.MaxValue, means no timeout at all.
            if (this.Timeout > TimeSpan.Zero && this.Timeout < TimeSpan.MaxValue) {
                // The timer is never cancelled; if it fires after the action has finished,
                // SignalCompletion ignores it because the result is already set.
                DelayedCall.Begin(this.TimeoutHandler, this.Timeout, null);
            }
        }

        /**
         * @brief Abort the dialog.
         **/
        public virtual void Abort() {
            this.SignalCompletion(ActionResult.Aborted);
        }

        /**
         * @brief Cancel the dialog.
         **/
        public virtual void Cancel() {
            this.SignalCompletion(ActionResult.Cancelled);
        }

        private bool canCancelDirectly_;

        /**
         * @brief Is this dialog allowed to be cancelled user action
         **/
        public bool CanCancelDirectly {
            get { return this.canCancelDirectly_; }
            set { this.canCancelDirectly_ = value; }
        }
 
        /**
         * Is the keyboard required during processing of this operation.
         **/
        public virtual bool EnableKeyboard {
            get { return false; }
        }

        /**
         * Does the Hide timeout value apply to the operation.
         **/
        public virtual bool HideTimeoutApplies {
            get { return false; }
        }

        /// <summary>
        /// The first outcome wins. Timeout, cancel, abort and user input can race from different
        /// threads, and the lock together with the InProgress check make sure the result is set and
        /// OnComplete is raised exactly once.
        /// </summary>
        protected void SignalCompletion(ActionResult result) {
            lock (this.mutex_)
            {
                if (this.actionResult_ == ActionResult.InProgress)
                {
                    this.actionResult_ = result;
                    // Raised while the lock is held. If nothing has subscribed to OnComplete, this
                    // line throws a NullReferenceException after the result has already been
                    // stored.
                    this.OnComplete(this, null);
                }
            }
        }

        protected virtual bool DefaultCanCancelDirectly { get { return false; } }

        private void TimeoutHandler(object context) {
            this.SignalCompletion(ActionResult.TimedOut);
        }
    }

    /**
     * @brief Dialog action for acknowledgements from the user.
     **/ 
    class AcknowledgementAction : DialogAction
    {
        private String message_;
        private System.Drawing.ContentAlignment alignment_ = System.Drawing.ContentAlignment.MiddleCenter;

        public AcknowledgementAction(string message) { this.message_ = message; }
        public AcknowledgementAction(string message, System.Drawing.ContentAlignment alignment) 
        { this.message_ = message; this.alignment_ = alignment; }
        public AcknowledgementAction(string message, TimeSpan timeout) : base(timeout) { this.message_ = message; }
        public AcknowledgementAction(string message, System.Drawing.ContentAlignment alignment, TimeSpan timeout) :
            base(timeout) { this.message_ = message; this.alignment_ = alignment; }

        public override Control CreateControl(bool smallControl) {
            Control control = null;

            if (smallControl)
            {
                SmallForms.Controls.AcknowledgementControl smallAckControl = new SmallForms.Controls.AcknowledgementControl();
                smallAckControl.Message = this.message_;
                smallAckControl.Alignment = this.alignment_;
                smallAckControl.OnAcknowledgement += this.OnAcknowledgement;
                control = smallAckControl;
            }
            else
            {
                StandardForms.Controls.AcknowledgementControl standardAckControl = new StandardForms.Controls.AcknowledgementControl();
                standardAckControl.Message = this.message_;
                standardAckControl.Alignment = this.alignment_;
                standardAckControl.OnAcknowledgement += this.OnAcknowledgement;
                control = standardAckControl;
            }

            return control;
        }

        [Obsolete]
        public override Control CreateControl() {
            return this.CreateControl(false);
        }

        private void OnAcknowledgement() {
            this.SignalCompletion(ActionResult.Completed);
        }
    }

    /**
     * @brief Dialog action for asking the user to choose between two options.
     **/ 
    class BooleanChoiceAction : DialogAction
    {
        private String question_, option1_, option2_;
        /// <summary>
        /// Stays 0 until the user selects something; OnSelect stores whatever value the control
        /// passes.
        /// </summary>
        private int choice_ = 0;

        public BooleanChoiceAction(string question) {
                this.question_ = question;
                // Default labels, used when only the question is supplied.
                this.option1_ = "Yes";
                this.option2_ = "No";
        }

        public BooleanChoiceAction(string question, string option1, string option2) {
                this.question_ = question;
                this.option1_ = option1;
                this.option2_ = option2;
        }
        
        public override System.Windows.Forms.Control CreateControl(bool smallControl) {
            Control control = null;

            if (smallControl)
            {
                SmallForms.Controls.BooleanControl smallBooleanControl = new SmallForms.Controls.BooleanControl();
                smallBooleanControl.QuestionText = this.question_;
                smallBooleanControl.FirstOptionText = this.option1_;
                smallBooleanControl.SecondOptionText = this.option2_;
                smallBooleanControl.OnOptionSelected += this.OnSelect;
                control = smallBooleanControl;
            }
            else
            {
                StandardForms.Controls.BooleanControl standardBooleanControl = new StandardForms.Controls.BooleanControl();
                standardBooleanControl.QuestionText = this.question_;
                standardBooleanControl.FirstOptionText = this.option1_;
                standardBooleanControl.SecondOptionText = this.option2_;
                standardBooleanControl.OnOptionSelected += this.OnSelect;
                control = standardBooleanControl;
            }

            return control;
            
        }

        [Obsolete]
        public override System.Windows.Forms.Control CreateControl() {
            return this.CreateControl(false);
        }

        public int Choice {
            get { return this.choice_; }
        }
        private void OnSelect(int choice) {
            this.choice_ = choice;
            this.SignalCompletion(ActionResult.Completed);
        }
    }
}
