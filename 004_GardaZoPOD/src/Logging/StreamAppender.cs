/*
 * Writes log events as text lines to a TextWriter, Console.Out by default, using the configurable
 * formatter, FastFormatter unless replaced. A black-box dump writes a begin marker, every queued
 * event in order and then an end marker.
 */
using System;
using System.IO;
using System.Collections;

namespace GardaZo.POD.Logging
{
	public class StreamAppender: AppenderBase
	{
		public StreamAppender(): base(LogStream.Default)
		{
			this.stream_ = Console.Out;
		}

		public StreamAppender(TextWriter outputStream): base(LogStream.Default)
		{
			this.stream_ = outputStream;
		}

		public StreamAppender(TextWriter outputStream, string streamName): base(LogStream.GetStream(streamName))
		{
			this.stream_ = outputStream;
		}

		public StreamAppender(TextWriter outputStream, LogStream stream): base(stream)
		{
			this.stream_ = outputStream;
		}

		/// <summary>
		/// OnAppend calls the formatter without a null check, so it must be set while the appender
		/// is started.
		/// </summary>
		public IEventFormatter Formatter
		{
			get
			{
				return this.formatter_;
			}

			set
			{
				this.formatter_ = value;
			}
		}

		protected override void OnAppend(LogEvent theEvent)
		{
			this.stream_.WriteLine(this.formatter_.Format(theEvent));
		}

		protected override void OnBlackBoxAppend(Queue events)
		{
			LogEvent beginEvent = new LogEvent(ThreadInfo.CurrentThread, null, 
				LogLevel.Info, "BLACKBOX", "*** Blackbox dump activated ***");

			LogEvent endEvent = new LogEvent(ThreadInfo.CurrentThread, null, 
				LogLevel.Info, "BLACKBOX", "*** Blackbox dump complete ***");

			this.stream_.WriteLine(this.formatter_.Format(beginEvent));
			foreach (LogEvent ev in events)
			{
				this.stream_.WriteLine(this.formatter_.Format(ev));
			}
			this.stream_.WriteLine(this.formatter_.Format(endEvent));
		}

		/// <summary>
		/// The TextWriter target, separate from the base class's private LogStream field of the
		/// same name.
		/// </summary>
		private TextWriter stream_;
		private IEventFormatter formatter_ = new FastFormatter();
	}
}
