/*
 * Defines the contract for a logger that records log events, exposes them as a sortable list and
 * notifies listeners through Logged.
 */
using System;

using TigerSwLoadUtils.Lists;
using TigerSwLoadUtils.Logging.Loggers;
using TigerSwLoadUtils.Logging.LogEvents;

namespace TigerSwLoadUtils.Logging.Interfaces
{
    public interface ILogger
    {
        event EventHandler Logged;

        string ToString();
        void Log(ILogEvent logEvent);
        /// <summary>
        /// Returns the recorded events filtered by the given type.
        /// </summary>
        SortableBindingList<ILogEvent> GetLoggedEvents(LogEventType type);

        LoggerType Type { get; }
        LogEventType LogLevel { get; }
        string SourceType { get; }
        SortableBindingList<ILogEvent> LoggedEvents { get; set; }
    }
}
