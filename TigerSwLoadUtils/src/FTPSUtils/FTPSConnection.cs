using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TigerAuthUtils;

namespace FTPSUtils
{
    /// <summary>
    /// Class for directory FTPS connection
    /// </summary>
    public class FTPSConnection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="HostIP">IP address. Allowed format is: aaa.bbb.ccc.ddd or EVT_xxx (xx is number).</param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="useOTP"></param>
        public FTPSConnection(string HostIP, string userName, string password, bool useOTP) {
            // Used verbatim as the URI host of every request. The password may later be replaced
            // by GetCredentials when OTP is in use.
            m_IP = HostIP;
            m_userName = userName;
            m_password = password;
            m_useOTP = useOTP;
        }

        const char m_asteriskChar = '*';
        string m_IP = string.Empty; // IP address
        string m_userName = string.Empty; // Username
        string m_password = string.Empty; // Password
        bool m_useOTP; // Use one time kerberos tokens
        /// <summary>
        /// Never set elsewhere in this class, so every request runs in active mode and the server
        /// connects back to this machine for data.
        /// </summary>
        bool m_usePassive = false; // Use of passive parameter
        const int m_defaultTimeout = 900000; // 15 Minute timeout
        const int m_checkConnectionTimeout = 300000; // 5 Minute timeout
    
    #region Private Methods

        /// <summary>
        /// Parses file path details from original path string.
        /// </summary>
        /// <param name="originalPath">A .Net file path string.</param>
        /// <param name="folderPath">A parsed .Net directory path string.</param>
        /// <param name="fileName">A parsed file name with extension.</param>
        private void ParseFilePath(string originalPath, out string folderPath, out string fileName) {
            try {
                folderPath = string.Empty;
                fileName = string.Empty;
                int index;
                //Get the file name string
                index = originalPath.LastIndexOf("\\");
                // The folder keeps its trailing backslash, and a path ending in a backslash gives
                // an empty file name. Example: "d:\logs\a.txt" gives "d:\logs\" and "a.txt", while
                // "d:\logs\" gives "d:\logs\" and "".
                if(index != -1){ // Is file path
                    folderPath = originalPath.Substring(0, index + 1);
                    fileName = originalPath.Substring(index + 1, originalPath.Length - (index + 1));
                }else{
                    throw new Exception("File path syntax not valid. Use absolute paths with backslashes only.");
                }
            }catch(Exception exc) {
                // Every failure, including a null path, is rethrown with this prefix in front of
                // the inner message.
                throw new Exception("Failed to parse file path. " + exc.Message);
            }
        }

        /// <summary>
        /// Checks if the path is for directory or for file.
        /// </summary>
        /// <param name="path">The path to the file or directory.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if the path is directory and False if the path is for file.</returns>
        private bool IsDirectory(string path, ref string log) {
            try {
                log += " Is " + path + " directory ... ";
                // The decision rests only on whether the text contains a dot. "v1.2" therefore
                // counts as a file and "README" as a directory, and the whole path is checked, so
                // a dot in any parent folder name also makes it a file.
                if(path.Contains(".")) {
                    log += "NO\n";
                    return false;
                }else {
                    log += "YES\n";
                    return true;
                }
            }catch(Exception e) {
                throw new Exception("Failed to check if " + path + " is directory. " + e.Message);
            }
        }

        /// <summary>
        /// Converts the file path string to the proper RFC Uri.
        /// </summary>
        /// <param name="filePath">File path string.</param>
        /// <returns>File path converted to RFC Uri.</returns>
        private string FilePathToUri(string filePath) {
            try {
                // An empty path gives an empty URI path, so the request targets the server's
                // default directory.
                if(filePath.Equals(string.Empty))
                    return string.Empty;

                string uriToReturn = string.Empty;
                // Dots, colons, slashes, backslashes and hyphens are percent-encoded so they are
                // not read as URI path syntax; all other characters pass unchanged. Example:
                // "d:\a.b" becomes "d%3A%5Ca%2Eb".
                foreach(char chr in filePath)
                    switch(chr) {
                        case '.': uriToReturn += "%2E";
                            break;
                        case ':': uriToReturn += "%3A";
                            break;
                        case '/': uriToReturn += "%2F";
                            break;
                        case '\\': uriToReturn += "%5C";
                            break;
                        case '-': uriToReturn += "%2D";
                            break;
                        default: uriToReturn += chr;
                            break;
                    }

                return uriToReturn;
            }catch(Exception e) {
                throw new Exception("Failed to convert file path " + filePath + " to URI. " + e.Message);
            }
        }

        /// <summary>
        /// Gets the file extension from file name string.
        /// </summary>
        /// <param name="fileName">File name string.</param>
        /// <returns>File extension.</returns>
        private string GetFileExtension(string fileName) {
            try {
                int startIndex;
                // Everything after the first dot is the extension. Example: "*.tar.gz" gives
                // "tar.gz". With no dot, IndexOf returns -1, the start becomes 0, and the whole
                // name is returned.
                startIndex = fileName.IndexOf('.');
                startIndex++;
                return fileName.Substring(startIndex, fileName.Length - startIndex);
            }catch(Exception e) {
                throw new Exception("Failed to get file extension from file name " + fileName + ". " + e.Message);
            }
        }

        /// <summary>
        /// Checks if file exists in the directory.
        /// </summary>
        /// <param name="dirPath">FTP(s) directory path.</param>
        /// <param name="fileName">File name to resolve if exists.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if file exists, otherwise false.</returns>
        private bool FileExist(string dirPath, string fileName, out string log) {
            // Used only for log and error text; the request lists dirPath, not this combined path.
            string filePath = Path.Combine(dirPath, fileName);
            try {
                bool itemFound = false;
                string extension = string.Empty;
                log = " Trying to resolve " + filePath + " existence.\n"; // Get parsed directory and file name
                //If filename has asterisk, search all the files with that particular extension
                if(fileName[0].Equals(m_asteriskChar)) {
                    extension = GetFileExtension(fileName);
                    log += " Searching for " + extension + " files from the directory " + dirPath + ".";
                }
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(dirPath);
                // Create an FTP(s) request for server response check
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                // With KeepAlive off, each request opens and closes its own control connection.
                // Every request therefore logs in again with whatever GetCredentials returns at
                // that moment.
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                // ServicePointManager.CertificatePolicy is static and process-wide. Each request
                // here replaces it, and it applies to every WebRequest in the process, not only
                // this connection.
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                if(ftpResponse == null) {
                    throw new Exception("Ftp response was null.");
                }
                log += " Host response: " + ftpResponse.StatusDescription + "\n";
                // Get list of items in the directory
                Stream responseStream = null;
                StreamReader streamReader = null;
                try {
                    responseStream = ftpResponse.GetResponseStream();
                    if(responseStream == null) {
                        throw new Exception("Response stream was null.");
                    }
                    streamReader = new StreamReader(responseStream,Encoding.UTF8);
                    if(streamReader != null){
                        for(string item = streamReader.ReadLine(); item != null; item = streamReader.ReadLine()) { // Find given file
                            if(extension.Equals(string.Empty)) {
                                // Without a wildcard, the listed name must equal fileName exactly,
                                // including case.
                                if(item.Equals(fileName)) {
                                    itemFound = true;
                                    break;
                                }else {
                                    continue;
                                }
                            }else {
                                // In extension search, dotless items count as directories and are
                                // skipped before the suffix test.
                                if(IsDirectory(item, ref log))
                                    continue;

                                if(item.EndsWith("." + extension)) {
                                    itemFound = true;
                                    break;
                                }else {
                                    continue;
                                }
                            }
                        }

                        if(itemFound) {
                            log += " Requested file found.\n";
                        }else {
                            log += " Requested file not found.\n";
                        }
                    }
                }finally {
                    // Closed in reverse order of creation, and also when reading throws, so the
                    // data connection is released before the error leaves this method.
                    if(streamReader != null)
                        streamReader.Close();
                    if(responseStream != null)
                        responseStream.Close();
                    if(ftpResponse != null)
                        ftpResponse.Close();
                }
                log += filePath + " existence resolved successfully.\n";
                return itemFound;
            }catch(Exception e) {
                throw new Exception("Failed to check file " + filePath + " existence. " + e.Message);
            }
        }

        /// <summary>
        /// Checks if directory exists.
        /// </summary>
        /// <param name="dirPath">FTP(s) directory path.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if directory exists, otherwise false.</returns>
        private bool DirExist(string dirPath, out string log) {
            try {
                log = " Trying to resolve directory " + dirPath + " existence.\n"; // Get parsed directory and file name
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(dirPath);
                // Create an FTP(s) request for server response check
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = null;
                try {
                    ftpResponse = (FtpWebResponse)(ftpRequest.GetResponse());
                }catch(WebException wbe) {
                    if(wbe.Response != null) {
                        FtpWebResponse response = (FtpWebResponse)wbe.Response;
                        if(response == null)
                            throw new Exception("Ftp response was null."); //Response will throw exception anyway if it is null
                        // Status 550 (ActionNotTakenFileUnavailable) is read as "directory does
                        // not exist" and returns false. Any other status code becomes an error, so
                        // false always means the server answered 550.
                        switch(response.StatusCode) {
                            case FtpStatusCode.ActionNotTakenFileUnavailable: log += " Host response: " + response.StatusDescription + "\n";
                                log += " Directory " + dirPath + " was not found.\n";
                                if(ftpResponse != null)
                                    ftpResponse.Close();
                                return false;
                            default:
                                if(ftpResponse != null)
                                    ftpResponse.Close();
                                throw new Exception("Failed to get list directory. Host response: " + response.StatusDescription);
                        }
                    }
                    throw; // No response (such as a timeout): the directory is not known to exist
                }
                if(ftpResponse != null)
                    ftpResponse.Close();
                log += " Directory " + dirPath + " found.\n";
                return true;
            }catch(Exception e) {
                throw new Exception("Failed to check directory " + dirPath + " existence. " + e.Message);
            }
        }

        /// <summary>
        /// Get network credentials based on authentication mode.
        /// </summary>
        /// <returns>Network credentials.</returns>
        private NetworkCredential GetCredentials() {
            if(m_userName == "FACTORY" && m_useOTP) { //Check for one time password only for factory account
                // Only the exact, case-sensitive user name "FACTORY" with OTP on gets a new
                // password. It replaces the stored one on every request, so a multi-request
                // operation such as a recursive delete asks for one password per request.
                m_password = TigerAuthUtilsFactory.GetOTPUtils(m_userName).CreateOTP(m_IP);
            }
            return new NetworkCredential(m_userName, m_password);
        }

        /// <summary>
        /// Delete a file.
        /// </summary>
        /// <param name="path">File path to file to delete.</param>
        /// <returns>True if file is deleted.</returns>
        private bool DeleteFile(string path, ref string log) {
            // Every request is preceded by a 500 ms pause. A recursive delete of n items costs at
            // least n × 0.5 s, plus one pause per listing.
            Thread.Sleep(500);
            log += " Trying to delete " + path + ".\n";
            try {
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(path);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                log += " Host response: " + ftpResponse.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader streamReader = null;
                try {
                    responseStream = ftpResponse.GetResponseStream();
                    streamReader = new StreamReader(responseStream,Encoding.UTF8);
                    if(streamReader != null) {
                        string responseBody = streamReader.ReadToEnd();
                        if(!string.IsNullOrEmpty(responseBody))
                            log += " Host response stream: " + responseBody + "\n";
                    }
                }finally {
                    if(streamReader != null)
                        streamReader.Close();
                    if(responseStream != null)
                        responseStream.Close();
                    if(ftpResponse != null)
                        ftpResponse.Close();
                }
                log += path + " deleted successfully.\n";
            }catch(Exception e) {
                log += " FTP delete file failed. " + e.Message + "\n";
                // Failures are reported through the return value and the log, never thrown, so
                // callers must check the result.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete multiple files.
        /// </summary>
        /// <param name="path">Path to directory containing files to delete.</param>
        /// <param name="pattern">File name pattern, '*' standing for any text, such as "*.txt".</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if all the matching files are deleted successfully.</returns>
        private bool DeleteFiles(string path, string pattern, ref string log) {
            try {
                string[] items = null;
                if(!GetDirectoryListing(path, ref items, ref log))
                    throw new Exception("Failed to get directory listing from " + path);

                // Stops at the first file that cannot be deleted; files deleted before it stay
                // deleted. When nothing matches, the method returns true.
                foreach(string item in items) {
                    // Regex.Escape turns '*' into "\*", which is then widened to ".*", and the
                    // pattern is anchored at both ends. Example: "*.txt" becomes "^.*\.txt$".
                    // Matching is case-sensitive, and items without a dot are never deleted here
                    // because they count as directories.
                    if(item.Contains(".") && Regex.IsMatch(item, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$")) {
                        string filePath = Path.Combine(path, item);
                        if(!DeleteFile(filePath, ref log))
                            throw new Exception("Failed to delete file " + filePath);
                    }
                }
                return true;
            }catch(Exception e) {
                log += "Failed to delete multiple files. " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Delete a directory.
        /// </summary>
        /// <param name="path">File path to directory to delete.</param>
        /// <returns>True if directory is deleted.</returns>
        private bool DeleteDirectory(string path, ref string log) {
            Thread.Sleep(500);
            log += " Trying to delete " + path + ".\n";
            try {
                // If path contains '\' at the end remove it
                if(path.EndsWith("\\"))
                    path = path.Substring(0, path.Length - 1);
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(path);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.RemoveDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                log += " Host response: " + ftpResponse.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader streamReader = null;
                try {
                    responseStream = ftpResponse.GetResponseStream();
                    streamReader = new StreamReader(responseStream,Encoding.UTF8);
                    if(streamReader != null) {
                        string responseBody = streamReader.ReadToEnd();
                        if(!string.IsNullOrEmpty(responseBody))
                            log += "Host response stream: " + responseBody + "\n";
                    }
                }finally {
                    if(streamReader != null)
                        streamReader.Close();
                    if(responseStream != null)
                        responseStream.Close();
                    if(ftpResponse != null)
                        ftpResponse.Close();
                }
                log += path + " deleted successfully.\n";
            }catch(Exception e) {
                log += " FTP delete file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete directories recursively.
        /// </summary>
        /// <param name="path">File path to directory (root for next sub directories) to delete.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if directories are deleted.</returns>
        private bool DeleteDirectoriesRecursively(string path, ref string log) {
            try {
                string[] items = null;
                if(!GetDirectoryListing(path, ref items, ref log))
                    throw new Exception("Failed to get directory listing.");

                List<string> directories = new List<string>();
                foreach(string item in items) {
                    // The split uses the same dot rule as IsDirectory: an item with a dot is
                    // deleted as a file, and any other non-empty item is recursed into as a
                    // directory. Empty entries come from an empty listing and are skipped.
                    if(item.Contains(".")) {
                        string filePath = Path.Combine(path, item);
                        if(!DeleteFile(filePath, ref log))
                            throw new Exception("Failed to delete file " + filePath);
                    }else if(!string.IsNullOrEmpty(item)) {
                        directories.Add(item);
                    }
                }

                // Order matters. Files go first, then each subdirectory depth-first, then the
                // directory itself, so RemoveDirectory only runs on a directory this call has
                // already emptied. The first failure stops everything, and items already deleted
                // stay deleted.
                if(directories.Count > 0) {
                    foreach(string dir in directories) {
                        string subDirPath = Path.Combine(path, dir);
                        if(!DeleteDirectoriesRecursively(subDirPath, ref log)) {
                            throw new Exception("Failed to delete directories recursively in " + path);
                        }
                    }
                    // A path ending in ":\" is a drive root such as "d:\". Its contents are
                    // removed but the root itself is never passed to RemoveDirectory. Both
                    // branches below keep this rule.
                    if(!path.EndsWith(":\\")) {
                        if(!DeleteDirectory(path, ref log))
                            throw new Exception("Failed to delete directory " + path);
                    }
                } else if(!path.EndsWith(":\\")) { // No sub directories found; a drive root stays
                    if(!DeleteDirectory(path, ref log))
                        throw new Exception("Failed to delete directory " + path);
                }

                return true;
            }catch(Exception e) {
                log += "Failed to delete directories recursively. " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Get listing of items in a directory.
        /// </summary>
        /// <param name="path">Directory path to retrieve items from.</param>
        /// <param name="items">Array of items in a directory.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if list is retrieved, otherwise false.</returns>
        private bool GetDirectoryListing(string path, ref string[] items, ref string log) {
            Thread.Sleep(500);
            StringBuilder itemsBuilder = null;
            log += " Retrieving directory listing from " + path + ".\n";
            try {
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(path);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                log += " Host response: " + ftpResponse.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader streamReader = null;
                try {
                    responseStream = ftpResponse.GetResponseStream();
                    streamReader = new StreamReader(responseStream,Encoding.UTF8);
                    if(streamReader != null) {
                        log += " Host response stream:\n";
                        itemsBuilder = new StringBuilder();
                        string lineOfText = streamReader.ReadLine();
                        while(lineOfText != null) {
                            log += lineOfText + "\n";
                            itemsBuilder.Append(lineOfText);
                            itemsBuilder.Append("\n");
                            lineOfText = streamReader.ReadLine();
                        }
                        // Every appended line ends in '\n', so this removes only the final
                        // separator and does not add a trailing empty item. Example:
                        // "a.txt\nsub\n" becomes "a.txt\nsub".
                        if(itemsBuilder.Length > 0)
                            itemsBuilder.Remove(itemsBuilder.ToString().LastIndexOf('\n'),1);
                    }
                }finally {
                    if(streamReader != null)
                        streamReader.Close();
                    if(responseStream != null)
                        responseStream.Close();
                    if(ftpResponse != null)
                        ftpResponse.Close();
                }
                log += " File list retrieved successfully from " + path + " .\n";
            }catch(Exception e) {
                log += " Failed to get file list from " + path + " . " + e.Message + "\n";
                items = null;
                itemsBuilder = null; // No partial list
            }
            if(itemsBuilder != null) {
                // An empty listing still yields an array of one empty string, never zero items.
                // Callers must skip empty entries, as DeleteDirectoriesRecursively does. Example:
                // "a.txt\nsub" splits to ["a.txt", "sub"].
                items = itemsBuilder.ToString().Split('\n');
                return true;
            }
            items = null;
            return false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Checks if there is a connection to the FTP(s) server.
        /// </summary>
        /// <param name="log">Operation log</param>
        /// <returns>True if connection status is good, otherwise false.</returns>
        public bool CheckConnection(out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            // The check lists this fixed directory. A server without "d:\bootloader\" fails the
            // check even when login succeeds.
            string directory = "d:\\bootloader\\";
            try {
                log += "Checking FTP connection...\n";
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(directory);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.KeepAlive = false;
                // Both the connect and the read/write phases of the probe are capped at 5 minutes
                // (300000 ms).
                ftpRequest.Timeout = m_checkConnectionTimeout;
                ftpRequest.ReadWriteTimeout = m_checkConnectionTimeout;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = null;
                try {
                    ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                }catch(WebException wbe) {
                    if(wbe.Response != null) {
                        FtpWebResponse response = (FtpWebResponse)wbe.Response;
                        if(response == null)
                            throw new Exception("Ftp response was null."); //Response will throw exception anyway if it is null

                        // A 550 here means the server answered but the probe directory is missing;
                        // this is reported as a failed check. Other status codes are raised and
                        // caught below, so they also end in false.
                        switch(response.StatusCode) {
                            case FtpStatusCode.ActionNotTakenFileUnavailable: log += " Host response: " + response.StatusDescription + "\n";
                                log += " Directory " + directory + " was not found.\n";
                                log += " FTP connection check failed!\n";
                                if(ftpResponse != null)
                                    ftpResponse.Close();
                                return false;
                            default:
                                if(ftpResponse != null)
                                    ftpResponse.Close();
                                throw new Exception("Failed to get list from directory " + directory + ". Status code: " + response.StatusCode.ToString() +
                                    ". Host response: " + response.StatusDescription);
                        }
                    }
                    throw; // No response (unreachable host, timeout): the check fails
                }
                if(ftpResponse != null)
                    ftpResponse.Close();
                log += " Directory " + directory + " found.\n";
                log += " FTP connection check succeeded!\n";
                return true;
            }catch(Exception e) {
                log += " FTP connection check failed. " + e.Message + "\n";
                // This method never throws. Every failure returns false, with the reason in the
                // log.
                return false;
            }
        }

        /// <summary>
        /// Uploads file to the FTP(s) server.
        /// </summary>
        /// <param name="file">File bytes to upload to the server.</param>
        /// <param name="filePath">File path for the file to upload to the server.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if file uploaded successfully.</returns>
        public bool UploadFile(byte[] file, string filePath, out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                log += "Uploading file " + filePath + ".\n";
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(filePath); ;
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
                ftpRequest.UseBinary = true;
                // A null file throws here and is reported as false. The declared length equals the
                // bytes written below.
                ftpRequest.ContentLength = file.Length;
                ftpRequest.Proxy = null;
                ftpRequest.KeepAlive = false;
                ftpRequest.Timeout = m_defaultTimeout;
                ftpRequest.ReadWriteTimeout = m_defaultTimeout;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                using(Stream requestStream = ftpRequest.GetRequestStream()) { // Important! Closing it, also when the write fails, ends the upload
                    requestStream.Write(file, 0, file.Length);
                }
                log += " Upload succeeded.\n";
            }catch(Exception e) {
                log += "FTP upload file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads file from the FTP(s) server.
        /// </summary>
        /// <param name="file">File bytes. Populated with the data after the download is complete.</param>
        /// <param name="filePath">File path of file to download from the server.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if the file is downloaded successfully.</returns>
        public bool DownloadFile(out byte[] file, string filePath, out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                log += "Downloading file " + filePath + ".\n";
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(filePath);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.KeepAlive = false;
                ftpRequest.Timeout = m_defaultTimeout;
                ftpRequest.ReadWriteTimeout = m_defaultTimeout;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();

                int responseLen = 1;
                int buffSize = 1024;
                List<byte[]> respBytesList = new List<byte[]>();
                byte[] respBytes;
                byte[] respBytesTemp;
                using(WebResponse ftpResponse = ftpRequest.GetResponse()) { // Closed also when a read fails
                    Stream responseStream = ftpResponse.GetResponseStream();
                    do {
                        respBytes = new byte[buffSize];
                        responseLen = responseStream.Read(respBytes, 0, respBytes.Length);
                        // A short read does not mean the end of the stream. Only a read of 0 ends
                        // the loop. Short chunks are trimmed so that summing the lengths gives the
                        // exact size. Example: 2500 bytes may arrive as 1024, 1024, 452 and then
                        // 0, giving four arrays, the last one empty.
                        if(responseLen < buffSize) {
                            respBytesTemp = new byte[responseLen];
                            Array.Copy(respBytes, respBytesTemp, respBytesTemp.Length);
                            respBytes = respBytesTemp;
                        }
                        respBytesList.Add(respBytes);
                    }
                    while(responseLen != 0);
                }

                // Count all the bytes
                int respLen = 0;
                // Two passes: first total the chunk lengths, then copy each chunk in order into
                // one array of exactly that size.
                foreach(byte[] item in respBytesList) {
                    respLen += item.Length;
                }
                int copyTo = 0;
                file = new byte[respLen];
                // Format returing array
                foreach(byte[] item in respBytesList) {
                    Array.Copy(item, 0, file, copyTo, item.Length);
                    copyTo += item.Length;
                }
                log += " Download succeeded.\n";
            }catch(Exception e) {
                log += "FTP download file failed. " + e.Message + "\n";
                // On any failure the caller gets null, never a partial buffer.
                file = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delets a file or a directory on the server.
        /// </summary>
        /// <param name="path">File path to file/directory to delete.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if file/directory is deleted.</returns>
        public bool Delete(string path, out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                // Dispatch uses the dot rule on the whole path. A dotless path is deleted
                // recursively as a directory. A dotted path containing '*' is a pattern delete.
                // Anything else is a single file. "d:\logs\*" has no dot, so it takes the
                // directory branch with a literal "*".
                if(IsDirectory(path, ref log)) {
                    return DeleteDirectoriesRecursively(path, ref log);
                } else {
                    if(path.Contains(m_asteriskChar.ToString())) {
                        // Split at the last backslash. Example: "d:\logs\*.txt" gives directory
                        // "d:\logs" and pattern "*.txt". Without a backslash, Substring(0, -1)
                        // throws and the error below is raised.
                        return DeleteFiles(path.Substring(0, path.LastIndexOf('\\')), path.Substring(path.LastIndexOf('\\') + 1), ref log);
                    } else {
                        return DeleteFile(path, ref log);
                    }
                }
            }catch(Exception e) {
                // The helpers report failure as false, so this is reached only by errors raised
                // here, such as a null path or a wildcard path without a backslash.
                throw new Exception("Failed to delete " + path + " Exception: " + e.Message + "\n");
            }
        }

        /// <summary>
        /// Creates a new directory on the server.
        /// </summary>
        /// <param name="dirPath">FTP(s) directory path directory to create.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if directory is created.</returns>
        public bool MkDir(string dirPath, out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                log += "Creating new directory " + dirPath + ".\n";
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(dirPath);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                Stream responseStream = ftpResponse.GetResponseStream();
                // The response stream is closed before the response that owns it.
                responseStream.Close();
                ftpResponse.Close();
                log += " Directory creating succeeded.\n";
            }catch(Exception e) {
                log += "FTP make dir failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if file/directory exists.
        /// </summary>
        /// <param name="path">File path to file/directory to check existence for.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if file/directory exists.</returns>
        public bool Exist(string path, out string log) {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                // Split the absolute path to parts
                string dirPath = string.Empty;
                string fileName = string.Empty;
                ParseFilePath(path, out dirPath, out fileName);
                // Handle file/directory check
                if(!fileName.Equals(string.Empty)) {
                    return this.FileExist(dirPath, fileName, out log);
                }else {
                    return this.DirExist(dirPath, out log);
                }
            }catch(Exception e) {
                // Unlike the other public operations, this one throws on failure instead of
                // returning false. A false return always means the server answered that the target
                // is absent.
                throw new Exception("Failed to resolve target " + path + " existence. " + e.Message + "\n");
            }
        }

        /// <summary>
        /// Renames the file.
        /// </summary>
        /// <param name="oldFilePath">Absolute file path of file to rename.</param>
        /// <param name="newFileName">New name of the file.</param>
        /// <param name="log">Operation log</param>
        /// <returns>True if the operation is successful.</returns>
        public bool Rename(string oldFilePath, string newFileName, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try {
                log += "Renaming " + oldFilePath + " to " + newFileName + ".\n";
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(oldFilePath);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                ftpRequest.Method = WebRequestMethods.Ftp.Rename;
                // The new name is sent as given; only the source path goes through FilePathToUri.
                ftpRequest.RenameTo = newFileName;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                Stream responseStream = ftpResponse.GetResponseStream();
                responseStream.Close();
                ftpResponse.Close();
                log += " Directory creating succeeded.\n";
            }catch(Exception e) {
                log += "FTP rename file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retrieves list of items in the directory.
        /// </summary>
        /// <param name="path">Directory to retrieve items from.</param>
        /// <param name="items">Array of items in a directory.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if operation is successful, otherwise false.</returns>
        public bool Dir(string path, out string[] items, out string log)
        {
            items = null;
            log = string.Empty;
            // Thin wrapper. On failure, items is null and the log holds the reason.
            return GetDirectoryListing(path, ref items, ref log);
        }

        /// <summary>
        /// Gets file details.
        /// </summary>
        /// <param name="path">Directory to retrieve items from.</param>
        /// <param name="fileDetails">Array of file details for each item in a directory.</param>
        /// <param name="log">Operation log.</param>
        /// <returns>True if operation is successful, otherwise false.</returns>
        public bool GetFileDetails(string path, out Utils.FileDetail[] fileDetails, out string log) {
            Thread.Sleep(500);
            fileDetails = null;
            log = string.Empty;
            log += " Retrieving file details from " + path + ".\n";

            try {
                // Create file path uri from FTP(s) base address
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Scheme = Uri.UriSchemeFtp;
                uriBuilder.Host = m_IP;
                uriBuilder.Path = FilePathToUri(path);
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriBuilder.Uri);
                ftpRequest.Credentials = GetCredentials();
                ftpRequest.KeepAlive = false;
                // Detailed listing. Its text is handed whole to the parser, and success depends
                // only on whether the parser returns a non-null array.
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.UsePassive = m_usePassive;
                ftpRequest.EnableSsl = true;
                ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                log += " Host response: " + ftpResponse.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader streamReader = null;
                try {
                    responseStream = ftpResponse.GetResponseStream();
                    streamReader = new StreamReader(responseStream,Encoding.UTF8);
                    if(streamReader != null) {
                        string sResponse = streamReader.ReadToEnd();
                        fileDetails = Utils.FileDetailParser.GetFileDetails(sResponse);
                    }
                }finally {
                    if(streamReader != null)
                        streamReader.Close();
                    if(responseStream != null)
                        responseStream.Close();
                    if(ftpResponse != null)
                        ftpResponse.Close();
                }
                log += " File details retrieved successfully from " + path + " .\n";
            } catch(Exception e) {
                log += " Failed to get file details from " + path + " . " + e.Message + "\n";
                fileDetails = null;
            }
            // Any exception leaves fileDetails null, so true means the parser produced an array.
            if(fileDetails != null)
                return true;
            return false;
        }
        #endregion
    }
    /// <summary>
    /// Certificate policy that accepts a server certificate only when the problem code passed in is
    /// zero, and rejects it otherwise.
    /// </summary>
    public class TrustAllCertificatePolicy : ICertificatePolicy
    {
        public TrustAllCertificatePolicy() {}
        public bool CheckValidationResult(ServicePoint sp, System.Security.Cryptography.X509Certificates.X509Certificate cert, WebRequest req, int problem) {
            return problem == 0; // Only what the platform's own validation accepts
        }
    }
}
