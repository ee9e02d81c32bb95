/*
 * Gives log appenders a start/stop lifecycle on one LogStream and a level filter. Start registers
 * the appender with the stream and then calls OnStart. Append forwards only events at or above the
 * chosen level, while BlackBoxAppend forwards a queue unfiltered. Starting twice throws, stopping
 * when already stopped does nothing, and after Stop the appender may be started again.
 */
using System;
using System.Collections;

namespace GardaZo.POD.Logging
{
	public abstract class AppenderBase: IEventAppender
	{
		public AppenderBase()
		{
			this.stream_ = LogStream.Default;
		}

		public AppenderBase(LogStream stream)
		{
			this.stream_ = stream;
		}

		public void Start()
		{
			this.Start(LogLevel.Debug);
		}

		public void Start(LogLevel minimumLevel)
		{
			if (!this.started_)
			{
				this.started_ = true;
				this.minLevel_ = minimumLevel;
				this.stream_.RegisterAppender(this);
				this.OnStart();
			}
			else
			{
				throw new InvalidOperationException("appender already started");
			}
		}

		public void Stop()
		{
			if (this.started_)
			{
				// OnStop runs while started_ is still true, so appends arriving during it are
				// still delivered.
				this.OnStop();
				this.started_ = false;
				this.stream_.DeregisterAppender(this);
			}
		}

		public void Append(LogEvent theEvent)
		{
			if (this.started_)
			{
				if (theEvent.Level >= this.minLevel_)
				{
					this.OnAppend(theEvent);
				}
			}
			else
			{
				throw new InvalidOperationException("appender stopped");
			}
		}

		public void BlackBoxAppend(Queue events)
		{
			if (this.started_)
			{
				this.OnBlackBoxAppend(events);
			}
			else
			{
				throw new InvalidOperationException("appender stopped");
			}
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected abstract void OnAppend(LogEvent theEvent);

		protected virtual void OnBlackBoxAppend(Queue events)
		{
		}

		private LogStream stream_;
		private bool started_ = false;
		private LogLevel minLevel_ = LogLevel.Trace;
	}
}
