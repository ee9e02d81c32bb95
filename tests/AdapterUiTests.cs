/*
 * Drives the adapter's operator dialogs through ConsoleUserInterface from the test thread, in both
 * the small and the standard window sizes. Run begins an action and polls the interface's private
 * console_ field until its form shows that action. It then runs the pressing lambda on the form's
 * UI thread through Invoke and blocks in WaitForAction until the action ends. Find, Press, Type
 * and Raise locate controls depth first and drive them with button clicks, Text assignment or the
 * protected key handlers. Each test then checks the value or result the action was left with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Glass;
using Ixdara.Common.Controls;
using Ixdara.Vault.AdapterLibrary;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
using Xunit;
using Small = Ixdara.Vault.AdapterLibrary.UI.SmallForms;
using Standard = Ixdara.Vault.AdapterLibrary.UI.StandardForms;

namespace Tests {
  // The operator dialogs as the adapter runs them: each action goes through ConsoleUserInterface's
  // own UI thread and form, and is finished by pressing its control's own buttons.
  public class AdapterUiTests {
    // Begins the action, waits until the console shows it, presses through it on the UI thread,
    // then waits for it to end as the adapter does.
    static void Run(ConsoleUserInterface ui, DialogAction action, Action<Control> press) {
      ui.BeginAction(action);
      // The console form is only reachable through the private field, so the test reads it by
      // reflection; renaming console_ breaks this lookup.
      FieldInfo consoleField = typeof(ConsoleUserInterface).GetField("console_", BindingFlags.NonPublic | BindingFlags.Instance);
      GenericFormCore form = null;
      // Polls up to 200 times at 50 ms, about 10 seconds, because the form picks up the action on
      // its own thread after BeginAction returns.
      for (int i = 0; i < 200; i++) {
        form = (GenericFormCore)consoleField.GetValue(ui);
        if (form != null && form.CurrentAction == action) break;
        Thread.Sleep(50);
      }
      // If the form never appeared, form is still null and this line fails with a
      // NullReferenceException rather than an assertion message.
      Assert.Same(action, form.CurrentAction);
      // Invoke runs the presses on the thread that created the form, as WinForms requires, and
      // returns only after the lambda has finished.
      form.Invoke((MethodInvoker)(() => press(form)));
      ui.WaitForAction();
    }

    /// <summary>
    /// Depth first: a control is checked before its children, and its children are searched in the
    /// order of its Controls collection. Gives null when nothing matches.
    /// </summary>
    static T Find<T>(Control root, Func<T, bool> match) where T : Control {
      foreach (Control c in root.Controls) {
        if (c is T t && match(t)) return t;
        T found = Find(c, match);
        if (found != null) return found;
      }
      return null;
    }

    static void Press(Control form, string text) {
      // Only visible buttons count, so a hidden button with the same text is passed over. If no
      // button matches, PerformClick is called on null and throws.
      Find<GlassButton>(form, b => b.Text == text && b.Visible).PerformClick();
    }

    static void Type(Control form, string text) {
      // Takes the first TextBox that the depth-first search finds. Assigning Text raises no key
      // events, so what reaches the action depends on the control's own handling of the text.
      Find<TextBox>(form, t => true).Text = text;
    }

    // Raises a key event as the key would: "OnKeyDown", "OnKeyPress" or "OnKeyUp".
    static void Raise(Control c, string handler, EventArgs key) {
      // GetMethod is given the exact argument type, so it picks the KeyEventArgs or
      // KeyPressEventArgs overload. Invoke on the virtual method runs the control's override.
      typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { key.GetType() }, null).Invoke(c, new object[] { key });
    }

    [Theory, InlineData(false), InlineData(true)]
    public void EachActionEndsWithWhatItsControlHandsIt(bool smallWindow) {
      using (ConsoleUserInterface ui = new ConsoleUserInterface(new Point(10, 10), TimeSpan.Zero, smallWindow)) {
        DisplayOutputAction display = new DisplayOutputAction("Connecting...", TimeSpan.FromMilliseconds(100));
        // Nothing is pressed, so the action has to end by itself, within its 100 ms, for the
        // result to be Completed.
        Run(ui, display, f => { });
        Assert.Equal(ActionResult.Completed, display.Result);

        GeneralEntryAction address = new GeneralEntryAction("Terminal address:", "192.168.1.1", 1, 100);
        Run(ui, address, f => { Type(f, "127.0.0.1"); Press(f, "Done"); });
        Assert.Equal("127.0.0.1", address.DataEntryText);

        // Digits only, at most MaxLength of them.
        NumericEntryAction margin = new NumericEntryAction("Top margin:", "25", 1, 3);
        Run(ui, margin, f => { Type(f, "1x234"); Press(f, "Done"); });
        Assert.Equal("123", margin.DataEntryText);

        // Leading zeros dropped, one decimal place.
        DecimalEntryAction timeout = new DecimalEntryAction("Timeout:", "3.0", 2, 4, 1);
        // Trace: dropping the leading zero of 0125 leaves 125, and with one decimal place that
        // becomes 12.5.
        Run(ui, timeout, f => { Type(f, "0125"); Press(f, "Done"); });
        Assert.Equal("12.5", timeout.DataEntryText);

        // Each space-separated group is its own hex number.
        HexadecimalEntryAction command = new HexadecimalEntryAction("Begin print job:", "1B 40", 0, 128);
        // The lowercase 1b and the one-digit group 4 are both accepted; the 4 becomes 0x04.
        Run(ui, command, f => { Type(f, "1b 64 4"); Press(f, "Done"); });
        Assert.Equal(new byte[] { 0x1B, 0x64, 0x04 }, command.Binary.ToBytes());

        MenuAction parity = new MenuAction("Parity?");
        parity.AddMenuOption("<Default>", null);
        parity.AddMenuOption("9600", 9600);
        parity.AddMenuOption("Even", Parity.Even);
        // The options carry a null, an int and a Parity as tags, so GetSelectedTag<Parity> gives
        // the tag of the pressed button.
        Run(ui, parity, f => Press(f, "Even"));
        Assert.Equal(Parity.Even, parity.GetSelectedTag<Parity>());

        MenuAction printer = new MenuAction("Which printer?");
        printer.AddMenuOption("<Default>", null);
        printer.AddMenuOption("Receipts", "Receipts");
        // The option was added with a null tag, so pressing it gives null.
        Run(ui, printer, f => Press(f, "<Default>"));
        Assert.Null(printer.GetSelectedTag<string>());

        BooleanChoiceAction confirm = new BooleanChoiceAction("Print a test page?");
        Run(ui, confirm, f => Press(f, "Yes"));
        Assert.Equal(BooleanChoice.Yes, confirm.Choice);

        AcknowledgementAction notice = new AcknowledgementAction("Printed.");
        Run(ui, notice, f => Press(f, "OK"));
        Assert.Equal(ActionResult.Completed, notice.Result);

        List<string> receipts = new List<string> { "newest receipt", "older receipt" };
        SelectReceiptAction reprint = new SelectReceiptAction(receipts);
        // The list starts at the newest receipt, so one press of Older moves to the second entry
        // before Print.
        Run(ui, reprint, f => { Press(f, "Older"); Press(f, "Print"); });
        Assert.Equal(ActionResult.Completed, reprint.Result);
        Assert.Equal("older receipt", reprint.Receipt);

        // The operator backs out with the console's cancel button.
        SelectReceiptAction backOut = new SelectReceiptAction(receipts);
        Run(ui, backOut, f => Press(f, "X"));
        Assert.Equal(ActionResult.Cancelled, backOut.Result);
        Assert.Null(backOut.Receipt);
      }
    }

    // Input after a control has taken what it allows: Enter on a too-short entry, a digit into a
    // zero amount, a second digit key once a choice is made, a shorter list after stepping back.
    [Theory, InlineData(false), InlineData(true)]
    public void LaterInputKeepsToTheControlsLimits(bool smallWindow) {
      using (ConsoleUserInterface ui = new ConsoleUserInterface(new Point(10, 10), TimeSpan.Zero, smallWindow)) {
        NumericEntryAction card = new NumericEntryAction("Card:", "", 3, 19);
        ActionResult afterShortEnter = ActionResult.Completed;
        // The result is read inside the lambda because the second Enter ends the action before Run
        // returns.
        Run(ui, card, f => {
          Type(f, "12");
          Raise(Find<TextBox>(f, t => true), "OnKeyDown", new KeyEventArgs(Keys.Enter));
          afterShortEnter = card.Result;
          Type(f, "123");
          Raise(Find<TextBox>(f, t => true), "OnKeyDown", new KeyEventArgs(Keys.Enter));
        });
        // Two digits are below the minimum of 3, so the first Enter leaves the action running.
        Assert.Equal(ActionResult.InProgress, afterShortEnter);
        Assert.Equal("123", card.DataEntryText);

        DecimalEntryAction amount = new DecimalEntryAction("Amount:", "0", 0, 2, 2);
        // Trace: the amount has two decimal places, so a 5 typed into 0 shifts in from the right
        // and gives 0.05.
        Run(ui, amount, f => { Raise(Find<TextBox>(f, t => true), "OnKeyPress", new KeyPressEventArgs('5')); Press(f, "Done"); });
        Assert.Equal("0.05", amount.DataEntryText);

        MenuAction parity = new MenuAction("Parity?");
        parity.AddMenuOption("None", Parity.None);
        parity.AddMenuOption("Odd", Parity.Odd);
        parity.AddMenuOption("Even", Parity.Even);
        // D2 picks the second option, Odd. The following D3 is ignored because a choice has
        // already been made.
        Run(ui, parity, f => { Raise(f, "OnKeyUp", new KeyEventArgs(Keys.D2)); Raise(f, "OnKeyUp", new KeyEventArgs(Keys.D3)); });
        Assert.Equal(Parity.Odd, parity.GetSelectedTag<Parity>());
      }
      // The selector is built directly, outside any ConsoleUserInterface. Receipts is set by
      // reflection because the small and standard classes are separate types.
      using (Control selector = smallWindow ? (Control)new Small.Controls.ReceiptSelectorControl() : new Standard.Controls.ReceiptSelectorControl()) {
        PropertyInfo receipts = selector.GetType().GetProperty("Receipts");
        receipts.SetValue(selector, new List<string> { "newest", "older", "oldest" });
        Press(selector, "Older");
        Press(selector, "Older");
        // After two presses of Older the position is on the third receipt. Giving a one-item list
        // must bring the display back to that item, not leave it beyond the end.
        receipts.SetValue(selector, new List<string> { "only" });
        Assert.NotNull(Find<TextDisplayControl>(selector, c => c.DisplayText == "only"));
      }
    }

    [Fact]
    public void EveryFormOpensWithItsResources() {
      // The standard config form is given a lane with a TCP/IP channel, so its first display text
      // includes the address. The small form gets null and shows the not-configured message
      // instead.
      LaneConfiguration lane = new LaneConfiguration();
      lane.Channel = ChannelConfiguration.CreateTCPIPConfig("127.0.0.1", 20001);
      using (Form standardConfig = new Standard.ConfigForm(lane))
      using (Form smallConfig = new Small.ConfigForm(null))
      using (new Standard.GenericForm())
      using (new Small.GenericForm())
      using (new Small.AboutBox())
      using (new Standard.KeypadForm(20, Definitions.DataEntryType.General, 0)) {
        Assert.Contains("127.0.0.1", Find<TextDisplayControl>(standardConfig, c => true).DisplayText);
        Assert.Equal("The lane has not been configured.", Find<TextDisplayControl>(smallConfig, c => true).DisplayText);
      }
      // The standard about box reads the entry assembly, which the test host's domain lacks; the
      // resource it opens with is checked instead.
      Assert.IsType<Icon>(new ComponentResourceManager(typeof(Standard.AboutBox)).GetObject("$this.Icon"));
    }
  }
}
