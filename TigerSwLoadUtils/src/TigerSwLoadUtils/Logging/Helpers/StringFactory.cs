/*
 * Formats text for the events' ToString output: a timestamp to the second in the current culture,
 * and a source name joined with a dot.
 */
using System;

namespace TigerSwLoadUtils.Logging.Helpers
{
    internal class StringFactory
    {
        internal static string GetTimestampString(DateTime timestamp)
        {
            return timestamp.ToString("dd.MM.yyyy HH:mm:ss");
        }

        internal static string GetSourceString(string sourceType, string callingMethod)
        {
            return sourceType + "." + callingMethod;
        }
    }
}
