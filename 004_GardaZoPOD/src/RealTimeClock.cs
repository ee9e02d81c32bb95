using System;
using System.Diagnostics;
using System.Threading;

namespace GardaZo.POD
{
  /// <summary>
  /// A clock that only moves forward: the wall time at start-up plus a monotonic stopwatch, so
  /// that timeouts are not upset when the system clock is changed.
  /// </summary>
  public static class RealTimeClock
  {
    private static readonly DateTime startUtc_ = DateTime.UtcNow;
    private static readonly Stopwatch watch_ = Stopwatch.StartNew();

    [ThreadStatic]
    private static DateTime mark_;

    public static DateTime UtcNow
    {
      get { return startUtc_ + watch_.Elapsed; }
    }

    public static DateTime Now
    {
      get { return UtcNow.ToLocalTime(); }
    }

    /// <summary>
    /// Marks the current time (per thread), for MarkDuration.
    /// </summary>
    public static void Mark()
    {
      mark_ = UtcNow;
    }

    /// <summary>
    /// The time since this thread's last Mark.
    /// </summary>
    public static TimeSpan MarkDuration
    {
      get { return UtcNow - mark_; }
    }
  }
}
