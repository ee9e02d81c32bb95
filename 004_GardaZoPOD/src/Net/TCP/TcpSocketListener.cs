using System;
using System.Net;
using System.Net.Sockets;

using GardaZo.POD.Logging;

namespace GardaZo.POD.Net.TCP
{
  /// <summary>
  /// Called with each accepted connection.
  /// </summary>
  public delegate void TcpConnectionHandler(TcpSocket socket);

  /// <summary>
  /// Accepts TCP connections on a port and hands each one to a handler, on a pool thread.
  /// </summary>
  public class TcpSocketListener: DisposableObject
  {
    /// <summary>
    /// Listens on all IPv4 addresses at the port (0 picks a free one).
    /// </summary>
    public void StartListening(TcpConnectionHandler handler, int port)
    {
      StartListening(handler, new IPEndPoint(IPAddress.Any, port));
    }

    public void StartListening(TcpConnectionHandler handler, IPEndPoint endPoint)
    {
      lock (LifetimeMutex)
      {
        ThrowOnDisposed();
        handler_ = handler;
        socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket_.Bind(endPoint);
        socket_.Listen(10);
        socket_.BeginAccept(OnAccept, null);
      }
    }

    /// <summary>
    /// The address and port listened on.
    /// </summary>
    public IPEndPoint Address
    {
      get
      {
        ThrowOnDisposed();
        return (IPEndPoint)socket_.LocalEndPoint;
      }
    }

    private void OnAccept(IAsyncResult result)
    {
      Socket accepted;
      try
      {
        accepted = socket_.EndAccept(result);
        socket_.BeginAccept(OnAccept, null);
      }
      catch (Exception ex)
      {
        // The listener was closed, or failed: no more connections are accepted.
        if (!Disposed)
        {
          logger_.LogWarning("Accept failed - {0}", ex.Message);
        }
        return;
      }
      try
      {
        handler_(new TcpSocket(accepted));
      }
      catch (Exception ex)
      {
        logger_.LogWarning("Connection handler threw exception: {0}", ex);
      }
    }

    protected override void OnDispose()
    {
      if (socket_ != null)
      {
        socket_.Close();
      }
    }

    private Socket socket_;
    private TcpConnectionHandler handler_;

    static Logger logger_ = new ClassLogger(false, LogStream.POD);
  }
}
