/*
 * A debug-level log event that holds a description, an optional exception and a source that can be
 * set, stamped with the local time when it is created. Setting Timestamp also creates a new
 * LogEventTimestamp, so the two stay in step, and the XML reader relies on this when it overwrites
 * the time. ToString builds a one-line summary, and Image returns a bitmap from the project
 * resources.
 */
using System;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.Interfaces;

namespace TigerSwLoadUtils.Logging.LogEvents
{
    public class DebugLogEvent : ILogEvent
    {
        public DebugLogEvent(string description)
        {
            // The value is assigned through the property, not the field, so LogEventTimestamp is
            // created as well. Without this, LogEventTimestamp would stay null.
            this.Timestamp = DateTime.Now;
            this.Description = description;
        }

        public DebugLogEvent(string description, Exception exception)
        {
            this.Timestamp = DateTime.Now;
            this.Description = description;
            this.Exception = exception;
        }

        public LogEventType Type
        {
            get
            {
                return LogEventType.DEBUG;
            }
        }

        private DateTime _timestamp;
        public DateTime Timestamp
        {
            get
            {
                return this._timestamp;
            }
            set
            {
                this._timestamp = value;
                // Keeps the wrapper in step with the raw value. XmlFactory writes this wrapper's
                // text rather than Timestamp itself.
                this.LogEventTimestamp = new LogEventTimestamp(this.Timestamp);
            }
        }

        public LogEventTimestamp LogEventTimestamp { get; private set; }

        public string Description { get; private set; }

        public Exception Exception { get; private set; }

        public System.Drawing.Bitmap Image
        {
            get
            {
                return Properties.Resources.DebugLogEventImage;
            }
        }

        public string Source { get; set; }

        public override string ToString()
        {
            // For example, source Foo.Bar and description x give the time to the second, then
            // "DEBUG event from Foo.Bar : x". The exception message is added only if an exception
            // was given.
            string toString = StringFactory.GetTimestampString(this.Timestamp) + " " + this.Type + " event from " + this.Source + " : " + this.Description;
            if (null != Exception)
            {
                toString = toString + " Exception message: " + Exception.Message;
            }
            return toString;
        }

    }
}
