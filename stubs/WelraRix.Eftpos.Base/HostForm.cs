// A stand-in for the point-of-sale host's dialog plumbing (WelraRix.Eftpos.Base): what the host's
// three EFTPOS forms share. Plug-ins set DialogResult from their own threads; the modal loop only
// looks at it when a message arrives, so a timer keeps it looking and closes the form once set.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelraRix.Eftpos.Base {
  public abstract class HostForm : Form {
    private readonly Timer closeTimer_ = new Timer { Interval = 100 };

    protected HostForm(string title) {
      Text = title;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MaximizeBox = false;
      MinimizeBox = false;
      ClientSize = new Size(460, 330);
      closeTimer_.Tick += CloseTimer_Tick;
    }

    protected override void OnShown(EventArgs e) {
      closeTimer_.Start();
      base.OnShown(e);
    }

    protected override void OnFormClosed(FormClosedEventArgs e) {
      closeTimer_.Stop();
      base.OnFormClosed(e);
    }

    private void CloseTimer_Tick(object sender, EventArgs e) {
      if (DialogResult != DialogResult.None && Visible) {
        closeTimer_.Stop();
        Close();
      }
    }

    /// <summary>Runs the call on the UI thread: at once there, else queued to it.</summary>
    protected void OnUiThread(Action call) {
      if (IsHandleCreated && InvokeRequired) {
        BeginInvoke(call);
      } else {
        call();
      }
    }

    protected static Button AddButton(Control parent, string text, int x, int y, int width, EventHandler click) {
      var button = new Button { Text = text, Location = new Point(x, y), Size = new Size(width, 30) };
      button.Click += click;
      parent.Controls.Add(button);
      return button;
    }

    protected static TextBox AddTextBox(Control parent, int x, int y, int width, int height) {
      var box = new TextBox { Location = new Point(x, y), Size = new Size(width, height), Multiline = true, ReadOnly = true, TabStop = false, ScrollBars = ScrollBars.Vertical };
      parent.Controls.Add(box);
      return box;
    }

    protected static Label AddLabel(Control parent, string text, int x, int y, int width, int height) {
      var label = new Label { Text = text, Location = new Point(x, y), Size = new Size(width, height) };
      parent.Controls.Add(label);
      return label;
    }
  }
}
