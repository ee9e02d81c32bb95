using System;
using System.IO;

namespace GardaZo.POD.Streams
{
  /// <summary>
  /// A .Net Stream over an IStream, so that .Net readers and writers can use it.
  /// </summary>
  public class FrameworkStream: Stream
  {
    public FrameworkStream(IStream stream)
    {
      stream_ = stream;
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return true; } }
    public override long Length { get { throw new NotSupportedException(); } }

    public override long Position
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public override void Flush()
    {
    }

    /// <summary>
    /// Blocks until at least one byte arrives; 0 means the end of the stream.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
      ByteArray data = new ByteArray(buffer, false);
      int read = 0;
      while (read == 0 && count > 0 && !stream_.EndOfStream)
      {
        read = stream_.Read(data, offset, 1, count, TimeSpan.FromSeconds(1));
      }
      return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      if (stream_.Write(new ByteArray(buffer, false), offset, count, TimeSpan.MaxValue) != count)
      {
        throw new IOException("write incomplete");
      }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    }

    private IStream stream_;
  }
}
