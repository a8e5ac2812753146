using TigerLoaderCore.Communication;

namespace TigerLoaderCore.MainCore
{
    /// <summary>
    /// Pairs a communication with its handle and timeout; all three are fixed by the constructor,
    /// and the timeout stays unparsed text.
    /// </summary>
    class CommunicationInstance
    {
        public CommunicationInstance(string handle, ICommunication communication, string timeout)
        {
            Handle = handle;
            Communication = communication;
            Timeout = timeout;
        }

        public string Handle
        {
            get;
            private set;
        } //handle of the communication instance

        public ICommunication Communication
        {
            get;
            private set;
        } //reference to the communication instance

        public string Timeout
        {
            get;
            private set;
        } //timeout for this communication instance
    }
}
