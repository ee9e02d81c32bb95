/*
 * Renders an event as one line: zero-padded year/month/day and hour:minute:second.millisecond,
 * then level, thread, source, the context in brackets and the message, separated by commas.
 */
namespace GardaZo.POD.Logging
{
	public class FastFormatter: IEventFormatter
	{
		public string Format(LogEvent theEvent)
		{
			// A null FormattedContext concatenates as empty, giving [].
			return (
				theEvent.Timestamp.Year.ToString("0000") + "/" + 
				theEvent.Timestamp.Month.ToString("00") + "/" + 
				theEvent.Timestamp.Day.ToString("00") + ", " + 
				theEvent.Timestamp.Hour.ToString("00") + ":" + 
				theEvent.Timestamp.Minute.ToString("00") + ":" + 
				theEvent.Timestamp.Second.ToString("00") + "." + 
				theEvent.Timestamp.Millisecond.ToString("000") + ", " + 
				theEvent.Level.ToString() + ", " + 
				theEvent.ThreadInfo.ToString() + ", " + 
				theEvent.Source + ", [" + 
				theEvent.FormattedContext + "], " + 
				theEvent.FormattedMessage);
		}
	}
}
