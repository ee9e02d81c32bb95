using System;
using AxSelroVan;

namespace AxSelroVanExample {
  // Subscribes to a few of the control's events, then calls the event sink the way the COM
  // control does when it raises them, and prints what the handlers received.
  public static class Program {
    public static int Main() {
      AxMileVo control = new AxMileVo();
      control.LogonDoneEvent += (sender, e) => Report("LogonDoneEvent", control, sender);
      control.CardReadEvent += (sender, e) => Report("CardReadEvent", control, sender);
      control.AuthorizeEvent += (sender, e) => Report("AuthorizeEvent", control, sender);
      control.OutputReceiptEvent += (sender, e) => Report("OutputReceiptEvent", control, sender);

      // The control sees its sink only through the event interface.
      SelroVan._DMileVoEvents sink = new AxMileVoEventMulticaster(control);
      sink.LogonDoneEvent();
      sink.CardReadEvent();
      sink.AuthorizeEvent();
      sink.OutputReceiptEvent();
      sink.StatusChangedEvent();  // no handler subscribed: nothing is printed
      return 0;
    }

    private static void Report(string name, AxMileVo control, object sender) {
      Console.WriteLine("{0} arrived, sender is the control: {1}", name, ReferenceEquals(sender, control));
    }
  }
}
