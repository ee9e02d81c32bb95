/*
 * Captures one log call with its raw message template, arguments and context object, and formats
 * them only when first asked. FormattedMessage and FormattedContext each render once, cache the
 * string and drop the references they used, so later reads return the cached text. ForceFormatting
 * does both at once. After that the event no longer depends on the argument or context objects,
 * whether they change or go away.
 */
using System;
using System.Text;

namespace GardaZo.POD.Logging
{
	public class LogEvent
	{
		/// <summary>
		/// With no insertion arguments, params passes an empty array rather than null, so the
		/// message still goes through AppendFormat and any braces in it are read as format items;
		/// only an explicit null skips formatting.
		/// </summary>
		public LogEvent(ThreadInfo thread, object context, LogLevel level, string source, string message, params object[] insertionObjects)
		{
			this.timestamp_ = RealTimeClock.Now;
			this.thread_ = thread;
			this.level_ = level;
			this.source_ = source;
			this.context_ = context;
			this.message_ = message;
			this.insertionObjects_ = insertionObjects;
		}

		public LogEvent(DateTime timeStamp, ThreadInfo thread, object context, LogLevel level, string source, string message, params object[] insertionObjects)
		{
			this.timestamp_ = timeStamp;
			this.thread_ = thread;
			this.level_ = level;
			this.source_ = source;
			this.context_ = context;
			this.message_ = message;
			this.insertionObjects_ = insertionObjects;
		}

		public DateTime Timestamp
		{
			get
			{
				return this.timestamp_;
			}
		}
		
		public ThreadInfo ThreadInfo
		{
			get
			{
				return this.thread_;
			}
		}

		public LogLevel Level
		{
			get
			{
				return this.level_;
			}
		}

		public string Source
		{
			get
			{
				return this.source_;
			}
		}

		public string FormattedContext
		{
			get
			{
				// Null until the context is rendered; with no context it stays null.
				if (this.formattedContext_ == null)
				{
					if (this.context_ != null)
					{
						this.formattedContext_ = this.context_.ToString();
						this.context_ = null;
					}
				}

				return this.formattedContext_;
			}
		}

		public string FormattedMessage
		{
			get
			{
				if (this.formattedMessage_ == null)
				{
					if (this.insertionObjects_ != null)
					{
						StringBuilder temp = new StringBuilder();
						temp.AppendFormat(this.message_, this.insertionObjects_);
						this.formattedMessage_ = temp.ToString();
						this.insertionObjects_ = null;
					}
					else
					{
						this.formattedMessage_ = this.message_;
					}
				}

				return this.formattedMessage_;
			}
		}

		public void ForceFormatting()
		{
			if (this.formattedMessage_ == null)
			{
				if (this.insertionObjects_ != null)
				{
					StringBuilder temp = new StringBuilder();
					temp.AppendFormat(this.message_, this.insertionObjects_);
					this.formattedMessage_ = temp.ToString();
					this.insertionObjects_ = null;
				}
				else
				{
					this.formattedMessage_ = this.message_;
				}
			}

			if (this.formattedContext_ == null)
			{
				if (this.context_ != null)
				{
					this.formattedContext_ = this.context_.ToString();
					this.context_ = null;
				}
			}
		}

		public override string ToString()
		{
			// Reads the raw fields, so it shows the unformatted template and, once
			// FormattedContext has run, an empty context slot; {1,8} right-aligns the level in
			// eight characters.
			return string.Format("{0:yyyy/MM/dd HH:mm:ss}, {1,8}, {2}, {3}, {4}, {5}", 
				this.timestamp_, this.level_, this.source_, this.thread_, 
				this.context_, this.message_);
		}

		private ThreadInfo thread_;
		private DateTime timestamp_;
		private LogLevel level_;
		private string source_;
		private object context_;
		private string message_;
		private string formattedMessage_;
		private object[] insertionObjects_;
		private string formattedContext_;
	}
}
