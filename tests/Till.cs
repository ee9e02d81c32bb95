using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelraRix.Eftpos.Base;

namespace Tests {
  /// <summary>The till's side of the host plug-in tests: the till's UI thread and the person at it.</summary>
  internal static class Till {
    /// <summary>
    /// Mono's Windows Forms context posts the results of every thread's BackgroundWorker to the
    /// first UI thread of the process, in this shared test process another test's; so the test's
    /// thread, the till's UI thread here, gets a context that posts to itself, as in the till.
    /// </summary>
    internal sealed class TillThreadContext : SynchronizationContext {
      private readonly Control marshal_ = new Control();

      public TillThreadContext() {
        marshal_.CreateControl();
      }

      public override void Post(SendOrPostCallback d, object state) {
        marshal_.BeginInvoke(d, new[] { state });
      }

      public override void Send(SendOrPostCallback d, object state) {
        marshal_.Invoke(d, new[] { state });
      }
    }

    internal static void DoTransaction(EftposControllerBase controller, EftposAction action) {
      WindowsFormsSynchronizationContext.AutoInstall = false;
      SynchronizationContext.SetSynchronizationContext(new TillThreadContext());
      controller.DoTransaction(action);
    }

    /// <summary>The person at the till: waits for a shown form and acts on it on its UI thread;
    /// act returns true once it has acted.</summary>
    internal static Task User(Func<Form, bool> isForm, Func<Form, bool> act) {
      return Task.Run(() => {
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed < TimeSpan.FromSeconds(20)) {
          Form form = null;
          try {
            form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Visible && isForm(f));
          } catch (InvalidOperationException) {
          }
          if (form != null && (bool)form.Invoke(new Func<bool>(() => act(form)))) {
            return;
          }
          Thread.Sleep(50);
        }
        throw new TimeoutException("no form to act on");
      });
    }

    internal static bool Click(Form form, Func<Button, bool> which) {
      Button button = Buttons(form).FirstOrDefault(b => b.Visible && b.Enabled && which(b));
      button?.PerformClick();
      return button != null;
    }

    internal static Button[] Buttons(Control control) {
      return control.Controls.OfType<Button>().Concat(control.Controls.Cast<Control>().SelectMany(Buttons)).ToArray();
    }
  }
}
