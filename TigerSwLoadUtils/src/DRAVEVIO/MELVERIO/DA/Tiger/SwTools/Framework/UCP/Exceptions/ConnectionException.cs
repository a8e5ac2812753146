/*
 * Thrown by Client.Start when the TCP client reports it is not connected; the text is kept in
 * Description.
 */
using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Exceptions
{
    public class ConnectionException : Exception
    {
        public String Description { get; private set; }

        public ConnectionException(String description)
        {
            Description = description;
        }
    }
}
