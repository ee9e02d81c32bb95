using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using GardaZo.POD.Logging;
using GardaZo.POD.Streams;

namespace GardaZo.POD.Net.TCP
{
  /// <summary>
  /// TcpSocket provides a client/server socket for use on the general Internet for connecting
  /// to servers etc.
  /// </summary>
  public class TcpSocket: DisposableObject, IStream
  {
    /// <summary>
    /// Socket used to talk to the Internet.
    /// </summary>
    private Socket socket_;

    /// <summary>
    /// Set when we have been told the peer says they won't send us anymore.
    /// </summary>
    private bool endOfPeerStream_ = false;

    /// <summary>
    /// For high level thread safety - only allow, at most, one thread in read and write.
    /// </summary>
    private object readMutex_ = new object();
    private object writeMutex_ = new object();

    /// <summary>
    /// Creates a TCP socket based on IPv4 and TCP for communicating over the Internet.
    /// </summary>
    public TcpSocket()
    {
      // Create the .Net socket
      socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      // Blocking is kept on for Connect. The Connect method then switches the socket to
      // non-blocking after it connects.
      socket_.Blocking = true;
    }

    /// <summary>
    /// Wraps an existing .Net socket, switching it to non-blocking mode.
    /// </summary>
    public TcpSocket(Socket socket)
    {
      socket_ = socket;
      socket_.Blocking = false;
    }

    /// <summary>
    /// Called by RunTime to dispose of the object.
    /// </summary>
    protected override void OnDispose()
    {
      // Shutdown socket (ignoring errors as we might have shutdown most recently)
      try
      {
        // This is set first so that readers stop looping even if Shutdown throws.
        endOfPeerStream_ = true;
        socket_.Shutdown(SocketShutdown.Both);
      }
      catch
      {}
      // Close the socket
      try
      {
        socket_.Close();
      }
      catch
      {}
    }

    /// <summary>
    /// Returns the local endpoint for socket (IP address and port without protocol)
    /// </summary>
    public IPEndPoint LocalEndPoint
    {
      get
      {
        ThrowOnDisposed();
        return socket_.LocalEndPoint as IPEndPoint;
      }
    }

    /// <summary>
    /// Returns the remote endpoint for socket (IP address and port without protocol)
    /// </summary>
    public IPEndPoint RemoteEndPoint
    {
      get
      {
        ThrowOnDisposed();
        return socket_.RemoteEndPoint as IPEndPoint;
      }
    }

    /// <summary>
    /// Connects this socket to the specified endpoint.
    /// </summary>
    /// <param name="endPoint">The endPoint to connect to</param>
    public void Connect(IPEndPoint endPoint)
    {
      if (endPoint == null)
      {
        throw new ArgumentNullException("endPoint", "connection address cannot be null");
      }
      lock (LifetimeMutex)
      {
        ThrowOnDisposed();
        socket_.Connect(endPoint);
        // After connecting, all I/O relies on Poll plus non-blocking Send/Receive to honour the
        // timeouts.
        socket_.Blocking = false;
      } // lock LifetimeMutex
    }

    /// <summary>
    /// Connects to the specified remote IP address/Port number or DNS name and port number.
    /// </summary>
    /// <param name="ipAddrOrDnsName">Can be an IPv4 dotted quad, a DNS name to look up (which resolves to IPv4)</param>
    /// <param name="port">The port number to connect to</param>
    public void Connect(string ipAddrOrDnsName, int port)
    {
      if (ipAddrOrDnsName == null)
      {
        throw new ArgumentNullException("ipAddrOrDnsName", "cannot be null");
      }

      // Attempt to resolve the name to an address - IPv4
      IPAddress addr = NetworkServices.ResolveToAddress(ipAddrOrDnsName, AddressFamily.InterNetwork);

      // A null result means no IPv4 address was found, so the failure is reported as a bad
      // argument.
      if (addr != null)
      {
        // Address resolved, EZ
        Connect(new IPEndPoint(addr, port));
      }
      else
      {
        throw new ArgumentException("unable to resolve hostname to an IPv4 address", "ipAddrOrDnsName");
      }
    }

    /// <summary>
    /// Returns the underlying socket from .Net
    /// Only use this if you have gained complete thread-safety yourself (e.g you're a sub-class)
    /// </summary>
    public Socket Socket
    {
      get
      {
        ThrowOnDisposed();
        return socket_;
      }
    }

    #region Socket options

    public int SendBufferSize
    {
      get
      {
        lock (LifetimeMutex)
        {
          ThrowOnDisposed();
          return socket_.SendBufferSize;
        }
      }
      set
      {
        lock (LifetimeMutex)
        {
          if (value < 1)
          {
            throw new ArgumentOutOfRangeException("SendBufferSize", "must be 1 or greater");
          }
          ThrowOnDisposed();
          socket_.SendBufferSize = value;
        }
      }
    }

    public int ReceiveBufferSize
    {
      get
      {
        lock (LifetimeMutex)
        {
          ThrowOnDisposed();
          return socket_.ReceiveBufferSize;
        }
      }
      set
      {
        lock (LifetimeMutex)
        {
          if (value < 1)
          {
            throw new ArgumentOutOfRangeException("ReceiveBufferSize", "must be 1 or greater");
          }
          ThrowOnDisposed();
          socket_.ReceiveBufferSize = value;
        }
      }
    }

    #endregion

    #region Data transfer

    public int Write(ByteArray buffer, int index, int count, TimeSpan timeout)
    {
      // Guard against bizarre parameters
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer", "cannot be null");
      }
      if (index < 0)
      {
        throw new ArgumentException("index must be >= 0", "index");
      }
      if (index + count > buffer.Count)
      {
        throw new ArgumentException("buffer size too small", "buffer");
      }
      if (count < 0)
      {
        throw new ArgumentException("write count must be >= 0", "count");
      }
      if (timeout < TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException("timeout", "must be 0 secs or more");
      }
      // Also .Net has a maximum timeout (long gone presumable) as about 2^31 usecs
      // So dumb this down to 20 days
      if (timeout > TimeSpan.FromDays(20))
      {
        timeout = TimeSpan.FromDays(20);
      }

      // Track how many bytes we've written so far
      int totalBytesWritten = 0;

      // Work out how long we can really wait on the .Net poll
      int pollTimeUsec = 250 * 1000;   // 0.25sec default interval
      // The per-poll wait is the smaller of 0.25s and the timeout. For example, a 100ms timeout
      // gives a 100,000us poll.
      if (pollTimeUsec > (timeout.TotalMilliseconds * 1000))
      {
        pollTimeUsec = (int)timeout.TotalMilliseconds * 1000;
      }
      
      // Keep track of the time so we can't exceed the specified timeout value
      DateTime startTime = DateTime.Now;
      // If another writer holds the mutex for the whole timeout, 0 is returned without writing.
      if (Monitor.TryEnter(writeMutex_, timeout))
      {
        try
        {
          // Keep looping until we time out
          lock (LifetimeMutex)
          {
            ThrowOnDisposed();
            if (!socket_.Connected)
            {
              throw new SocketException((int)SocketError.ConnectionAborted);
            }
          }
          bool timeIsUp = false;
          while (!timeIsUp && (totalBytesWritten != count))
          {
            int maxToWrite;
            lock (LifetimeMutex)
            {
              ThrowOnDisposed();
              if (!socket_.Connected)
              {
                throw new SocketException((int)SocketError.ConnectionAborted);
              }

              // Compute the maximum number of bytes to write in one go
              maxToWrite = count - totalBytesWritten;
              // Each send is capped at the socket send buffer size so that one non-blocking Send
              // is not asked for more than the buffer can take.
              if (maxToWrite > socket_.SendBufferSize)
              {
                maxToWrite = socket_.SendBufferSize;
              }
            } // lock LifetimeMutex

            // Wait until we are able to write, or the time interval is expired.
            if (socket_.Poll(pollTimeUsec, SelectMode.SelectWrite))
            {
              // We can write - let's write the data to the socket?
              // We don't want to block, or some of the data will never get through
              int bytesWritten = socket_.Send(buffer.Bytes, index + totalBytesWritten, maxToWrite, SocketFlags.None);

              // Update our number of bytes written
              totalBytesWritten += bytesWritten;

              // Deal with a network shutdown
              if (bytesWritten == 0)
              {
                // Zero bytes accepted is treated as the connection having gone.
                throw new SocketException((int)SocketError.ConnectionAborted);
              }
            }
            // Exit if we have written all data - or time is up
            timeIsUp = (DateTime.Now - startTime) > timeout;
          } // while data remaining
        }
        finally
        {
          Monitor.Exit(writeMutex_);
        }
      } // if locked

      return totalBytesWritten;
    }

    public int Write(ByteArray buffer)
    {
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer", "cannot be null");
      }
      // The caller asks for an infinite wait here, which the 20-day cap turns into 20 days.
      return Write(buffer, 0, buffer.Count, TimeSpan.MaxValue);
    }

    public int Write(ByteArray buffer, TimeSpan timeout)
    {
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer", "cannot be null");
      }
      return Write(buffer, 0, buffer.Count, timeout);
    }

    public void EndStream()
    {
      ThrowOnDisposed();
      socket_.Shutdown(SocketShutdown.Send);
    }

    private const int MaxReadSize = 64*1024;   // 64kB

    /// <summary>
    /// Reads the number of bytes to the buffer specified.
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="bytes">the amount to read</param>
    /// <param name="timeout">how long to wait for the data to arrive</param>
    /// <returns>actual number of bytes read, could be less than specified if network not available or connection closed</returns>
    public int Read(ByteArray buffer, int index, int count, TimeSpan timeout)
    {
      // With minCount equal to maxCount, this waits for exactly count bytes or until the timeout
      // or end of stream.
      return Read(buffer, index, count, count, timeout);
    }

    /// <summary>
    /// Reads between minCount and maxCount into the given buffer from the connection within the given timeout. 
    /// </summary>
    /// <param name="buffer">The buffer to read data into</param>
    /// <param name="index">The byte to start reading into</param>
    /// <param name="minCount">The minimum amount to read</param>
    /// <param name="maxCount">The maximum amount to read</param>
    /// <param name="timeout">Up to this much time can pass</param>
    /// <returns>The number of bytes actually read, may be zero in some scenarios</returns>
    public int Read(ByteArray buffer, int index, int minCount, int maxCount, TimeSpan timeout)
    {
      // Guard against bizarre parameters
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer");
      }
      if (index < 0)
      {
        throw new ArgumentOutOfRangeException("index", index, "index must be >= 0");
      }
      if (index + maxCount > buffer.Count)
      {
        throw new ArgumentException("buffer size too small", "buffer");
      }
      if (minCount < 0)
      {
        throw new ArgumentOutOfRangeException("minCount", minCount, "min count must be >= 0");
      }
      if (maxCount < minCount)
      {
        throw new ArgumentOutOfRangeException("maxCount", maxCount, "max count must be >= minCount");
      }
      if (timeout < TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException("timeout", timeout.TotalSeconds, "timeout must be 0 secs or more");
      }
      // Also .Net has a maximum timeout (long gone presumable) as about 2^31 usecs
      // So dumb this down to 20 days
      if (timeout > TimeSpan.FromDays(20))
      {
        timeout = TimeSpan.FromDays(20);
      }

      // Track how many bytes we've read so far
      int totalBytesRead = 0;

      // Work out how long we can really wait on the .Net poll
      int pollTimeUsec = 250*1000;   // 0.25sec default interval
      if (pollTimeUsec > (timeout.TotalMilliseconds*1000))
      {
        pollTimeUsec = (int)timeout.TotalMilliseconds * 1000;
      }
      // Keep track of the time so we can't exceed the specified timeout value
      DateTime startTime = DateTime.Now;
      bool timeIsUp = false;
      if (Monitor.TryEnter(readMutex_, timeout))
      {
        try
        {
          ThrowOnDisposed();
          // The loop ends once minCount bytes have arrived, the time is up, or the peer stream has
          // ended. With minCount 0 it reads nothing.
          while ((totalBytesRead < minCount) && (!timeIsUp) && (!endOfPeerStream_))
          {
            ThrowOnDisposed();
            try
            {
              // Compute the maximum number of bytes to read in one go
              int maxToRead = maxCount - totalBytesRead;
              // Each Receive is capped at 64kB.
              if (maxToRead > MaxReadSize)
              {
                maxToRead = MaxReadSize;
              }

              // Wait until we have some data, or the time interval is expired.
              if (socket_.Poll(pollTimeUsec, SelectMode.SelectRead))
              {
                // We have some data - let's read it? We don't want to block
                int bytesRead = socket_.Receive(buffer.Bytes, index + totalBytesRead, maxToRead, SocketFlags.None);

                // Update our number of bytes read
                totalBytesRead += bytesRead;

                // Deal with a network shutdown
                if (bytesRead == 0)
                {
                  // A zero-byte receive after a readable poll means the peer closed its send side.
                  endOfPeerStream_ = true;
                }
              }
            }
            catch (SocketException ex)
            {
              switch (ex.SocketErrorCode)
              {
              // Connection-loss errors end the stream and give back what was read. Interrupted and
              // WouldBlock just retry. Any other error is rethrown.
              case SocketError.NetworkDown:
                endOfPeerStream_ = true;
                break;
              case SocketError.NetworkReset:
                endOfPeerStream_ = true;
                break;
              case SocketError.ConnectionAborted:
                endOfPeerStream_ = true;
                break;
              case SocketError.ConnectionReset:
                endOfPeerStream_ = true;
                break;
              case SocketError.NotConnected:
                endOfPeerStream_ = true;
                break;
              case SocketError.Shutdown:
                endOfPeerStream_ = true;
                break;
              case SocketError.HostDown:
                endOfPeerStream_ = true;
                break;
              case SocketError.Interrupted:
                break;
              case SocketError.WouldBlock:
                break;
              case SocketError.Disconnecting:
                endOfPeerStream_ = true;
                break;
              default:
                throw;
              }
            }

            // Exit if we have at least the minimum or we waited as long as we want
            timeIsUp = ((DateTime.Now - startTime) >= timeout);
          }
        }
        finally
        {
          Monitor.Exit(readMutex_);
        }
      } // if locked

      return totalBytesRead;
    }

    /// <summary>
    /// Reads the number of bytes to the buffer specified.
    /// </summary>
    /// <param name="bytes">the amount to read</param>
    /// <param name="timeout">how long to wait for the data to arrive</param>
    /// <returns>the byte buffer read, of exactly the requested length if possible, but access Length to determine actual bytes
    /// read</returns>
    public ByteArray Read(int count, TimeSpan timeout)
    {
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", "must be 0 or greater");
      }
      else
      {
        ByteArray result = new ByteArray(count);
        int bytesRead = Read(result, 0, count, timeout);
        // A short read is returned as a trimmed copy, so Count gives the bytes actually read.
        if (bytesRead == result.Count)
        {
          return result;
        }
        else
        {
          return result.SubArray(0, bytesRead);
        }
      }
    }

    public IStreamReadOperation BeginRead(int bytes)
    {
      return BeginRead(bytes, null);
    }

    public IStreamReadOperation BeginRead(int bytes, EventHandler readCompleteHandler)
    {
      TcpSocketReadOperation op;
      lock (LifetimeMutex)
      {
        ThrowOnDisposed();
        op = new TcpSocketReadOperation(this);
        op.Begin(bytes, bytes, readCompleteHandler);
      }
      return op;
    }

    /// <summary>
    /// Begins an asynchronous read operation on the given stream in the hope of minBytes arriving within the time specified.
    /// </summary>
    /// <returns>A handle to the read operation that can be used to check for completion etc</returns>
    public IStreamReadOperation BeginRead(int minBytes, int maxBytes, EventHandler readCompleteHandler)
    {
      TcpSocketReadOperation op;
      lock (LifetimeMutex)
      {
        ThrowOnDisposed();
        op = new TcpSocketReadOperation(this);
        op.Begin(minBytes, maxBytes, readCompleteHandler);
      }
      return op;
    }

    /// <summary>
    /// Keeps track of a read operation, provides some waiting facilities etc.
    /// Note: only one read may be performed at a time.
    /// </summary>
    internal class TcpSocketReadOperation: IStreamReadOperation
    {
      /// <summary>
      /// Creates a new read operation using the given stream.
      /// </summary>
      /// <param name="stream"></param>
      public TcpSocketReadOperation(TcpSocket socket)
      {
        socket_ = socket;
      }
      
      /// <summary>
      /// Waits for the read operation to complete, up to the specified timeout, and returns
      /// true if the operation is complete.
      /// </summary>
      /// <returns>true if the entire read is complete when the call returns (with the entire data), false otherwise with the buffer
      ///          containing the partial data thus far</returns>
      public bool WaitForCompletion(TimeSpan timeout)
      {
        // RealTimeClock is used here, while Read and Write time themselves with DateTime.Now.
        DateTime endTime = RealTimeClock.Now.Add(timeout);

        // We must wait for the async operation to have been kicked off before we
        // can wait on it (or the ayncResult_ will be null).
        while (!started_)
        {
          // Pause for a while - don't hog the thread
          Thread.Sleep(TimeSpan.FromSeconds(0.05));
        }
        while (!isComplete_ && (RealTimeClock.Now < endTime))
        {
          TimeSpan remaining = endTime - RealTimeClock.Now;
          if (remaining >= TimeSpan.Zero)
          {
            lock(lockObject_)
            {
              // This holds lockObject_ while waiting, which blocks StartRead and Begin on the same
              // operation until the wait ends.
              asyncResult_.AsyncWaitHandle.WaitOne(remaining, false);
            }
          }
        }
        return isComplete_;
      }

      /// <summary>
      /// Performs the actual reads on the underlying socket, from the min to the max amounts.
      /// </summary>
      public void Begin(int minBytesToRead, int maxBytesToRead, EventHandler completionHandler)
      {
        lock (lockObject_)
        {
          // An operation may be started only once. A second Begin throws.
          if (buffer_ == null)
          {
            bytesRead_ = 0;
            minBytesToRead_ = minBytesToRead;
            maxBytesToRead_ = maxBytesToRead;
            readCompleteHandler_ = completionHandler;

            // Allocate the buffer to read into
            buffer_ = new ByteArray(maxBytesToRead_);

            // Do the first read (non-blocking), so we can check to see if we are
            // done, or need to wait
            bytesRead_ += socket_.Read(buffer_, 0, minBytesToRead, maxBytesToRead, TimeSpan.Zero);
            if (bytesRead_ < minBytesToRead)
            {
              // Not enough data, wait for it (blocking)

              // Kick off the remainder of the socket read - either on a new thread
              // or the current one - since we don't want to hang the current one?
              if (Thread.CurrentThread.IsThreadPoolThread)
              {
                StartRead();
              }
              else
              {
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartNewRead), null);
              }
            }
            else
            {
              // Already got it all, don't wait for remaining; nothing is left to start, so
              // WaitForCompletion need not wait for a start
              started_ = true;
              Complete();
              // Notify the completion handler
              if (readCompleteHandler_ != null)
              {
                // Queue up a thread to notify the handler
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteHandler), null);
              }
            }
          }
          else
          {
            // Just cant do it more than once - better to spend the effort building a
            // buffered stream if needed.
            throw new NotSupportedException("Attempt to call Begin() twice.");
          }
        } // lock
      }

      /// <summary>
      /// Waits for the read to complete (no timeout) - returns the byte buffer of data read.
      /// </summary>
      public ByteArray End()
      {
        if (!isComplete_)
        {
          // This waits in 10-second slices until complete, with no overall limit.
          while (!WaitForCompletion(TimeSpan.FromSeconds(10)))
          {
          }
        }
        return buffer_.SubArray(0, bytesRead_);
      }

      /// <summary>
      /// Called when the read request has completed successfully
      /// It could also be successful, but the fewest bytes read - the completion handler
      /// should check.
      /// </summary>
      /// <remarks>This is not an error case!</remarks>
      private void OnReadComplete(IAsyncResult result)
      {
        // Set once a follow-up read is put out; its completion (or StartRead's failure path) then
        // calls the handler, not this one
        bool restarted = false;
        try
        {
          try
          {
            // End the read
            int num = socket_.Socket.EndReceive(result);
            if (num > 0)
            {
              // Record how many bytes have been read so far
              bytesRead_ += num;

              // Check for the minimum - if not, we need to restart the read
              if (bytesRead_ < minBytesToRead_)
              {
                // Put out a new read request for the remainder
                try
                {
                  restarted = true;
                  StartRead();
                }
                catch
                {
                  CompleteAndEndStream();
                }
              }
              else
              {
                // Got all we need - don't wait for more - though we could
                // if we felt the thread would complete it sooner than we want to
                // block.
                Complete();
              }
            }
            else
            {
              // Stream ended
              CompleteAndEndStream();
            }
          }
          catch
          {
            CompleteAndEndStream();
          }
        }
        finally
        {
          // Finally the user's method - if any
          if (isComplete_ && !restarted)
          {
            if (readCompleteHandler_ != null)
            {
              // When completed synchronously, the handler is moved to the pool so it does not run
              // inside BeginReceive's call chain.
              if (result.CompletedSynchronously)
              {
                // We really can't call it synchronously, since we are now synchronous,
                // and the handler would then get called at the wrong time!
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteHandler), null);
              }
              else
              {
                // This operation isn't completed synchronously, so we can go straight to the handler
                ExecuteHandler(null);
              }
            }
          }
        }
      }

      /// <summary>
      /// Called on a thread to execute the users completion handler.
      /// </summary>
      private void ExecuteHandler(object state)
      {
        try
        {
          readCompleteHandler_(this, null);
        }
        catch (Exception ex)
        {
          logger_.LogWarning("Completion handler threw exception: {0}", ex);
        }
      }

      /// <summary>
      /// Puts out a start read request using begin receive and handles errors.
      /// </summary>
      private void StartRead()
      {
        lock (lockObject_)
        {
          // Put out a new read request for the remainder
          try
          {
            asyncResult_ = socket_.Socket.BeginReceive(buffer_.Bytes, bytesRead_, maxBytesToRead_ - bytesRead_,
              SocketFlags.None, new AsyncCallback(OnReadComplete), null);
            started_ = true;
          }
          catch (Exception ex)
          {
            // This is a major problem - since an exception here means the read will never get
            // completed. Make sure people know about it
            logger_.LogError("Unexpected Exception - {0}", ex);

            started_ = true;
            CompleteAndEndStream();

            if (readCompleteHandler_ != null)
            {
              // On failure the handler is called directly, on the caller's thread, while
              // lockObject_ is held.
              readCompleteHandler_(this, null);
            }
          }
        }
      }

      /// <summary>
      /// Calls start read, swallows any error (since thread initiators don't really care).
      /// </summary>
      /// <remarks>We could also do some logging here to make sure we know about the error.</remarks>
      /// <param name="context"></param>
      private void StartNewRead(object context)
      {
        StartRead();
      }

      private void Complete()
      {
        isComplete_ = true;
      }

      private void CompleteAndEndStream()
      {
        isComplete_ = true;
        // Any failure or zero-length receive marks the owning socket at end of stream, so later
        // Reads return at once.
        socket_.endOfPeerStream_ = true;
      }

      static Logger logger_ = new ClassLogger(false, LogStream.POD);

      private ByteArray buffer_;
      private int bytesRead_;
      private int minBytesToRead_;
      private int maxBytesToRead_;
      private TcpSocket socket_;
      private EventHandler readCompleteHandler_;
      private IAsyncResult asyncResult_;
      private bool isComplete_ = false;
      private bool started_ = false;

      private object lockObject_ = new object();
    }

    /// <summary>
    /// Gets a boolean value indicating if the peer has told us they will not send us any more data.
    /// </summary>
    public bool EndOfStream
    {
      get
      {
        ThrowOnDisposed();
        return endOfPeerStream_;
      }
    }

    /// <summary>
    /// Returns a .Net Stream which maps onto this POD Stream, so that you can use .Net streams and readers etc
    /// with this socket - however you will lose some performance over using the POD API directly.
    /// </summary>
    public System.IO.Stream GetFrameworkStream()
    {
      return new FrameworkStream(this);
    }

    #endregion
  }
}
