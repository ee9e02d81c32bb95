// A stand-in for the point-of-sale host's PurchaseRefundForm (WelraRix.Eftpos.Base): shown
// modally for a purchase, cash-out or refund. When shown it calls the plug-in's
// ExecutePurchaseRefund; the plug-in reports progress through the members below (each marshals to
// the UI thread itself) and closes the form by setting DialogResult. Retry runs the transaction
// again, Cancel gives up, Reset (usable while the other controls are disabled) calls
// CancelPurchaseRefund, and the two terminal buttons raise Button1ClickedEvent and
// Button2ClickedEvent with the Button as sender.
using System;
using System.Windows.Forms;

namespace WelraRix.Eftpos.Base {
  public class PurchaseRefundForm : HostForm {
    /// <summary>How long a settled failure stays on screen before the form resets itself.</summary>
    private const int ResetSeconds = 5;

    private readonly EftposControllerBase controller_;
    private readonly EftposAction action_;
    private readonly Label terminalLabel_;
    private readonly TextBox feedbackBox_;
    private readonly TextBox extraFeedbackBox_;
    private readonly Button button1_;
    private readonly Button button2_;
    private readonly Button retryButton_;
    private readonly Button cancelButton_;
    private readonly Timer resetTimer_ = new Timer { Interval = ResetSeconds * 1000 };

    public event EventHandler Button1ClickedEvent;
    public event EventHandler Button2ClickedEvent;

    public PurchaseRefundForm(EftposControllerBase controller, EftposAction action)
      : base("EFTPOS " + action.ActionToDo) {
      controller_ = controller;
      action_ = action;
      string amounts = string.Format("{0} {1:0.00}", action.ActionToDo, Math.Abs(action.AmountPayment));
      if (action.AmountCashout != 0) {
        amounts += string.Format(", cash out {0:0.00}", action.AmountCashout);
      }
      AddLabel(this, amounts, 12, 10, 436, 20);
      terminalLabel_ = AddLabel(this, "", 12, 34, 300, 44);
      terminalLabel_.Name = "terminalLabel";
      terminalLabel_.BorderStyle = BorderStyle.FixedSingle;
      button1_ = AddButton(this, "", 320, 34, 62, (s, e) => Button1ClickedEvent?.Invoke(s, e));
      button1_.Name = "button1";
      button2_ = AddButton(this, "", 386, 34, 62, (s, e) => Button2ClickedEvent?.Invoke(s, e));
      button2_.Name = "button2";
      button1_.Visible = false;
      button2_.Visible = false;
      feedbackBox_ = AddTextBox(this, 12, 86, 436, 90);
      feedbackBox_.Name = "feedbackBox";
      extraFeedbackBox_ = AddTextBox(this, 12, 182, 436, 90);
      extraFeedbackBox_.Name = "extraFeedbackBox";
      retryButton_ = AddButton(this, "Retry", 12, 286, 90, RetryButton_Click);
      retryButton_.Name = "retryButton";
      cancelButton_ = AddButton(this, "Cancel", 108, 286, 90, (s, e) => DialogResult = DialogResult.Cancel);
      cancelButton_.Name = "cancelButton";
      Button reset = AddButton(this, "Reset", 358, 286, 90, ResetButton_Click);
      reset.Name = "resetButton";
      resetTimer_.Tick += ResetTimer_Tick;
      ControlsEnabled = false;
    }

    /// <summary>The main feedback text.</summary>
    public string FeedbackText {
      get { return feedbackBox_.Text; }
      set { SetFeedbackText(value); }
    }

    /// <summary>Retry and Cancel; Reset stays usable.</summary>
    public bool ControlsEnabled {
      set {
        OnUiThread(() => {
          retryButton_.Enabled = value;
          cancelButton_.Enabled = value;
        });
      }
    }

    public void SetFeedbackText(string text) {
      OnUiThread(() => feedbackBox_.Text = text);
    }

    /// <summary>Adds text to the extra feedback area.</summary>
    public void SetExtraFeedbackText(string text) {
      OnUiThread(() => extraFeedbackBox_.AppendText(text));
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

    /// <summary>
    /// Starts the reset timer: a settled outcome left on screen with no retry resets the form
    /// after ResetSeconds, which closes it as cancelled.
    /// </summary>
    public void ConfigureResetTimer() {
      OnUiThread(() => {
        resetTimer_.Stop();
        resetTimer_.Start();
      });
    }

    protected override void OnShown(EventArgs e) {
      base.OnShown(e);
      Execute();
    }

    protected override void OnFormClosed(FormClosedEventArgs e) {
      resetTimer_.Stop();
      base.OnFormClosed(e);
    }

    private void Execute() {
      ControlsEnabled = false;
      controller_.ExecutePurchaseRefund();
      // Nothing started (for example a refused $0 amount): show why and let the form reset.
      if (!action_.InTransaction && (action_.EftposStatus == EftposAction.eStatus.NotSet || action_.EftposStatus == EftposAction.eStatus.Unknown)) {
        FeedbackText = controller_.LastMessage;
        ControlsEnabled = true;
        ConfigureResetTimer();
      }
    }

    private void RetryButton_Click(object sender, EventArgs e) {
      resetTimer_.Stop();
      feedbackBox_.Text = "";
      extraFeedbackBox_.Text = "";
      Execute();
    }

    private void ResetButton_Click(object sender, EventArgs e) {
      resetTimer_.Stop();
      controller_.CancelPurchaseRefund();
    }

    private void ResetTimer_Tick(object sender, EventArgs e) {
      resetTimer_.Stop();
      if (DialogResult == DialogResult.None) {
        DialogResult = DialogResult.Cancel;
      }
    }
  }
}
