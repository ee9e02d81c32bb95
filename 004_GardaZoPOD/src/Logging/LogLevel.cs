using System;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// Severity of a log event, from the least to the most severe.
  /// </summary>
  public enum LogLevel
  {
    Trace,
    Debug,
    Info,
    Warning,
    Error,
    Severe
  }
}
