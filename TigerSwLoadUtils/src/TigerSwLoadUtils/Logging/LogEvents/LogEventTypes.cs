/*
 * Maps each of the five log event levels to the class that implements it, so that events can be
 * rebuilt by reflection.
 */
using System;

namespace TigerSwLoadUtils.Logging.LogEvents
{
    internal class LogEventTypes
    {
        internal static Type GetType(LogEventType logEventType)
        {
            if (LogEventType.DEBUG == logEventType)
            {
                return typeof(DebugLogEvent);
            }
            if (LogEventType.INFO == logEventType)
            {
                return typeof(InfoLogEvent);
            }
            if (LogEventType.WARNING == logEventType)
            {
                return typeof(WarningLogEvent);
            }
            if (LogEventType.ERROR == logEventType)
            {
                return typeof(ErrorLogEvent);
            }
            if (LogEventType.FATAL == logEventType)
            {
                return typeof(FatalLogEvent);
            }
            // This is reached for any value other than the five handled, for example a number cast
            // to LogEventType. The string is passed to ArgumentNullException as the parameter
            // name.
            throw new ArgumentNullException("LogEventType can not be null!");
        }
    }
}
