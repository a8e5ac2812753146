namespace TigerSwLoadUtils.Reporting
{
    using System;
    using EventTimestamp = TigerSwLoadUtils.Logging.Helpers.LogEventTimestamp;

    /// <summary>
    /// Event represents of an event that occurs in the program.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Create event with parameters.
        /// </summary>
        /// <param name="type">EventType</param>
        /// <param name="source">Source can be library or application method name.</param>
        /// <param name="description">Description</param>
        public Event(EventType type, string source, string description)
        {
            // The timestamp uses local time at construction, not the time the event is logged.
            this.EventTimestamp = new EventTimestamp(DateTime.Now);
            this.Type = type;
            this.Source = source;
            // A null or empty description throws, so every event has text.
            if (!string.IsNullOrEmpty(description))
            {
                this.Description = description;
            }
            else
            {
                throw new Exception("Event message cannot be null!");
            }
            // A plain event never carries an exception.
            this.Exception = null;
        }

        /// <summary>
        /// Create exception event with parameters.
        /// </summary>
        /// <param name="type">Event type</param>
        /// <param name="source">Source can be library or application method name.</param>
        /// <param name="description">Description</param>
        /// <param name="exception">Exception</param>
        public Event(EventType type, string source, string description, Exception exception) : 
            this(type, source, description)
        {
            // The chained constructor runs first, so the description is validated before the
            // exception. A null exception throws rather than falling back to a plain event.
            if (exception != null)
            {
                this.Exception = exception;
            }
            else
            {
                throw new Exception("Event exception cannot be null!");
            }
        }

        /// <summary>
        /// Returns event timestamp
        /// </summary>
        public EventTimestamp EventTimestamp
        {
            get; 
            private set;
        }

        /// <summary>
        /// Returns event type
        /// </summary>
        public EventType Type
        {
            get; 
            private set;
        }

        /// <summary>
        /// Returns event source
        /// </summary>
        public string Source
        {
            get; 
            private set;
        }

        /// <summary>
        /// Returns event description
        /// </summary>
        public string Description
        {
            get; 
            private set;
        }

        /// <summary>
        /// Returns error exception.
        /// </summary>
        public Exception Exception
        {
            get; 
            private set;
        }
    }
}
