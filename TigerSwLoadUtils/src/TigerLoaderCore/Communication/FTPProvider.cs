/*
 * Gives the loader FTP file access through the FTPUtils FTPConnection class. Each call is
 * delegated, and the connection hands back its own log through out parameters, which becomes the
 * report text. Open builds the connection from the stored settings and requires its connection
 * check to pass. A FileIO object turns local files into byte arrays for upload and writes
 * downloaded bytes back to disk. Rename is built from Get, Put and Delete through a local temp
 * file. Each public method reports one Info event and turns exceptions, including those from
 * calling before Open, into a false result.
 */
using System;
using FTPUtils;
using TigerLoaderCore.EventCore;
using FTPUtils.Utils;

namespace TigerLoaderCore.Communication
{
    internal class FTPProvider : ICommunication
    {
        public event ReportEventEventHandler ReportEventEvent;

        public string Handle { get; private set; }
        public bool AddConnectionLog { get; set; }

        /// <summary>
        /// This is null until Open creates it, so any operation before Open throws and is caught,
        /// returning false.
        /// </summary>
        private FTPConnection m_connection;
        private FTPSettings m_settings;
        /// <summary>
        /// Created only when Open passes the connection check. Put and Get use it to load and save
        /// local files.
        /// </summary>
        private TigerLoaderCore.IO.FileIO m_fileIO;

        /// <summary>
        /// Handle to StaticFTPUtils library instance
        /// </summary>
        /// <param name="handle"></param>
        public FTPProvider(string handle)
        {
            this.Handle = handle;
        }

        #region -EventHandling-
        /// <summary>
        /// Reports event
        /// </summary>
        /// <param name="message"></param>
        private void ReportEvent(string message, EventType type)
        {
            // The event is stored in EventStorage and written to the output file before
            // subscribers are notified.
            LoaderEvent loaderEvent = new LoaderEvent(message, type);
            EventStorage.AddEvent(loaderEvent);
            LogFileWriter.WriteLineToOutputFile(loaderEvent.ToString());

            // Report event
            if (ReportEventEvent != null)
            {
                ReportEventEvent(loaderEvent.ToString());
            }
        }

        /// <summary>
        /// Reports info message
        /// </summary>
        /// <param name="message"></param>
        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }

        /// <summary>
        /// Reports warning message
        /// </summary>
        /// <param name="message"></param>
        private void ReportWarning(string message)
        {
            ReportEvent(message, EventType.Warning);
        }

        /// <summary>
        /// Reports errormessage
        /// </summary>
        /// <param name="message"></param>
        private void ReportError(string message)
        {
            ReportEvent(message, EventType.Error);
        }
        #endregion -EventHandling-

        /// <summary>
        /// Checks whether connection FTProvider is online or offline.
        /// </summary>
        /// <returns>True if connection check successful and connection is online</returns>
        public bool CheckConnection()
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The report text is replaced by the log the connection returns. On an exception,
                // the failure message is appended to whatever log already holds.
                result = m_connection.CheckConnection(out log);
            }
            catch (Exception ex)
            {
                log += "FTPProvider CheckConnection failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Open connectionconnection.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool Open(object settings)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // Handle settings
                if (settings != null)
                {
                    if (!(settings is FTPSettings))
                    {
                        throw new Exception("Invalid settings. Only FTP settings are allowed here.");
                    }
                }
                else
                {
                    throw new Exception("Settings object was null.");
                }
                // The settings are kept even if the connection check below fails.
                m_settings = (FTPSettings)settings;

                // Open connection
                m_connection = new FTPConnection(m_settings.IP, m_settings.UserName, m_settings.Password, m_settings.UseOTP);

                // Check connection
                if (!m_connection.CheckConnection(out log))
                {
                    // m_connection keeps the connection that failed the check. m_fileIO keeps
                    // whatever an earlier Open left, or null.
                    throw new Exception("FTP connection check failed.");
                }

                // A new FileIO is created on each successful Open, and its events are forwarded to
                // this provider's subscribers.
                m_fileIO = new IO.FileIO();
                m_fileIO.ReportEventEvent += m_fileIO_ReportEventEvent;

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTPProvider Open failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Sets settings (FTP settings)
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool SetSettings(object settings)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // Open catches its own exceptions, so this catch and the extra report run only if
                // Open throws anyway.
                result = this.Open(settings);
            }
            catch (Exception ex)
            {
                log += "FTPProvider SetSettings failed. " + ex.Message + "\n";
                result = false;
            }

            if (!string.IsNullOrEmpty(log))
            {
                this.ReportInfo(log);
            }
            return result;
        }

        /// <summary>
        /// Gets current settings
        /// </summary>
        /// <returns></returns>
        public object GetSettings()
        {
            return m_settings;
        }

        /// <summary>
        /// 
        /// Close connection
        /// 
        /// "Done nothing here yet." -TigerLoader version 1.0
        /// 
        /// </summary>
        /// <returns>Always returns true</returns>
        public bool Close()
        {
            // Nothing is disconnected and m_connection is kept, so later calls still use the same
            // connection.
            return true;
        }

        /// <summary>
        /// Put file from local device to IED filesystem
        /// </summary>
        /// <param name="destinationPath"></param>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public bool Put(string sourcePath, string destinationPath)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The whole local file is loaded into memory and uploaded as bytes. If the
                // connection returns false, an exception is thrown so that the failure message is
                // added to its log.
                if (m_connection.UploadFile(m_fileIO.LoadFile(sourcePath), destinationPath, out log))
                {
                    result = true;
                }
                else
                {
                    throw new Exception("FTP UploadFile failed.");
                }
            }
            catch (Exception ex)
            {
                log += "FTPProvider Put failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Get file from IED filesystem to local device.
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destinationPath"></param>
        /// <returns></returns>
        public bool Get(string sourcePath, string destinationPath)
        {
            string log = string.Empty;
            bool result;

            try
            {
                byte[] downloadedFile = null;
                // Bytes are saved locally only when the download reports success, so a failed
                // download leaves the destination untouched.
                if (m_connection.DownloadFile(out downloadedFile, sourcePath, out log))
                {
                    m_fileIO.SaveFile(downloadedFile, destinationPath);
                }
                else
                {
                    throw new Exception("FTP DownloadFile failed.");
                }

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTPProvider Get failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Create directory to IED filesystem
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public bool MkDir(string folderPath)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The whole folderPath is passed to the connection. What it does with missing
                // parents is up to the library.
                if (m_connection.MkDir(folderPath, out log))
                {
                    result = true;
                }
                else
                {
                    throw new Exception("FTP MkDir failed.");
                }
            }
            catch (Exception ex)
            {
                log += "FTPProvider MkDir failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Checks if file exist in IED filesystem
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Exist(string path)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The connection's answer is returned as it is. An exception also gives false, so
                // it cannot be told apart from a missing path except in the report.
                if (m_connection.Exist(path, out log))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                log += "FTPProvider Exist failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Delete path from IED filesystem.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Delete(string path)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // The path goes to the connection without the wildcard or directory handling that
                // FTP2Provider does.
                if (m_connection.Delete(path, out log))
                {
                    result = true;
                }
                else
                {
                    throw new Exception("FTP Delete failed.");
                }
            }
            catch (Exception ex)
            {
                log += "FTPProvider Delete failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Read a variable value from IED by IEC 61850 format data point string.
        /// </summary>
        /// <param name="dataPoint"></param>
        /// <param name="variableValue"></param>
        /// <returns></returns>
        public bool Read(string dataPoint, out string variableValue)
        {
            variableValue = string.Empty;
            string log = string.Empty;
            bool result;

            try
            {
                // Read is not available over FTP. It always returns false with an empty value and
                // reports the reason.
                throw new Exception("FTPProvider does not support IEC 61850 data point reading.");
            }
            catch (Exception ex)
            {
                log += "FTPProvider Read failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Write a variable value to IED by IEC 61850 format data point string.
        /// </summary>
        /// <param name="dataPoint"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Write(string dataPoint, string data)
        {
            string log = string.Empty;
            bool result;

            try
            {
                // Write is not available either. It always returns false and reports the reason.
                throw new Exception("FTPProvider does not support IEC 61850 data point writing.");
            }
            catch (Exception ex)
            {
                log += "FTPProvider Write failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Rename file
        /// </summary>
        /// <param name="oldFilePath"></param>
        /// <param name="newFileName"></param>
        /// <returns></returns>
        public bool Rename(string oldFilePath, string newFileName)
        {
            string log = string.Empty;
            // GetTempFileName creates an empty local file right away. The finally block below
            // deletes it on every path, including a failed rename.
            string tempFilePath = System.IO.Path.GetTempFileName();
            bool result;

            try
            {
                //1) Get the file from device to local temp file.
                //2) Upload to device with new name to original location.
                //3) Delete original file from device.

                if (!this.Get(oldFilePath, tempFilePath))
                {
                    // Get, Put and Delete each report their own event, so a rename produces up to
                    // three reports before its own.
                    throw new Exception(string.Format("Failed to download original {0} file to temp location {1}.", oldFilePath, tempFilePath));
                }

                string oldFileDirectory = System.IO.Path.GetDirectoryName(oldFilePath);
                // The new path is built with System.IO.Path rather than the DevicePath alias used
                // in FTP2Provider. For "\fw\a.bin" and "b.bin" it gives "\fw\b.bin" on Windows.
                string newFilePath = System.IO.Path.Combine(oldFileDirectory, newFileName);
                if (!this.Put(tempFilePath, newFilePath))
                {
                    throw new Exception(string.Format("Failed to upload temp file {0} to new location {1}.", tempFilePath, newFilePath));
                }

                // The original is deleted only after the upload under the new name has succeeded.
                // If this delete fails, both files stay on the device and false is returned.
                if (!this.Delete(oldFilePath))
                {
                    throw new Exception(string.Format("Failed to delete original file {0}.", oldFilePath));
                }

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTPProvider Rename failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                if (System.IO.File.Exists(tempFilePath))
                {
                    System.IO.File.Delete(tempFilePath);
                }
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Gets file details
        /// </summary>
        /// <param name="path">Directory path</param>
        /// <param name="fileDetails">File details</param>
        /// <returns>Boolean success flag</returns>
        public bool GetFileDetails(string path, out FileDetail[] fileDetails)
        {
            fileDetails = null;
            string log = string.Empty;
            bool result;

            try
            {
                // The connection fills fileDetails directly. On an exception, the value the
                // connection assigned, or null, is what the caller gets.
                if(m_connection.GetFileDetails(path, out fileDetails, out log))
                {

                    result = true;
                }
                else
                {
                    throw new Exception("FTP GetFileDetails failed.");
                }

            }
            catch (Exception ex)
            {
                log += "FTPProvider GetFileDetails failed. " + ex.Message + "\n";
                result = false;
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// Forwards report event from FileIO
        /// </summary>
        /// <param name="message"></param>
        private void m_fileIO_ReportEventEvent(string message)
        {
            if (ReportEventEvent != null)
            {
                // FileIO messages reach subscribers without being added to EventStorage or the log
                // file.
                ReportEventEvent(message);
            }
        }
    }
}
