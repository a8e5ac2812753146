/*
 * Wraps an event's DateTime so that it prints in the fixed log format and orders by time. Events
 * renew this wrapper whenever their Timestamp is set.
 */
using System;
using System.Globalization;

namespace TigerSwLoadUtils.Logging.Helpers
{
    public class LogEventTimestamp : IComparable
    {
        public DateTime Timestamp { get; private set; }

        public LogEventTimestamp(DateTime timestamp)
        {
            this.Timestamp = timestamp;
        }

        public override string ToString()
        {
            // Invariant, as XmlFactory parses it, whatever the calendar and separators of the culture.
            return Timestamp.ToString(LogEventTimestampFormat.Format, CultureInfo.InvariantCulture);
        }

        public int CompareTo(Object obj)
        {
            // An argument of any other type makes the cast throw InvalidCastException. A null
            // argument leaves lep null, and the next line then throws NullReferenceException.
            LogEventTimestamp lep = (LogEventTimestamp)obj;
            return this.Timestamp.CompareTo(lep.Timestamp);
        }
    }
}
