using System;
using System.Drawing;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.LogEvents;

namespace TigerSwLoadUtils.Logging.Interfaces
{
    /// <summary>
    /// A logged event: what the loggers, the log XML and the reporter read.
    /// </summary>
    public interface ILogEvent
    {
        LogEventType Type { get; }
        DateTime Timestamp { get; set; }
        LogEventTimestamp LogEventTimestamp { get; }
        string Description { get; }
        Exception Exception { get; }
        Bitmap Image { get; }
        string Source { get; set; }
    }
}
