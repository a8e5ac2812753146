/*
 * Kinds of logger, reported through ILogger.Type; members take the implicit values 0, 1 and 2.
 */
namespace TigerSwLoadUtils.Logging.Loggers
{
    public enum LoggerType
    {
        DebugLogger,
        CommandLineLogger,
        FileLogger
    }
}
