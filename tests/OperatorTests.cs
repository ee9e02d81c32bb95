/*
 * These tests drive the adapter's operator side from the test thread against real sockets and the
 * TerminalStub PinPad. Each test builds a Lane (lane folders plus POS listeners), starts a
 * terminal, and then runs the session controller, the wizard, the update check or the device
 * channel on background threads. The adapter's dialogs are found among the open forms and pressed
 * on their own UI threads through Answer, Press and Find. POS traffic goes through Send and
 * Receive, which frame each FieldCollection behind a four-byte big-endian length. Start must come
 * before any Send. Tests end with CloseSession and a bounded Join on the request loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Glass;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using Ixdara.Common;
using Ixdara.Common.Controls;
using Ixdara.Common.IFSF;
using Ixdara.Vault.AdapterLibrary;
using Ixdara.Vault.AdapterLibrary.Channels;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using Ixdara.Vault.AdapterLibrary.UI.DialogActions;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Ixdara.Vault.POSInterface;
using TerminalStub;
using Xunit;

namespace Tests {
  // The adapter's operator side, behind its start-up check: a lane made with LaneServices, the
  // adapter's own classes in this process, the stand-in terminal on its fixed port, and the
  // dialogs answered by pressing their controls, as the operator would.
  [Collection("Terminal")]
  public class OperatorTests {
    /// <summary>
    /// A static constructor runs before any member of the class is used, so the variable is set
    /// before the first form in these tests is created.
    /// </summary>
    static OperatorTests() {
      // The adapter runs a tray thread and a console thread at once; Mono's input-method setup
      // for a new window races with the other thread's event filtering, so it is left off.
      Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
    }

    // The last dialog answered, so that the next answer waits for a new one.
    private DialogAction answered_;

    // The open forms of type T; other UI threads may open or close one meanwhile.
    private static T[] Open<T>() where T : Form {
      // The first ToArray copies the open forms before filtering, so the Cast and OfType work on a
      // snapshot rather than on the live collection.
      try {
        return Application.OpenForms.Cast<Form>().ToArray().OfType<T>().ToArray();
      } catch (InvalidOperationException) {
        // Enumeration throws InvalidOperationException when another UI thread changes the
        // collection. An empty result is harmless because Answer and ReadAndClose poll again after
        // a short sleep.
        return new T[0];
      }
    }

    // Waits for the adapter to show a new dialog of type T and presses through it on its UI thread.
    private T Answer<T>(Action<Control> press) where T : DialogAction {
      // 600 passes with a 50 ms sleep each give roughly 30 seconds before the TimeoutException.
      for (int i = 0; i < 600; i++) {
        foreach (GenericFormCore form in Open<GenericFormCore>()) {
          T action = form.CurrentAction as T;
          // A dialog action stays the form's CurrentAction after it has been answered, so the last
          // answered action is skipped. The InProgress check also keeps a finished action from
          // being pressed a second time.
          if (action != null && action != answered_ && action.Result == ActionResult.InProgress) {
            answered_ = action;
            // Controls may only be touched on the thread that owns them, so press runs through
            // Invoke on the form's thread. Invoke returns only after press has finished.
            form.Invoke((MethodInvoker)(() => press(form)));
            return action;
          }
        }
        Thread.Sleep(50);
      }
      throw new TimeoutException("no " + typeof(T).Name + " was shown");
    }

    private static void Press(Control form, string text) {
      // Only a visible button whose text matches exactly is clicked. When none matches, Find
      // returns null and PerformClick throws, which fails the test at that step.
      Find<GlassButton>(form, b => b.Text == text && b.Visible).PerformClick();
    }

    // Types the text into the entry dialog and presses Done.
    private static Action<Control> Enter(string text) {
      // With a match that always holds, Find returns the first TextBox in its depth-first order,
      // which is the only entry box in these dialogs.
      return f => { Find<TextBox>(f, t => true).Text = text; Press(f, "Done"); };
    }

    /// <summary>
    /// Depth-first search that tests each child before descending into it and before moving on to
    /// the next sibling. It returns null when no control of type T satisfies the match.
    /// </summary>
    private static T Find<T>(Control root, Func<T, bool> match) where T : Control {
      foreach (Control c in root.Controls) {
        if (c is T t && match(t)) return t;
        T found = Find(c, match);
        if (found != null) return found;
      }
      return null;
    }

    // Runs the call on its own thread, as the tray's and the request loop's threads do.
    private static Thread Run(ThreadStart call) {
      // Background threads do not keep the process alive, so a thread stuck behind a dialog that
      // is never answered cannot stop the test run from ending.
      Thread thread = new Thread(call) { IsBackground = true };
      thread.Start();
      return thread;
    }

    // Waits for a modal form of type T that the call opened, reads it, and closes it.
    private static string ReadAndClose<T>(ThreadStart call, Func<T, string> read) where T : Form {
      // The call is expected to block in a modal form until that form closes, so it runs on its
      // own thread while this thread polls for the form.
      Thread thread = Run(call);
      // 200 polls of 50 ms give about 10 seconds. Only a visible form counts, because a form
      // object can already be listed before it is shown.
      for (int i = 0; i < 200; i++) {
        T form = Open<T>().FirstOrDefault(f => f.Visible);
        if (form != null) {
          // Reading and closing both run on the form's UI thread. Once the form closes, the call
          // returns and its thread must end within five seconds.
          string text = (string)form.Invoke((Func<string>)(() => read(form)));
          form.Invoke((MethodInvoker)form.Close);
          Assert.True(thread.Join(5000));
          return text;
        }
        Thread.Sleep(50);
      }
      throw new TimeoutException("no " + typeof(T).Name + " was shown");
    }

    private static PinPad Terminal(string updateFile, StringWriter log) {
      // PinPad.DefaultPort is fixed, so only one terminal can listen at a time. Tests in one xUnit
      // collection run one after another, which keeps them from competing for the port. The
      // terminal is started before it is returned, and callers end it through using.
      PinPad terminal = new PinPad(PinPad.DefaultPort, false, updateFile, TimeSpan.Zero) { Log = log };
      terminal.Start();
      return terminal;
    }

    // The configuration a POS gives with its session.
    private static SessionConfiguration PosConfig(bool smallWindow = false) {
      SessionConfiguration config = new SessionConfiguration();
      config.SetPINPadAddress("127.0.0.1");
      // bool.ToString gives "True" or "False", and that text is what the configuration item
      // stores.
      config.Items["Window.SmallWindow"] = smallWindow.ToString();
      return config;
    }

    // A lane set up as the Vault library sets it up: its folders, the POS's configuration (if it
    // gives one), and the POS listening on a session port and, when it prints, a print port.
    private sealed class Lane : IDisposable {
      /// <summary>
      /// Port 0 lets the operating system choose a free port. The port actually bound is read back
      /// from LocalEndpoint when the arguments are built.
      /// </summary>
      public readonly TcpListener Pos = new TcpListener(IPAddress.Loopback, 0);
      public readonly TcpListener Prints = new TcpListener(IPAddress.Loopback, 0);
      public readonly AdapterArguments Arguments;

      public Lane(SessionConfiguration config, bool posPrinting = true) {
        Pos.Start();
        Prints.Start();
        // A fresh identifier per lane, such as "O" followed by six hex digits of a new GUID, so
        // that tests never share lane folders, journals or configuration files.
        string id = "O" + Guid.NewGuid().ToString("N").Substring(0, 6);
        LaneServices.CreateLaneDirectoryStructure(id);
        // Without POS printing the print port passed is 0, although the Prints listener is still
        // started and is stopped again in Dispose.
        Arguments = new AdapterArguments("P1", id, ((IPEndPoint)Pos.LocalEndpoint).Port, posPrinting ? ((IPEndPoint)Prints.LocalEndpoint).Port : 0, 0, posPrinting);
        // A null configuration writes nothing, so the lane starts out unconfigured. The wizard and
        // corrupt-file tests depend on that.
        if (config != null) {
          LaneServices.WriteDynamicConfiguration(config, id, "P1");
        }
      }

      public string Id {
        get { return Arguments.LaneIdentifier; }
      }

      // Takes each receipt the adapter sends to the print port and answers it printed, as the
      // Vault library does.
      public void ServePrints() {
        // The loop accepts one receipt connection at a time, reads until the adapter shuts down
        // its sending side (Receive returns 0), and then answers with a single byte 1. It ends
        // only when Dispose stops the listener and AcceptSocket throws.
        Run(() => {
          try {
            while (true) {
              using (Socket socket = Prints.AcceptSocket()) {
                while (socket.Receive(new byte[4096]) > 0) { }
                socket.Send(new byte[] { 1 });
              }
            }
          } catch (Exception) {
            // The lane has been disposed.
          }
        });
      }

      public void Dispose() {
        // The listeners are stopped before the folder is deleted, which also ends the ServePrints
        // thread. The lane root is then removed recursively with everything the adapter wrote into
        // it.
        Pos.Stop();
        Prints.Stop();
        Directory.Delete(LaneServices.GetLaneRoot(Id), true);
      }
    }

    // A lane configuration as the wizard leaves it.
    private static LaneConfiguration Configured() {
      // The lane configuration is built from a POS configuration that only names the PINpad
      // address.
      SessionConfiguration pos = new SessionConfiguration();
      pos.SetPINPadAddress("127.0.0.1");
      LaneConfiguration lane = new LaneConfiguration(pos);
      // Set to false so that a start using this configuration does not go on to show the result
      // display set-up.
      lane.ReconfigureResultDisplay = false;
      return lane;
    }

    // Starts the session controller's request loop as the adapter does, and takes the POS end.
    private static Socket Start(SessionController controller, Lane lane, out Thread loop) {
      // Execute connects back to the lane's POS listener, so AcceptSocket blocks until the loop
      // has started. The 60-second receive timeout bounds the wait for the init byte.
      loop = Run(controller.Execute);
      Socket pos = lane.Pos.AcceptSocket();
      byte[] init = new byte[1];
      pos.ReceiveTimeout = 60000;
      Assert.Equal(1, pos.Receive(init));
      // The single init byte is cast to AdapterInitResult and must equal OK before any request is
      // sent.
      Assert.Equal(AdapterInitResult.OK, (AdapterInitResult)init[0]);
      // The terminal session is made just after the POS has its init byte.
      Thread.Sleep(1000);
      return pos;
    }

    [Fact]
    public void TrayRequestsRunInTheRequestLoopAndResetClosesWithoutLogoff() {
      // The StringWriter collects the terminal's log, which is checked for the messages the
      // adapter sent.
      StringWriter log = new StringWriter();
      using (Lane lane = new Lane(PosConfig()))
      using (Terminal(null, log))
      using (SessionController controller = new SessionController(lane.Arguments, false)) {
        Thread loop;
        using (Socket pos = Start(controller, lane, out loop)) {
          controller.ReprintReceipt();
          Answer<AcknowledgementAction>(f => Press(f, "OK"));
          // The loop holds one tray request at a time: the next click waits until it is done.
          while (controller.IsBusy) Thread.Sleep(50);
          Thread.Sleep(500);
          controller.DisplayAdminMenu();
          Answer<MenuAction>(f => Press(f, "Reprint last receipt"));
          // The POS says it closes in order; the tray's Reset still ends the session unasked.
          pos.Send(new byte[4]);
          Thread.Sleep(500);
          controller.CloseSession();
          Assert.True(loop.Join(10000));
        }
        // The admin menu reached the terminal as EpsMenu, and the tray's Reset ended the session
        // without a Logoff being sent.
        Assert.Contains("EpsMenu", log.ToString());
        Assert.DoesNotContain("Logoff", log.ToString());
      }
    }

    // A request on the POS end of the session, framed as the Vault library frames it; the last
    // bytes of the body are left out when cut is given.
    private static void Send(Socket pos, string type, string id, int cut = 0) {
      // Every request carries a sale amount of 10. For example, a 100-byte body with cut 2 sends
      // the header for 100 bytes, followed by only 98 bytes of body.
      FieldCollection request = new FieldCollection();
      request.SetField(VaultField.TxType, type);
      request.SetField(VaultField.TxID, id);
      request.SetField(VaultField.SaleAmount, 10m);
      MemoryStream stream = new MemoryStream();
      request.Write(stream);
      // The length prefix is four bytes, most significant byte first, and gives the full body
      // length even when bytes are cut.
      pos.Send(IntegerEncoder.Encode(stream.Length, 4, NumberEncoding.MSB).Bytes);
      pos.Send(stream.ToArray(), (int)stream.Length - cut, SocketFlags.None);
    }

    private static byte[] Receive(Socket pos, int count) {
      byte[] data = new byte[count];
      // The loop repeats until count bytes have arrived. A Receive that returns 0 means the
      // adapter closed the connection, and the assertion fails instead of looping forever.
      for (int n = 0, r; n < count; n += r) {
        Assert.NotEqual(0, r = pos.Receive(data, n, count - n, SocketFlags.None));
      }
      return data;
    }

    private static FieldCollection Receive(Socket pos) {
      // Reads the four-byte big-endian length first, then exactly that many bytes, and parses them
      // into a FieldCollection.
      int size = (int)IntegerEncoder.Decode(new ByteArray(Receive(pos, 4)), 4, NumberEncoding.MSB);
      return new FieldCollection(new MemoryStream(Receive(pos, size)));
    }

    // Runs one purchase through a new session controller of the lane, and ends the session.
    private static FieldCollection Purchase(Lane lane, string id) {
      // Each purchase uses a new controller, so each one runs in a session of its own, and the
      // session is closed before the response is returned.
      using (SessionController controller = new SessionController(lane.Arguments, false)) {
        Thread loop;
        using (Socket pos = Start(controller, lane, out loop)) {
          Send(pos, "PurchaseTransaction", id);
          FieldCollection response = Receive(pos);
          controller.CloseSession();
          Assert.True(loop.Join(10000));
          return response;
        }
      }
    }

    [Fact]
    public void ARequestThatArrivesWhileAnotherRunsIsServedAfterItAndACutRequestEndsTheSession() {
      // This terminal is built with a three-second TimeSpan, while the others in this class get
      // TimeSpan.Zero.
      using (Lane lane = new Lane(PosConfig()))
      using (PinPad terminal = new PinPad(PinPad.DefaultPort, false, null, TimeSpan.FromSeconds(3)) { Log = new StringWriter() })
      using (SessionController controller = new SessionController(lane.Arguments, false)) {
        terminal.Start();
        lane.ServePrints();
        Thread loop;
        using (Socket pos = Start(controller, lane, out loop)) {
          Send(pos, "PurchaseTransaction", "R1");
          // R2 is sent one second after R1, so it arrives while R1 is being served. Both answers
          // are then read in the order the requests were sent.
          Thread.Sleep(1000);
          Send(pos, "PurchaseTransaction", "R2");
          Assert.Equal("Success", Receive(pos).GetField<string>(VaultField.Result));
          Assert.Equal("Success", Receive(pos).GetField<string>(VaultField.Result));
          // The rest of the body would come after the adapter's three seconds: the part is not
          // taken as a request.
          Send(pos, "PurchaseTransaction", "R3", 2);
          // A zero-byte read means the adapter closed the POS connection without answering, and
          // the request loop must then end within ten seconds.
          Assert.Equal(0, pos.Receive(new byte[4]));
          Assert.True(loop.Join(10000));
        }
      }
    }

    [Fact]
    public void ATransactionRecoveredAtTheNextRequestKeepsItsOwnReceipt() {
      using (Lane lane = new Lane(PosConfig()))
      using (Terminal(null, new StringWriter())) {
        lane.ServePrints();
        // The first session must produce a non-empty receipt, which is later compared with the one
        // recovered.
        string receipt = Purchase(lane, "A1").GetField<string>(VaultField.ReceiptImage);
        Assert.False(string.IsNullOrEmpty(receipt));
        // The adapter ended before the result reached its journal, as in a power failure.
        using (Journal journal = new Journal(lane.Id, "P1")) {
          // A1's terminal request ID is read first, because ForgetTx drops it. BeginTx then
          // reopens A1 under the same ID with no response recorded.
          string terminalId = journal.GetTerminalRequestID("A1");
          journal.ForgetTx("A1", false);
          journal.BeginTx("A1", terminalId, null, true);
        }
        // The B1 session is where the unfinished A1 is recovered. The final assertion checks that
        // A1 gets back its own first receipt, not B1's.
        Purchase(lane, "B1");
        using (Journal journal = new Journal(lane.Id, "P1")) {
          Assert.Equal(receipt, journal.GetTxState("A1").Response.GetField<string>(VaultField.ReceiptImage));
        }
      }
    }

    [Fact]
    public void OperatorWindowsWhoseThreadHasEndedDoNotHangTheirCallers() {
      // The tray thread fails before its icon exists (it has no session to show).
      Assert.True(Task.Run(() => {
        using (TrayUserInterface tray = new TrayUserInterface(null)) {
          tray.ShowBalloonTip(TimeSpan.FromSeconds(1), "ready", ToolTipIcon.Info);
        }
      }).Wait(10000));
      // The console's message loop ends while its action is still running.
      ConsoleUserInterface console = new ConsoleUserInterface();
      console.BeginAction(new AcknowledgementAction("left running"));
      // ExitThread ends the console's message loop while the acknowledgement is still in progress.
      Answer<AcknowledgementAction>(f => Application.ExitThread());
      ((Thread)typeof(ConsoleUserInterface).GetField("uiThread_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(console)).Join(10000);
      Assert.True(Task.Run(() => { console.AbortAction(); console.Dispose(); }).Wait(10000));
    }

    /// <summary>
    /// The flags are settable and every action is a no-op, so only IsConfigured and IsBusy affect
    /// the tray menu built from this controller.
    /// </summary>
    private class Controller : ISessionController {
      public bool IsConfigured { get; set; }
      public bool IsBusy { get; set; }
      public string SessionIdentifier { get { return "P1:L1"; } }
      public void CloseSession() { }
      public void Logon() { }
      public void UploadTransactions() { }
      public void DisplayAdminMenu() { }
      public void ReprintReceipt() { }
      public void PerformSoftwareUpdate() { }
      public void Reconfigure() { }
      public void DisplayConfig() { }
      public void DisplayAbout() { }
    }

    private static string[] EnabledItems(ISessionController session) {
      using (TrayNotifyIcon icon = new TrayNotifyIcon(session)) {
        // The private trayIcon_ field is read by reflection. The protected OnPopup is then invoked
        // so the menu sets each item's Enabled state as it would when the operator opens it.
        NotifyIcon tray = (NotifyIcon)typeof(TrayNotifyIcon).GetField("trayIcon_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
        typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tray.ContextMenu, new object[] { EventArgs.Empty });
        // Separators have the text "-" and are left out, so only real enabled items are returned,
        // in menu order.
        return tray.ContextMenu.MenuItems.Cast<MenuItem>().Where(i => i.Enabled && i.Text != "-").Select(i => i.Text).ToArray();
      }
    }

    [Fact]
    public void TrayMenuOffersSetUpWhenNotConfiguredAndOnlyResetWhenBusy() {
      // An unconfigured lane offers set-up, About and Reset. A configured but busy lane offers
      // only Reset.
      Assert.Equal(new[] { "Reconfigure this Lane", "About Vault", "Reset" }, EnabledItems(new Controller { IsConfigured = false }));
      Assert.Equal(new[] { "Reset" }, EnabledItems(new Controller { IsConfigured = true, IsBusy = true }));
    }

    [Fact]
    public void DisplayConfigurationAndAboutShowTheLaneAndTheAdapter() {
      // A small window is asked for, so the SmallForms versions of the config and about forms are
      // the ones opened.
      using (Lane lane = new Lane(PosConfig(true)))
      using (Terminal(null, new StringWriter()))
      using (SessionController controller = new SessionController(lane.Arguments, false)) {
        Thread loop;
        using (Start(controller, lane, out loop)) {
          // The configuration text is taken from the first TextDisplayControl in the form.
          string config = ReadAndClose<Ixdara.Vault.AdapterLibrary.UI.SmallForms.ConfigForm>(controller.DisplayConfig, f => Find<TextDisplayControl>(f, t => true).DisplayText);
          Assert.Contains("'127.0.0.1' (port 20001)", config);
          Assert.Contains("Window: Small", config);
          // The box shows the entry assembly's attributes: the adapter's in the adapter, none in
          // the test host's domain.
          string about = ReadAndClose<Ixdara.Vault.AdapterLibrary.UI.SmallForms.AboutBox>(controller.DisplayAbout, f => string.Join("|", f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Select(c => c.Text)));
          Assembly entry = Assembly.GetEntryAssembly();
          // When there is no entry assembly the expected text is "Version Unknown". Otherwise the
          // entry assembly's informational version is expected.
          Assert.Contains("Version " + (entry == null ? "Unknown" : entry.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion), about);
          controller.CloseSession();
          Assert.True(loop.Join(10000));
        }
      }
    }

    [Fact]
    public void TheWizardConfiguresTheLaneAndTheNextStartUsesIt() {
      // No POS configuration and no POS printing, so the wizard has to run and ask for everything.
      using (Lane lane = new Lane(null, false))
      using (Terminal(null, new StringWriter())) {
        AdapterInitResult result = AdapterInitResult.Error;
        // Reconfigure blocks until the wizard ends, so it runs on its own thread while the dialogs
        // are answered here in the order the wizard shows them.
        Thread wizard = Run(() => result = VaultTerminalSession.Reconfigure(lane.Arguments));
        Answer<BooleanChoiceAction>(f => Press(f, "Yes"));
        Answer<GeneralEntryAction>(Enter("127.0.0.1"));
        Answer<MenuAction>(f => Press(f, "Windows Printer"));
        Answer<MenuAction>(f => Press(f, "<Default>"));
        Answer<NumericEntryAction>(f => Press(f, "Done"));
        Answer<NumericEntryAction>(f => Press(f, "Done"));
        Answer<BooleanChoiceAction>(f => Press(f, "No"));
        Answer<BooleanChoiceAction>(f => Press(f, "Small"));
        Answer<AcknowledgementAction>(f => Press(f, "OK"));
        Answer<BooleanChoiceAction>(f => Press(f, "Default"));
        Assert.True(wizard.Join(20000));
        Assert.Equal(AdapterInitResult.OK, result);
        // The saved lane configuration is the file POS.P1.V295.dat in the lane's config directory.
        Assert.True(File.Exists(Path.Combine(LaneServices.GetLaneConfigDirectory(lane.Id), "POS.P1.V295.dat")));

        // The next start finds the lane configured: no dialog, and the saved values.
        Thread next = Run(() => result = VaultTerminalSession.Reconfigure(lane.Arguments));
        Assert.True(next.Join(20000));
        Assert.Equal(AdapterInitResult.OK, result);
        LaneConfiguration saved = VaultTerminalSession.LoadConfiguration(lane.Arguments);
        Assert.Equal("127.0.0.1", saved.Channel.IPAddress);
        Assert.IsType<WindowsPrinterConfiguration>(saved.Printer);
        Assert.True(saved.SmallWindow);
      }
    }

    [Fact]
    public void CancellingTheWizardLeavesTheLaneNotConfigured() {
      using (Lane lane = new Lane(null)) {
        AdapterInitResult result = AdapterInitResult.OK;
        Thread wizard = Run(() => result = VaultTerminalSession.Reconfigure(lane.Arguments));
        // Answering "No" to the first question returns Cancelled, and the stored configuration has
        // no channel.
        Answer<BooleanChoiceAction>(f => Press(f, "No"));
        Assert.True(wizard.Join(10000));
        Assert.Equal(AdapterInitResult.Cancelled, result);
        Assert.Null(VaultTerminalSession.LoadConfiguration(lane.Arguments).Channel);
      }
    }

    [Fact]
    public void AConfigurationFromThePOSRefusesTheWizard() {
      using (Lane lane = new Lane(PosConfig())) {
        AdapterInitResult result = AdapterInitResult.Error;
        // The lane already has a configuration from the POS, so the wizard shows only an
        // acknowledgement and the result is OK.
        Thread wizard = Run(() => result = VaultTerminalSession.Reconfigure(lane.Arguments, true));
        Answer<AcknowledgementAction>(f => Press(f, "OK"));
        Assert.True(wizard.Join(10000));
        Assert.Equal(AdapterInitResult.OK, result);
      }
    }

    // A copy of the adapter that the terminal offers, with the given time.
    private static string UpdateFile(DateTime time) {
      // The adapter file next to the tests is copied to a fixed temp name. Its last write time
      // becomes the time at which the terminal offers it.
      string file = Path.Combine(Path.GetTempPath(), "OperatorTests.Update.exe");
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VaultSessionEx.AdapterFileName), file, true);
      File.SetLastWriteTimeUtc(file, time);
      return file;
    }

    private static DateTime Second(DateTime time) {
      // Keeps the date down to whole seconds and drops the fraction. The result's Kind is
      // Unspecified, and the timestamp comparisons below are made against these values.
      return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }

    [Fact]
    public void CheckForUpdatesInstallsTheNewerAdapterTheTerminalOffers() {
      // The adapter installed as a single byte is dated an hour ago and the offered update is 30
      // minutes newer, so the check must install the update.
      DateTime installed = Second(DateTime.UtcNow.AddHours(-1));
      string update = UpdateFile(installed.AddMinutes(30));
      using (Lane lane = new Lane(PosConfig())) {
        LaneServices.InstallAdapter(lane.Id, new byte[] { 1 }, installed);
        using (Terminal(update, new StringWriter())) {
          Assert.True(VaultTerminalSession.CheckForUpdates(lane.Arguments));
        }
        // Both the timestamp and the bytes of the newest installed adapter must match the offered
        // file.
        Assert.Equal(installed.AddMinutes(30), LaneServices.GetLatestAdapterTimestamp(lane.Id));
        Assert.Equal(File.ReadAllBytes(update), File.ReadAllBytes(LaneServices.GetLatestAdapterPath(lane.Id)));
      }
      File.Delete(update);
    }

    [Fact]
    public void AnUpdateNoNewerThanTheInstalledAdapterIsNotFetched() {
      DateTime installed = Second(DateTime.UtcNow.AddHours(-1));
      // The offered file has the same time as the installed one, so it does not count as newer.
      string update = UpdateFile(installed);
      StringWriter log = new StringWriter();
      using (Lane lane = new Lane(PosConfig())) {
        LaneServices.InstallAdapter(lane.Id, new byte[] { 1 }, installed);
        using (Terminal(update, log)) {
          bool updated = true;
          Thread check = Run(() => updated = VaultTerminalSession.CheckForUpdates(lane.Arguments));
          Answer<AcknowledgementAction>(f => Press(f, "OK"));
          Assert.True(check.Join(10000));
          Assert.False(updated);
        }
        // No FileDownload in the terminal log shows the file was never requested. A single version
        // folder shows nothing else was installed.
        Assert.DoesNotContain("FileDownload", log.ToString());
        Assert.Single(Directory.GetDirectories(Path.Combine(LaneServices.GetLaneRoot(lane.Id), @"Adapter\Versions")));
      }
      File.Delete(update);
    }

    [Fact]
    public void AnUpdateOfferedAtStartIsInstalledAndTheLibraryStartsIt() {
      // Dated a minute ahead of now, so the update is newer than whatever the new lane holds.
      string update = UpdateFile(Second(DateTime.UtcNow.AddMinutes(1)));
      string id = "U" + Guid.NewGuid().ToString("N").Substring(0, 6);
      using (Terminal(update, new StringWriter())) {
        using (VaultSessionEx session = new VaultSessionEx()) {
          SessionConfiguration config = new SessionConfiguration();
          config.SetPINPadAddress("127.0.0.1");
          Assert.True(session.Open(id, id, null, config));
        }
      }
      // Version folders are named after the adapter timestamp in yyyyMMdd-HHmmss form.
      string newest = LaneServices.GetLatestAdapterTimestamp(id).ToString("yyyyMMdd-HHmmss");
      string log = string.Concat(Directory.GetFiles(LaneServices.GetLogDir(id)).Select(File.ReadAllText));
      Assert.Contains("restart required", log);
      // Backslashes in the log are turned into slashes so the path can be matched whatever
      // separator was written.
      Assert.Contains("Versions/" + newest, log.Replace('\\', '/'));
      Directory.Delete(LaneServices.GetLaneRoot(id), true);
      File.Delete(update);
    }

    // Sends a file to the adapter's device channel in blocks, as the terminal does; the answers.
    private static string[] Upload(NetworkStream terminal, byte[] file, uint crc) {
      List<string> answers = new List<string>();
      // Rounds up to whole 4096-byte blocks. For example, 9000 bytes give (9000 + 4095) / 4096 = 3
      // blocks of 4096, 4096 and 808 bytes.
      int blocks = (file.Length + 4095) / 4096;
      for (int i = 0; i < blocks; i++) {
        IFSFFileUploadRequest upload = new IFSFFileUploadRequest("Output", "P1", "1", (i + 1).ToString());
        byte[] block = file.Skip(i * 4096).Take(4096).ToArray();
        // Each block carries the file's name, time, total length, CRC, its zero-based index and
        // the block count, together with its own bytes.
        upload.BlockInfo = new BlockInfo("VaultAdapter.gzip", new DateTime(2030, 1, 2, 3, 4, 5), file.Length, crc, i, blocks, new ByteArray(block));
        byte[] body = Encoding.UTF8.GetBytes(upload.GetXmlString());
        // The same four-byte big-endian length framing as the POS channel, in both directions.
        terminal.Write(IntegerEncoder.Encode(body.Length, 4, NumberEncoding.MSB).Bytes, 0, 4);
        terminal.Write(body, 0, body.Length);
        byte[] header = new byte[4];
        for (int n = 0; n < 4; n += terminal.Read(header, n, 4 - n)) { }
        byte[] answer = new byte[(int)IntegerEncoder.Decode(new ByteArray(header), 4, NumberEncoding.MSB)];
        for (int n = 0; n < answer.Length; n += terminal.Read(answer, n, answer.Length - n)) { }
        // Only the OverallResult of each answer is kept, one per block in the order sent.
        answers.Add(IFSFMessage.Parse<IFSFResponse>(Encoding.UTF8.GetString(answer)).OverallResult);
      }
      return answers.ToArray();
    }

    [Fact]
    public void FileBlocksAreReassembledAndAFileWithTheWrongCRCOrACutRequestIsRefused() {
      byte[] file = new byte[9000];
      // A fixed seed makes the 9000 bytes identical on every run.
      new Random(6).NextBytes(file);
      using (Lane lane = new Lane(PosConfig()))
      using (TerminalSessionState state = new TerminalSessionState(lane.Arguments, VaultTerminalSession.LoadConfiguration(lane.Arguments)))
      using (TCPIPDeviceRequestChannel device = new TCPIPDeviceRequestChannel(state))
      using (TcpClient terminal = new TcpClient { ReceiveTimeout = 10000 }) {
        state.StartRequest();
        terminal.Connect(IPAddress.Loopback, device.Port);
        Assert.Equal(new[] { "Success", "Success", "Success" }, Upload(terminal.GetStream(), file, CRC32.Compute(file)));
        // After all three blocks succeed, the reassembled file and its timestamp are read back
        // from the session state.
        Assert.Equal(file, state.GetPOSFile().ToBytes());
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), state.GetPOSFileTimestamp());
        byte[] other = file.Reverse().ToArray();
        // The reversed bytes are sent with the CRC of the original file. The last block is
        // answered Aborted and the stored file stays the earlier one.
        Assert.Equal(new[] { "Success", "Success", "Aborted" }, Upload(terminal.GetStream(), other, CRC32.Compute(file)));
        Assert.Equal(file, state.GetPOSFile().ToBytes());
        // The rest of a request would come after the adapter's three seconds: the half is not
        // taken as a request, and the link is closed.
        byte[] body = Encoding.UTF8.GetBytes(new IFSFFileUploadRequest("Output", "P1", "1", "9").GetXmlString());
        terminal.GetStream().Write(IntegerEncoder.Encode(body.Length, 4, NumberEncoding.MSB).Bytes, 0, 4);
        terminal.GetStream().Write(body, 0, body.Length / 2);
        // A zero-byte read means the adapter closed the device connection instead of waiting for
        // the rest of the body.
        Assert.Equal(0, terminal.GetStream().Read(new byte[4], 0, 4));
      }
    }

    [Fact]
    public void CorruptDataFilesAreResetToFactoryDefaultsAndTheAdapterEnds() {
      using (Lane lane = new Lane(null))
      using (SessionController controller = new SessionController(lane.Arguments, false)) {
        string config = Path.Combine(LaneServices.GetLaneConfigDirectory(lane.Id), "POS.P1.V295.dat");
        string journal = Path.Combine(LaneServices.GetLaneDataDirectory(lane.Id), "Journal.P1.V295.dat");
        // A valid configuration is committed, so only the journal is corrupt when the adapter
        // starts.
        using (PersistentStore<LaneConfiguration> store = new PersistentStore<LaneConfiguration>("POS.P1.V295", LaneServices.GetLaneConfigDirectory(lane.Id)))
        using (IPersistentStoreTransaction<LaneConfiguration> tx = store.CreateTransaction()) {
          tx.Root = Configured();
          tx.Commit();
        }
        File.WriteAllBytes(journal, Encoding.ASCII.GetBytes("not a journal"));
        Thread loop;
        using (Start(controller, lane, out loop)) {
          // Agreeing to the reset ends the request loop. Afterwards both the configuration file
          // and the journal file have been deleted.
          Answer<BooleanChoiceAction>(f => Press(f, "Yes"));
          Assert.True(loop.Join(10000));
        }
        Assert.False(File.Exists(config));
        Assert.False(File.Exists(journal));
      }
    }

    [Fact]
    public void ExecuteEntryActionsRunsItsFourEntryDialogs() {
      // The console runs four entry dialogs in turn, and each is answered as it appears.
      Thread console = Run(TestConsole.ExecuteEntryActions);
      string numeric = Answer<NumericEntryAction>(Enter("4111111111111")).DataEntryText;
      byte[] hex = Answer<HexadecimalEntryAction>(Enter("1b 40")).Binary.ToBytes();
      string amount = Answer<DecimalEntryAction>(Enter("1234")).DataEntryText;
      string text = Answer<GeneralEntryAction>(Enter("hello")).DataEntryText;
      Assert.True(console.Join(10000));
      Assert.Equal("4111111111111", numeric);
      Assert.Equal(new byte[] { 0x1B, 0x40 }, hex);
      // Typing "1234" into the decimal entry gives "12.34", so the last two digits become the
      // fraction.
      Assert.Equal("12.34", amount);
      Assert.Equal("hello", text);
    }

    [Fact]
    public void VersionZeroConfigurationAndJournalAreCarriedIntoTheCurrentFilesAtStart() {
      // The version-zero stores are named "POS." plus the id and "Journal." plus the id, without
      // the ".V295" suffix that the current files use.
      string id = "V" + Guid.NewGuid().ToString("N").Substring(0, 6);
      LaneServices.CreateLaneDirectoryStructure(id);
      using (PersistentStore<LaneConfiguration> store = new PersistentStore<LaneConfiguration>("POS." + id, LaneServices.GetLaneConfigDirectory(id)))
      using (IPersistentStoreTransaction<LaneConfiguration> tx = store.CreateTransaction()) {
        tx.Root = Configured();
        tx.Commit();
      }
      using (PersistentStore<TransactionJournal> store = new PersistentStore<TransactionJournal>("Journal." + id, LaneServices.GetLaneDataDirectory(id)))
      using (IPersistentStoreTransaction<TransactionJournal> tx = store.CreateTransaction()) {
        tx.Root.DuplicateReceipts["1"] = "OLD RECEIPT";
        tx.Commit();
      }
      using (Terminal(null, new StringWriter()))
      using (VaultSessionEx session = new VaultSessionEx()) {
        // No configuration from the POS: without the upgraded file the wizard would wait here.
        session.StartTimeout = TimeSpan.FromSeconds(30);
        Assert.True(session.Open(id, id, null, null));
      }
      // After Open, the journal under the current ".V295" name must contain the receipt written to
      // the version-zero journal.
      using (PersistentStore<TransactionJournal> store = new PersistentStore<TransactionJournal>("Journal." + id + ".V295", LaneServices.GetLaneDataDirectory(id)))
      using (IPersistentStoreTransaction<TransactionJournal> tx = store.CreateTransaction(true)) {
        Assert.Equal("OLD RECEIPT", tx.Root.DuplicateReceipts["1"]);
      }
      Directory.Delete(LaneServices.GetLaneRoot(id), true);
    }
  }
}
