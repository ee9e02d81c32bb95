using System;
using System.Collections.Generic;
using System.Threading;

namespace GardaZo.POD.Threading
{
  /// <summary>
  /// The process-wide pool of background work: StaticDispose, called at the end of a program,
  /// waits a short while for queued work to finish.
  /// </summary>
  public static class TaskPool
  {
    private static int pending_;

    public static void QueueTask(WaitCallback callback, object state)
    {
      Interlocked.Increment(ref pending_);
      ThreadPool.QueueUserWorkItem(delegate
      {
        try
        {
          callback(state);
        }
        finally
        {
          Interlocked.Decrement(ref pending_);
        }
      });
    }

    public static void StaticDispose()
    {
      DateTime deadline = RealTimeClock.UtcNow.AddSeconds(5);
      while (Thread.VolatileRead(ref pending_) > 0 && RealTimeClock.UtcNow < deadline)
      {
        Thread.Sleep(10);
      }
    }
  }
}
