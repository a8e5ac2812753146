/*
 * Gives the loader file access to a device over FTP, with every connection created and removed
 * through the framework's CommunicationManager under this provider's Handle. Open must run first.
 * It builds the connection, subscribes to its events, connects, logs in and creates the file
 * system explorer. Until then the other operations throw on the null connection inside their own
 * try and return false. Transfers and deletes clear m_loadingOperationReady, start the operation
 * and poll until the ready event sets the flag or a timeout throws. Each public method collects a
 * text log, appends the connection's own log when AddConnectionLog was set, and reports it as one
 * Info event instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
using FTPUtils;
using FTPUtils.Utils;
using TigerLoaderCore.EventCore;
using Path = TigerLoaderCore.Communication.DevicePath;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces;

namespace TigerLoaderCore.Communication
{
    internal class FTP2Provider : ICommunication
    {
        /// <summary>
        /// A Delete path that has an extension and contains this character is handled as a name
        /// pattern rather than a single file.
        /// </summary>
        private const char m_asteriskChar = '*';
        private DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces.IFTP m_connection;
        private DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces.ISettings m_iSettings;
        /// <summary>
        /// Kept from the last Open call. GetSettings returns it, and Put and Get take their
        /// transfer timeout from it.
        /// </summary>
        private FTPSettings m_settings;
        private TigerLoaderCore.IO.FileIO m_fileIO;
        /// <summary>
        /// Created in Open only after the connection is online. Listings and existence checks go
        /// through it rather than through m_connection.
        /// </summary>
        private IFileSystemExplorer m_ftpFileSystemExplorer;
        /// <summary>
        /// Cleared before a file operation starts and set to true by the file-operation-ready
        /// handler. WaitFileOperationToGetReady polls it, so it must be cleared before the
        /// operation is started, or a flag left over from the previous operation ends the wait at
        /// once.
        /// </summary>
        private bool m_loadingOperationReady;
        /// <summary>
        /// Set only through the AddConnectionLog property and false until then. When true, each
        /// public method's finally block appends m_connection.GetLog() to its report.
        /// </summary>
        private bool m_addConnectionLog;

        public event ReportEventEventHandler ReportEventEvent;
        public event StatusEventHandler StatusEvent;

        /// <summary>
        /// The same handle is used to create the connection in Open and to remove it from
        /// CommunicationManager in Close.
        /// </summary>
        public string Handle { get; private set; }

        /// <summary>
        /// Handle to StaticFTPUtils library instance
        /// </summary>
        /// <param name="handle"></param>
        public FTP2Provider(string handle)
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
            // The event is stored and written to the output file before subscribers are notified,
            // so it is recorded even when no one listens to ReportEventEvent.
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
        /// Removes one remote file by moving to its directory from root and removing the bare file
        /// name. Failures are written to the ref log and returned as false instead of being thrown,
        /// which lets DeleteFiles decide whether to go on.
        /// </summary>
        private bool DeleteFile(string path, ref string log)
        {
            m_loadingOperationReady = false;
            // Every call waits half a second before doing anything, so deleting a pattern that
            // matches 20 files adds at least 10 seconds.
            Thread.Sleep(500);

            log += " Trying to delete " + path + ".\n";

            try
            {
                string directory = Path.GetDirectoryName(path);

                // Make sure current remote dir is the root of connection as it has changed to file path dir during creation of filepath.
                m_connection.ChangeDir("/");
                // Changing to the directory part from root means only the file name part is passed
                // to RemoveFile below.
                m_connection.ChangeDir(directory);

                string filename = Path.GetFileName(path);
                m_connection.RemoveFile(filename);

                // 2 * 60 * 1000 = 120000 ms, two minutes. If the ready event does not come in
                // time, the exception lands in the catch and the method returns false.
                WaitFileOperationToGetReady(2 * 60 * 1000);
                log += path + " deleted successfully.\n";
            }
            catch (Exception ex)
            {
                log += " Failed to delete file. " + ex.Message + "\n";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes every listed entry of path whose name contains a dot and matches pattern ('*'
        /// any characters, '?' one). Names without a dot are treated as folders and left in
        /// place. The first failure stops the loop and the method returns false.
        /// </summary>
        private bool DeleteFiles(string path, string pattern, ref string log)
        {
            try
            {
                // Each entry of this listing is tested as a candidate file. Only its file name
                // part is matched against the pattern, but the whole entry is combined with path.
                string[] filesToDelete = m_ftpFileSystemExplorer.GetDirectories(path);
                // The wildcard pattern is escaped and turned into an anchored, case-insensitive
                // regex. For "*.txt", Escape gives "\*\.txt", which becomes "^.*\.txt$". That
                // matches "LOG.TXT" but not "a.txt.bak". A "?" becomes "." and matches exactly one
                // character.
                Regex namePattern = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                foreach (string item in filesToDelete)
                {
                    if (item.Contains(".") && namePattern.IsMatch(Path.GetFileName(item)))
                    {
                        // This item is a file.
                        string pathToFileToDelete = Path.Combine(path, item);
                        // A failed delete is turned into an exception so that the catch stops the
                        // loop. Files matched later are not tried, and files already removed stay
                        // removed.
                        if (!this.DeleteFile(pathToFileToDelete, ref log))
                        {
                            throw new Exception("Failed to delete file " + pathToFileToDelete);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                log += "Failed to delete multiple files. " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Works in two passes over one listing of path. The first pass removes every entry that
        /// has an extension. The second walks the listing in reverse and removes the extensionless
        /// entries, which are taken as folders, if they still exist. Any exception ends both passes
        /// and returns false, and whatever was already removed stays removed.
        /// </summary>
        private bool DeleteDirectoriesRecursively(string path, ref string log)
        {
            try
            {
                // The code handles this listing as holding both files and folders, and tells them
                // apart only by whether the name has an extension.
                string[] dirs = m_ftpFileSystemExplorer.GetDirectories(path);
                log += string.Format(" Successfully downloaded directory listing from {0}.\n", path);

                List<string> listDirs = new List<string>(dirs);

                m_connection.ChangeDir("/");
                log += string.Format(" Target remote dir changed to root.\n");

                // Delete all files
                foreach (string dir in listDirs)
                {
                    string ext = Path.GetExtension(dir);

                    if (!string.IsNullOrEmpty(ext))
                    {
                        string dirName = Path.GetDirectoryName(dir);
                        // The directory is changed only when the connection is elsewhere, which
                        // saves two ChangeDir round trips when consecutive files share a folder.
                        string currentDir = m_connection.CurrentDir();
                        if (currentDir != dirName)
                        {
                            m_connection.ChangeDir("/");
                            m_connection.ChangeDir(dirName);
                        }

                        // The flag is cleared for each file so that the wait below tracks this
                        // removal and not the previous one.
                        m_loadingOperationReady = false;
                        m_connection.RemoveFile(dir);
                        // This uses the same two-minute limit as DeleteFile. A timeout on one file
                        // throws and stops the whole recursive delete.
                        WaitFileOperationToGetReady(2 * 60 * 1000);
                        log += string.Format(" Successfully deleted remote file {0}.\n", dir);
                    }
                }

                // Delete all folders
                m_connection.ChangeDir("/");
                log += string.Format(" Target remote dir changed to root.\n");

                // Walking the listing backwards removes the entries listed later first. When a
                // listing names a parent before its children, the children's folders are emptied
                // and removed before the parent is tried.
                listDirs.Reverse();
                foreach (string dir in listDirs)
                {
                    string ext = Path.GetExtension(dir);

                    if (string.IsNullOrEmpty(ext))
                    {
                        string dirName = Path.GetDirectoryName(dir);
                        m_connection.ChangeDir("/");
                        m_connection.ChangeDir(dirName);

                        string remoteDirName = Path.GetFileName(dir);
                        // The folder is looked up by its bare name in its parent, after the
                        // ChangeDir calls above. A name the explorer reports as absent is skipped
                        // rather than letting RemoveDir throw.
                        if (m_ftpFileSystemExplorer.DirectoryExists(remoteDirName))
                        {
                            m_connection.RemoveDir(remoteDirName);
                            log += string.Format(" Successfully deleted remote folder {0}.\n", remoteDirName);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                log += "Failed to delete directories recursively. " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes only the last name component of path, relative to whatever remote directory is
        /// current. The caller must already have moved the connection to the parent. Unlike
        /// DeleteFile, it does not wait for a ready event.
        /// </summary>
        private bool DeleteDirectory(string path, ref string log)
        {
            Thread.Sleep(500);
            log += " Trying to delete " + path + ".\n";
            try
            {
                string directory = Path.GetFileName(path);
                m_connection.RemoveDir(directory);
                log += path + " deleted successfully.\n";
            }
            catch (Exception ex)
            {
                log += " Failed to delete directory. " + ex.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets target remote dir
        /// Default values for connection cause weird behavior therefore current selection is checked and changed if needed
        /// </summary>
        /// <param name="targetRemoteDir"></param>
        private void SetTargetRemoteDir(string targetRemoteDir)
        {
            // If the current directory is different, the connection goes to root first and then to
            // the target. The target is therefore resolved from root, wherever the previous
            // operation left the connection.
            string currentDirName = m_connection.CurrentDir();
            if (currentDirName != targetRemoteDir)
            {
                m_connection.ChangeDir("/");
                m_connection.ChangeDir(targetRemoteDir);
            }
        }

        /// <summary>
        /// Waits file operation to get ready within defined timeout
        /// </summary>
        /// <param name="timeoutMilliseconds">Timeout in milliseconds</param>
        private void WaitFileOperationToGetReady(int timeoutMilliseconds)
        {
            // Polls in 100 ms steps. With a 120000 ms timeout the loop sleeps at most 1200 times.
            // If the flag is already true, it returns without sleeping.
            int loopSleepMilliSeconds = 100;
            int loopTotalMilliSeconds = 0;

            while (!m_loadingOperationReady)
            {
                Thread.Sleep(loopSleepMilliSeconds);
                loopTotalMilliSeconds += loopSleepMilliSeconds;
                if (loopTotalMilliSeconds >= timeoutMilliseconds)
                {
                    // The message shows whole minutes by integer division. 120000 ms shows "2",
                    // 90000 ms shows "1", and any timeout under 60000 ms shows "0".
                    throw new Exception(string.Format("File operation not ready in {0} minutes!", (timeoutMilliseconds / 1000 / 60).ToString()));
                }
            }
        }

        /// <summary>
        /// Clears connection log
        /// </summary>
        private void ClearConnectionLog()
        {
            // The connection's log is cleared before each operation so that GetLog in the finally
            // blocks returns only that operation's traffic. Each clear also reports its own Info
            // event.
            if (m_connection != null)
            {
                m_connection.ClearLog();
                this.ReportInfo("Connection log cleared.");
            }
        }

        /// <summary>
        /// Checks whether connection FTProvider is online or offline.
        /// </summary>
        /// <returns>True if connection check successful and connection is online</returns>
        public bool CheckConnection()
        {
            string log = string.Empty;
            bool connectionOnline;

            try
            {
                if (m_connection == null)
                {
                    // The null check throws into this method's own catch, so calling this before
                    // Open, or after Close, returns false with the message in the report.
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                // This returns the library's Online value as it is. An offline connection is still
                // a successful check, but it returns false.
                connectionOnline = m_connection.Online;

                string conStatus = string.Empty;
                if (connectionOnline)
                {
                    conStatus = "online";
                }
                else
                {
                    conStatus = "offline";
                }
                log += string.Format(" Connection check successful, connection is {0}.\n", conStatus);
            }
            catch (Exception ex)
            {
                log += "FTP2Provider CheckConnection failed. " + ex.Message + "\n";
                connectionOnline = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
            }

            this.ReportInfo(log);

            return connectionOnline;
        }

        /// <summary>
        /// Open connectionconnection.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool Open(object settings)
        {
            // The steps in Open must run in this order: validate settings, create the connection,
            // subscribe to its events, connect, create the explorer, log in, create FileIO. A
            // failure at any step closes everything through Close and returns false.
            string log = string.Empty;
            bool result;

            try
            {
                // Clear log
                this.ClearConnectionLog();

                // Handle settings
                if (settings != null)
                {
                    // Null settings and settings of any other type both throw, so m_settings keeps
                    // its previous value in those cases.
                    if (!(settings is FTPSettings))
                    {
                        throw new Exception("Invalid settings. Only FTP settings are allowed here.");
                    }
                }
                else
                {
                    throw new Exception("Settings object was null.");
                }
                // Settings are stored before connecting, so GetSettings returns them even when the
                // rest of Open fails.
                m_settings = (FTPSettings)settings;

                // Only the IP and port are carried into the framework settings, and the security
                // mode is fixed to None. Credentials are used later, in AuthenticateUser.
                m_iSettings = new DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings.FTPSettings(m_settings.IP, SecurityMode.None) { Port = m_settings.Port };
                // A connection is registered under Handle here. Close removes it again under the
                // same handle.
                m_connection = DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.CommunicationManager.CreateFTPCommunication(this.Handle, m_iSettings);
                log += string.Format(" FTP2 communication created.\n");

                // Register file operation read event to prevent next file operation from starting before the previous is ready.
                m_connection.FileOperationReadyEvent += m_connection_FileOperationReadyEvent;
                // The handlers are attached before Connect so that status events raised while
                // connecting are already forwarded.
                m_connection.StatusEvent += m_connection_StatusEvent;

                m_connection.Connect();
                log += string.Format(" FTP2 communication connected.\n");
                if (m_connection.Online)
                {
                    log += string.Format(" FTP2 communication online.\n");
                }
                else
                {
                    // Connect can return without the connection being online. That case is turned
                    // into an exception so that the catch closes it.
                    throw new Exception("FTP2 not online.");
                }

                // The explorer is bound to this connection object, and a new one is created on
                // every Open.
                m_ftpFileSystemExplorer = new DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.IO.FtpFileSystemExplorer(m_connection);

                // Check if using OTP authentication
                string username = m_settings.UserName;
                string passwordOrOTP = m_settings.Password;
                if (m_settings.UseOTP)
                {
                    // With UseOTP, the stored password is replaced by a one-time password that the
                    // OTP utils create for this user from the device IP.
                    var otpUtils = TigerAuthUtils.TigerAuthUtilsFactory.GetOTPUtils(username);
                    passwordOrOTP = otpUtils.CreateOTP(m_settings.IP);
                }
                // Login to IED to activate FTP service
                m_connection.AuthenticateUser(username, passwordOrOTP);

                // Authentication is judged by UserLoggedIn rather than by the AuthenticateUser
                // call, so a login that is refused without throwing still fails Open.
                if (m_connection.UserLoggedIn)
                {
                    this.ReportInfo(string.Format("User logged in."));
                }
                else
                {
                    throw new Exception("User not logged in.");
                }

                // A new FileIO is created on each successful Open, and its report events are
                // forwarded through m_fileIO_ReportEventEvent.
                m_fileIO = new IO.FileIO();
                m_fileIO.ReportEventEvent += m_fileIO_ReportEventEvent;

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Open failed. " + ex.Message + "\n";
                result = false;
                // The catch runs before the finally block. Close has already nulled m_connection
                // and added the connection log itself if that was enabled, so the finally below
                // adds nothing on a failed Open. Close's report is also issued before Open's
                // report.
                this.Close();
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
            // This only opens a connection with the given settings. Open catches its own
            // exceptions, so this log stays empty and only Open's report appears unless Open
            // itself throws.
            string log = string.Empty;
            bool result;

            try
            {
                result = this.Open(settings);
            }
            catch (Exception ex)
            {
                log += "FTP2Provider SetSettings failed. " + ex.Message + "\n";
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
        /// </summary>
        /// <returns>Always returns true</returns>
        public bool Close()
        {
            // Returns true even when Disconnect throws, because that failure is only written to
            // the report.
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format("Closing FTP2Provider connection..."));
            try
            {
                if (m_connection != null)
                {
                    m_connection.Disconnect();
                    sb.AppendLine("Disconnected connection.");

                    // The handle is removed only when a connection exists. Calling Close twice
                    // therefore does nothing with the manager the second time.
                    DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.CommunicationManager.RemoveCommunication(this.Handle);
                    sb.AppendLine(string.Format("Removed communication handle {0} from communication manager.", this.Handle));
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine(string.Format("Failed to disconnect connection. Exception message: {0}", ex.Message));
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        sb.AppendLine(m_connection.GetLog());
                    }
                }

                // The connection is dropped in finally, even when Disconnect fails. Every
                // operation after that returns false on its null check until Open succeeds again.
                m_connection = null;
            }
            sb.AppendLine(string.Format("Closing FTP2Provider connection... Done."));
            this.ReportInfo(sb.ToString());
            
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
            // The flag is cleared before anything else so that the wait after WriteFile measures
            // this upload only.
            m_loadingOperationReady = false;
            string log = string.Empty;
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                string directory = Path.GetDirectoryName(destinationPath);

                // The connection is first moved to the destination's directory, and WriteFile
                // below still receives the full destination path.
                this.SetTargetRemoteDir(directory);
                log += string.Format(" Target remote dir set to {0}.\n", directory);

                m_connection.WriteFile(destinationPath, sourcePath);
                // The upload has to signal completion within the FileTransferTimeoutMilliseconds
                // from the settings stored by Open, or the wait throws and Put returns false.
                this.WaitFileOperationToGetReady(m_settings.FileTransferTimeoutMilliseconds);

                log += string.Format(" Successfully uploaded local file {0} to remote location {1}.\n", sourcePath, destinationPath);
                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Put failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
            // As in Put, the flag is cleared first so that the wait after ReadFile belongs to this
            // download.
            m_loadingOperationReady = false;
            string log = string.Empty;
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                string directory = Path.GetDirectoryName(sourcePath);

                this.SetTargetRemoteDir(directory);
                log += string.Format(" Target remote dir set to {0}.\n", directory);

                m_connection.ReadFile(sourcePath, destinationPath);
                // The download is reported as successful only after the ready event. A timeout
                // goes to the catch and the local file may be incomplete.
                this.WaitFileOperationToGetReady(m_settings.FileTransferTimeoutMilliseconds);

                log += string.Format(" Successfully downloaded remote file {0} to local location {1}.\n", sourcePath, destinationPath);
                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Get failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                // The parent directory must already exist. Only the last name component is
                // created, with no intermediate folders.
                string directory = Path.GetDirectoryName(folderPath);

                this.SetTargetRemoteDir(directory);
                log += string.Format(" Target remote dir set to {0}.\n", directory);

                string dirName = Path.GetFileName(folderPath);

                m_connection.CreateDir(dirName);

                log += string.Format(" Successfully created new remote directory {0}.\n", dirName);

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider MkDir failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                // Whether the path is a directory is decided only by the missing extension. A
                // folder named "v1.2" is checked as a file, and a file without an extension is
                // checked as a folder.
                bool isDirectory = string.IsNullOrEmpty(Path.GetExtension(path));

                // If path points to file, parent directory is returned
                string directory = Path.GetDirectoryName(path)??path;

                if (isDirectory)
                {
                    // Score off last portion of the directory to check for
                    var dirParts = directory.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    // This drops the last component of the directory. Parts ["a","b","c"] become
                    // "a\b\", and a single part is left unchanged. The directory then holds the
                    // parent of the folder being checked.
                    if (dirParts.Length>1)
                    {
                        var sb= new System.Text.StringBuilder();
                        for (int i = 0; i < dirParts.Length - 1; i++)
                        {
                            sb.Append(string.Format("{0}\\", dirParts[i]));
                        }
                        directory = sb.ToString();
                    }

                    this.SetTargetRemoteDir(directory);
                    log += string.Format(" Target remote dir set to {0}.\n", directory);

                    // After setting the target remote dir, we can remove the last portion of the directory name if the path ends with \
                    if (path.EndsWith("\\"))
                    {
                        path = path.Substring(0, path.Length - 1);
                    }

                    log += string.Format(" Checking if remote directory {0} exists.\n", path);
                    result = m_ftpFileSystemExplorer.DirectoryExists(path);
                    
                    string existLog = (result) ? "exists" : "does not exist";
                    log += string.Format(" Remote directory {0} {1}.\n", path, existLog);
                }
                else
                {
                    log += string.Format(" Checking if remote file {0} exists.\n", path);

                    this.SetTargetRemoteDir(directory);
                    log += string.Format(" Target remote dir set to {0}.\n", directory);

                    // Only the bare file name is checked, relative to the parent directory set
                    // just above.
                    string filename = Path.GetFileName(path);
                    result = m_ftpFileSystemExplorer.FileExists(filename);

                    string existLog = (result) ? "exists" : "does not exist";
                    log += string.Format(" Remote file {0} {1}.\n", path, existLog);
                }
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Exist failed. " + ex.Message + "\n";
                // An exception is returned as false, the same value as "does not exist". Only the
                // report shows which case it was.
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
            // Delete routes a path with no extension to the recursive delete. A path containing
            // '*' deletes the dotted names in its directory that match its file name pattern. Any
            // other path deletes a single file.
            m_loadingOperationReady = false;
            string log = string.Empty;
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                string ext = Path.GetExtension(path);

                // Delete directories ending with files.
                if (string.IsNullOrEmpty(ext))
                {
                    // The recursive delete takes its own listing of path and does not use the
                    // extension test made here.
                    result = DeleteDirectoriesRecursively(path, ref log);
                }
                else
                {
                    if (path.Contains(m_asteriskChar.ToString()))
                    {
                        // The directory part is listed and the file name part, such as "*.txt",
                        // is the pattern the deleted names match.
                        result = DeleteFiles(Path.GetDirectoryName(path), Path.GetFileName(path), ref log);
                    }
                    else
                    {
                        // A single file removal waits up to two minutes for the ready event and
                        // adds half a second of delay first.
                        result = DeleteFile(path, ref log);
                    }
                }
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Delete failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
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
                // This method always throws into its own catch, so it returns false with
                // variableValue empty and reports the message.
                throw new Exception("FTP2Provider does not support IEC 61850 data point reading.");
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Read failed. " + ex.Message + "\n";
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
                // This method always fails the same way as Read, reporting the message and
                // returning false.
                throw new Exception("FTP2Provider does not support IEC 61850 data point writing.");
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Write failed. " + ex.Message + "\n";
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
            bool result;

            try
            {
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                // The rename runs inside the old file's directory. newFileName is taken as a bare
                // name, so the file stays in the same folder.
                string directory = Path.GetDirectoryName(oldFilePath);

                this.SetTargetRemoteDir(directory);
                log += string.Format(" Target remote dir set to {0}.\n", directory);

                string oldFileName = Path.GetFileName(oldFilePath);
                m_connection.Rename(oldFileName, newFileName);

                log += string.Format(" Successfully renamed remote file {0} to {1}.\n", oldFileName, newFileName);
                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider Rename failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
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
                if (m_connection == null)
                {
                    throw new NullReferenceException("Connection object is null!");
                }

                // Clear log of FTP2 (SwToolsOpenSource) library objects.
                this.ClearConnectionLog();

                // The details come from the explorer, not from m_connection. Each entry is
                // converted into the loader's own FileDetail type below.
                var fileDetailsIFileDetail = m_ftpFileSystemExplorer.GetFileDetails(path);
                var fileDetailsList = new List<FileDetail>();
                foreach (var fd in fileDetailsIFileDetail)
                {
                    fileDetailsList.Add(new FileDetail(false, fd.Modified, fd.FilePath, fd.Size));
                }
                // fileDetails is set only after every entry has converted. Any exception leaves it
                // null.
                fileDetails = fileDetailsList.ToArray();

                result = true;
            }
            catch (Exception ex)
            {
                log += "FTP2Provider GetFileDetails failed. " + ex.Message + "\n";
                result = false;
            }
            finally
            {
                // Add FTP2 connection log
                if (m_addConnectionLog)
                {
                    if (m_connection != null)
                    {
                        log += m_connection.GetLog();
                    }
                }
            }

            this.ReportInfo(log);
            return result;
        }

        /// <summary>
        /// FTP2 library file operation ready event handling logic.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_connection_FileOperationReadyEvent(object sender, FileOperationReadyEventArgs e)
        {
            // Ends the polling in WaitFileOperationToGetReady. This handler runs on whatever
            // thread the library raises the event from.
            m_loadingOperationReady = true;
        }

        /// <summary>
        /// FTP2 library list ready event handling logic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_connection_ListReadyEvent(object sender, ListReadyEventArgs e)
        {
            // Sets the same flag as the file-operation-ready handler.
            m_loadingOperationReady = true;
        }

        /// <summary>
        /// FTP2 library status event logic. Forwards status event messages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_connection_StatusEvent(object sender, StatusEventArgs e)
        {
            if (StatusEvent != null)
            {
                // The library's event arguments are passed on unchanged to this provider's
                // StatusEvent subscribers.
                StatusEvent(e);
            }
        }

        /// <summary>
        /// Forwards report event from FileIO
        /// </summary>
        /// <param name="message"></param>
        private void m_fileIO_ReportEventEvent(string message)
        {
            if (ReportEventEvent != null)
            {
                // FileIO messages go straight to subscribers. Unlike ReportEvent, they are not
                // added to EventStorage or the log file.
                ReportEventEvent(message);
            }
        }

        /// <summary>
        /// Sets whether connection data is dumped to application log.
        /// </summary>
        public bool AddConnectionLog
        {
            // Write-only, and false until it is set. It decides whether each operation's report
            // includes the connection's own log.
            set { m_addConnectionLog = value; }
        }
    }
}
