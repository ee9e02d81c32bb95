using System;

namespace GardaZo.POD.Streams
{
  /// <summary>
  /// A read begun on an IStream, completed in the background.
  /// </summary>
  public interface IStreamReadOperation
  {
    /// <summary>
    /// Waits up to timeout; true when the read is complete.
    /// </summary>
    bool WaitForCompletion(TimeSpan timeout);

    /// <summary>
    /// Waits for the read to complete and returns the bytes read.
    /// </summary>
    ByteArray End();
  }
}
