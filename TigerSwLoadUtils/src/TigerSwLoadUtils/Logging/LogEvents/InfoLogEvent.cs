/*
 * An info-level log event that holds a description and a source that can be set, stamped with the
 * local time when it is created. Setting Timestamp also creates a new LogEventTimestamp, so the
 * two stay in step when the XML reader overwrites the time. ToString builds a one-line summary,
 * and Image returns a bitmap from the project resources.
 */
using System;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.Interfaces;

namespace TigerSwLoadUtils.Logging.LogEvents
{
    public class InfoLogEvent : ILogEvent
    {
        public InfoLogEvent(string description)
        {
            // The value is assigned through the property, not the field, so LogEventTimestamp is
            // created as well. Without this, LogEventTimestamp would stay null.
            this.Timestamp = DateTime.Now;
            this.Description = description;
        }

        public LogEventType Type
        {
            get
            {
                return LogEventType.INFO;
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
                this.LogEventTimestamp = new LogEventTimestamp(this.Timestamp);
            }
        }

        public LogEventTimestamp LogEventTimestamp { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The setter is private and the only constructor never sets it, so this property stays
        /// null.
        /// </summary>
        public Exception Exception { get; private set; }

        public System.Drawing.Bitmap Image
        {
            get
            {
                return Properties.Resources.InfoLogEventImage;
            }
        }

        public string Source { get; set; }

        public override string ToString()
        {
            // For example, source Foo.Bar and description x give the time to the second, then
            // "INFO event from Foo.Bar : x". Because Exception is null here, no exception message
            // is ever added.
            string toString = StringFactory.GetTimestampString(this.Timestamp) + " " + this.Type + " event from " + this.Source + " : " + this.Description;
            if (null != Exception)
            {
                toString = toString + " Exception message: " + Exception.Message;
            }
            return toString;
        }

    }
}
