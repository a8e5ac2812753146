using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings
{
    /// <summary>
    /// Where and how the FTP client connects.
    /// </summary>
    public class FTPSettings : ISettings
    {
        public FTPSettings(string ip, SecurityMode securityMode)
        {
            this.IP = ip;
            this.SecurityMode = securityMode;
            this.Port = 21;
        }

        public string IP { get; private set; }

        public SecurityMode SecurityMode { get; private set; }

        /// <summary>
        /// Control port of the server, 21 unless set.
        /// </summary>
        public int Port { get; set; }
    }
}
