using System;
using System.Collections;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// Receives the events of a LogStream.
  /// </summary>
  public interface IEventAppender
  {
    void Append(LogEvent theEvent);

    /// <summary>
    /// Receives the queued events of an activated black box.
    /// </summary>
    void BlackBoxAppend(Queue events);
  }
}
