using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;

using TigerAuthUtils;
using FTPUtils.Utils;

namespace FTPUtils
{
    /// <summary>
    /// A class that establishes a connection to FTP server and enables upload, download and few other basic operations.
    /// </summary>
    public class FTPConnection
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="HostIP">The FTP host IP address.</param>
        /// <param name="userName">FTP user name to use when connecting to FTP host.</param>
        /// <param name="password">Password in string format.</param>
        /// <param name="useOTP">If true OTP algoritm is used to generate proper password.</param>
        public FTPConnection(string HostIP, string userName, string password, bool useOTP)
        {
            m_IP = HostIP;
            m_userName = userName;
            m_password = password;
            m_useOTP = useOTP;
        }

        /// <summary>
        /// Helper method that parses absolute file path to folder path and file name. File path should be absolute.
        /// Parsing is performed according to backslashes delimiters.
        /// </summary>
        /// <param name="originalPath">Original file path.</param>
        /// <param name="folderPath">Folder path.</param>
        /// <param name="fileName">File name.</param>
        private void ParseFilePath(string originalPath, out string folderPath, out string fileName)
        {
            try
            {
                folderPath = string.Empty;
                fileName = string.Empty;
                int lastIndex = originalPath.LastIndexOf("\\");
                if (lastIndex != -1)
                {
                    // The folder keeps its trailing backslash. For "c:\\logs\\a.txt", lastIndex is
                    // 7, so the folder is "c:\\logs\\" and the file is "a.txt"; a path ending in a
                    // backslash gives an empty file name.
                    folderPath = originalPath.Substring(0, lastIndex + 1);
                    fileName = originalPath.Substring(lastIndex + 1, originalPath.Length - (lastIndex + 1));
                }
                else
                {
                    // Paths without any backslash are rejected, so a relative name like "log.txt"
                    // never reaches the caller. The thrown message is wrapped once more by the
                    // catch below.
                    throw new Exception("File path syntax not valid. Use absolute paths with backslashes only.");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to parse file path. " + e.Message);
            }
        }

        /// <summary>
        /// Checks if given path is directory. If it doesn't have dot (.) it should be treated as directory.
        /// </summary>
        /// <param name="path">Path to check.</param>
        /// <param name="log">If any actions where taken this parameter will be full.</param>
        /// <returns>True if path is directory, false otherwise.</returns>
        private bool IsDirectory(string path, ref string log)
        {
            try
            {
                log = log + " Is " + path + " directory ... ";
                // The test is only whether a dot is present: "c:\\v1.2" counts as a file and
                // "c:\\README" counts as a directory. Delete and the listing filters depend on
                // this rule.
                if (path.Contains("."))
                {
                    log = log + "NO\n";
                    return false;
                }
                log = log + "YES\n";
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to check if " + path + " is directory. " + e.Message);
            }
        }

        /// <summary>
        /// Converts normal Windows file path to URI format.
        /// </summary>
        /// <param name="filePath">Path in windows format.</param>
        /// <returns>Path in URI format.</returns>
        private string FilePathToUri(string filePath)
        {
            try
            {
                // Returning early keeps an empty input as an empty URI path, so the request then
                // targets the host root.
                if (filePath.Equals(string.Empty))
                {
                    return string.Empty;
                }
                string uriPath = string.Empty;
                // The whole Windows path, backslashes included, is percent-encoded into a single
                // path segment, so the server receives the drive letter and the separators as
                // literal characters. Example: "c:\\a.b" becomes "c%3A%5Ca%2Eb".
                foreach (char ch in filePath)
                {
                    switch (ch)
                    {
                        case '.':
                        {
                            uriPath = uriPath + "%2E";
                            break;
                        }
                        case ':':
                        {
                            uriPath = uriPath + "%3A";
                            break;
                        }
                        case '/':
                        {
                            uriPath = uriPath + "%2F";
                            break;
                        }
                        case '\\':
                        {
                            uriPath = uriPath + "%5C";
                            break;
                        }
                        case '-':
                        {
                            uriPath = uriPath + "%2D";
                            break;
                        }
                        default :
                        {
                            uriPath = uriPath + ch;
                            break;
                        }
                    }
                }
                return uriPath;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to convert file path " + filePath + " to URI. " + e.Message);
            }
        }

        /// <summary>
        /// Retrieves file extension from given file name.
        /// </summary>
        /// <param name="fileName">Fine name.</param>
        /// <returns>File extension.</returns>
        private string GetFileExtension(string fileName)
        {
            try
            {
                // This uses the first dot, not the last. "a.tar.gz" yields "tar.gz", and a name
                // with no dot yields the whole name, because IndexOf returns -1 and startIndex
                // becomes 0.
                int startIndex = fileName.IndexOf('.') + 1; //start index should be after the dot
                int length = fileName.Length - startIndex;
                string extension = fileName.Substring(startIndex, length);
                return extension;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to get file extension from file name " + fileName + ". " + e.Message);
            }
        }

        /// <summary>
        /// Checks if given file exists.
        /// </summary>
        /// <param name="dirPath">Directory path.</param>
        /// <param name="fileName">File name. Pattern matching symbol (*) is supported (file extension filtering).</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if found, false otherwise.</returns>
        private bool FileExist(string dirPath, string fileName, out string log)
        {
            string filePath = Path.Combine(dirPath, fileName);
            try
            {
                bool ret = false;
                string extension = string.Empty;
                log = " Trying to resolve " + filePath + " existence.\n";
                // Wildcard mode applies only when the name starts with '*', as in "*.bin". It then
                // matches any non-directory entry ending in that extension; "a*.bin" would instead
                // be compared literally. An empty fileName would throw here, but Exist never
                // passes one.
                if (fileName[0].Equals(m_asteriskChar))
                {
                    extension = GetFileExtension(fileName);
                    log = log + " Searching for " + extension + " files from the directory " + dirPath + ".";
                }

                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(dirPath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                // NLST lists names only. The directory listing is scanned instead of querying the
                // file itself, which keeps one code path for both exact and wildcard matches.
                request.Method = "NLST";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                if (response == null)
                {
                    throw new Exception("Ftp response was null.");
                }
                log = log + " Host response: " + response.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader reader = null;
                try
                {
                    responseStream = response.GetResponseStream();
                    if (responseStream == null)
                    {
                        throw new Exception("Response stream was null.");
                    }
                    reader = new StreamReader(responseStream, Encoding.UTF8);
                    if (reader != null)
                    {
                        string line = reader.ReadLine();
                        while (line != null)
                        {
                            if (extension.Equals(string.Empty))
                            {
                                // The exact-name comparison is case-sensitive and compares against
                                // the name as returned by the server.
                                if (line.Equals(fileName))
                                {
                                    ret = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (!IsDirectory(line, ref log) && line.EndsWith("." + extension))
                                {
                                    ret = true;
                                    break;
                                }
                            } 
                            line = reader.ReadLine();
                        }
                        if (ret)
                        {
                            log = log + " Requested file found.\n";
                        }
                        else
                        {
                            log = log + " Requested file not found.\n";
                        }
                    }
                }
                finally
                {
                    // The reader, stream and response are closed in reverse order of opening, even
                    // when scanning throws.
                    if (reader != null)
                    {
                        reader.Close();
                    } 
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                log = log + filePath + " existence resolved successfully.\n";
                return ret;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to check file " + filePath +" existence. " + e.Message);
            }
        }

        /// <summary>
        /// Checks if given directory exists.
        /// </summary>
        /// <param name="dirPath">Directory path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if found, false otherwise.</returns>
        private bool DirExist(string dirPath, out string log)
        {
            try
            {
                log = " Trying to resolve directory " + dirPath + " existence.\n";
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(dirPath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "NLST";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = null;
                try
                {
                    // When the folder is missing, GetResponse throws a WebException instead of
                    // returning a status, so the status is read from the exception's response.
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException w)
                {
                    if (w.Response != null)
                    {
                        FtpWebResponse resp = (FtpWebResponse)w.Response;
                        if (resp == null)
                        {
                            throw new Exception("Ftp response was null.");
                        }
                        // Only status 550 (file unavailable) means "not found" and yields false.
                        // Any other FTP error is rethrown, as is a WebException without a response.
                        if (resp.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                        {
                            log = log + " Host response: " + resp.StatusDescription + "\n";
                            log = log + " Directory " + dirPath + " was not found.\n";
                            if (response != null)
                            {
                                response.Close();
                            }
                            return false;
                        }
                        if (response != null)
                        {
                            response.Close();
                        }
                        throw new Exception("Failed to get list directory. Host response: " + resp.StatusDescription);
                    }
                    throw;
                }
                if (response != null)
                {
                    response.Close();
                }
                log = log + " Directory " + dirPath + " found.\n";
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to check directory " + dirPath + " existence. " + e.Message);
            }
        }

        /// <summary>
        /// Retrieves network credentials for user.
        /// </summary>
        /// <returns>Network credentials for user.</returns>
        private NetworkCredential GetCredentials()
        {
            // For the FACTORY account with OTP on, a fresh one-time password is generated for this
            // host on every request and overwrites m_password. Every operation therefore logs in
            // with a new password.
            if (m_userName == "FACTORY" && m_useOTP)
            {
                m_password = TigerAuthUtilsFactory.GetOTPUtils(m_userName).CreateOTP(m_IP);
                if (string.IsNullOrEmpty(m_password))
                {
                    throw new Exception("Failed to get OTP.");
                }
            }
            return new NetworkCredential(m_userName, m_password);
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        private bool DeleteFile(string path, ref string log)
        {
            // Each public operation and each network step waits 500 ms first, which spaces out
            // consecutive connections to the device. Recursive deletes add this delay per entry.
            Thread.Sleep(500);
            log = log + " Trying to delete " + path + ".\n";
            try
            {
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(path);
                
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "DELE";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                log = log + " Host response: " + response.StatusDescription + "\n";

                Stream responseStream = null;
                StreamReader streamReader = null;
                try
                {
                    responseStream = response.GetResponseStream();
                    streamReader = new StreamReader(responseStream, Encoding.UTF8);
                    if (streamReader != null)
                    {
                        string responseString = streamReader.ReadToEnd();
                        if (!string.IsNullOrEmpty(responseString))
                        {
                            log = log + " Host response stream: " + responseString + "\n";
                        }
                    }
                }
                finally
                {
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                log = log + path + " deleted successfully.\n";
            }
            catch (Exception e)
            {
                log = log + " FTP delete file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes multiple file matching search criteria
        /// </summary>
        /// <param name="path">Path to parent directory where files need to be deleted.</param>
        /// <param name="pattern">File name pattern, '*' standing for any text, such as "*.txt".</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        private bool DeleteFiles(string path, string pattern, ref string log)
        {
            try
            {
                string[] items = null;
                // A failed listing surfaces as an exception so that the catch below turns it into
                // a false return with the log filled in.
                if (!GetDirectoryListing(path, ref items, ref log))
                {
                    throw new Exception("Failed to get directory listing from " + path);
                }
                foreach (string item in items)
                {
                    // Only dotted entries are treated as files, and of those only the ones that
                    // match the pattern are deleted.
                    if (item.Contains(".") && Regex.IsMatch(item, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$"))
                    {
                        string filePath = Path.Combine(path, item);
                        if (!DeleteFile(filePath, ref log))
                        {
                            throw new Exception("Failed to delete file " + filePath);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                log = log + "Failed to delete multiple files. " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes a directory.
        /// </summary>
        /// <param name="path">Directory path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        private bool DeleteDirectory(string path, ref string log)
        {
            Thread.Sleep(500);
            log = log + " Trying to delete " + path + ".\n";
            try
            {
                // A trailing backslash is dropped before RMD, so "c:\\tmp\\" is sent as "c:\\tmp".
                if (path.EndsWith("\\"))
                {
                    path = path.Substring(0, path.Length - 1);
                }
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(path);

                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "RMD";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                log = log + " Host response: " + response.StatusDescription + "\n";
                
                Stream responseStream = null;
                StreamReader streamReader = null;
                try
                {
                    responseStream = response.GetResponseStream();
                    streamReader = new StreamReader(responseStream, Encoding.UTF8);
                    if (streamReader != null)
                    {
                        string responseString = streamReader.ReadToEnd();
                        if (!string.IsNullOrEmpty(responseString))
                        {
                            log = log + "Host response stream: " + responseString + "\n";
                        }
                    }
                }
                finally
                {
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                log = log + path + " deleted successfully.\n";
            }
            catch (Exception e)
            {
                log = log + " FTP delete file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes a directories and it files.
        /// </summary>
        /// <param name="path">Directory path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        private bool DeleteDirectoriesRecursively(string path, ref string log)
        {
            try
            {
                string[] items = null;
                if (!GetDirectoryListing(path, ref items, ref log))
                {
                    throw new Exception("Failed to get directory listing.");
                }
                List<string> dirNames = new List<string>();
                foreach (string item in items)
                {
                    // Entries are split by the dot rule: dotted ones are deleted as files now, and
                    // the others are collected and recursed into after all files are gone, because
                    // a folder must be empty before RMD.
                    if (item.Contains("."))
                    {
                        string filePath = Path.Combine(path, item);                        
                        if (!DeleteFile(filePath, ref log))
                        {
                            throw new Exception("Failed to delete file " + filePath);
                        }
                    }
                    else
                    {
                        //collect directory names
                        dirNames.Add(item);
                    }
                }
                if (dirNames.Count > 0)
                {
                    //go trough all directories
                    foreach (string dirName in dirNames)
                    {
                        string dirPath = Path.Combine(path, dirName);
                        //delete all directories (this is recursive method)
                        if (!DeleteDirectoriesRecursively(dirPath, ref log))
                        {
                            throw new Exception("Failed to delete directories recursively in " + path);
                        }
                    }
                    //if it got till here the all sub-directories deleted
                    //and now it is time to delete the main directory
                    if (!path.EndsWith(":\\") && !DeleteDirectory(path, ref log))
                    {
                        throw new Exception("Failed to delete directory " + path);
                    }
                }
                else if (!path.EndsWith(":\\") && !DeleteDirectory(path, ref log))
                {
                    //no more sub-directories, delete this directory (a drive root stays)
                    throw new Exception("Failed to delete directory " + path);
                }
                return true;
            }
            catch (Exception e)
            {
                log = log + "Failed to delete directories recursively. " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Retrieves file list from given directory path.
        /// </summary>
        /// <param name="path">Directory path.</param>
        /// <param name="items">If operation completed this array will contain file names.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        private bool GetDirectoryListing(string path, ref string[] items, ref string log)
        {
            Thread.Sleep(500);
            StringBuilder list = null;
            log = log + " Retrieving directory listing from " + path + ".\n";
            try
            {
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(path);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "NLST";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                log = log + " Host response: " + response.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader reader = null;               
                try
                {
                    responseStream = response.GetResponseStream();
                    reader = new StreamReader(responseStream, Encoding.UTF8);
                    if (reader != null)
                    {                        
                        log = log + " Host response stream:\n";
                        list = new StringBuilder();
                        string line = reader.ReadLine();
                        while (line != null)
                        {
                            log = log + line + "\n";
                            list.Append(line);
                            list.Append("\n");
                            line = reader.ReadLine();
                        }
                        if (list.Length != 0)
                        {
                            // The trailing newline added after the last entry is removed. An empty
                            // listing leaves an empty builder, which still counts as success with
                            // zero items.
                            list.Remove(list.ToString().LastIndexOf('\n'), 1);
                        }
                    }
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                log = log + " File list retrieved successfully from " + path + " .\n";
            }
            catch (Exception e)
            {
                log = log + " Failed to get file list from " + path + " . " + e.Message + "\n";
                items = null;
                list = null;
            }
            // Success is decided by whether the listing builder was created and kept, so a read
            // that fails midway returns false, not a partial list.
            if (list != null)
            {
                items = list.ToString().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                return true;
            }
            items = null;
            return false;
        }

        /// <summary>
        /// Checks FTP connection.
        /// </summary>        
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if connection established, false otherwise.</returns>
        public bool CheckConnection(out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            string checkPath = string.Empty;
            // The FACTORY account probes "d:\\bootloader\\" and all other users probe "c:\\".
            // Listing the folder proves both that the login works and that the expected folder
            // exists.
            if (m_userName == "FACTORY")
            {
                checkPath = "d:\\bootloader\\";
            }
            else
            {
                checkPath = "c:\\";
            }
            try
            {
                log = log + string.Format("Checking FTP connection to {0} ...\n", m_IP);
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(checkPath); //check if directory exists
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.Method = "NLST";
                request.UseBinary = true;
                request.Proxy = null;
                request.KeepAlive = false;
                // A short 5 s limit applies only here, so an unreachable device fails fast.
                // Transfers use the 15-minute default instead.
                request.Timeout = m_checkConnectionTimeout;
                request.ReadWriteTimeout = m_checkConnectionTimeout;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = null;
                try
                {
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException w)
                {
                    if (w.Response != null)
                    {
                        FtpWebResponse resp = (FtpWebResponse)w.Response;
                        if (resp == null)
                        {
                            throw new Exception("Ftp response was null.");
                        }
                        if (resp.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                        {
                            log = log + " Host response: " + resp.StatusDescription + "\n";
                            log = log + " Directory " + checkPath + " was not found.\n";
                            log = log + " FTP connection check failed!\n";
                            if (response != null)
                            {
                                response.Close();
                            }
                            return false;
                        }
                        if (response != null)
                        {
                            log = log + " Closing FtpWebRequest ...";
                            response.Close();
                            log = log + " Closing FtpWebRequest ... Done.";
                        }
                        throw new Exception("Failed to get list from directory " + checkPath + ". Status code: " + resp.StatusCode + ". Host response: " + resp.StatusDescription);
                    }
                    // No response (unreachable host, timeout): the check fails.
                    throw;
                }
                if (response != null)
                {
                    response.Close();
                }
                log = log + " Directory " + checkPath + " found.\n";
                log = log + " FTP connection check succeeded!\n";
                return true;
            }
            catch (Exception e)
            {
                log = log + " FTP connection check failed. " + e.Message + " \n";
                return false;
            }
        }

        /// <summary>
        /// Uploads a file.
        /// </summary>
        /// <param name="file">File to upload.</param>
        /// <param name="filePath">File path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool UploadFile(byte[] file, string filePath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                log = log + "Uploading file " + filePath + ".\n";
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(filePath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.Method = "STOR";
                request.UseBinary = true;
                // ContentLength is set from the byte array, so the STOR stream must be written
                // with exactly file.Length bytes.
                request.ContentLength = file.Length;
                request.Proxy = null;
                request.KeepAlive = false;
                request.Timeout = m_defaultTimeout;
                request.ReadWriteTimeout = m_defaultTimeout;
                request.UsePassive = m_usePassive;
                // Closing the request stream, also when the write fails, is what completes the
                // upload. No FtpWebResponse is read, so the server's final reply is never checked.
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(file, 0, file.Length);
                }
                log = log + " Upload succeeded.\n";
            }
            catch (Exception e)
            {
                log = log + "FTP upload file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads at requested location file that is located on local PC.
        /// </summary>
        /// <param name="localFilePath">Local file path.</param>
        /// <param name="remoteFilePath">Remote file path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool UploadFile(string localFilePath, string remoteFilePath, out string log)
        {
            log = string.Empty;
            try
            {
                byte[] file = FTPUtils.Utils.FileIO.LoadFile(localFilePath);
                // The inner call creates its own log, which replaces the empty one set above. Its
                // messages are kept and the failure text is appended after them.
                if (!UploadFile(file, remoteFilePath, out log))
                {
                    throw new Exception(string.Format("Failed to upload file."));
                }
            }
            catch (Exception e)
            {
                log = log + "FTP upload file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads a file.
        /// </summary>
        /// <param name="file">Downloaded file.</param>
        /// <param name="filePath">File path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool DownloadFile(out byte[] file, string filePath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                log = log + "Downloading file " + filePath + ".\n";
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(filePath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.Method = "RETR";
                request.UseBinary = true;
                request.Proxy = null;
                request.KeepAlive = false;
                request.Timeout = m_defaultTimeout;
                request.ReadWriteTimeout = m_defaultTimeout;
                request.UsePassive = m_usePassive;
                int bytesRead = 1;
                int bufferSize = 1024;
                List<byte[]> chunksList = new List<byte[]>();
                byte[] inputBuffer;
                // The response, and with it the stream and the connection, is closed after the
                // read, also when the read fails.
                using (WebResponse response = request.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    while (bytesRead != 0)
                    {
                        inputBuffer = new byte[bufferSize];
                        bytesRead = responseStream.Read(inputBuffer, 0, inputBuffer.Length);
                        // Short reads are trimmed to their real length. The final zero-length read
                        // adds an empty chunk, which ends the loop without changing the size.
                        if (bytesRead < bufferSize)
                        {
                            byte[] tempBuffer = new byte[bytesRead];
                            Array.Copy(inputBuffer, tempBuffer, tempBuffer.Length);
                            inputBuffer = tempBuffer;
                        }
                        chunksList.Add(inputBuffer);
                    }
                }
                // The total size is the sum of the chunk lengths, so chunks of 1024, 1024 and 300
                // bytes give a 2348-byte file. An int total limits files to about 2 GB.
                int fileSize = 0;
                foreach (byte[] chunk in chunksList)
                {
                    fileSize = fileSize + chunk.Length;
                }
                int start = 0;
                file = new byte[fileSize];
                foreach (byte[] chunk in chunksList)
                {
                    Array.Copy(chunk, 0, file, start, chunk.Length);
                    start = start + chunk.Length;
                }
                log = log + " Download succeeded.\n";
            }
            catch (Exception e)
            {
                log = log + "FTP download file failed. " + e.Message + "\n";
                file = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads at requested location to local PC.
        /// </summary>
        /// <param name="localFilePath">Local file path.</param>
        /// <param name="remoteFilePath">Remote file path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool DownloadFile(string localFilePath, string remoteFilePath, out string log)
        {
            log = string.Empty;
            try
            {
                byte[] file = null;
                // The local file is written only after the whole download has succeeded, so a
                // failed transfer leaves no partial file behind.
                if (DownloadFile(out file, remoteFilePath, out log))
                {
                    try
                    {
                        FTPUtils.Utils.FileIO.SaveFile(file, localFilePath);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("Failed to save file. Exception message: {0}", e.Message));
                    }
                }
                else
                {
                    throw new Exception(string.Format("Failed to download file."));
                }
            }
            catch (Exception e)
            {
                log = log + "FTP download file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes files or directories.
        /// </summary>
        /// <param name="path">Path to delete.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool Delete(string path, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                // The order of checks matters. A dotless path is always treated as a folder and
                // deleted recursively, even if it contains '*'. Only dotted paths with '*' become
                // deletes of the parent folder's files that match the pattern.
                if (IsDirectory(path, ref log))
                {
                    return DeleteDirectoriesRecursively(path, ref log);
                }
                if(path.Contains(m_asteriskChar.ToString()))
                {
                    // The pattern and the backslash before it are split off, so "c:\\logs\\*.txt"
                    // lists "c:\\logs" (Path.GetDirectoryName splits on backslashes only on Windows).
                    return DeleteFiles(path.Substring(0, path.LastIndexOf('\\')), path.Substring(path.LastIndexOf('\\') + 1), ref log);
                }
                return DeleteFile(path, ref log);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to delete " + path + " Exception: " + e.Message + "\n");
            }
        }

        /// <summary>
        /// Creates directories.
        /// </summary>
        /// <param name="dirPath">Directory path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool MkDir(string dirPath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                log = log + "Creating new directory " + dirPath + ".\n";
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(dirPath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "MKD";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse fptRes = (FtpWebResponse)request.GetResponse();
                Stream responseStream = fptRes.GetResponseStream();
                responseStream.Close();
                fptRes.Close();
                log = log + " Directory creating succeeded.\n";
            }
            catch (Exception e)
            {
                log = log + "FTP make dir failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if file or directory exists.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if exists, false otherwise.</returns>
        public bool Exist(string path, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {                
                string folderPath = string.Empty;
                string fileName = string.Empty;
                ParseFilePath(path, out folderPath, out fileName);
                // A path ending in a backslash has an empty file name and is checked as a folder;
                // anything else is checked as a file inside its folder.
                if (!fileName.Equals(string.Empty))
                {
                    return FileExist(folderPath, fileName, out log);
                }
                return DirExist(folderPath, out log);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to resolve target " + path + " existence. " + e.Message + "\n");
            }
        }

        /// <summary>
        /// Renames file.
        /// </summary>
        /// <param name="oldFilePath">Path to file that need to be renamed.</param>
        /// <param name="newFileName">New name.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool Rename(string oldFilePath, string newFileName, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                log = log + "Renaming " + oldFilePath + " to " + newFileName + ".\n";
                // Unlike the other operations, the path here is placed in the URI without
                // percent-encoding, so Uri parsing applies to its characters. RenameTo is sent as
                // given.
                string sourceUri = @"ftp://" + m_IP + "/" + oldFilePath;
                Uri source = new Uri(sourceUri);
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(source);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "RENAME";
                request.RenameTo = newFileName;
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                responseStream.Close();
                response.Close();
                log = log + " Renaming succeeded.\n";
            }
            catch (Exception e)
            {
                log = log + "FTP rename file failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retrieves file details for given path.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="items">Array of file names that are in path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool Dir(string path, out string[] items, out string log)
        {
            items = null;
            log = string.Empty;
            return GetDirectoryListing(path, ref items, ref log);
        }

        /// <summary>
        /// Retrieves file details.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="fileDetails">Reference to list of FileDetails objects.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool GetFileDetails(string path, out FileDetail[] fileDetails, out string log)
        {
            Thread.Sleep(500);
            fileDetails = null;
            log = string.Empty;
            log = log + " Retrieving file details from " + path + ".\n";
            try
            {
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(path);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                request.Method = "LIST";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                log = log + " Host response: " + response.StatusDescription + "\n";
                Stream responseStream = null;
                StreamReader reader = null;
                try
                {
                    responseStream = response.GetResponseStream();
                    reader = new StreamReader(responseStream, Encoding.UTF8);
                    if (reader != null)
                    {
                        string listing = reader.ReadToEnd();
                        fileDetails = FileDetailParser.GetFileDetails(listing);
                    }
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                log = log + " File details retrieved successfully from " + path + " .\n";
            }
            catch (Exception e)
            {
                log = log + " Failed to get file details from " + path + " . " + e.Message + "\n";
                fileDetails = null;
            }
            // Success means the parser returned an array. A parser result of null is reported as
            // failure even though the LIST request worked.
            if (fileDetails != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes remote directory to new directory path.
        /// </summary>
        /// <param name="directoryPath">New directory path.</param>
        /// <param name="log">If any actions where taken, this paramater will be full.</param>
        /// <returns>True if operation completed successfully, false otherwise.</returns>
        public bool ChangeDirectory(string directoryPath, out string log)
        {
            Thread.Sleep(500);
            log = string.Empty;
            try
            {
                log = log + "Changing remote directory to " + directoryPath + ".\n";
                UriBuilder ub = new UriBuilder();
                ub.Scheme = Uri.UriSchemeFtp;
                ub.Host = m_IP;
                ub.Path = FilePathToUri(directoryPath);
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ub.Uri);
                request.Credentials = GetCredentials();
                request.KeepAlive = false;
                // No directory change is made; the folder is only listed to confirm it is
                // reachable. Every request uses an absolute path built from m_IP and does not
                // depend on a current directory.
                request.Method = "NLST";
                request.UseBinary = true;
                request.Proxy = null;
                request.UsePassive = m_usePassive;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                responseStream.Close();
                response.Close();
                log = log + " Changing remote directory succeeded.\n";
            }
            catch (Exception e)
            {
                log = log + "FTP change directory failed. " + e.Message + "\n";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Host IP
        /// </summary>
        private string m_IP = string.Empty;

        /// <summary>
        /// User name.
        /// </summary>
        private string m_userName = string.Empty;

        /// <summary>
        /// Password.
        /// </summary>
        private string m_password = string.Empty;

        /// <summary>
        /// The value is in milliseconds, 900000 = 15 × 60 × 1000, and is used as both the connect
        /// and the read/write timeout for transfers.
        /// </summary>
        private int m_defaultTimeout = 900000; //15 minutes
        private int m_checkConnectionTimeout = 5000; //5 sec.
        /// <summary>
        /// A leading '*' in a file name switches FileExist to extension matching, and a '*'
        /// anywhere in a dotted path switches Delete to bulk deletion.
        /// </summary>
        private const char m_asteriskChar = '*';

        /// <summary>
        /// If this is true &quot;FACTORY&quot; user will use OTP. 
        /// </summary>
        private bool m_useOTP = false;

        /// <summary>
        /// If this is true FTP will use passive mode.
        /// </summary>
        private bool m_usePassive = false;        
    }
}
