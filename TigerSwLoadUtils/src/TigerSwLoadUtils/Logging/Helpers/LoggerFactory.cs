/*
 * Creates loggers by reflection from a concrete logger type, passing the source type name and the
 * log level. The second overload also passes a log file path. XmlFactory uses the first overload
 * when it rebuilds loggers from XML, with the type taken from LoggerTypes.
 */
using System;
using TigerSwLoadUtils.Logging.Interfaces;
using System.Reflection;
using TigerSwLoadUtils.Logging.LogEvents;

namespace TigerSwLoadUtils.Logging.Helpers
{
    internal class LoggerFactory
    {
        internal static ILogger CreateInstance(Type loggerType, string sourceType, LogEventType logLevel)
        {
            Type[] types = new Type[2];
            types[0] = typeof(string);
            types[1] = typeof(LogEventType);

            object[] parameters = new object[2];
            parameters[0] = sourceType;
            parameters[1] = logLevel;

            // Looks for a public constructor whose parameters are exactly (string, LogEventType).
            // A logger type without one makes this method throw instead of returning null, and
            // exceptions thrown inside the constructor arrive wrapped in
            // TargetInvocationException.
            ConstructorInfo constructor = loggerType.GetConstructor(types);
            if (null != constructor)
            {
                return (ILogger)constructor.Invoke(parameters);
            }
            else
            {
                throw new Exception("Cannot access the constructor of type: " + loggerType.FullName + ". Is the required permission granted? Does the constructor take name as string parameter?");
            }
        }

        internal static ILogger CreateInstance(Type loggerType, string sourceType, LogEventType logLevel, string logFilePath)
        {
            Type[] types = new Type[3];
            types[0] = typeof(string);
            types[1] = typeof(LogEventType);
            types[2] = typeof(string);

            object[] parameters = new object[3];
            parameters[0] = sourceType;
            parameters[1] = logLevel;
            parameters[2] = logFilePath;

            // This overload needs a public (string, LogEventType, string) constructor and passes
            // logFilePath through unchanged, so a type that only has the two-argument constructor
            // fails here.
            ConstructorInfo constructor = loggerType.GetConstructor(types);
            if (null != constructor)
            {
                return (ILogger)constructor.Invoke(parameters);
            }
            else
            {
                throw new Exception("Cannot access the constructor of type: " + loggerType.FullName + ". Is the required permission granted? Does the constructor take name as string parameter?");
            }
        }
    }
}
