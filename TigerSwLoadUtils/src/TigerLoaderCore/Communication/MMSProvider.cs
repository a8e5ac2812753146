/*
 * Drives one IMMS connection kept in CommunicationManager under Handle. Open copies the loader's
 * settings into the framework's MMS settings, then creates, connects and authenticates the
 * connection; Close removes it again. Read and Write work on m_connection only after Open has set
 * it. Every step's outcome text goes through ReportLog and ReportEvent, which store it in
 * EventStorage, write it to the log file and raise ReportEventEvent.
 */
using System;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using FTPUtils.Utils;
using TigerLoaderCore.EventCore;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// ICommunication implementation over the IMMS connection created through CommunicationManager
    /// under Handle. It reads and writes IEC 61850 data points; file operations are not available
    /// over MMS. Every public operation catches its own exceptions, logs them and returns false.
    /// </summary>
    internal class MMSProvider : ICommunication
    {
        /// <summary>
        /// Null before Open, after Close and after a failed Open; Read and Write throw into their
        /// own catch when it is null.
        /// </summary>
        private IMMS m_connection;
        /// <summary>
        /// Keeps the last settings Open accepted; Close does not clear it, so GetSettings still
        /// returns it afterwards.
        /// </summary>
        private MMSSettings m_settings;
        private bool m_addConnectionLog;

        public event ReportEventEventHandler ReportEventEvent;

        public string Handle { get; private set; }

        public MMSProvider(string handle)
        {
            this.Handle = handle;
        }

        #region -EventHandling-
        /// <summary>
        /// Builds one timestamped event, so the stored copy, the log file line and the subscribers'
        /// text all carry the same time.
        /// </summary>
        private void ReportEvent(string message, EventType type)
        {
            LoaderEvent loaderEvent = new LoaderEvent(message, type);
            EventStorage.AddEvent(loaderEvent);
            LogFileWriter.WriteLineToOutputFile(loaderEvent.ToString());

            // Without subscribers the event is still stored and written to the log file.
            if (ReportEventEvent != null)
            {
                ReportEventEvent(loaderEvent.ToString());
            }
        }

        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }
        #endregion -EventHandling-

        /// <summary>
        /// Appends the connection log when AddConnectionLog is set, then reports the log.
        /// </summary>
        private void ReportLog(string log)
        {
            // After a failed Open, Close has already cleared m_connection, so that failure report
            // carries no connection log.
            if (m_addConnectionLog && m_connection != null)
            {
                log += m_connection.GetLog();
            }
            this.ReportInfo(log);
        }

        /// <summary>
        /// File operations report at Info level and return false without touching the connection.
        /// </summary>
        private bool NotSupported(string operation)
        {
            this.ReportInfo("MMSProvider " + operation + " failed. MMSProvider does not support file operations.\n");
            return false;
        }

        public bool CheckConnection()
        {
            // Works before any Open: a null connection is reported as offline instead of throwing.
            bool online = m_connection != null && m_connection.Online;
            ReportLog(string.Format(" Connection check successful, connection is {0}.\n", online ? "online" : "offline"));
            return online;
        }

        /// <summary>
        /// Creates the MMS communication, connects and logs in; with UseOTP the password is a
        /// one-time password made for the IED's address.
        /// </summary>
        public bool Open(object settings)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The is test is false for null too, and the framework's own MMSSettings type is
                // rejected as well.
                if (!(settings is MMSSettings))
                {
                    throw new Exception("Invalid settings. Only MMS settings are allowed here.");
                }
                m_settings = (MMSSettings)settings;

                // The loader settings map across as IP to host and TimeoutMilliseconds to the
                // association timeout.
                m_connection = CommunicationManager.CreateMMSCommunication(this.Handle,
                    new DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings.MMSSettings(
                        m_settings.ServerName, m_settings.IP, m_settings.TimeoutMilliseconds));
                log += " MMS communication created.\n";

                // The association must be connected before the user can authenticate on it.
                m_connection.Connect();
                log += " MMS communication connected.\n";

                string password = m_settings.Password;
                // With UseOTP the stored Password is ignored and the one-time password for the
                // IED's IP is sent instead.
                if (m_settings.UseOTP)
                {
                    password = TigerAuthUtils.TigerAuthUtilsFactory.GetOTPUtils(m_settings.UserName).CreateOTP(m_settings.IP);
                }
                m_connection.AuthenticateUser(m_settings.UserName, password);

                // Authentication may return without throwing yet leave the link offline; throwing
                // sends that case through the same cleanup as other failures.
                if (!m_connection.Online)
                {
                    throw new Exception("MMS not online.");
                }
                log += " MMS communication online.\n";
                result = true;
            }
            catch (Exception ex)
            {
                log += "MMSProvider Open failed. " + ex.Message + "\n";
                result = false;
                // Removes the half-made connection from CommunicationManager; Close reports its
                // own log before this Open log is reported.
                this.Close();
            }

            ReportLog(log);
            return result;
        }

        /// <summary>
        /// Closes first even when the new settings turn out invalid, which leaves the provider
        /// closed.
        /// </summary>
        public bool SetSettings(object settings)
        {
            this.Close();
            return this.Open(settings);
        }

        public object GetSettings()
        {
            return m_settings;
        }

        /// <summary>
        /// Always returns true, even when removing the handle throws; the log is reported before
        /// m_connection is cleared so the connection log can still be appended.
        /// </summary>
        public bool Close()
        {
            string log = "Closing MMSProvider connection...\n";
            try
            {
                // If Open never created a connection, only the closing line is reported.
                if (m_connection != null)
                {
                    CommunicationManager.RemoveCommunication(this.Handle);
                    log += string.Format("Removed communication handle {0} from communication manager.\n", this.Handle);
                }
            }
            catch (Exception ex)
            {
                log += string.Format("Failed to disconnect connection. Exception message: {0}\n", ex.Message);
            }
            ReportLog(log);
            m_connection = null;
            return true;
        }

        /// <summary>
        /// Reads a variable value from the IED by a data point string (LOGICALDEVICE.VARIABLE).
        /// </summary>
        public bool Read(string dataPoint, out string variableValue)
        {
            // Stays empty when the read fails.
            variableValue = string.Empty;
            string log = string.Empty;
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }
                // Clearing the connection log first means ReportLog appends only this read's log.
                m_connection.ClearLog();
                variableValue = m_connection.Read(dataPoint);
                log += string.Format(" Read {0} = {1}.\n", dataPoint, variableValue);
                result = true;
            }
            catch (Exception ex)
            {
                log += "MMSProvider Read failed. " + ex.Message + "\n";
                result = false;
            }

            ReportLog(log);
            return result;
        }

        /// <summary>
        /// Writes a variable value to the IED by a data point string (LOGICALDEVICE.VARIABLE).
        /// </summary>
        public bool Write(string dataPoint, string data)
        {
            string log = string.Empty;
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }
                // Same as Read: only this write's connection log gets appended.
                m_connection.ClearLog();
                m_connection.Write(dataPoint, data);
                log += string.Format(" Wrote {0} = {1}.\n", dataPoint, data);
                result = true;
            }
            catch (Exception ex)
            {
                log += "MMSProvider Write failed. " + ex.Message + "\n";
                result = false;
            }

            ReportLog(log);
            return result;
        }

        public bool Put(string sourcePath, string destinationPath) { return NotSupported("Put"); }

        public bool Get(string sourcePath, string destinationPath) { return NotSupported("Get"); }

        public bool MkDir(string folderPath) { return NotSupported("MkDir"); }

        public bool Exist(string path) { return NotSupported("Exist"); }

        public bool Delete(string path) { return NotSupported("Delete"); }

        public bool Rename(string oldFilePath, string newFileName) { return NotSupported("Rename"); }

        public bool GetFileDetails(string path, out FileDetail[] fileDetails)
        {
            // Always null, as no file operation is done over MMS.
            fileDetails = null;
            return NotSupported("GetFileDetails");
        }

        /// <summary>
        /// Write-only; ReportLog reads it to decide whether to append the connection log.
        /// </summary>
        public bool AddConnectionLog
        {
            set { m_addConnectionLog = value; }
        }
    }
}
