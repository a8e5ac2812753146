/*
 * Holds the connection values that FTPSProvider.Open reads: address, port, credentials, the
 * one-time-password switch and the file transfer timeout, with defaults of port 21 and 600
 * seconds.
 */
using System;

namespace TigerLoaderCore.Communication
{
    internal class FTPSettings : ICommunicationSettings
    {
        #region Members

        private string m_IP = String.Empty;

        private string m_timeout = String.Empty;

        private string m_UserName = String.Empty;

        private string m_Password = String.Empty;

        private bool m_useOTP;

        #endregion

        public FTPSettings()
        {
            FileTransferTimeoutSeconds = 600;
            Port = 21;
        }

        #region Properties

        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }

        public string Timeout
        {
            get { return m_timeout; }
            set { m_timeout = value; }
        }

        public int FileTransferTimeoutSeconds { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Converts the seconds value for the provider's wait loop: the default 600 gives 600000
        /// ms. The value is not range checked, so a negative setting stays negative.
        /// </summary>
        public int FileTransferTimeoutMilliseconds
        {
            get { return FileTransferTimeoutSeconds*1000; }
        }

        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public bool UseOTP
        {
            get { return m_useOTP; }
            set { m_useOTP = value; }
        }

        #endregion
    }
}
