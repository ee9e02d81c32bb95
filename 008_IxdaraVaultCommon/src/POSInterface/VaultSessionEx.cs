using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Logging;
using GardaZo.POD.Net.TCP;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;

namespace Ixdara.Vault.POSInterface
{
    /// <summary>
    /// Called on a library thread when a transaction begun with BeginExecuteTransaction ends.
    /// </summary>
    public delegate void TransactionCompleteHandler(VaultSessionEx session, VaultTransaction transaction);

    /// <summary>
    /// The POS's session with the Vault adapter. Open installs the adapter that sits beside this
    /// library into the lane folder, starts it, and waits for its init result on a loopback
    /// session port; requests and responses are length-prefixed FieldCollections on that
    /// connection, and receipts arrive on a second loopback port, one connection each.
    /// </summary>
    public class VaultSessionEx : IDisposable
    {
        public const string AdapterFileName = "Ixdara.Vault.Adapter.exe";

        private static ClassLogger logger_ = new ClassLogger();

        private string posID_;
        private string laneID_;
        private ExtendedPrintHandler printHandler_;
        private TcpListener sessionListener_;
        private TcpListener printListener_;
        private Socket session_;
        private Process adapter_;
        private Thread printThread_;
        private TransactionResult lastResult_ = TransactionResult.NoSession;
        private object requestMutex_ = new object();
        private bool closing_;

        /// <summary>
        /// Whether the library may complete held transactions on its own. Off by default.
        /// </summary>
        public bool EnableAutoComplete { get; set; }

        /// <summary>How long Open waits for the adapter to connect.</summary>
        public TimeSpan StartTimeout = TimeSpan.FromSeconds(120);

        /// <summary>
        /// Opens the session; true only when the adapter reports a good start.
        /// </summary>
        public bool Open(string name, string localePath, ExtendedPrintHandler printHandler, SessionConfiguration configuration)
        {
            posID_ = ValidationServices.NormalisePOSID(name);
            laneID_ = ValidationServices.NormaliseLaneID(localePath);
            printHandler_ = printHandler;

            LaneServices.CreateLaneDirectoryStructure(laneID_);
            if (configuration != null)
            {
                LaneServices.WriteDynamicConfiguration(configuration, laneID_, posID_);
            }
            else
            {
                // No configuration from the POS: the lane's own (static or wizard) one applies.
                LaneServices.ClearDynamicConfiguration(laneID_, posID_);
            }
            // CodeBase is where the library was loaded from, even when the runtime shadow-copies it.
            string adapter = Path.Combine(Path.GetDirectoryName(new Uri(typeof(VaultSessionEx).Assembly.CodeBase).LocalPath), AdapterFileName);
            LaneServices.InstallAdapter(laneID_, File.ReadAllBytes(adapter), File.GetLastWriteTimeUtc(adapter));
            return Start();
        }

        private bool Start()
        {
            closing_ = false;
            sessionListener_ = new TcpListener(IPAddress.Loopback, 0);
            sessionListener_.Start();
            printListener_ = new TcpListener(IPAddress.Loopback, 0);
            printListener_.Start();
            printThread_ = new Thread(ServePrints) { IsBackground = true, Name = "Vault print channel" };
            printThread_.Start();

            AdapterInitResult init;
            do
            {
                CloseSession();
                StartAdapter();
                init = AcceptAdapter();
                logger_.LogDebug("Adapter init result {0}", init);
            } while (init == AdapterInitResult.RestartRequired);

            if (init != AdapterInitResult.OK)
            {
                Close();
                return false;
            }
            lastResult_ = TransactionResult.Unknown;
            return true;
        }

        private void StartAdapter()
        {
            AdapterArguments arguments = new AdapterArguments(posID_, laneID_,
                ((IPEndPoint)sessionListener_.LocalEndpoint).Port,
                ((IPEndPoint)printListener_.LocalEndpoint).Port,
                0, printHandler_ != null);
            string exe = LaneServices.GetLatestAdapterPath(laneID_);
            StringBuilder args = new StringBuilder();
            foreach (string arg in arguments.ToCommandLine)
            {
                args.Append(" \"").Append(arg).Append('"');
            }
            ProcessStartInfo info;
            if (Type.GetType("Mono.Runtime") != null)
            {
                info = new ProcessStartInfo("mono", "\"" + exe + "\"" + args);
            }
            else
            {
                info = new ProcessStartInfo(exe, args.ToString().Trim());
            }
            info.UseShellExecute = false;
            info.WorkingDirectory = Path.GetDirectoryName(exe);
            logger_.LogDebug("Starting adapter {0} {1}", exe, args);
            adapter_ = Process.Start(info);
        }

        /// <summary>
        /// Waits for the adapter's connection and reads its one init-result byte.
        /// </summary>
        private AdapterInitResult AcceptAdapter()
        {
            IAsyncResult accept = sessionListener_.BeginAcceptSocket(null, null);
            DateTime deadline = DateTime.UtcNow + StartTimeout;
            while (!accept.AsyncWaitHandle.WaitOne(250))
            {
                if (adapter_.HasExited || DateTime.UtcNow > deadline)
                {
                    logger_.LogError("The adapter did not connect");
                    return AdapterInitResult.Error;
                }
            }
            session_ = sessionListener_.EndAcceptSocket(accept);
            byte[] init = ReadExactly(session_, 1);
            return init == null ? AdapterInitResult.Error : (AdapterInitResult)init[0];
        }

        /// <summary>
        /// Runs the transaction on a library thread and calls the handler when it ends.
        /// </summary>
        public void BeginExecuteTransaction(VaultTransaction transaction, TransactionCompleteHandler callback)
        {
            Thread thread = new Thread(() =>
            {
                lastResult_ = Execute(transaction);
                if (callback != null)
                {
                    callback(this, transaction);
                }
            });
            thread.IsBackground = true;
            thread.Name = "Vault transaction";
            thread.Start();
        }

        /// <summary>The result of the transaction that ended last.</summary>
        public TransactionResult EndExecuteTransaction()
        {
            return lastResult_;
        }

        /// <summary>
        /// Runs the transaction (for an UnknownVaultTransaction, asks for the original's outcome)
        /// and waits for its result.
        /// </summary>
        public TransactionResult CompleteTransaction(VaultTransaction transaction)
        {
            lastResult_ = Execute(transaction);
            return lastResult_;
        }

        /// <summary>
        /// Closes the connection to the adapter and opens the session again.
        /// </summary>
        public bool ResetSession()
        {
            Close();
            return Start();
        }

        private TransactionResult Execute(VaultTransaction transaction)
        {
            // An adapter that ended on its own (after installing a software update, or the tray's
            // Reset) is started again, at the newest installed version.
            if (adapter_ != null && adapter_.HasExited)
            {
                ResetSession();
            }
            FieldCollection request = new FieldCollection();
            request.SetField(VaultField.TxType, transaction.GetType().Name);
            request.SetField(VaultField.TxID, transaction.TxID);
            transaction.AddFields(request);

            FieldCollection response = Send(request);
            if (response == null)
            {
                transaction.ResultText = session_ == null ? "The session is not open." : "The connection to the adapter was lost.";
                return session_ == null ? TransactionResult.NoSession : TransactionResult.CommunicationError;
            }
            transaction.ReadResponse(response);
            TransactionResult result = (TransactionResult)Enum.Parse(typeof(TransactionResult),
                response.GetField<string>(VaultField.Result, TransactionResult.Unknown.ToString()));
            return result == TransactionResult.Unknown ? TransactionResult.CommunicationError : result;
        }

        /// <summary>
        /// Sends one request and waits for its response; null when there is no session or the
        /// connection is lost.
        /// </summary>
        internal FieldCollection Send(FieldCollection request)
        {
            FieldCollection response = null;
            lock (requestMutex_)
            {
                if (session_ == null)
                {
                    return null;
                }
                try
                {
                    MemoryStream stream = new MemoryStream();
                    request.Write(stream);
                    Send(session_, stream.ToArray());
                    byte[] size = ReadExactly(session_, 4);
                    if (size != null)
                    {
                        int length = (int)IntegerEncoder.Decode(new ByteArray(size), 4, NumberEncoding.MSB);
                        byte[] body = ReadExactly(session_, length);
                        if (body != null)
                        {
                            response = new FieldCollection(new MemoryStream(body));
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger_.LogError("Request failed - {0}", ex.Message);
                }
            }
            return response;
        }

        private static void Send(Socket socket, byte[] body)
        {
            socket.Send(IntegerEncoder.Encode(body.Length, 4, NumberEncoding.MSB).Bytes);
            if (body.Length > 0)
            {
                socket.Send(body);
            }
        }

        /// <summary>Reads count bytes, or null when the stream ends first.</summary>
        private static byte[] ReadExactly(Socket socket, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = socket.Receive(buffer, read, count - read, SocketFlags.None);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Each receipt is one connection: [print type][result][6-byte card prefix][UTF-8 text],
        /// then the end of the stream; the answer is one byte, non-zero when printed.
        /// </summary>
        private void ServePrints()
        {
            TcpListener listener = printListener_;
            // A reset starts a new listener and thread: this one ends with its own listener.
            while (!closing_ && listener == printListener_)
            {
                try
                {
                    using (Socket socket = listener.AcceptSocket())
                    {
                        MemoryStream data = new MemoryStream();
                        byte[] buffer = new byte[4096];
                        int n;
                        while ((n = socket.Receive(buffer)) > 0)
                        {
                            data.Write(buffer, 0, n);
                        }
                        byte[] bytes = data.ToArray();
                        bool printed = false;
                        if (bytes.Length >= 8 && printHandler_ != null)
                        {
                            string prefix = Encoding.UTF8.GetString(bytes, 2, 6).Trim();
                            string text = Encoding.UTF8.GetString(bytes, 8, bytes.Length - 8);
                            printed = printHandler_(text, (PrintType)bytes[0], (TransactionResult)bytes[1], prefix.Length == 0 ? null : prefix);
                        }
                        socket.Send(new byte[] { (byte)(printed ? 1 : 0) });
                    }
                }
                catch (Exception ex)
                {
                    if (!closing_ && listener == printListener_)
                    {
                        logger_.LogWarning("Print channel - {0}", ex.Message);
                    }
                }
            }
        }

        private void CloseSession()
        {
            if (session_ != null)
            {
                try
                {
                    // A zero length tells the adapter the session closes in order.
                    lock (requestMutex_)
                    {
                        Send(session_, new byte[0]);
                    }
                    session_.Shutdown(SocketShutdown.Send);
                }
                catch
                {
                }
                session_.Close();
                session_ = null;
            }
        }

        private void Close()
        {
            closing_ = true;
            CloseSession();
            if (adapter_ != null)
            {
                adapter_.WaitForExit(10000);
                adapter_ = null;
            }
            if (sessionListener_ != null)
            {
                sessionListener_.Stop();
                printListener_.Stop();
                sessionListener_ = null;
            }
            lastResult_ = TransactionResult.NoSession;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
