/*
 * Wraps a base stream and implements IStream by passing every call on to Top, which starts as that
 * stream. Each forwarded call goes through the Top getter and its ThrowOnDisposed check rather
 * than reading top_ directly. Disposing the stack disposes the stream held in top_.
 */
using System;

namespace GardaZo.POD.Streams
{
  /// <summary>
  /// The stack of streams over a connection: I/O goes through the top of the stack, and
  /// disposing the stack disposes the stream beneath it.
  /// </summary>
  public class StreamStack: DisposableObject, IStream
  {
    public StreamStack(IStream baseStream)
    {
      // A null base is refused here, since every later call dereferences top_.
      if (baseStream == null)
      {
        throw new ArgumentNullException("baseStream");
      }
      top_ = baseStream;
    }

    public IStream Top
    {
      get
      {
        ThrowOnDisposed();
        return top_;
      }
    }

    protected override void OnDispose()
    {
      top_.Dispose();
    }

    public int Write(ByteArray buffer, int index, int count, TimeSpan timeout) { return Top.Write(buffer, index, count, timeout); }
    public int Write(ByteArray buffer) { return Top.Write(buffer); }
    public int Write(ByteArray buffer, TimeSpan timeout) { return Top.Write(buffer, timeout); }
    public void EndStream() { Top.EndStream(); }
    public int Read(ByteArray buffer, int index, int count, TimeSpan timeout) { return Top.Read(buffer, index, count, timeout); }
    public int Read(ByteArray buffer, int index, int minCount, int maxCount, TimeSpan timeout) { return Top.Read(buffer, index, minCount, maxCount, timeout); }
    public ByteArray Read(int count, TimeSpan timeout) { return Top.Read(count, timeout); }
    public IStreamReadOperation BeginRead(int bytes) { return Top.BeginRead(bytes); }
    public IStreamReadOperation BeginRead(int bytes, EventHandler readCompleteHandler) { return Top.BeginRead(bytes, readCompleteHandler); }
    public IStreamReadOperation BeginRead(int minBytes, int maxBytes, EventHandler readCompleteHandler) { return Top.BeginRead(minBytes, maxBytes, readCompleteHandler); }
    public bool EndOfStream { get { return Top.EndOfStream; } }
    /// <summary>
    /// The framework stream wraps the stack itself, not the current top, so its reads and writes
    /// also go through Top.
    /// </summary>
    public System.IO.Stream GetFrameworkStream() { return new FrameworkStream(this); }

    private IStream top_;
  }
}
