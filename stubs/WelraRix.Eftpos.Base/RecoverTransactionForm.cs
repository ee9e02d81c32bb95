// A stand-in for the point-of-sale host's RecoverTransactionForm (WelraRix.Eftpos.Base): shown
// modally when the outcome of a transaction is unknown. When shown it calls the plug-in's
// ExecuteRecovery off the UI thread; the plug-in reports through UpdateDisplay and the members
// below (each marshals to the UI thread itself). Continue (OK) takes a settled outcome, Retry asks
// again, Give up (Abort) leaves it unknown. With autoSelectOutcome a settled outcome is taken by
// itself after a short look.
using System;
using System.Threading;
using System.Windows.Forms;

namespace WelraRix.Eftpos.Base {
  public class RecoverTransactionForm : HostForm {
    private const int AutoSelectMilliseconds = 1500;

    private readonly EftposControllerBase controller_;
    private readonly bool autoSelectOutcome_;
    private readonly Label statusLabel_;
    private readonly Label terminalLabel_;
    private readonly TextBox feedbackBox_;
    private readonly Button button1_;
    private readonly Button button2_;
    private readonly Button continueButton_;
    private readonly Button retryButton_;
    private readonly Button abortButton_;
    private readonly System.Windows.Forms.Timer autoSelectTimer_ = new System.Windows.Forms.Timer { Interval = AutoSelectMilliseconds };

    public event EventHandler Button1ClickedEvent;
    public event EventHandler Button2ClickedEvent;

    public RecoverTransactionForm(EftposControllerBase controller, EftposAction action, bool autoSelectOutcome = true)
      : base("EFTPOS transaction recovery") {
      controller_ = controller;
      autoSelectOutcome_ = autoSelectOutcome;
      statusLabel_ = AddLabel(this, "Recovering the outcome of " + action.ActionToDo + " " + action.IbisTxnRef, 12, 10, 436, 20);
      statusLabel_.Name = "statusLabel";
      terminalLabel_ = AddLabel(this, "", 12, 34, 300, 44);
      terminalLabel_.Name = "terminalLabel";
      terminalLabel_.BorderStyle = BorderStyle.FixedSingle;
      button1_ = AddButton(this, "", 320, 34, 62, (s, e) => Button1ClickedEvent?.Invoke(s, e));
      button1_.Name = "button1";
      button2_ = AddButton(this, "", 386, 34, 62, (s, e) => Button2ClickedEvent?.Invoke(s, e));
      button2_.Name = "button2";
      button1_.Visible = false;
      button2_.Visible = false;
      feedbackBox_ = AddTextBox(this, 12, 86, 436, 186);
      feedbackBox_.Name = "feedbackBox";
      continueButton_ = AddButton(this, "Continue", 12, 286, 90, (s, e) => DialogResult = DialogResult.OK);
      continueButton_.Name = "continueButton";
      retryButton_ = AddButton(this, "Retry", 108, 286, 90, (s, e) => StartRecovery(true));
      retryButton_.Name = "retryButton";
      abortButton_ = AddButton(this, "Give up", 358, 286, 90, (s, e) => DialogResult = DialogResult.Abort);
      abortButton_.Name = "abortButton";
      autoSelectTimer_.Tick += (s, e) => {
        autoSelectTimer_.Stop();
        DialogResult = DialogResult.OK;
      };
      SetButtons(false, false);
    }

    /// <summary>Shows the action's outcome; a settled one can be taken, an open one retried.</summary>
    public void UpdateDisplay(EftposAction action) {
      OnUiThread(() => {
        statusLabel_.Text = action.ActionToDo + " " + action.IbisTxnRef + ": " + action.EftposStatus;
        if (!string.IsNullOrEmpty(action.Message)) {
          feedbackBox_.Text = action.Message;
        }
        SetButtons(action.IsFinal, !action.IsFinal);
        if (action.IsFinal && autoSelectOutcome_) {
          autoSelectTimer_.Start();
        }
      });
    }

    public void SetFeedbackText(string text) {
      OnUiThread(() => feedbackBox_.Text = text);
    }

    /// <summary>Shows the terminal's display text and its buttons; an empty caption hides one.</summary>
    public void SetExtraButtons(string captionButton1, string captionButton2, string info) {
      OnUiThread(() => {
        terminalLabel_.Text = info;
        button1_.Text = captionButton1;
        button1_.Visible = !string.IsNullOrEmpty(captionButton1);
        button2_.Text = captionButton2;
        button2_.Visible = !string.IsNullOrEmpty(captionButton2);
      });
    }

    protected override void OnShown(EventArgs e) {
      base.OnShown(e);
      StartRecovery(false);
    }

    protected override void OnFormClosed(FormClosedEventArgs e) {
      autoSelectTimer_.Stop();
      base.OnFormClosed(e);
    }

    private void SetButtons(bool settled, bool open) {
      continueButton_.Enabled = settled;
      retryButton_.Enabled = open;
      abortButton_.Enabled = open;
    }

    private void StartRecovery(bool runInitialiseNow) {
      SetButtons(false, false);
      feedbackBox_.Text = "Checking the outcome of the transaction...";
      var thread = new Thread(() => {
        try {
          controller_.ExecuteRecovery(runInitialiseNow);
        } catch (Exception ex) {
          controller_.LogAdd(ex);
          OnUiThread(() => {
            feedbackBox_.Text = "The outcome could not be checked: " + ex.Message;
            SetButtons(false, true);
          });
        }
      });
      thread.IsBackground = true;
      thread.Start();
    }
  }
}
