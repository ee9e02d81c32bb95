using System;
using System.IO;

namespace GardaZo.POD.Logging
{
  /// <summary>
  /// The TextFileAppender class logs to text files in a specific directory.
  /// </summary>
  public class TextFileAppender: AppenderBase
  {
    private string logDirectory_;               // The directory to save logs in
    private string logName_;                    // The name of this logger

    /// <summary>
    /// Starts empty so that the first PrepareLog always sees a date change.
    /// </summary>
    private string currentLogDate_ = "";        // Records the current day logs are saved to
    private int maxLogFileSize_ = 1048576;      // Maximum size of log files (1MB)
    private int logSize_ = 0;                   // The number of bytes written in the current file
    private int sequenceNo_ = 0;                // The sequence no being used for the file name
    private StreamWriter fileStream_ = null;    // Handle to the current file

    private TimeSpan maxAge_ = TimeSpan.FromDays(7);  // Maximum age of log files to use as default (7 days)

    private IEventFormatter formatter_ = new FastFormatter();   // Formatter to use

    /// <summary>
    /// Creates a new text file appender that logs to the specified directory
    /// with the specified name.
    /// </summary>
    public TextFileAppender(string logDirectory, string logName): this(logDirectory, logName, TimeSpan.FromDays(7))
    {
    }

    /// <summary>
    /// Creates a new text file appender that logs to the specified directory
    /// with the specified name and maximum age for log files.
    /// </summary>
    public TextFileAppender(string logDirectory, string logName, TimeSpan maxAge)
    {
      logDirectory_ = logDirectory;
      logName_ = logName;
      maxAge_ = maxAge;

      // Create the logging directory (if required)
      if (!Directory.Exists(logDirectory_))
      {
        Directory.CreateDirectory(logDirectory_);
      }
    }

    /// <summary>
    /// Called by .Net runtime when deleting an object
    /// </summary>
    ~TextFileAppender()
    {
      // Close the current log file (if open). The writer's file may have been finalized
      // already, and its error must not escape the finalizer thread.
      try
      {
        CloseCurrentFile();
      }
      catch
      {}
    }

    /// <summary>
    /// Called when the log stream is ceasing to log.
    /// </summary>
    protected override void OnStop()
    {
      base.OnStop();

      // Close the current log file (if open)
      CloseCurrentFile();
    }

    /// <summary>
    /// Called when the log stream wants to append a log event.
    /// </summary>
    protected override void OnAppend(LogEvent theEvent)
    {
      // Check that the current log file is appropriate, otherwise open a new one
      PrepareLog();

      // If the file is open, write to it
      if (fileStream_ != null)
      {
        string formattedString = formatter_.Format(theEvent);
        fileStream_.WriteLine(formattedString);
        // The flush after every line keeps the file current if the process dies, at the cost of
        // throughput.
        fileStream_.Flush();

        // Record the new size of the file
        logSize_ += fileStream_.Encoding.GetByteCount(formattedString + fileStream_.NewLine);
      }
    }

    /// <summary>
    /// Checks that the current log file is correct, opens a new one if 
    /// required.
    /// </summary>
    private void PrepareLog()
    {
      // Calculate the current date in yyyyMMdd format
      string newLogDate = RealTimeClock.Now.ToString("yyyyMMdd");

      // Check to see if the date is now different to what we have logged on to
      // If so, close and open a new log file.
      // Also, count the log size and make sure it's not too big.
      if ((newLogDate != currentLogDate_) || (logSize_ >= maxLogFileSize_))
      {
        CloseCurrentFile();
      }

      // Open up the new file (if required)
      if (fileStream_ == null)
      {
        // Get rid of old files.
        DeleteOldFiles();

        // Open the new file
        OpenNewFile();
      }
    }

    /// <summary>
    /// Closes the current log file (if open).
    /// </summary>
    private void CloseCurrentFile()
    {
      if (fileStream_ != null)
      {
        // Close the log file
        fileStream_.Close();
        fileStream_ = null;
      }

      // Reset markers
      logSize_ = 0;
      // Sequence numbers restart at 1 after each close. OpenNewFile then skips past full files
      // until it finds one it can use.
      sequenceNo_ = 0;
    }

    /// <summary>
    /// Opens a new log file for logging.
    /// </summary>
    private void OpenNewFile()
    {
      // Calculate the current log date
      string newLogDate = RealTimeClock.Now.ToString("yyyyMMdd");

      // Check to see if the log date has changed
      if (newLogDate != currentLogDate_)
      {
        sequenceNo_ = 0;
      }

      // Figure out a possible log file name - try several times
      string logFileName = GetLogFileName(newLogDate, ++sequenceNo_);
      // This stops at the first name that is missing or still under the size limit. For example,
      // if "app-20240101-1" is full, the next try is "-2".
      while (!CanUseFile(logFileName))
      {
        logFileName = GetLogFileName(newLogDate, ++sequenceNo_);
      }

      // When appending to an existing partial file, its current size is taken over so the 1MB
      // limit still holds.
      if (File.Exists(logFileName))
      {
        // Get the size of the file
        FileInfo fi = new FileInfo(logFileName);
        logSize_ = (int)fi.Length;
      }      

      // Open the log file up
      fileStream_ = File.AppendText(logFileName);

      // Remember the log date as the log date we are now using
      currentLogDate_ = newLogDate;
    }

    /// <summary>
    /// Returns the correct name for a log file, given the current log date
    /// and sequence number.
    /// </summary>
    private string GetLogFileName(string newLogDate, int sequence)
    {
      // The result looks like "{logName}-{yyyyMMdd}-{seq}.log.txt" inside the log directory.
      string logFileName = string.Format("{0}-{1}-{2}.log.txt", logName_, newLogDate, sequence);
      string fullPath = Path.Combine(logDirectory_, logFileName);
      return fullPath;
    }

    /// <summary>
    /// Returns true if no file exists already - or if it's below the maximum size and we can use it.
    /// </summary>
    private bool CanUseFile(string filename)
    {
      if (File.Exists(filename))
      {
        FileInfo fi = new FileInfo(filename);
        // Files below the maximum size are fine to use
        if (fi.Length >= maxLogFileSize_)
        {
          return false;
        }
        else
        {
          return true;
        }
      }
      return true;
    }

    /// <summary>
    /// Deletes any log files that are too old.
    /// </summary>
    private void DeleteOldFiles()
    {
      // This matches every *.log.txt in the directory, not only this appender's logName, so files
      // of other loggers sharing the directory are aged out too.
      string[] files = Directory.GetFiles(logDirectory_, "*.log.txt", SearchOption.TopDirectoryOnly);
      foreach (string oldFile in files)
      {
        DateTime dt = File.GetLastWriteTimeUtc(oldFile);
        // Both times are UTC, so age is not skewed by daylight-saving changes.
        TimeSpan age = RealTimeClock.UtcNow - dt;
        if (age > maxAge_)
        {
          File.Delete(oldFile);
        }
      }
    }
  }
}
