using System;
using System.Collections;
using System.Diagnostics;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// Wraps a LogStream with a source name; every Log call filters by the stream's minimum level,
  /// then hands a LogEvent to the stream.
  /// </summary>
  public class Logger
  {
    public Logger(string source)
    {
      stream_ = LogStream.Default;
      source_ = source;
    }

    public Logger(string source, string streamName)
    {
      stream_ = LogStream.GetStream(streamName);
      source_ = source;
    }

    public Logger(string source, LogStream stream)
    {
      stream_ = stream;
      source_ = source;
    }

    public string Source
    {
      get 
      {
        return source_;
      }
      set 
      {
        source_ = value;
      }
    }

    /// <summary>
    /// Logs a trace message.
    /// </summary>
    public void LogTrace(string message, params object[] objs)
    {
      // Logging failures are caught and written to the console so that a broken appender or stream
      // never throws into the caller.
      try
      {
        // Filtering happens before the LogEvent is built, so suppressed levels cost only this
        // comparison.
        if (LogLevel.Trace < stream_.MinimumLevel)
        {
          return;
        }
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Trace, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    /// <summary>
    /// Logs a debug message.
    /// </summary>
    public void LogDebug(string message, params object[] objs)
    {
      try
      {
        if (LogLevel.Debug < stream_.MinimumLevel)
        {
          return;
        }
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Debug, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    /// <summary>
    /// Logs an informational message.
    /// </summary>
    public void LogInfo(string message, params object[] objs)
    {
      try
      {
        if (LogLevel.Info < stream_.MinimumLevel)
        {
          return;
        }
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Info, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    /// <summary>
    /// Logs a warning.
    /// </summary>
    public void LogWarning(string message, params object[] objs)
    {
      try
      {
        if (LogLevel.Warning < stream_.MinimumLevel)
        {
          return;
        }
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Warning, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    /// <summary>
    /// Logs an unexpected error.
    /// </summary>
    public void LogError(string message, params object[] objs)
    {
      try
      {
        if (LogLevel.Error < stream_.MinimumLevel)
        {
          return;
        }
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Error, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    /// <summary>
    /// Logs a severe error - e.g no DB, network down, etc.
    /// </summary>
    public void LogSevere(string message, params object[] objs)
    {
      // Severe events skip the minimum-level check, so they reach the stream whatever MinimumLevel
      // is set to.
      try
      {
        // Normal
        LogEvent theEvent = new LogEvent(ThreadInfo.CurrentThread, stream_.Context, LogLevel.Severe, source_, message, objs);
        stream_.Append(theEvent);
      }
      catch (Exception ex)
      {
        Console.WriteLine("!!! Logging Failure !!! - {0}", ex);
      }
    }

    private string source_;
    private LogStream stream_;
  }


  /// <summary>
  /// ClassLogger is a Logger that automatically is set as the class
  /// name of the calling function.
  /// </summary>
  public class ClassLogger: Logger
  {
    /// <summary>
    /// Source is null until Initialise fills it from the stack trace.
    /// </summary>
    public ClassLogger(): base(null)
    {
      Initialise(false);
    }

    public ClassLogger(bool fullname): base(null)
    {
      Initialise(fullname);
    }

    public ClassLogger(bool fullname, string streamName): base(null, streamName)
    {
      Initialise(fullname);
    }

    public ClassLogger(bool fullname, LogStream stream): base(null, stream)
    {
      Initialise(fullname);
    }

    private void Initialise(bool fullname)
    {
      StackTrace st = new StackTrace();
      // Frame 0 is Initialise and frame 1 is this constructor, so frame 2 is the code that created
      // the logger. Adding another wrapper call in between would shift this index and name the
      // wrong class.
      StackFrame sf = st.GetFrame(2);
      System.Reflection.MethodBase mb = sf.GetMethod();
      if (fullname)
      {
        Source = mb.DeclaringType.FullName;
      }
      else
      {
        Source = mb.DeclaringType.Name;
      }
    }
  }

  /// <summary>
  /// InstanceLogger is a Logger that automatically is set as the class
  /// name of the calling function, plus a unique instance ID for each 
  /// instance of that class
  /// </summary>
  public class InstanceLogger: Logger
  {
    /// <summary>
    /// Unlike ClassLogger, the parameterless form uses the full type name.
    /// </summary>
    public InstanceLogger(): base(null)
    {
      Initialise(true);
    }

    public InstanceLogger(bool fullname): base(null)
    {
      Initialise(fullname);
    }

    public InstanceLogger(bool fullname, string streamName): base(null, streamName)
    {
      Initialise(fullname);
    }

    public InstanceLogger(bool fullname, LogStream stream): base(null, stream)
    {
      Initialise(fullname);
    }

    /// <summary>
    /// Used to create unique instance IDs
    /// </summary>
    static Hashtable instanceIds_ = new Hashtable();

    /// <summary>
    /// Gets the name of the caller and extracts its name + a unique ID
    /// from the stack trace.
    /// </summary>
    private void Initialise(bool fullname)
    {
      StackTrace st = new StackTrace();
      // Same frame-2 rule as ClassLogger: the caller of the constructor supplies the class name.
      StackFrame sf = st.GetFrame(2);
      System.Reflection.MethodBase mb = sf.GetMethod();
      long instId = 0;
      // The lock makes read-then-increment atomic, so two loggers for the same type never get the
      // same ID. IDs start at 0 per type, e.g. "Foo-0", "Foo-1".
      lock(typeof(InstanceLogger))
      {
        if (!instanceIds_.ContainsKey(mb.DeclaringType))
        {
          instanceIds_[mb.DeclaringType] = 0L;
        }
        // The Hashtable holds boxed longs, so the unbox must be to long, not int.
        instId = (long)instanceIds_[mb.DeclaringType];
        instanceIds_[mb.DeclaringType] = instId + 1;
      }
      if (fullname)
      {
        Source = string.Format("{0}-{1}", mb.DeclaringType.FullName, instId);
      }
      else
      {
        Source = string.Format("{0}-{1}", mb.DeclaringType.Name, instId);
      }
    }
  }
}
