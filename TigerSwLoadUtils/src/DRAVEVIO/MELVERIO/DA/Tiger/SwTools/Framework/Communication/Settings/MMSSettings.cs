using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings
{
    /// <summary>
    /// Where the MMS connection associates to.
    /// </summary>
    public class MMSSettings : ISettings
    {
        public MMSSettings(string serverName, string host, int timeout)
        {
            this.ServerName = serverName;
            this.Host = host;
            this.Timeout = timeout;
        }

        /// <summary>
        /// Application reference name of the device's MMS server.
        /// </summary>
        public string ServerName { get; private set; }

        /// <summary>
        /// IP address of the device.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// Milliseconds the association may take.
        /// </summary>
        public int Timeout { get; private set; }
    }
}
