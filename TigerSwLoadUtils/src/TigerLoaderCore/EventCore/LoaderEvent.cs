using System;
using System.Collections.Generic;
using System.Text;

namespace TigerLoaderCore.EventCore
{
    /// <summary>
    /// Kind of a loader event.
    /// </summary>
    public enum EventType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Result of a whole script run, written as the RESULT line of the log file.
    /// </summary>
    public enum OverallResult
    {
        SUCCESS,
        FAILED
    }

    /// <summary>
    /// One event of a loader run with the time it happened.
    /// </summary>
    public class LoaderEvent
    {
        public LoaderEvent(string message, EventType type)
        {
            Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            Type = type;
            Message = message;
        }

        public string Timestamp { get; private set; }

        public EventType Type { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return Timestamp + " " + Type.ToString() + ": " + Message;
        }
    }

    /// <summary>
    /// Process-wide store of the events of a run, from which the log file's report is made.
    /// </summary>
    public static class EventStorage
    {
        private static readonly List<LoaderEvent> m_events = new List<LoaderEvent>();

        public static void AddEvent(LoaderEvent loaderEvent)
        {
            lock (m_events)
            {
                m_events.Add(loaderEvent);
            }
        }

        public static void ClearEvents()
        {
            lock (m_events)
            {
                m_events.Clear();
            }
        }

        public static List<LoaderEvent> Events
        {
            get
            {
                lock (m_events)
                {
                    return new List<LoaderEvent>(m_events);
                }
            }
        }

        /// <summary>
        /// Every event on its own line, oldest first.
        /// </summary>
        public static string CompleteReport
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (LoaderEvent loaderEvent in Events)
                {
                    sb.AppendLine(loaderEvent.ToString());
                }
                return sb.ToString();
            }
        }
    }
}
