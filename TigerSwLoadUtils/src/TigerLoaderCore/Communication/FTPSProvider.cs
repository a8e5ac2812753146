/*
 * Wraps an explicit-SSL FTP connection behind the ICommunication interface so callers can upload,
 * download, list, create, rename and delete remote entries by path. Open must run first: it builds
 * the connection from FTPSettings, wires its events, checks the certificate, checks that the
 * connection is online and logs in, and any failure closes it again. Each later operation checks
 * the connection, makes the path's parent the remote working directory, runs one command and
 * reports progress through ReportEvent, which stores, writes and raises each message. Transfers
 * and file removes are asynchronous: they clear m_loadingOperationReady, the file-operation-ready
 * handler sets it, and WaitFileOperationToGetReady polls it. The public operations report errors
 * and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.IO;
using FTPUtils.Utils;
using TigerAuthUtils;
using TigerLoaderCore.EventCore;
using Path = TigerLoaderCore.Communication.DevicePath;
using FileDetail = FTPUtils.Utils.FileDetail;
using IFileDetail = DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces.IFileDetail;

namespace TigerLoaderCore.Communication
{
    internal class FTPSProvider : ICommunication
    {
        /// <summary>
        /// Marks a wildcard delete path in Delete; a path that contains it is handed to DeleteFiles
        /// as a name pattern.
        /// </summary>
        private const char m_asteriskChar = '*';

        /// <summary>
        /// The connection created by Open and set to null by Close; each file operation refuses to
        /// run while it is null.
        /// </summary>
        private IFTP m_connection;

        /// <summary>
        /// Framework-side settings built in Open from the IP and port of m_settings, always with
        /// explicit SSL, and passed to the connection factory.
        /// </summary>
        private ISettings m_iSettings;

        /// <summary>
        /// The caller's settings from the last Open that got past the type check; they supply the
        /// credentials and the transfer timeout.
        /// </summary>
        private FTPSettings m_settings;

        private IO.FileIO m_fileIO;

        private DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces.IFileSystemExplorer m_ftpFileSystemExplorer;

        /// <summary>
        /// Completion flag for asynchronous file operations: it is cleared before a command starts,
        /// set by the file-operation-ready handler and polled by WaitFileOperationToGetReady. It
        /// must be cleared before the command, or a flag left true by an earlier operation would
        /// end the wait at once.
        /// </summary>
        private bool m_loadingOperationReady;

        /// <summary>
        /// When true, the finally block of each operation reports the connection's own log as an
        /// info event.
        /// </summary>
        private bool m_addConnectionLog;

        public FTPSProvider(string handle)
        {
            Handle = handle;
        }

        #region Events

        /// <summary>
        /// Event inherited from ICommunication.
        /// </summary>
        public event ReportEventEventHandler ReportEventEvent;

        /// <summary>
        /// All messages of this class pass through here: the event is kept in EventStorage, written
        /// to the output log file and then raised to subscribers in its string form, so all three
        /// get the same text.
        /// </summary>
        private void ReportEvent(string message, EventType type)
        {
            var e = new LoaderEvent(message, type);
            EventStorage.AddEvent(e);
            LogFileWriter.WriteLineToOutputFile(e.ToString());
            if (ReportEventEvent != null)
                ReportEventEvent(e.ToString());
        }

        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }

        private void ReportWarning(string message)
        {
            ReportEvent(message, EventType.Warning);
        }

        private void ReportError(string message)
        {
            ReportEvent(message, EventType.Error);
        }

        /// <summary>
        /// Event inherited from ICommunication, forwarded from FTP.
        /// </summary>
        public event AcceptCertificateEventHandler AcceptCertificateEvent;

        /// <summary>
        /// Event inherited from ICommunication, forwarded from FTP.
        /// </summary>
        public event StatusEventHandler StatusEvent;

        #endregion

        #region File operations

        /// <summary>
        /// Moves to root, then into the file's directory, and removes the bare file name, so the
        /// change into workingDir always starts from the root directory. The flag is cleared before
        /// the half-second pause and the remove, so only the ready event of this remove ends the
        /// two-minute wait. A timeout or a server error is reported and gives false instead of an
        /// exception.
        /// </summary>
        private bool DeleteFile(string path)
        {
            m_loadingOperationReady = false;
            Thread.Sleep(500);
            ReportInfo(string.Format("Trying to delete {0}", path));
            try
            {
                string workingDir = Path.GetDirectoryName(path);
                m_connection.ChangeDir("/");
                m_connection.ChangeDir(workingDir);
                string fileName = Path.GetFileName(path);
                m_connection.RemoveFile(fileName);
                WaitFileOperationToGetReady(120000); // Timeout 2 minutes
                ReportInfo(string.Format("{0} deleted successfully.", path));
            }
            catch (Exception e)
            {
                ReportError(string.Format("Failed to delete {0}. Exception: {1}", path, e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes only the entries of the listing whose names contain a dot and match pattern
        /// ('*' any characters, '?' one). Names without a dot are treated as folders and skipped.
        /// </summary>
        private bool DeleteFiles(string path, string pattern)
        {
            try
            {
                string[] directoryContent = m_ftpFileSystemExplorer.GetDirectories(path);
                // Builds an anchored, case-insensitive regex from the wildcard: Escape turns '*'
                // and '?' into '\*' and '\?', which are then replaced by '.*' and '.'. For
                // example, *.B?N becomes ^.*\.B.N$, which matches app.bin but not app.bin.bak.
                Regex namePattern = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                foreach (string item in directoryContent)
                {
                    // The dot test looks at the whole listed entry, while the pattern is matched
                    // only against its file name part.
                    if (item.Contains(".") && namePattern.IsMatch(Path.GetFileName(item)))
                    {
                        string file = Path.Combine(path, item);
                        // The first file that fails ends the loop through the catch below, so
                        // later matching files are left in place and false is returned.
                        if (!DeleteFile(file)) throw new Exception("Failed to delete file " + file);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("Failed to delete multiple files. Exception: {0}", e.Message));
                return false;
            }
        }

        /// <summary>
        /// Deletes everything in the explorer's listing of path in two passes: first each entry
        /// with an extension is removed as a file, then the list is walked backwards and each entry
        /// without an extension is removed as a directory if it still exists. Files go first
        /// because FTP servers commonly refuse to remove a directory that still holds files. Any
        /// exception stops the work where it is, reports it and returns false, leaving entries
        /// already removed gone.
        /// </summary>
        private bool DeleteDirectoriesRecursively(string path)
        {
            try
            {
                // Get directory listing recursively
                string[] directoryContent = m_ftpFileSystemExplorer.GetDirectories(path);
                ReportInfo(string.Format("Successfully downloaded directory listing from {0}.", path));
                List<string> items = new List<string>(directoryContent);

                // Return to root folder
                m_connection.ChangeDir("/");
                ReportInfo(string.Format("Target remote dir changed to root."));

                foreach (string item in items)
                {
                    string ext = Path.GetExtension(item);
                    if (!string.IsNullOrEmpty(ext))
                    {
                        string workingDir = Path.GetDirectoryName(item);
                        // Optimization. Change working directory only if it needs to be changed.
                        string currentDir = m_connection.CurrentDir();
                        if (currentDir != workingDir)
                        {
                            m_connection.ChangeDir("/");
                            m_connection.ChangeDir(workingDir);
                        }
                        // Cleared just before each remove so that the wait below cannot be ended
                        // by the previous file's ready event; each wait allows up to two minutes
                        // and a timeout ends the whole delete.
                        m_loadingOperationReady = false;
                        m_connection.RemoveFile(item);
                        WaitFileOperationToGetReady(120000); // Timeout 2 minutes
                        ReportInfo(string.Format("Successfully deleted remote file {0}.", item));
                    }
                }

                // Return to root folder
                m_connection.ChangeDir("/");
                ReportInfo(string.Format("Target remote dir changed to root."));

                // Reverse the item list and remove last directories first
                items.Reverse();
                foreach (string item in items)
                {
                    string ext = Path.GetExtension(item);
                    if (string.IsNullOrEmpty(ext))
                    {
                        // Change working directory
                        string workingDir = Path.GetDirectoryName(item);
                        m_connection.ChangeDir("/");
                        m_connection.ChangeDir(workingDir);

                        // Form directory address and remove
                        string directory = Path.GetFileName(item);
                        // The check uses the bare folder name in the parent just made current; a
                        // folder that is already gone is skipped instead of failing the delete.
                        if (m_ftpFileSystemExplorer.DirectoryExists(directory))
                        {
                            m_connection.RemoveDir(directory);
                            ReportInfo(string.Format("Successfully deleted remote folder {0}.", directory));
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("Failed to delete directories recursively. Exception: {0}", e.Message));
                return false;
            }
        }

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
            catch (Exception e)
            {
                log += " Failed to delete directory. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The comparison is a plain string match, so two spellings of the same directory still
        /// cause a root-then-target change; when the strings match no command is sent.
        /// </summary>
        private void SetTargetRemoteDir(string targetRemoteDir)
        {
            // Optimization. Change working directory only if it needs to be changed.
            string currentRemoteDir = m_connection.CurrentDir();
            if (currentRemoteDir != targetRemoteDir)
            {
                m_connection.ChangeDir("/");
                m_connection.ChangeDir(targetRemoteDir);
            }
        }

        /// <summary>
        /// Polls the completion flag every 100 ms and throws once the slept total reaches the
        /// timeout. With 120000 ms that is up to 1200 polls, and the message shows 120000/60000 = 2
        /// minutes; the integer division drops any part of a minute, so 90000 ms is shown as 1.
        /// </summary>
        private void WaitFileOperationToGetReady(Int32 timeoutMilliseconds)
        {
            Int32 sleepMilliseconds = 100;
            Int32 sleepTotalMiliseconds = 0;
            while (!m_loadingOperationReady)
            {
                Thread.Sleep(sleepMilliseconds);
                sleepTotalMiliseconds += sleepMilliseconds;
                if (sleepTotalMiliseconds >= timeoutMilliseconds)
                    throw new Exception(string.Format("File operation not ready in {0} minutes!",
                        (timeoutMilliseconds/60000).ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Runs at the start of each operation so that the connection log reported in that
        /// operation's finally block begins with it; without a connection nothing happens.
        /// </summary>
        private void ClearConnectionLog()
        {
            if (m_connection != null)
            {
                m_connection.ClearLog();
                ReportInfo("Connection log cleared.");
            }
        }

        /// <summary>
        /// Write-only switch for m_addConnectionLog; it is read again in each finally block, so it
        /// can be changed between calls.
        /// </summary>
        public bool AddConnectionLog
        {
            set { m_addConnectionLog = value; }
        }

        #region ICommunication interface functions

        /// <summary>
        /// Key of this connection in CommunicationManager: Open creates the FTP communication under
        /// it and Close removes it.
        /// </summary>
        public string Handle { get; private set; }

        /// <summary>
        /// Returns the connection's Online state after reporting it. A null connection or any
        /// exception is reported as an error and also gives false, so false alone does not tell
        /// offline from failure.
        /// </summary>
        public bool CheckConnection()
        {
            var ret = false;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Is FTP online?
                ret = m_connection.Online;
                string onlineText = string.Empty;
                if (ret) onlineText = "online";
                else onlineText = "offline";
                ReportInfo(string.Format("Connection check successful, connection is {0}.", onlineText));
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider CheckConnection failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }

            return ret;
        }

        /// <summary>
        /// Order matters: the events are wired before Connect, the certificate is checked before
        /// login, and login happens only after the online check passes. Any exception, and a
        /// certificate that is not valid, closes the connection.
        /// </summary>
        public bool Open(object settings)
        {
            bool ret = false;
            try
            {
                ClearConnectionLog();

                // Settings check
                if (settings != null)
                {
                    // Anything that is not this namespace's FTPSettings is rejected before
                    // m_settings and m_iSettings are replaced.
                    if (!(settings is FTPSettings))
                        throw new Exception("Invalid settings. Only FTP settings are allowed here.");
                }
                else
                    throw new Exception("Settings object was null.");
                m_settings = (FTPSettings) settings;
                // Only IP and Port are carried over, and the security mode is fixed to explicit
                // SSL whatever the caller asked; the credentials stay in m_settings for the login
                // step.
                m_iSettings = new DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings.FTPSettings(m_settings.IP,
                    DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes.SecurityMode.ExplicitSSL) { Port = m_settings.Port };

                // FTP handle
                m_connection = CommunicationManager.CreateFTPCommunication(Handle, m_iSettings);
                ReportInfo(string.Format("FTPS communication created."));

                // Event subscriptions
                m_connection.CertificateValidationEvent += m_connection_CertificateValidationEvent;
                // This handler is what sets m_loadingOperationReady; without it every transfer and
                // file remove would run into its timeout.
                m_connection.FileOperationReadyEvent += m_connection_FileOperationReadyEvent;
                m_connection.StatusEvent += m_connection_StatusEvent;

                // Connect. Multiple initializing events are listened to in the above file.
                m_connection.Connect();

                // Check SSL
                if (m_connection.SSLCertificateValid == true)
                {
                    ReportInfo(string.Format("FTPS communication connected."));
                }
                else if (m_connection.SSLCertificateValid == null)
                {
                    // A null flag means no certificate could be obtained or validated; this path
                    // closes and returns false without going through the catch below.
                    ReportError(string.Format("Failed to get or validate SSL certificate."));
                    Close();
                    return false;
                }
                else if (m_connection.SSLCertificateValid == false)
                {
                    // A false flag means a certificate was checked and rejected; it is reported
                    // only as a warning but still closes the connection and fails Open.
                    ReportWarning(string.Format("SSL certificate is not valid."));
                    Close();
                    return false;
                }

                // Online check
                if (m_connection.Online)
                {
                    ReportInfo(string.Format("FTPS communication online."));
                }
                else
                {
                    // Throwing sends control to the catch, which reports the error and closes the
                    // connection.
                    throw new Exception("FTPS not online.");
                }

                // File explorer
                m_ftpFileSystemExplorer = new FtpFileSystemExplorer(m_connection);

                // User login
                string user = m_settings.UserName;
                string password = m_settings.Password;
                if (m_settings.UseOTP)
                {
                    // With UseOTP the stored password is not used; a one-time password created for
                    // this user and the device IP is sent instead.
                    password = TigerAuthUtilsFactory.GetOTPUtils(user).CreateOTP(m_settings.IP);
                }
                m_connection.AuthenticateUser(user, password);
                if (m_connection.UserLoggedIn)
                {
                    ReportInfo(string.Format("User logged in."));
                }
                else
                {
                    throw new Exception("User not logged in.");
                }

                // Event subscriptions    
                m_fileIO = new IO.FileIO();
                // The FileIO helper is created only after a successful login; its messages go
                // straight to ReportEventEvent through the handler at the end of this class.
                m_fileIO.ReportEventEvent += m_fileIO_ReportEventEvent;
                ret = true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Open failed. Exception: {0}", e.Message));
                // Close sets m_connection to null, so after a failed Open each file operation
                // stops at the null-connection check.
                Close();
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns after the certificate checks;
                // after a failed Open the connection is already null here, and Close has reported
                // its log.
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
            return ret;
        }

        /// <summary>
        /// Reopens the connection with the given settings.
        /// </summary>
        public bool SetSettings(object settings)
        {
            try
            {
                // Open catches its own errors, so this catch only sees exceptions raised outside
                // Open's try, such as from its finally block.
                return Open(settings);
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider SetSettings failed. Exception: {0}", e.Message));
                return false;
            }
        }

        public object GetSettings()
        {
            // Returns the object last accepted by Open, or null before any Open got past the
            // settings check.
            return m_settings;
        }

        /// <summary>
        /// Always returns true: disconnect and handle-removal errors are only reported. The
        /// connection field is cleared in finally in every case, and with no connection only the
        /// closing messages are reported.
        /// </summary>
        public bool Close()
        {
            ReportInfo(string.Format("Closing FTPSProvider connection..."));
            try
            {
                if (m_connection != null)
                {
                    m_connection.Disconnect();
                    ReportInfo(string.Format("Disconnected connection."));
                    CommunicationManager.RemoveCommunication(Handle);
                    ReportInfo(string.Format("Removed communication handle {0} from communication manager.", Handle));
                }
            }
            catch (Exception e)
            {
                ReportError(string.Format("Failed to disconnect connection. Exception message: {0}",
                    e.Message));
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
                m_connection = null;
            }
            ReportInfo(string.Format("Closing FTPSProvider connection... Done."));
            return true;
        }

        /// <summary>
        /// Uploads the local sourcePath to the remote destinationPath after making the
        /// destination's directory current; WriteFile takes the remote path first. The flag is
        /// cleared before anything else so only this upload's ready event ends the wait, which is
        /// bounded by m_settings.FileTransferTimeoutMilliseconds, 600000 ms with the default
        /// settings.
        /// </summary>
        public bool Put(string sourcePath, string destinationPath)
        {
            m_loadingOperationReady = false;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Optimization. Change working directory only if it needs to be changed.
                string workingDir = Path.GetDirectoryName(destinationPath);
                SetTargetRemoteDir(workingDir);
                ReportInfo(string.Format("Target remote dir set to {0}.", workingDir));

                // Upload
                m_connection.WriteFile(destinationPath, sourcePath);
                WaitFileOperationToGetReady(m_settings.FileTransferTimeoutMilliseconds);
                ReportInfo(string.Format("Successfully uploaded local file {0} to remote location {1}.", sourcePath,
                    destinationPath));
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Put failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        /// <summary>
        /// Mirrors Put: the remote sourcePath's directory becomes current, ReadFile writes to the
        /// local destinationPath, and the same flag and timeout decide when the download counts as
        /// done.
        /// </summary>
        public bool Get(string sourcePath, string destinationPath)
        {
            m_loadingOperationReady = false;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Optimization. Change working directory only if it needs to be changed.
                string workingDir = Path.GetDirectoryName(sourcePath);
                SetTargetRemoteDir(workingDir);
                ReportInfo(string.Format("Target remote dir set to {0}.", workingDir));

                // Download
                m_connection.ReadFile(sourcePath, destinationPath);
                WaitFileOperationToGetReady(m_settings.FileTransferTimeoutMilliseconds);
                ReportInfo(string.Format("Successfully downloaded remote file {0} to local location {1}.", sourcePath,
                    destinationPath));
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Get failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        /// <summary>
        /// Only the last segment of folderPath is created, inside the parent that is entered first,
        /// so a nested path needs one call per level.
        /// </summary>
        public bool MkDir(string folderPath)
        {
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Optimization. Change working directory only if it needs to be changed.
                string workingDir = Path.GetDirectoryName(folderPath);
                SetTargetRemoteDir(workingDir);
                ReportInfo(string.Format("Target remote dir set to {0}.", workingDir));

                // Create directory
                string directory = Path.GetFileName(folderPath);
                m_connection.CreateDir(directory);
                ReportInfo(string.Format("Successfully created new remote directory {0}.", directory));
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider MkDir failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        /// <summary>
        /// A path without an extension is checked as a directory, anything else as a file. The
        /// directory check receives the whole path without a trailing backslash, while the file
        /// check receives only the file name inside its directory.
        /// </summary>
        public bool Exist(string path)
        {
            bool isDirectory;
            bool ret;
            string folderPath;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Directory path or file path?
                isDirectory = string.IsNullOrEmpty(Path.GetExtension(path));

                // Path
                folderPath = Path.GetDirectoryName(path) ?? path;

                if (isDirectory)
                {
                    // Directory. 
                    // Get last directory out of path, split by \
                    string[] dirParts = folderPath.Split(new[] {'\\'}, StringSplitOptions.RemoveEmptyEntries);
                    // When the parent has more than one backslash-separated part, all but the last
                    // are joined again with trailing backslashes: a folderPath of a\b\c becomes
                    // a\b\, while a single part such as a is kept as it is.
                    if (dirParts.Length > 1)
                    {
                        var sb = new StringBuilder();
                        for (int i = 0; i < dirParts.Length - 1; ++i)
                        {
                            sb.Append(string.Format("{0}\\",dirParts[i]));
                        }
                        folderPath = sb.ToString();
                    }

                    // Optimization. Change working directory only if it needs to be changed.
                    SetTargetRemoteDir(folderPath);
                    ReportInfo(string.Format("Target remote dir set to {0}.", folderPath));

                    // Only one trailing backslash is removed before the path is checked and
                    // reported.
                    if (path.EndsWith("\\"))
                        path = path.Substring(0, path.Length - 1);

                    // Checking an existing directory.
                    ReportInfo(string.Format("Checking if remote directory {0} exists.", path));
                    ret = m_ftpFileSystemExplorer.DirectoryExists(path);
                    string existsString = (ret) ? "exists" : "does not exist";
                    ReportInfo(string.Format("Remote directory {0} {1}.", path, existsString));
                }
                else
                {
                    ReportInfo(string.Format("Checking if remote file {0} exists.", path));
                    // File. Return value
                    SetTargetRemoteDir(folderPath);
                    ReportInfo(string.Format("Target remote dir set to {0}.", folderPath));

                    // Checking an existing file.
                    string fileName = Path.GetFileName(path);
                    // Only the bare file name is checked, relative to the directory just made
                    // current.
                    ret = m_ftpFileSystemExplorer.FileExists(fileName);
                    string existsString = (ret) ? "exists" : "does not exist";
                    ReportInfo(string.Format("Remote file {0} {1}.", path, existsString));
                }
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Exist failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }

            return ret;
        }

        /// <summary>
        /// The path is sorted by its form: no extension means a recursive directory delete, an
        /// asterisk means the dotted entries in the parent that match the file name pattern, and
        /// anything else is a single file.
        /// </summary>
        public bool Delete(string path)
        {
            m_loadingOperationReady = false;
            string ext;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Directory path or file path?
                ext = Path.GetExtension(path);
                if (string.IsNullOrEmpty(ext))
                    return DeleteDirectoriesRecursively(path);
                // Only paths that have an extension reach this test, such as dir\*.bin; the
                // directory part becomes the listing path and the file name part the pattern.
                if (path.Contains(m_asteriskChar.ToString()))
                    return DeleteFiles(Path.GetDirectoryName(path), Path.GetFileName(path));
                return DeleteFile(path);
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Delete failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        /// <summary>
        /// Always fails: variableValue stays empty, an error is reported and false is returned; the
        /// finally then reports the log string, which is still empty.
        /// </summary>
        public bool Read(string dataPoint, out string variableValue)
        {
            variableValue = string.Empty;
            var log = string.Empty;
            try
            {
                throw new Exception("FTPSProvider does not support IEC 61850 data point reading.");
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Read failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                ReportInfo(log);
            }
        }

        /// <summary>
        /// Always fails in the same way as Read: an error is reported, false is returned and the
        /// empty log string is reported in finally.
        /// </summary>
        public bool Write(string dataPoint, string data)
        {
            var log = string.Empty;
            try
            {
                throw new Exception("FTPSProvider does not support IEC 61850 data point writing.");
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Write failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                ReportInfo(log);
            }
        }

        /// <summary>
        /// The rename is sent as two bare names inside the old file's directory, which is made
        /// current first, so newFileName is taken relative to that directory.
        /// </summary>
        public bool Rename(string oldFilePath, string newFileName)
        {
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Optimization. Change working directory only if it needs to be changed.
                string workingDir = Path.GetDirectoryName(oldFilePath);
                SetTargetRemoteDir(workingDir);
                ReportInfo(string.Format("Target remote dir set to {0}.", workingDir));

                // Rename
                string oldFileName = Path.GetFileName(oldFilePath);
                m_connection.Rename(oldFileName, newFileName);
                ReportInfo(string.Format("Successfully renamed remote file {0} to {1}.", oldFileName, newFileName));
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider Rename failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        /// <summary>
        /// Lists path through the file system explorer and copies each entry's directory flag,
        /// modification time, path and size into FTPUtils FileDetail objects. On failure
        /// fileDetails stays null; an empty listing gives an empty array and true. Unlike the other
        /// operations, it does not change the working directory.
        /// </summary>
        public bool GetFileDetails(string path, out FileDetail[] fileDetails)
        {
            fileDetails = null;
            try
            {
                if (m_connection == null)
                    throw new NullReferenceException("Connection object is null!");

                ClearConnectionLog();

                // Get file details
                List<IFileDetail> details = m_ftpFileSystemExplorer.GetFileDetails(path);

                // Converted into File system explorer details
                List<FileDetail> converted = new List<FileDetail>();
                foreach (IFileDetail d in details)
                {
                    converted.Add(new FileDetail(d.IsDirectory, d.Modified, d.FilePath, d.Size));
                }
                fileDetails = converted.ToArray();
                return true;
            }
            catch (Exception e)
            {
                ReportError(string.Format("FTPSProvider GetFileDetails failed. Exception: {0}", e.Message));
                return false;
            }
            finally
            {
                if (m_addConnectionLog && m_connection != null)
                    ReportInfo(m_connection.GetLog());
            }
        }

        #endregion

        #region FTP event subscriptions

        /// <summary>
        /// Hands the connection's certificate validation arguments to subscribers of
        /// AcceptCertificateEvent; with no subscriber nothing is raised.
        /// </summary>
        private void m_connection_CertificateValidationEvent(object sender, CertificateValidationEventArgs e)
        {
            if (AcceptCertificateEvent != null)
                AcceptCertificateEvent(e);
        }

        /// <summary>
        /// The only handler wired in Open that sets the completion flag, which ends the current
        /// WaitFileOperationToGetReady loop.
        /// </summary>
        private void m_connection_FileOperationReadyEvent(object sender,
            FileOperationReadyEventArgs e)
        {
            m_loadingOperationReady = true;
        }

        private void m_connection_ListReadyEvent(object sender, ListReadyEventArgs e)
        {
            m_loadingOperationReady = true;
        }

        /// <summary>
        /// Forwards connection status updates to StatusEvent unchanged; with no subscriber they are
        /// dropped.
        /// </summary>
        private void m_connection_StatusEvent(object sender, StatusEventArgs e)
        {
            if (StatusEvent != null)
                StatusEvent(e);
        }

        /// <summary>
        /// Forwards FileIO messages straight to subscribers, without the EventStorage entry and
        /// output file line that ReportEvent adds.
        /// </summary>
        private void m_fileIO_ReportEventEvent(string message)
        {
            if (ReportEventEvent != null)
                ReportEventEvent(message);
        }

        #endregion
    }
}
