/*
 * Carries the TcpClient a Message was written to and the Message itself, passed to
 * MessageSentEvent handlers after a successful write.
 */
using System.Net.Sockets;

using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments
{
    public class MessageSentEventArgs
    {
        public TcpClient Client { get; private set; }
        public Message Message { get; private set; }

        public MessageSentEventArgs(TcpClient client, Message message)
        {
            Client = client;
            Message = message;
        }
    }
}
