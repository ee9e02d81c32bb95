// A stand-in for the point-of-sale host's SimpleActionForm (WelraRix.Eftpos.Base): shown modally
// for a one-step job; it calls the plug-in's ExecuteSimpleAction when shown and closes when the
// plug-in sets its DialogResult (from any thread).
using System;
using System.Windows.Forms;

namespace WelraRix.Eftpos.Base {
  public class SimpleActionForm : HostForm {
    private readonly EftposControllerBase controller_;

    public SimpleActionForm(EftposControllerBase controller, EftposAction action)
      : base("EFTPOS " + action.ActionToDo) {
      controller_ = controller;
      ClientSize = new System.Drawing.Size(360, 120);
      AddLabel(this, "Please wait: " + action.ActionToDo + " in progress.", 12, 12, 336, 50);
      Button cancel = AddButton(this, "Cancel", 258, 78, 90, (s, e) => DialogResult = DialogResult.Cancel);
      cancel.Name = "cancelButton";
    }

    protected override void OnShown(EventArgs e) {
      base.OnShown(e);
      controller_.ExecuteSimpleAction();
    }
  }
}
