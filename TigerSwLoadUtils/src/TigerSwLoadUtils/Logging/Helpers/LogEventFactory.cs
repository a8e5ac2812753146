/*
 * Builds log events by reflection from a concrete event type. It uses the public constructor that
 * takes a description alone, or the one that takes a description and an exception. XmlFactory
 * calls it when it rebuilds events from XML, with the type taken from LogEventTypes.
 */
using System;
using System.Reflection;
using TigerSwLoadUtils.Logging.Interfaces;

namespace TigerSwLoadUtils.Logging.Helpers
{
    internal class LogEventFactory
    {
        internal static ILogEvent CreateInstance(Type type, string description)
        {
            Type[] types = new Type[1];
            types[0] = typeof(string);

            object[] parameters = new object[1];
            parameters[0] = description;

            // GetConstructor matches the parameter list exactly and looks only at public instance
            // constructors, so the event type must have a single-string constructor.
            ConstructorInfo constructor = type.GetConstructor(types);
            if (null != constructor)
            {
                return (ILogEvent)constructor.Invoke(parameters);
            }
            else
            {
                // A missing constructor is reported as a plain Exception that names the type. An
                // exception thrown inside a found constructor comes back from Invoke wrapped in
                // TargetInvocationException.
                throw new Exception("Cannot access the constructor of type: " + type.FullName + ". Is the required permission granted? Does the constructor take name as string parameter?");
            }
        }

        internal static ILogEvent CreateInstance(Type type, string description, Exception exception)
        {
            Type[] types = new Type[2];
            types[0] = typeof(string);
            types[1] = typeof(Exception);

            object[] parameters = new object[2];
            parameters[0] = description;
            parameters[1] = exception;

            // This is the same exact-match lookup for (string, Exception). InfoLogEvent has no
            // such constructor, so this overload fails for INFO events.
            ConstructorInfo constructor = type.GetConstructor(types);
            if (null != constructor)
            {
                return (ILogEvent)constructor.Invoke(parameters);
            }
            else
            {
                throw new Exception("Cannot access the constructor of type: " + type.FullName + ". Is the required permission granted? Does the constructor take name as string parameter?");
            }
        }
    }
}
