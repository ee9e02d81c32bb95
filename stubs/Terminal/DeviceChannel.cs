// A stand-in for the PIN pad terminal device: its link to the adapter's device channel
// (127.0.0.1:<PWLPOSTCPPORT>, or in serial mode the serial line itself), over which the terminal
// sends DeviceRequests (cashier display, printer, journal, card events, menu input, file blocks)
// and waits for each DeviceResponse.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixdara.Common.IFSF;

namespace TerminalStub {
  internal class DeviceChannel : IDisposable {
    private static int lastSequenceID_ = 0;

    private readonly TcpClient client_;
    private readonly NetworkStream stream_;
    private readonly Action<string, string> log_;
    private readonly SerialLine line_;

    /// <summary>
    /// Connects to the adapter's device port; throws SocketException when nothing listens there.
    /// Every request sent on this link carries workstationID and requestID, the ID of the
    /// terminal request being served, so that the adapter files receipts under it.
    /// </summary>
    public DeviceChannel(int port, string workstationID, string requestID, Action<string, string> log) {
      WorkstationID = workstationID;
      RequestID = requestID;
      log_ = log;
      client_ = new TcpClient();
      client_.Connect(IPAddress.Loopback, port);
      stream_ = client_.GetStream();
    }

    /// <summary>
    /// Device requests over the serial line, which the adapter serves while it waits for the
    /// response to the terminal request being served.
    /// </summary>
    public DeviceChannel(SerialLine line, string workstationID, string requestID, Action<string, string> log) {
      WorkstationID = workstationID;
      RequestID = requestID;
      log_ = log;
      line_ = line;
    }

    public string WorkstationID { get; private set; }

    public string RequestID { get; private set; }

    public string NextSequenceID() {
      return Interlocked.Increment(ref lastSequenceID_).ToString();
    }

    /// <summary>
    /// One Output to a target; a non-null transactionResult is sent as the TransactionResult
    /// property the adapter reads from a CashierDisplay output.
    /// </summary>
    public IFSFDeviceResponse Output(string target, string text, string transactionResult) {
      OutputCommand command = new OutputCommand(target, text);
      if (transactionResult != null) {
        command.Properties.Add("TransactionResult", transactionResult);
      }
      return Send(new IFSFDeviceOutputRequest(WorkstationID, RequestID, NextSequenceID(), command), TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// Sends the request and waits for the response that matches it; null when none came in
    /// time or the link failed.
    /// </summary>
    public IFSFDeviceResponse Send(IFSFDeviceRequest request, TimeSpan timeout) {
      try {
        log_("device ->", request.ToString());
        if (line_ != null) {
          if (!line_.Send(request.GetXmlString())) {
            log_("device", "the adapter did not acknowledge sequence " + request.SequenceID);
            return null;
          }
        } else {
          Framing.Write(stream_, request.GetXmlString());
        }
        DateTime deadline = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < deadline) {
          string text;
          if (line_ != null) {
            text = line_.ReadDeviceResponse(deadline - DateTime.UtcNow);
            if (text == null) {
              continue;
            }
          } else {
            stream_.ReadTimeout = (int)Math.Max(1, (deadline - DateTime.UtcNow).TotalMilliseconds);
            text = Framing.Read(stream_);
          }
          if (text == null) {
            log_("device", "the adapter closed the device channel");
            return null;
          }
          if (text.Length == 0) {
            continue;
          }
          IFSFDeviceResponse response = IFSFMessage.Parse<IFSFDeviceResponse>(text);
          log_("device <-", response.ToString());
          if (response.IsValidResponseTo(request)) {
            return response;
          }
          log_("device", "ignored: not the response to sequence " + request.SequenceID);
        }
        log_("device", "no response to sequence " + request.SequenceID);
      } catch (IOException e) {
        log_("device", "link failed: " + e.Message);
      } catch (Exception e) when (e is InvalidCastException || e is System.Xml.XmlException || e is ApplicationException) {
        log_("device", "unreadable response: " + e.Message);
      }
      return null;
    }

    public void Dispose() {
      if (client_ != null) {
        stream_.Dispose();
        client_.Close();
      }
    }
  }
}
