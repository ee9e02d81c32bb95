// A stand-in for the PIN pad terminal device. It listens on 127.0.0.1 (port 20001, the adapter's
// fixed terminal port) for the adapter's length-prefixed IFSF XML requests, one connection per
// request, answers pings, and serves each request with the project's own Ixdara.Common.IFSF
// classes. For the work that the real device shows or prints it connects back to the adapter's
// device channel (the PWLPOSTCPPORT given in SetConfig). It holds one test card and approves
// what it is asked (or declines it when started so), keeping STANs, totals and the last card
// service response in memory. In serial mode (SerialLinePath set) it serves the adapter on its end
// of a serial line instead, and its device requests go over that same line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GardaZo.POD;
using Ixdara.Common.IFSF;

namespace TerminalStub {
  public class PinPad : IDisposable {
    public const int DefaultPort = 20001;

    // The one card the stand-in reads.
    private const string CardNumber = "4111111111111111";
    private const string CardLogo = "VISA";
    private const string CardAccount = "CR";

    private const int FileBlockSize = 4096;

    private readonly bool decline_;
    private readonly string updateFile_;
    private readonly TimeSpan cardDelay_;
    private readonly TcpListener listener_;
    private readonly object mutex_ = new object();
    private readonly Random random_ = new Random();

    // Logged-on workstations and the device port each gave in SetConfig (0 until then).
    private readonly Dictionary<string, int> logons_ = new Dictionary<string, int>();
    // The last card service response per workstation, for RepeatLastMessage.
    private readonly Dictionary<string, IFSFCardServiceResponse> lastResponses_ = new Dictionary<string, IFSFCardServiceResponse>();
    // Abort signals of the card service requests waiting for the card, by RequestID.
    private readonly Dictionary<string, ManualResetEvent> aborts_ = new Dictionary<string, ManualResetEvent>();
    private IFSFRequest activeRequest_;
    private int lastFailedDevicePort_;
    private int stan_;
    private string lastReceipt_;

    // Totals since the last settlement.
    private int salesCount_;
    private decimal salesTotal_;
    private int refundsCount_;
    private decimal refundsTotal_;

    private Thread acceptThread_;
    private volatile bool stopping_;
    private SerialLine line_;

    /// <summary>
    /// decline makes every financial request fail; updateFile (null for none) is offered as the
    /// adapter update; cardDelay is how long the terminal waits for the card before it
    /// authorises, during which an AbortRequest cancels the request.
    /// </summary>
    public PinPad(int port, bool decline, string updateFile, TimeSpan cardDelay) {
      decline_ = decline;
      updateFile_ = updateFile;
      cardDelay_ = cardDelay;
      listener_ = new TcpListener(IPAddress.Loopback, port);
    }

    public TextWriter Log { get; set; }

    public int Port {
      get { return ((IPEndPoint)listener_.LocalEndpoint).Port; }
    }

    /// <summary>
    /// The terminal's end of a serial line (a device path); when set before Start, the terminal
    /// serves that line (8N1, 9600 baud) rather than listening on its TCP port.
    /// </summary>
    public string SerialLinePath { get; set; }

    public void Start() {
      if (SerialLinePath != null) {
        line_ = new SerialLine(SerialLinePath, 9600, ServeLine, WriteLog);
        WriteLog("terminal", string.Format("serving the serial line {0}{1}{2}", SerialLinePath, decline_ ? ", declining" : "",
          updateFile_ != null ? ", update file " + updateFile_ : ""));
        return;
      }
      listener_.Start();
      acceptThread_ = new Thread(AcceptConnections) { IsBackground = true, Name = "PIN pad listener" };
      acceptThread_.Start();
      WriteLog("terminal", string.Format("listening on 127.0.0.1:{0}{1}{2}", Port, decline_ ? ", declining" : "",
        updateFile_ != null ? ", update file " + updateFile_ : ""));
    }

    public void Dispose() {
      stopping_ = true;
      listener_.Stop();
      if (line_ != null) {
        line_.Dispose();
      }
    }

    #region Connections

    private void AcceptConnections() {
      while (!stopping_) {
        TcpClient client;
        try {
          client = listener_.AcceptTcpClient();
        } catch (SocketException) {
          break;
        } catch (ObjectDisposedException) {
          break;
        }
        new Thread(() => Serve(client)) { IsBackground = true, Name = "PIN pad connection" }.Start();
      }
    }

    /// <summary>
    /// Reads frames until the adapter closes the connection: pings are echoed and aborts answered
    /// at once, other requests are served on their own thread so that pings still get through.
    /// </summary>
    private void Serve(TcpClient client) {
      List<Thread> workers = new List<Thread>();
      object writeLock = new object();
      using (client) {
        NetworkStream stream = client.GetStream();
        while (true) {
          string message;
          try {
            message = Framing.Read(stream);
          } catch (IOException) {
            message = null;
          } catch (ObjectDisposedException) {
            message = null;
          }
          if (message == null) {
            break;
          }
          if (message.Length == 0) {
            WriteLog("pos <-", "ping");
            Reply(stream, writeLock, null);
            continue;
          }

          IFSFRequest request;
          try {
            request = IFSFMessage.Parse<IFSFRequest>(message);
          } catch (Exception e) {
            WriteLog("pos <-", "unreadable message (" + e.Message + "): " + message);
            continue;
          }
          WriteLog("pos <-", request.ToString());

          if (request is IFSFCardServiceAbortRequest) {
            Reply(stream, writeLock, HandleAbort((IFSFCardServiceAbortRequest)request));
          } else {
            Thread worker = new Thread(() => Reply(stream, writeLock, Handle(request))) { IsBackground = true, Name = "PIN pad request" };
            workers.Add(worker);
            worker.Start();
          }
        }
        // A request keeps running when the adapter goes away, as on the real device; its result
        // stays available to RepeatLastMessage.
        foreach (Thread worker in workers) {
          worker.Join();
        }
      }
    }

    /// <summary>
    /// Serves one request frame of the serial line (each on its own thread, so an abort gets
    /// through while a payment waits) and answers it with a frame.
    /// </summary>
    private void ServeLine(string message) {
      IFSFRequest request;
      try {
        request = IFSFMessage.Parse<IFSFRequest>(message);
      } catch (Exception e) {
        WriteLog("pos <-", "unreadable message (" + e.Message + "): " + message);
        return;
      }
      WriteLog("pos <-", request.ToString());
      IFSFResponse response = (request is IFSFCardServiceAbortRequest) ? HandleAbort((IFSFCardServiceAbortRequest)request) : Handle(request);
      if (line_.Send(response.GetXmlString())) {
        WriteLog("pos ->", Describe(response));
      } else {
        WriteLog("pos", "the adapter did not acknowledge " + response);
      }
    }

    /// <summary>
    /// Sends a response, or a ping when response is null.
    /// </summary>
    private void Reply(NetworkStream stream, object writeLock, IFSFResponse response) {
      try {
        lock (writeLock) {
          Framing.Write(stream, (response != null) ? response.GetXmlString() : "");
        }
        WriteLog("pos ->", (response != null) ? Describe(response) : "ping");
      } catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
        WriteLog("pos", "could not send " + ((response != null) ? response.ToString() : "ping") + ": the adapter has gone");
      }
    }

    #endregion

    #region Requests

    private IFSFResponse Handle(IFSFRequest request) {
      try {
        return Dispatch(request);
      } catch (Exception e) {
        WriteLog("terminal", "failed to serve " + request + ": " + e);
        return request.GenerateResponse("Failure");
      }
    }

    private IFSFResponse Dispatch(IFSFRequest request) {
      string workstation = request.WorkstationID;
      switch (request.RequestType) {
        case "Login":
          lock (mutex_) {
            logons_[workstation] = 0;
          }
          return request.GenerateResponse("Success");
        case "Logoff":
          lock (mutex_) {
            logons_.Remove(workstation);
          }
          return request.GenerateResponse("Success");
      }

      lock (mutex_) {
        if (!logons_.ContainsKey(workstation)) {
          return request.GenerateResponse("LoggedOut");
        }
      }

      if (request is IFSFServiceRequest) {
        string subRequest;
        request.PrivateData.TryGetValue("Param SubRequestType", out subRequest);
        switch (request.RequestType + "/" + subRequest) {
          case "Administration/SetConfig":
            return SetConfig(request);
          case "Administration/PosFileTimeStamp":
            return PosFileTimeStamp(request);
          case "Administration/FileDownload":
            return Exclusive(request, FileDownload);
          case "Administration/EpsMenu":
            return Exclusive(request, EpsMenu);
          case "ReconciliationWithClosure/":
            return Exclusive(request, Reconciliation);
          case "SendOfflineTransactions/":
            return Exclusive(request, SendOfflineTransactions);
        }
      } else if (request is IFSFCardServiceRequest) {
        IFSFCardServiceRequest cardRequest = (IFSFCardServiceRequest)request;
        switch (request.RequestType) {
          case "RepeatLastMessage":
            return RepeatLastMessage(cardRequest);
          case "CardPayment":
          case "PaymentRefund":
          case "CardPreAuthorisation":
          case "CardFinancialAdvice":
          case "ChequeVerification":
          case "CardSwipe":
          case "TicketReprint":
            return Exclusive(request, r => CardService(cardRequest));
        }
      }
      return request.GenerateResponse("FormatError");
    }

    /// <summary>
    /// The terminal serves one transaction at a time; another one meanwhile is answered Busy.
    /// </summary>
    private IFSFResponse Exclusive(IFSFRequest request, Func<IFSFRequest, IFSFResponse> serve) {
      lock (mutex_) {
        if (activeRequest_ != null) {
          WriteLog("terminal", "busy with " + activeRequest_);
          return request.GenerateResponse("Busy");
        }
        activeRequest_ = request;
      }
      try {
        return serve(request);
      } finally {
        lock (mutex_) {
          activeRequest_ = null;
        }
      }
    }

    private IFSFResponse SetConfig(IFSFRequest request) {
      Dictionary<string, string> settings = request.PrivateData;
      string portText;
      int port = 0;
      if (settings.TryGetValue("SetConfig PWLPOSTCPPORT", out portText)) {
        int.TryParse(portText, NumberStyles.Integer, CultureInfo.InvariantCulture, out port);
      }
      lock (mutex_) {
        logons_[request.WorkstationID] = port;
      }
      foreach (KeyValuePair<string, string> setting in settings) {
        if (setting.Key.StartsWith("SetConfig ")) {
          WriteLog("terminal", string.Format("setting {0} = {1}", setting.Key.Substring(10), setting.Value));
        }
      }
      return request.GenerateResponse("Success");
    }

    /// <summary>
    /// Connects to the device channel of the request's workstation. When that fails the logon
    /// is dropped and LoggedOut returned, so the adapter logs on again and gives its current
    /// port; a port that fails twice running gives DeviceUnavailable instead. In serial mode the
    /// device requests go over the serial line.
    /// </summary>
    private DeviceChannel OpenDevice(IFSFRequest request, out IFSFResponse failure) {
      failure = null;
      if (line_ != null) {
        return new DeviceChannel(line_, request.WorkstationID, request.RequestID, WriteLog);
      }
      int port;
      lock (mutex_) {
        logons_.TryGetValue(request.WorkstationID, out port);
      }
      if (port > 0) {
        try {
          DeviceChannel device = new DeviceChannel(port, request.WorkstationID, request.RequestID, WriteLog);
          lock (mutex_) {
            lastFailedDevicePort_ = 0;
          }
          return device;
        } catch (SocketException e) {
          WriteLog("device", string.Format("cannot connect to 127.0.0.1:{0}: {1}", port, e.Message));
        }
      } else {
        WriteLog("device", "no device port was given in SetConfig");
      }
      lock (mutex_) {
        if (port > 0 && port != lastFailedDevicePort_) {
          lastFailedDevicePort_ = port;
          logons_.Remove(request.WorkstationID);
          failure = request.GenerateResponse("LoggedOut");
        } else {
          failure = request.GenerateResponse("DeviceUnavailable");
        }
      }
      return null;
    }

    #endregion

    #region Card services

    private IFSFResponse CardService(IFSFCardServiceRequest request) {
      IFSFResponse failure;
      using (DeviceChannel device = OpenDevice(request, out failure)) {
        if (device == null) {
          return failure;
        }

        ManualResetEvent abort = new ManualResetEvent(false);
        lock (mutex_) {
          // Until it is answered, a repeat of the last message reports this request as Busy.
          lastResponses_[request.WorkstationID] = (IFSFCardServiceResponse)request.GenerateResponse("Busy");
          aborts_[request.RequestID] = abort;
        }

        IFSFCardServiceResponse response;
        try {
          response = ServeCard(request, device, abort);
        } finally {
          lock (mutex_) {
            aborts_.Remove(request.RequestID);
          }
        }

        lock (mutex_) {
          lastResponses_[request.WorkstationID] = response;
        }
        return response;
      }
    }

    private IFSFCardServiceResponse ServeCard(IFSFCardServiceRequest request, DeviceChannel device, ManualResetEvent abort) {
      if (request.RequestType == "TicketReprint") {
        return Reprint(request, device);
      }

      bool usesCard = request.RequestType != "ChequeVerification";
      if (cardDelay_ > TimeSpan.Zero) {
        // The card prompt shows on the cashier display while the terminal waits for the card.
        device.Output("CashierDisplay", "PRESENT CARD", null);
        WriteLog("terminal", string.Format("waiting {0} s for the card", cardDelay_.TotalSeconds));
        if (abort.WaitOne(cardDelay_)) {
          return Aborted(request, device);
        }
      }

      if (usesCard && request.RequestType != "CardSwipe") {
        // The card read is reported first; the adapter answers Aborted when its card
        // restrictions forbid this card.
        IFSFDeviceEventRequest cardRead = new IFSFDeviceEventRequest(device.WorkstationID, device.RequestID, device.NextSequenceID());
        cardRead.SetEventData("CardRead", MaskedPAN());
        IFSFDeviceResponse eventResponse = device.Send(cardRead, TimeSpan.FromSeconds(30));
        if (eventResponse != null && eventResponse.OverallResult == "Aborted") {
          device.Output("CashierDisplay", "CARD NOT ACCEPTED", null);
          return (IFSFCardServiceResponse)request.GenerateResponse("Aborted");
        }
      }

      if (abort.WaitOne(0)) {
        return Aborted(request, device);
      }

      if (request.RequestType == "CardSwipe") {
        IFSFCardServiceResponse swipe = (IFSFCardServiceResponse)request.GenerateResponse("Success");
        swipe.AuthorisationInfo = new AuthorisationInfo(MaskedPAN(), CardExpiry(), Now(), null);
        swipe.CardValue = CardNumber + "=" + DateTime.Now.AddYears(3).ToString("yyMM", CultureInfo.InvariantCulture) + "1010000000000000";
        AddCardData(swipe);
        device.Output("CashierDisplay", "CARD READ", null);
        return swipe;
      }

      return Authorise(request, device, usesCard);
    }

    private IFSFCardServiceResponse Authorise(IFSFCardServiceRequest request, DeviceChannel device, bool usesCard) {
      bool approved = !decline_;
      string stan;
      lock (mutex_) {
        stan = (++stan_).ToString("D6", CultureInfo.InvariantCulture);
      }
      string approvalCode = null;
      if (approved) {
        lock (mutex_) {
          approvalCode = random_.Next(0, 1000000).ToString("D6", CultureInfo.InvariantCulture);
        }
      }
      string timeStamp = Now();
      AmountInfo amounts = request.AmountInfo;

      IFSFCardServiceResponse response = (IFSFCardServiceResponse)request.GenerateResponse(approved ? "Success" : "Failure");
      if (approved) {
        response.AmountInfo = amounts;
      }
      response.AuthorisationInfo = new AuthorisationInfo(usesCard ? MaskedPAN() : null, usesCard ? CardExpiry() : null, timeStamp, approvalCode);
      response.TerminalInfo = new TerminalInfo(stan);
      if (usesCard) {
        AddCardData(response);
      }
      if (request.RequestType == "CardFinancialAdvice") {
        WriteLog("terminal", "completes the preauthorisation with STAN " + (request.OriginalSTAN ?? "(none)"));
      }

      string result = approved ? "Approved" : "Declined";
      string receipt = Receipt(request, amounts, usesCard, stan, approvalCode, timeStamp, result.ToUpperInvariant());
      device.Output("CashierDisplay", result.ToUpperInvariant() + ((amounts != null) ? "\n" + Money(amounts.TotalAmount) : ""), result);
      device.Output("PrinterReceipt", receipt, null);
      device.Output("PrinterJournal", receipt, null);

      lock (mutex_) {
        lastReceipt_ = receipt;
        if (approved && amounts != null) {
          switch (request.RequestType) {
            case "CardPayment":
            case "CardFinancialAdvice":
              salesCount_++;
              salesTotal_ += amounts.TotalAmount;
              break;
            case "PaymentRefund":
              refundsCount_++;
              refundsTotal_ += amounts.TotalAmount;
              break;
          }
        }
      }
      return response;
    }

    private IFSFCardServiceResponse Aborted(IFSFCardServiceRequest request, DeviceChannel device) {
      device.Output("CashierDisplay", "CANCELLED", null);
      return (IFSFCardServiceResponse)request.GenerateResponse("Aborted");
    }

    private IFSFCardServiceResponse Reprint(IFSFCardServiceRequest request, DeviceChannel device) {
      string receipt;
      lock (mutex_) {
        receipt = lastReceipt_;
      }
      if (receipt == null) {
        device.Output("CashierDisplay", "NO RECEIPT TO REPRINT", null);
        return (IFSFCardServiceResponse)request.GenerateResponse("Failure");
      }
      IFSFDeviceResponse printed = device.Output("Printer", "*** DUPLICATE ***\n" + receipt, null);
      return (IFSFCardServiceResponse)request.GenerateResponse(Succeeded(printed) ? "Success" : "Failure");
    }

    /// <summary>
    /// Answers the abort itself; the request it names, while it still waits for the card, is
    /// then answered Aborted.
    /// </summary>
    private IFSFResponse HandleAbort(IFSFCardServiceAbortRequest request) {
      ManualResetEvent abort;
      lock (mutex_) {
        aborts_.TryGetValue(request.OriginalRequestID ?? "", out abort);
      }
      if (abort != null) {
        abort.Set();
      }
      return request.GenerateResponse((abort != null) ? "Success" : "Failure");
    }

    /// <summary>
    /// The last card service response of the workstation, under the repeat request's header and
    /// with the original header; Failure when there is none.
    /// </summary>
    private IFSFResponse RepeatLastMessage(IFSFCardServiceRequest request) {
      IFSFCardServiceResponse last;
      lock (mutex_) {
        lastResponses_.TryGetValue(request.WorkstationID, out last);
      }
      if (last == null) {
        return request.GenerateResponse("Failure");
      }
      IFSFCardServiceResponse response = (IFSFCardServiceResponse)request.GenerateResponse("Success");
      response.AmountInfo = last.AmountInfo;
      response.AuthorisationInfo = last.AuthorisationInfo;
      response.TerminalInfo = last.TerminalInfo;
      response.CardValue = last.CardValue;
      response.OriginalHeader = new OriginalHeader(last.RequestType, last.RequestID, last.WorkstationID, last.OverallResult);
      foreach (KeyValuePair<string, string> item in last.PrivateData) {
        response.AddPrivateData(item.Key, item.Value);
      }
      return response;
    }

    private static void AddCardData(IFSFCardServiceResponse response) {
      response.AddPrivateData("Param CardLogo", CardLogo);
      response.AddPrivateData("Param AccountSelected", CardAccount);
      response.AddPrivateData("Param EftState", "Online");
    }

    #endregion

    #region Service requests

    private IFSFResponse Reconciliation(IFSFRequest request) {
      IFSFResponse failure;
      using (DeviceChannel device = OpenDevice(request, out failure)) {
        if (device == null) {
          return failure;
        }
        return request.GenerateResponse(Settle(device) ? "Success" : "Failure");
      }
    }

    /// <summary>
    /// Prints the totals since the last settlement and starts new ones.
    /// </summary>
    private bool Settle(DeviceChannel device) {
      string report;
      lock (mutex_) {
        report = Totals("SETTLEMENT");
        salesCount_ = 0;
        salesTotal_ = 0;
        refundsCount_ = 0;
        refundsTotal_ = 0;
      }
      device.Output("CashierDisplay", "SETTLEMENT COMPLETE", "Approved");
      return Succeeded(device.Output("Printer", report, null));
    }

    private string Totals(string title) {
      StringBuilder text = new StringBuilder();
      text.AppendLine(Centre(title));
      text.AppendLine(Centre(Now()));
      text.AppendLine();
      text.AppendLine(Line(string.Format("SALES ({0})", salesCount_), Money(salesTotal_)));
      text.AppendLine(Line(string.Format("REFUNDS ({0})", refundsCount_), Money(refundsTotal_)));
      text.Append(Line("NET", Money(salesTotal_ - refundsTotal_)));
      return text.ToString();
    }

    private IFSFResponse SendOfflineTransactions(IFSFRequest request) {
      IFSFResponse failure;
      using (DeviceChannel device = OpenDevice(request, out failure)) {
        if (device == null) {
          return failure;
        }
        // The stand-in authorises everything online, so it never holds offline transactions.
        device.Output("CashierDisplay", "0 OFFLINE TRANSACTIONS SENT", null);
        return request.GenerateResponse("Success");
      }
    }

    /// <summary>
    /// Shows the admin menu through one device input request, then carries out the choice.
    /// </summary>
    private IFSFResponse EpsMenu(IFSFRequest request) {
      IFSFResponse failure;
      using (DeviceChannel device = OpenDevice(request, out failure)) {
        if (device == null) {
          return failure;
        }
        TimeSpan timeout = TimeSpan.FromSeconds(60);
        IFSFDeviceInputRequest menu = new IFSFDeviceInputRequest(device.WorkstationID, device.RequestID, device.NextSequenceID());
        // Lines 1..3 get the menu ids #1..#3.
        menu.CashierDisplayPrompt = new OutputCommand("CashierDisplay", "TERMINAL MENU", "Print totals\nSettlement\nReprint last receipt");
        menu.CashierInputCommand = new InputCommand("GetMenu", timeout);
        IFSFDeviceInputResponse answer = device.Send(menu, timeout + TimeSpan.FromSeconds(30)) as IFSFDeviceInputResponse;
        if (answer == null) {
          return request.GenerateResponse("Failure");
        }
        if (answer.OverallResult != "Success") {
          // Aborted and TimedOut pass on as they are.
          return request.GenerateResponse(answer.OverallResult);
        }

        string choice = answer.GetTextValue();
        WriteLog("terminal", "menu choice " + choice);
        bool done;
        switch (choice) {
          case "#1": {
            string report;
            lock (mutex_) {
              report = Totals("TOTALS");
            }
            done = Succeeded(device.Output("Printer", report, null));
            break;
          }
          case "#2":
            done = Settle(device);
            break;
          case "#3": {
            string receipt;
            lock (mutex_) {
              receipt = lastReceipt_;
            }
            done = receipt != null && Succeeded(device.Output("Printer", "*** DUPLICATE ***\n" + receipt, null));
            if (receipt == null) {
              device.Output("CashierDisplay", "NO RECEIPT TO REPRINT", null);
            }
            break;
          }
          default:
            done = false;
            break;
        }
        return request.GenerateResponse(done ? "Success" : "Failure");
      }
    }

    /// <summary>
    /// The update file's time (UTC, to the second); Failure when there is no update.
    /// </summary>
    private IFSFResponse PosFileTimeStamp(IFSFRequest request) {
      if (updateFile_ == null) {
        return request.GenerateResponse("Failure");
      }
      IFSFResponse response = request.GenerateResponse("Success");
      response.AddPrivateData("Param PosFileTimeStamp", UpdateTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
      return response;
    }

    /// <summary>
    /// Sends the update file (gzip-compressed, as the adapter unpacks it) in blocks over the
    /// device channel, each with its CRC and the first with the file's name, time, size and CRC,
    /// then answers the download.
    /// </summary>
    private IFSFResponse FileDownload(IFSFRequest request) {
      if (updateFile_ == null) {
        return request.GenerateResponse("Failure");
      }
      string name;
      request.PrivateData.TryGetValue("Param Filename", out name);
      byte[] file = UpdateImage();
      DateTime timestamp = UpdateTime();
      uint fileCRC = CRC32.Compute(file);
      int totalBlocks = Math.Max(1, (file.Length + FileBlockSize - 1) / FileBlockSize);

      IFSFResponse failure;
      using (DeviceChannel device = OpenDevice(request, out failure)) {
        if (device == null) {
          return failure;
        }
        for (int index = 0; index < totalBlocks; index++) {
          int offset = index * FileBlockSize;
          byte[] block = new byte[Math.Min(FileBlockSize, file.Length - offset)];
          Array.Copy(file, offset, block, 0, block.Length);

          IFSFFileUploadRequest upload = new IFSFFileUploadRequest("Output", device.WorkstationID, device.RequestID, device.NextSequenceID());
          upload.BlockInfo = new BlockInfo(name ?? Path.GetFileName(updateFile_), timestamp, file.Length, fileCRC, index, totalBlocks, new ByteArray(block));
          if (!Succeeded(device.Send(upload, TimeSpan.FromSeconds(30)))) {
            return request.GenerateResponse("Failure");
          }
        }
      }
      return request.GenerateResponse("Success");
    }

    private DateTime UpdateTime() {
      DateTime time = File.GetLastWriteTimeUtc(updateFile_);
      return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }

    /// <summary>
    /// The update file as sent: as it is when already gzip data, else compressed.
    /// </summary>
    private byte[] UpdateImage() {
      byte[] file = File.ReadAllBytes(updateFile_);
      if (file.Length >= 2 && file[0] == 0x1f && file[1] == 0x8b) {
        return file;
      }
      using (MemoryStream output = new MemoryStream()) {
        using (GZipStream zip = new GZipStream(output, CompressionMode.Compress, true)) {
          zip.Write(file, 0, file.Length);
        }
        return output.ToArray();
      }
    }

    #endregion

    #region Text

    private const int ReceiptWidth = 32;

    private string Receipt(IFSFCardServiceRequest request, AmountInfo amounts, bool usesCard, string stan, string approvalCode, string timeStamp, string result) {
      StringBuilder text = new StringBuilder();
      text.AppendLine(Centre("PIN PAD STAND-IN"));
      text.AppendLine(Centre(timeStamp));
      text.AppendLine();
      text.AppendLine(Centre(Title(request, amounts)));
      if (usesCard) {
        text.AppendLine(Line("CARD", CardLogo + " " + MaskedPAN()));
        text.AppendLine(Line("ACCOUNT", "CREDIT"));
      } else {
        Dictionary<string, string> cheque = request.PrivateData;
        foreach (string field in new[] { "ChequeBranchNo", "ChequeAccountNo", "ChequeSerialNo" }) {
          string value;
          if (cheque.TryGetValue("Param " + field, out value)) {
            text.AppendLine(Line(field.Substring(6).ToUpperInvariant(), value));
          }
        }
      }
      if (amounts != null) {
        if (amounts.PaymentAmount != null && amounts.PaymentAmount.Value != amounts.TotalAmount) {
          text.AppendLine(Line("AMOUNT", Money(amounts.PaymentAmount.Value)));
        }
        if (amounts.TipAmount != null && amounts.TipAmount.Value != 0) {
          text.AppendLine(Line("TIP", Money(amounts.TipAmount.Value)));
        }
        if (amounts.CashBackAmount != null && amounts.CashBackAmount.Value != 0 && amounts.CashBackAmount.Value != amounts.TotalAmount) {
          text.AppendLine(Line("CASH", Money(amounts.CashBackAmount.Value)));
        }
        text.AppendLine(Line("TOTAL", Money(amounts.TotalAmount)));
      }
      text.AppendLine(Line("STAN", stan));
      if (approvalCode != null) {
        text.AppendLine(Line("AUTH", approvalCode));
      }
      text.AppendLine();
      text.Append(Centre(result));
      return text.ToString();
    }

    private static string Title(IFSFCardServiceRequest request, AmountInfo amounts) {
      switch (request.RequestType) {
        case "CardPayment":
          bool cashOnly = amounts != null && amounts.PaymentAmount == null && amounts.CashBackAmount == amounts.TotalAmount;
          return cashOnly ? "CASH OUT" : "PURCHASE";
        case "PaymentRefund":
          return "REFUND";
        case "CardPreAuthorisation":
          return "PRE-AUTHORISATION";
        case "CardFinancialAdvice":
          return "COMPLETION";
        case "ChequeVerification":
          return "CHEQUE AUTHORISATION";
        default:
          return request.RequestType.ToUpperInvariant();
      }
    }

    private static string MaskedPAN() {
      return CardNumber.Substring(0, 6) + new string('*', CardNumber.Length - 10) + CardNumber.Substring(CardNumber.Length - 4);
    }

    private static string CardExpiry() {
      return DateTime.Now.AddYears(3).ToString("MM/yy", CultureInfo.InvariantCulture);
    }

    private static string Now() {
      return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    private static string Money(decimal amount) {
      return amount.ToString("f2", CultureInfo.InvariantCulture);
    }

    private static string Centre(string text) {
      return text.PadLeft((ReceiptWidth + text.Length) / 2);
    }

    private static string Line(string label, string value) {
      return label + value.PadLeft(Math.Max(1, ReceiptWidth - label.Length));
    }

    private static bool Succeeded(IFSFDeviceResponse response) {
      return response != null && response.OverallResult == "Success";
    }

    private static string Describe(IFSFResponse response) {
      IFSFCardServiceResponse card = response as IFSFCardServiceResponse;
      if (card == null) {
        return response.ToString();
      }
      StringBuilder text = new StringBuilder(card.ToString());
      if (card.AmountInfo != null) {
        text.Append(" amount ").Append(Money(card.AmountInfo.TotalAmount));
      }
      if (card.TerminalInfo != null) {
        text.Append(" STAN ").Append(card.TerminalInfo.STAN);
      }
      if (card.AuthorisationInfo != null && card.AuthorisationInfo.ApprovalCode != null) {
        text.Append(" auth ").Append(card.AuthorisationInfo.ApprovalCode);
      }
      if (card.OriginalHeader != null) {
        text.AppendFormat(" repeats {0} {1} {2}", card.OriginalHeader.RequestType, card.OriginalHeader.RequestID, card.OriginalHeader.OverallResult);
      }
      return text.ToString();
    }

    private void WriteLog(string channel, string text) {
      TextWriter log = Log;
      if (log != null) {
        lock (log) {
          // One line per entry: the lines of a display or receipt are joined with " | ".
          string line = Regex.Replace(text.Replace("\r", "").Replace("\n", " | "), " {2,}", " ");
          log.WriteLine("{0:HH:mm:ss.fff} {1,-10} {2}", DateTime.Now, channel, line);
          log.Flush();
        }
      }
    }

    #endregion
  }
}
