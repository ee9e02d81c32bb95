// A stand-in for the Windcave HIT host: an HTTP server on 127.0.0.1 that answers the POSTed Scr
// XML of the payment plug-in (WelraRix.Eftpos.WindcaveHIT) as its WindcaveHITApi reads it.
// - Purchase / Refund start a transaction on the request's Station and answer Complete 0 with the
//   terminal's display lines (DL1, DL2) and a CANCEL button (B1).
// - Status, by the transaction's TxnRef, moves it on: the card is read at the second poll, and
//   the poll number given at start completes it with a Result computed from the request: approved
//   (AP 1, RC 00) up to the card's limit, declined (RC 51) above it, cancelled (RC 17) when the
//   terminal's CANCEL button was pressed; with a receipt built from the request (RcptW, Rcpt).
// - UI (a terminal button) acts on the Station's transaction in progress.
// - Receipt returns the copy asked for (ReceiptType, DuplicateFlag) of a completed transaction.
// - Errors answer Complete 1 with a Result code: P8 (user or key empty, or not the configured
//   ones), PO (no Station), PL (bad amount or no TxnRef), PC (another transaction in progress on
//   the Station), PJ (unknown TxnRef), P7 (unknown TxnType).
// The card presented at the terminal is a VISA card with a limit of 1000.00 a transaction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WindcaveHost {
  public class HitHost : IDisposable {
    private const string CardType = "VISA";
    private const string CardNumber = "411111......1111";
    private const decimal CardLimit = 1000.00m;
    private const int ReceiptWidth = 32;
    private const int LineWidth = 30;

    private class Txn {
      public string TxnRef;
      public string Station;
      public string Type;
      public decimal Amount;
      public decimal AmountCash;
      public string Cur;
      public string MRef;
      public string DeviceId;
      public int Polls;
      public bool Cancelled;
      public bool Complete;
      public string Rc;
      public string Rt;
      public string AuthCode;
      public long Stan;
      public string HostRef;
      public DateTime Time;
      public string Receipt;
    }

    private readonly object lock_ = new object();
    private readonly Dictionary<string, Txn> byRef_ = new Dictionary<string, Txn>();
    private readonly Dictionary<string, Txn> inProgress_ = new Dictionary<string, Txn>();
    private readonly int port_;
    private readonly int pollsToComplete_;
    private readonly string user_;
    private readonly string key_;
    private long sequence_ = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 100000 * 10;
    private HttpListener listener_;
    private Thread thread_;

    /// <param name="port">The port on 127.0.0.1.</param>
    /// <param name="pollsToComplete">The status poll that completes a transaction (at least 1).</param>
    /// <param name="user">The API user to accept; null accepts any user that is not empty.</param>
    /// <param name="key">The API key to accept; null accepts any key that is not empty.</param>
    public HitHost(int port, int pollsToComplete = 3, string user = null, string key = null) {
      port_ = port;
      pollsToComplete_ = Math.Max(1, pollsToComplete);
      user_ = user;
      key_ = key;
    }

    public string BaseUrl { get { return "http://127.0.0.1:" + port_ + "/"; } }

    /// <summary>Where a line for each request goes; none when null.</summary>
    public TextWriter Log { get; set; }

    public void Start() {
      listener_ = new HttpListener();
      listener_.Prefixes.Add(BaseUrl);
      listener_.Start();
      HttpListener listener = listener_;
      thread_ = new Thread(() => Serve(listener)) { IsBackground = true, Name = "WindcaveHost" };
      thread_.Start();
    }

    /// <summary>Stops listening; the transactions are kept for a later Start.</summary>
    public void Stop() {
      if (listener_ != null) {
        listener_.Close();
        listener_ = null;
        thread_.Join(2000);
      }
    }

    public void Dispose() {
      Stop();
    }

    private void Serve(HttpListener listener) {
      while (true) {
        HttpListenerContext context;
        try {
          context = listener.GetContext();
        } catch (Exception) {
          return;
        }
        try {
          string body;
          using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
            body = reader.ReadToEnd();
          }
          XElement reply;
          try {
            reply = Answer(XDocument.Parse(body).Root);
          } catch (System.Xml.XmlException) {
            reply = Error(null, null, "PL", "INVALID INPUT PARAMETER");
          }
          byte[] bytes = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "utf-8", null), reply).ToString());
          context.Response.ContentType = "application/xml; charset=utf-8";
          context.Response.ContentLength64 = bytes.Length;
          context.Response.OutputStream.Write(bytes, 0, bytes.Length);
          context.Response.OutputStream.Close();
        } catch (Exception ex) {
          WriteLog("error: " + ex.Message);
          try {
            context.Response.StatusCode = 500;
            context.Response.Close();
          } catch (Exception) {
          }
        }
      }
    }

    private XElement Answer(XElement scr) {
      string txnType = Field(scr, "TxnType");
      string txnRef = Field(scr, "TxnRef");
      string station = Field(scr, "Station");
      string user = (string)scr.Attribute("user");
      string key = (string)scr.Attribute("key");
      XElement reply;
      lock (lock_) {
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(key) || (user_ != null && user != user_) || (key_ != null && key != key_)) {
          reply = Error(txnType, txnRef, "P8", "AUTHENTICATION ERROR");
        } else if (string.IsNullOrEmpty(station)) {
          reply = Error(txnType, txnRef, "PO", "INVALID STATION ID");
        } else if (string.IsNullOrEmpty(txnRef)) {
          reply = Error(txnType, txnRef, "PL", "INVALID INPUT PARAMETER");
        } else {
          switch (txnType) {
            case "Purchase":
            case "Refund":
              reply = StartTransaction(scr, txnType, txnRef, station);
              break;
            case "Status":
              reply = Status(txnRef);
              break;
            case "UI":
              reply = Button(scr, txnRef, station);
              break;
            case "Receipt":
              reply = ReceiptCopy(scr, txnRef);
              break;
            default:
              reply = Error(txnType, txnRef, "P7", "INVALID TRANSACTION TYPE");
              break;
          }
        }
      }
      XElement result = reply.Element("Result");
      WriteLog(string.Format("{0} {1} {2} -> Complete {3}{4}", station, txnType, txnRef, (string)reply.Element("Complete"),
        result == null ? "" : " " + (string)result.Element("RC") + " " + (string)result.Element("RT")));
      return reply;
    }

    private XElement StartTransaction(XElement scr, string txnType, string txnRef, string station) {
      decimal amount;
      decimal amountCash = 0;
      if (!TryParseAmount(Field(scr, "Amount"), out amount) || (Field(scr, "AmountCash") != null && !TryParseAmount(Field(scr, "AmountCash"), out amountCash))
          || (txnType == "Refund" && amountCash != 0) || amount + amountCash <= 0) {
        return Error(txnType, txnRef, "PL", "INVALID INPUT PARAMETER");
      }
      Txn current;
      if (inProgress_.TryGetValue(station, out current)) {
        // The same request again is answered with the state of the transaction it started.
        if (current.TxnRef == txnRef) {
          return Progress(current);
        }
        return Error(txnType, txnRef, "PC", "TXN IN PROGRESS");
      }
      var txn = new Txn {
        TxnRef = txnRef,
        Station = station,
        Type = txnType,
        Amount = amount,
        AmountCash = amountCash,
        Cur = Field(scr, "Cur") ?? "",
        MRef = Field(scr, "MRef") ?? "",
        DeviceId = Field(scr, "DeviceId") ?? ""
      };
      byRef_[txnRef] = txn;
      inProgress_[station] = txn;
      return Progress(txn);
    }

    private XElement Status(string txnRef) {
      Txn txn;
      if (!byRef_.TryGetValue(txnRef, out txn)) {
        return Error("Status", txnRef, "PJ", "TXNREF NOT MATCHED");
      }
      if (!txn.Complete) {
        txn.Polls++;
        if (txn.Cancelled) {
          Finish(txn, "17", "CANCELLED");
        } else if (txn.Polls >= pollsToComplete_) {
          // Only a purchase is weighed against the fixed limit, so any refund here is approved; on
          // the real host the outcome comes from the card's issuer.
          if (txn.Type == "Purchase" && txn.Amount + txn.AmountCash > CardLimit) {
            Finish(txn, "51", "DECLINED");
          } else {
            Finish(txn, "00", "APPROVED");
          }
        }
      }
      XElement reply = Progress(txn);
      reply.Element("TxnType").Value = "Status";
      return reply;
    }

    private XElement Button(XElement scr, string txnRef, string station) {
      Txn txn;
      bool done = false;
      // The terminal offers CANCEL (B1) while it waits for the card.
      if (inProgress_.TryGetValue(station, out txn) && WaitingForCard(txn) && Field(scr, "Name") == "B1" && Field(scr, "Val") == "CANCEL") {
        txn.Cancelled = true;
        done = true;
      }
      return new XElement("Scr", new XAttribute("action", "doScrHIT"),
        new XElement("TxnType", "UI"),
        new XElement("TxnRef", txnRef),
        new XElement("Complete", "1"),
        new XElement("Success", done ? "1" : "0"));
    }

    private XElement ReceiptCopy(XElement scr, string txnRef) {
      Txn txn;
      if (!byRef_.TryGetValue(txnRef, out txn) || !txn.Complete) {
        return Error("Receipt", txnRef, "PJ", "TXNREF NOT MATCHED");
      }
      int receiptType;
      int.TryParse(Field(scr, "ReceiptType"), out receiptType);
      string copy;
      switch (receiptType) {
        case 1: copy = "MERCHANT COPY WITH SIG"; break;
        case 3: copy = "MERCHANT COPY"; break;
        default: copy = "CUSTOMER COPY"; break;
      }
      var receipt = new StringBuilder();
      if (Field(scr, "DuplicateFlag") == "1") {
        receipt.Append(Center("*** DUPLICATE ***")).Append('\n');
      }
      receipt.Append(BuildReceipt(txn, copy));
      if (receiptType == 1) {
        receipt.Append('\n').Append('\n').Append("SIGNATURE______________________");
      }
      return new XElement("Scr", new XAttribute("action", "doScrHIT"),
        new XElement("TxnType", "Receipt"),
        new XElement("TxnRef", txnRef),
        new XElement("Complete", "1"),
        new XElement("RcptW", ReceiptWidth),
        new XElement("Rcpt", receipt.ToString()));
    }

    private void Finish(Txn txn, string rc, string rt) {
      txn.Complete = true;
      txn.Rc = rc;
      txn.Rt = rt;
      txn.Time = DateTime.Now;
      txn.Stan = ++sequence_;
      txn.HostRef = (sequence_ * 100 + 7).ToString("D10");
      txn.AuthCode = rc == "00" ? (sequence_ * 7919 % 900000 + 100000).ToString(CultureInfo.InvariantCulture) : "";
      txn.Receipt = BuildReceipt(txn, "CUSTOMER COPY");
      inProgress_.Remove(txn.Station);
    }

    private static bool WaitingForCard(Txn txn) {
      return !txn.Complete && !txn.Cancelled && txn.Polls < 2;
    }

    /// <summary>The transaction as the terminal shows it now.</summary>
    private XElement Progress(Txn txn) {
      var reply = new XElement("Scr", new XAttribute("action", "doScrHIT"),
        new XElement("TxnType", txn.Type),
        new XElement("TxnRef", txn.TxnRef));
      decimal total = txn.Amount + txn.AmountCash;
      if (!txn.Complete) {
        bool card = WaitingForCard(txn);
        reply.Add(new XElement("StatusId", card ? "2" : "4"),
          new XElement("TxnStatusId", card ? "2" : "6"),
          new XElement("Complete", "0"),
          new XElement("DL1", txn.Type.ToUpperInvariant() + " " + Money(txn, total)),
          new XElement("DL2", card ? "PRESENT/INSERT CARD" : "PROCESSING"),
          new XElement("B1", new XAttribute("en", card ? "1" : "0"), card ? "CANCEL" : ""),
          new XElement("B2", new XAttribute("en", "0"), ""));
        return reply;
      }
      bool approved = txn.Rc == "00";
      reply.Add(new XElement("StatusId", "6"),
        new XElement("TxnStatusId", "8"),
        new XElement("Complete", "1"),
        new XElement("RcptW", ReceiptWidth),
        new XElement("Rcpt", txn.Receipt),
        new XElement("Result",
          new XElement("AC", txn.AuthCode),
          new XElement("AP", approved ? "1" : "0"),
          new XElement("CN", CardNumber),
          new XElement("CT", CardType),
          new XElement("DT", txn.Time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)),
          new XElement("RRN", txn.HostRef),
          new XElement("ST", txn.Stan),
          new XElement("TR", txn.HostRef),
          new XElement("RC", txn.Rc),
          new XElement("RT", txn.Rt),
          new XElement("AmtA", approved ? total.ToString("0.00", CultureInfo.InvariantCulture) : "0.00"),
          new XElement("AmtC", txn.AmountCash.ToString("0.00", CultureInfo.InvariantCulture)),
          new XElement("TID", txn.Station)),
        new XElement("DL1", txn.Rt),
        new XElement("DL2", Money(txn, total)),
        new XElement("B1", new XAttribute("en", "0"), ""),
        new XElement("B2", new XAttribute("en", "0"), ""));
      return reply;
    }

    private static XElement Error(string txnType, string txnRef, string rc, string rt) {
      return new XElement("Scr", new XAttribute("action", "doScrHIT"),
        new XElement("TxnType", txnType ?? ""),
        new XElement("TxnRef", txnRef ?? ""),
        new XElement("Complete", "1"),
        new XElement("Result", new XElement("AP", "0"), new XElement("RC", rc), new XElement("RT", rt)),
        new XElement("DL1", rt),
        new XElement("DL2", ""));
    }

    private static string BuildReceipt(Txn txn, string copy) {
      var lines = new List<string>();
      lines.Add(Center(txn.DeviceId));
      lines.Add(Pair("TERMINAL", txn.Station));
      lines.Add(Pair(txn.Time.ToString("dd MMM yy", CultureInfo.InvariantCulture), txn.Time.ToString("HH:mm:ss", CultureInfo.InvariantCulture)));
      lines.Add("");
      lines.Add(Center(txn.Type.ToUpperInvariant()));
      lines.Add(Pair(CardType, CardNumber));
      lines.Add("");
      if (txn.AmountCash != 0) {
        lines.Add(Pair(txn.Type.ToUpperInvariant(), Money(txn, txn.Amount)));
        lines.Add(Pair("CASH", Money(txn, txn.AmountCash)));
      }
      lines.Add(Pair("TOTAL", Money(txn, txn.Amount + txn.AmountCash)));
      lines.Add("");
      lines.Add(Pair("REF", txn.MRef));
      lines.Add(Pair("TXN", txn.TxnRef));
      lines.Add(Pair("STAN", txn.Stan.ToString(CultureInfo.InvariantCulture)));
      if (txn.AuthCode != "") {
        lines.Add(Pair("AUTH", txn.AuthCode));
      }
      lines.Add(Pair("HOST REF", txn.HostRef));
      lines.Add("");
      lines.Add(Center("(" + txn.Rc + ") " + txn.Rt));
      lines.Add(Center(copy));
      return string.Join("\n", lines);
    }

    private static string Money(Txn txn, decimal amount) {
      return (txn.Cur == "" ? "" : txn.Cur + " ") + amount.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string Pair(string left, string right) {
      int gap = LineWidth - left.Length - right.Length;
      return gap < 1 ? left + " " + right : left + new string(' ', gap) + right;
    }

    private static string Center(string text) {
      int pad = (LineWidth - text.Length) / 2;
      return pad > 0 ? new string(' ', pad) + text : text;
    }

    private static bool TryParseAmount(string text, out decimal amount) {
      return decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out amount);
    }

    private static string Field(XElement scr, string name) {
      return (string)scr.Element(name);
    }

    private void WriteLog(string line) {
      TextWriter log = Log;
      if (log != null) {
        log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + line);
        log.Flush();
      }
    }
  }
}
