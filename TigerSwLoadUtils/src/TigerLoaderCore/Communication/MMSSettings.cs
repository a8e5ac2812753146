using System;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Settings of an MMS connection: the IED's address, its MMS server name and the account.
    /// </summary>
    internal class MMSSettings : ICommunicationSettings
    {
        public MMSSettings()
        {
            TimeoutMilliseconds = 30000;
            UserName = String.Empty;
            Password = String.Empty;
        }

        public string IP { get; set; }

        public string ServerName { get; set; }

        public int TimeoutMilliseconds { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool UseOTP { get; set; }
    }
}
