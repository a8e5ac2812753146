/*
 * Severity levels for log events; smaller numeric values are more severe, from FATAL to DEBUG.
 */
namespace TigerSwLoadUtils.Logging.LogEvents
{
    public enum LogEventType
    {
        FATAL = 1,
        ERROR = 2,
        WARNING = 4,
        INFO = 5,
        DEBUG = 6,
    }
}
