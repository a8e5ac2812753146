/*
 * Adapts Connection to the IMMS interface: every member forwards to the single Connection built
 * from the settings, and Online reads that connection's state. Connect opens the link,
 * AuthenticateUser then logs in and saves session data, and Read and Write use the open session.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;

    /// <summary>
    /// MMS communication over Connection: Connect opens it, AuthenticateUser associates and
    /// saves the domains and the technical key, Disconnect concludes the association.
    /// </summary>
    internal class MmsClient : IMMS
    {
        #region CLASS_DATA_MEMBERS

        private readonly Connection _connection;

        #endregion CLASS_DATA_MEMBERS

        #region CLASS_INTERFACE

        public MmsClient(MMSSettings settings)
        {
            // The Connection is created once here, so every later call works on the same
            // connection.
            _connection = new Connection(settings);
        }

        public bool Online
        {
            get { return _connection.Online; }
        }

        public void Connect()
        {
            _connection.Open();
        }

        public void Disconnect()
        {
            _connection.Close();
        }

        public string GetLog()
        {
            return _connection.GetLog();
        }

        public void ClearLog()
        {
            _connection.ClearLog();
        }

        public void AuthenticateUser(string user, string password)
        {
            // The saves run only after authentication returns; if it throws, neither the domains
            // nor the technical key are saved.
            _connection.AuthenticateUser(user, password);
            _connection.SaveDomains();
            _connection.SaveTechnicalKey();
        }

        public string Read(string dataPoint)
        {
            // The data point string and the value read are passed through unchanged.
            return _connection.Read(dataPoint);
        }

        public void Write(string dataPoint, string value)
        {
            _connection.Write(dataPoint, value);
        }

        #endregion CLASS_INTERFACE
    }
}
