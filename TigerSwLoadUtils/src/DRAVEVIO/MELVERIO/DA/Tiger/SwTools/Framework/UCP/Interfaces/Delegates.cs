/*
 * Handler signatures for UCP events: sent and received messages carry their sender, log entries do
 * not.
 */
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Interfaces
{
    public delegate void MessageSentEventHandler(object sender, MessageSentEventArgs e);

    public delegate void MessageReceivedEventHandler(object sender, MessageReceivedEventArgs e);

    public delegate void LogEventHandler(LogEventArgs e);
}
