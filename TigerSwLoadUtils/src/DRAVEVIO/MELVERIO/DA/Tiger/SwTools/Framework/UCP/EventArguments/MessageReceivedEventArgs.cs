/*
 * Carries the TcpClient a parsed Message arrived on and the Message itself, passed to
 * MessageReceivedEvent handlers by both Client and Server.
 */
using System;
using System.Net.Sockets;

using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public TcpClient Client { get; private set; }
        public Message Message { get; private set; }

        public MessageReceivedEventArgs(TcpClient client, Message message)
        {
            Client = client;
            Message = message;
        }
    }
}
