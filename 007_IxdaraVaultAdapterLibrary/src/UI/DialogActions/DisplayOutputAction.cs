/*
 * Shows a line of text on the operator console for a set time and then completes by itself, with
 * no operator input. Begin starts a timer that signals completion once the display time passes.
 * CreateControl builds a small or standard display control carrying the text, with a wait cursor
 * when the action is waiting.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using GardaZo.POD.Threading;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls;
using DisplayControl = Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls.DisplayControl;

namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    class DisplayOutputAction : DialogAction
    {
        /// <summary>
        /// Without a display time, the text is shown for one second.
        /// </summary>
        public DisplayOutputAction(string outputText)
            : base(TimeSpan.FromSeconds(1))
        {
            outputText_ = outputText;
        }

        public DisplayOutputAction(string outputText, TimeSpan displayTime)
            : base(displayTime)
        {
            outputText_ = outputText;
        }

        public DisplayOutputAction(string outputText, TimeSpan displayTime, bool waiting)
            : base(displayTime)
        {
            outputText_ = outputText;
            waiting_ = waiting;
        }

        /// <summary>
        /// True makes ConsoleUserInterface.BeginAction push the earliest hide time hideTimeout_
        /// into the future, so a following HideConsole keeps the text visible.
        /// </summary>
        public override bool HideTimeoutApplies
        {
            // restart the hide timeout because showing a blank display
            // is a bit pointless
            get { return true; }
        }

        public override void Begin()
        {
            // A zero, negative or TimeSpan.MaxValue timeout is not timed. The action completes at
            // once on a thread pool thread, so completion is still signalled off the caller's
            // thread.
            if (Timeout > TimeSpan.Zero && Timeout < TimeSpan.MaxValue)
            {
                GardaZo.POD.Threading.DelayedCall.Begin(TimeoutHandler, Timeout, null);
            }
            else
            {
                // treat this as complete immediately
                ThreadPool.QueueUserWorkItem(TimeoutHandler);
            }
        }

        public override Control CreateControl(bool smallControl)
        {
            if (smallControl)
            {
                SmallForms.Controls.DisplayControl display = new SmallForms.Controls.DisplayControl();
                display.DisplayText = outputText_;


                if (waiting_)
                {
                    display.UseWaitCursor = true;
                }

                return display;
            }
            else
            {
                DisplayControl display = new DisplayControl();
                display.DisplayText = outputText_;


                if (waiting_)
                {
                    display.UseWaitCursor = true;
                }

                return display;
            }
        }

        /// <summary>
        /// The parameterless overload always builds the standard-size control.
        /// </summary>
        [Obsolete]
        public override Control CreateControl()
        {
            return CreateControl(false);
        }

        /// <summary>
        /// Both timing paths in Begin end here and signal Completed.
        /// </summary>
        private void TimeoutHandler(object context)
        {
            SignalCompletion(ActionResult.Completed);
        }

        private string outputText_;
        private bool waiting_;
    }
}
