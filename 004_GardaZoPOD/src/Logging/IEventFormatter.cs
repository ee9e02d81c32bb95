using System;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// Turns a log event into a line of text.
  /// </summary>
  public interface IEventFormatter
  {
    string Format(LogEvent theEvent);
  }
}
