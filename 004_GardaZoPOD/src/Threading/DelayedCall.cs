using System;
using System.Collections.Generic;
using System.Threading;

namespace GardaZo.POD.Threading
{
  /// <summary>
  /// Calls a method once on a pool thread after a delay.
  /// </summary>
  public static class DelayedCall
  {
    // Pending timers are held here until they fire, so the collector does not take them first.
    private static readonly HashSet<Timer> pending_ = new HashSet<Timer>();

    public static void Begin(WaitCallback callback, TimeSpan delay, object state)
    {
      Timer timer = null;
      timer = new Timer(delegate
      {
        lock (pending_)
        {
          pending_.Remove(timer);
        }
        timer.Dispose();
        callback(state);
      });
      lock (pending_)
      {
        pending_.Add(timer);
      }
      timer.Change(delay, TimeSpan.FromMilliseconds(-1));
    }
  }
}
