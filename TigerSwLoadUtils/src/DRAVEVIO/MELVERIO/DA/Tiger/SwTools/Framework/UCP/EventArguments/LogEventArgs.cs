/*
 * Holds the level and text of one log entry raised by Client, and ToString gives them as the type
 * name, a colon, then the text.
 */
using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments
{
    public class LogEventArgs : EventArgs
    {
        public LogType Type { get; private set; }
        public String Message { get; private set; }

        public LogEventArgs(LogType type, string message)
        {
            Type = type;
            Message = message;
        }

        public override string ToString()
        {
            return String.Format("{0}: {1}",Type.ToString(),Message);
        }
    }
}
