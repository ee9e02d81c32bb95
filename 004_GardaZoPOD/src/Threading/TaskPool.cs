using System;

namespace GardaZo.POD.Threading
{
  /// <summary>
  /// The process-wide pool of background work, released at the end of a program by
  /// StaticDispose. Background work here runs on the runtime's ThreadPool, so the pool holds
  /// nothing of its own to release.
  /// </summary>
  public static class TaskPool
  {
    public static void StaticDispose()
    {
    }
  }
}
