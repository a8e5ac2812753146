using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Interfaces
{
    /// <summary>
    /// Connects to a UCP peer, sends status messages and receives the peer's lines.
    /// </summary>
    public interface IUCPClient
    {
        event MessageSentEventHandler MessageSentEvent;

        event MessageReceivedEventHandler MessageReceivedEvent;

        event LogEventHandler LogEvent;

        bool Running { get; }

        void Start();

        void Stop();

        void SendMessage(Message message);
    }
}
