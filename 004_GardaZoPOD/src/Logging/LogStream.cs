using System;
using System.Collections;
using System.Threading;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// A LogStream provides a common point through which multiple threads can pass
  /// log events. A LogStream then distributes the callwithin log events to registered
  /// appenders (TextFiles, Event Logs, SMTP, etc)
  /// </summary>
  public class LogStream
  {
    /// <summary>
    /// Provides cross-thread locking around singleton management
    /// </summary>
    private static object classLockObject_ = new object();

    /// <summary>
    /// Hashtable of named streams.
    /// </summary>
    static private Hashtable streams_ = new Hashtable();

    /// <summary>
    /// The default log stream (DEFAULT)
    /// </summary>
    private static LogStream defaultStream_ = GetStream("DEFAULT");

    /// <summary>
    /// Thread local storage used to hold log dumps etc
    /// </summary>
    private LocalDataStoreSlot slot_;

    /// <summary>
    /// Name of this stream
    /// </summary>
    private string name_;

    /// <summary>
    /// Holds the minimum level of log events 
    /// </summary>
    private LogLevel minLevel_ = LogLevel.Debug;

    /// <summary>
    /// Holds registered appenders
    /// </summary>
    private ArrayList appenders_ = new ArrayList();

    /// <summary>
    /// Holds stale log events
    /// </summary>
    private Queue blackbox_ = new Queue();

    /// <summary>
    /// The maximum capacity of the blackbox
    /// </summary>
    private int blackBoxCapacity_ = 0;

    /// <summary>
    /// Object to manage locking
    /// </summary>
    private object lockObject_ = new object();

    /// <summary>
    /// Creates an instance of the LogStream, to be called by a static
    /// function only.
    /// </summary>
    public LogStream(string streamName)
    {
      // Each stream gets its own thread slot, so Context is per stream and per thread.
      name_ = streamName;
      slot_ = Thread.AllocateDataSlot();
    }

    /// <summary>
    /// Appends a new log event to the log stream and distributes it
    /// to registered appenders.
    /// </summary>
    public void Append(LogEvent theEvent)
    {
      // Appenders run one at a time under the stream lock, so an appender never sees concurrent
      // events from the same stream.
      lock (lockObject_)
      {
        foreach (IEventAppender appender in appenders_.ToArray())
        {
          try
          {
            appender.Append(theEvent);
          }
          catch (Exception ex)
          {
            // A failing appender is dropped from the list; the others still get the event.
            appenders_.Remove(appender);
            Console.WriteLine("!!! Appender failure !!! - {0}", ex);
          }
        }
        // A capacity of 0 disables the black box, so nothing is kept.
        if (blackBoxCapacity_ > 0)
        {
          // This trims to capacity-1 before adding, so the queue holds at most capacity events.
          // For example, with capacity 3 and 3 held, one is dropped and then one is added.
          while (blackbox_.Count > blackBoxCapacity_-1)
          {
            blackbox_.Dequeue();
          }
          // Formatting is forced now, while the thread and context of the event are still current,
          // because the event may be written much later.
          theEvent.ForceFormatting();
          blackbox_.Enqueue(theEvent);
        }
      }
    }

    /// <summary>
    /// Registers a new appender to receive log events.
    /// </summary>
    public void RegisterAppender(IEventAppender appender)
    {
      lock (lockObject_)
      {
        if (!appenders_.Contains(appender))
        {
          appenders_.Add(appender);
        }
      }
    }

    /// <summary>
    /// Removes an existing appender.
    /// </summary>
    public void DeregisterAppender(IEventAppender appender)
    {
      lock (lockObject_)
      {
        if (appenders_.Contains(appender))
        {
          appenders_.Remove(appender);
        }
      }
    }

    /// <summary>
    /// Gets or sets the current minimum level for logging - events below
    /// this level are ignored.
    /// </summary>
    public LogLevel MinimumLevel
    {
      get
      {
        // Return the current minimum logging level
        return minLevel_;
      }
      set
      {
        minLevel_ = value;
      }
    }

    /// <summary>
    /// Used to dump black box contents to all appenders following a severe error.
    /// </summary>
    public void ActivateBlackBox()
    {
      lock (lockObject_)
      {
        // Each appender gets the whole queue. The clear afterwards means the loop body runs at
        // most once.
        while (blackbox_.Count > 0)
        {
          foreach (IEventAppender appender in appenders_)
          {
            try
            {
              appender.BlackBoxAppend(blackbox_);
            }
            catch (Exception ex)
            {
              Console.WriteLine("!!! Black Box appender failure !!! - {0}", ex);
            }
          }
          blackbox_.Clear();
        }
      }
    }

    /// <summary>
    /// Gets or sets the default context for this stream and thread.
    /// </summary>
    public Object Context
    {
      get
      {
        return Thread.GetData(slot_);
      }
      set
      {
        Thread.SetData(slot_, value);
      }
    }

    /// <summary>
    /// Gets or sets the capacity of the blackbox.
    /// </summary>
    public int BlackBoxCapacity
    {
      get
      {
        return blackBoxCapacity_;
      }
      set
      {
        lock (lockObject_)
        {
          blackBoxCapacity_ = value;
          // Lowering the capacity discards the oldest events first, down to the new limit.
          while (blackbox_.Count > blackBoxCapacity_)
          {
            blackbox_.Dequeue();
          }
        }
      }
    }

    /// <summary>
    /// Returns the default static log stream.
    /// </summary>
    public static LogStream Default
    {
      get
      {
        return defaultStream_;
      }
    }

    /// <summary>
    /// Returns the POD log stream.
    /// </summary>
    public static LogStream POD
    {
      get
      {
        return GetStream("POD");
      }
    }

    /// <summary>
    /// Returns the named stream, creates it if it's a new name.
    /// </summary>
    public static LogStream GetStream(string streamName)
    {
      // Under the class lock, two threads asking for the same new name get the same instance.
      lock (classLockObject_)
      {
        if (!streams_.Contains(streamName))
        {
          streams_.Add(streamName, new LogStream(streamName));
        }
        return (LogStream)streams_[streamName];
      }
    }
  }

}
