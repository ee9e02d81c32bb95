using System;
using System.Collections.Generic;

namespace GardaZo.POD.Streams
{
  /// <summary>
  /// A stack of streams layered over a base stream: I/O goes through the top one, and disposing
  /// the stack disposes every layer, the base stream last.
  /// </summary>
  public class StreamStack: DisposableObject, IStream
  {
    public StreamStack(IStream baseStream)
    {
      if (baseStream == null)
      {
        throw new ArgumentNullException("baseStream");
      }
      layers_.Add(baseStream);
    }

    /// <summary>
    /// Puts a layer on top of the stack.
    /// </summary>
    public void Push(IStream layer)
    {
      lock (LifetimeMutex)
      {
        ThrowOnDisposed();
        layers_.Add(layer);
      }
    }

    public IStream Top
    {
      get
      {
        lock (LifetimeMutex)
        {
          ThrowOnDisposed();
          return layers_[layers_.Count - 1];
        }
      }
    }

    protected override void OnDispose()
    {
      for (int idx = layers_.Count - 1; idx >= 0; idx--)
      {
        layers_[idx].Dispose();
      }
      layers_.Clear();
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
    public System.IO.Stream GetFrameworkStream() { return new FrameworkStream(this); }

    private List<IStream> layers_ = new List<IStream>();
  }
}
