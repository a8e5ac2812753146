namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// A connection created and kept by CommunicationManager under its handle.
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// True while the link to the device is up.
        /// </summary>
        bool Online { get; }

        void Connect();

        void Disconnect();

        /// <summary>
        /// Gets what the connection has logged since the last ClearLog.
        /// </summary>
        string GetLog();

        void ClearLog();
    }
}
