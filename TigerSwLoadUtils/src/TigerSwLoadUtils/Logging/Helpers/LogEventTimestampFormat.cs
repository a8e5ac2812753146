/*
 * Holds one timestamp pattern, day first with milliseconds after a colon, used both to write event
 * timestamps and to parse them.
 */
namespace TigerSwLoadUtils.Logging.Helpers
{
    internal class LogEventTimestampFormat
    {
        internal static string Format
        {
            get
            {
                return "dd.MM.yyyy HH:mm:ss:fff";
            }
        }
    }
}
