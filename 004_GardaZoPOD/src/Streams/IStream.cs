using System;

namespace GardaZo.POD.Streams
{
  /// <summary>
  /// A two-way byte stream with timed reads and writes (a socket, or a stack of streams over one).
  /// </summary>
  public interface IStream: IDisposable
  {
    int Write(ByteArray buffer, int index, int count, TimeSpan timeout);
    int Write(ByteArray buffer);
    int Write(ByteArray buffer, TimeSpan timeout);

    /// <summary>
    /// Tells the peer that nothing more will be written.
    /// </summary>
    void EndStream();

    int Read(ByteArray buffer, int index, int count, TimeSpan timeout);
    int Read(ByteArray buffer, int index, int minCount, int maxCount, TimeSpan timeout);
    ByteArray Read(int count, TimeSpan timeout);

    IStreamReadOperation BeginRead(int bytes);
    IStreamReadOperation BeginRead(int bytes, EventHandler readCompleteHandler);
    IStreamReadOperation BeginRead(int minBytes, int maxBytes, EventHandler readCompleteHandler);

    /// <summary>
    /// True once the peer has said it will send nothing more.
    /// </summary>
    bool EndOfStream { get; }

    System.IO.Stream GetFrameworkStream();
  }
}
