namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Interfaces
{
    /// <summary>
    /// Accepts UCP clients and receives their status messages.
    /// </summary>
    public interface IUCPServer
    {
        event MessageReceivedEventHandler MessageReceivedEvent;

        bool Running { get; }

        void Start();

        void Stop();
    }
}
