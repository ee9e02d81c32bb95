using System;
using System.Threading;

namespace GardaZo.POD.Threading
{
  /// <summary>
  /// Calls a method once on a pool thread after a delay.
  /// </summary>
  public static class DelayedCall
  {
    public static void Begin(WaitCallback callback, TimeSpan delay, object state)
    {
      Timer timer = null;
      timer = new Timer(delegate
      {
        timer.Dispose();
        callback(state);
      });
      timer.Change(delay, TimeSpan.FromMilliseconds(-1));
    }
  }
}
