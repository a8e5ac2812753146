/*
 * Answers folder and existence questions about an FTP server by asking the IFTP connection for
 * directory listings. GetFileDetails turns one listing into details whose paths join the listed
 * folder and each entry name. GetDirectories walks the whole tree by calling GetFileDetails again
 * for every folder it finds. DirectoryExists and FileExists both list the parent folder and match
 * the last part of the path by name and kind.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.IO
{
    /// <summary>
    /// Explores the file system of an FTP server through the listings of an IFTP connection.
    /// Paths without a folder are taken from the connection's current folder.
    /// </summary>
    public class FtpFileSystemExplorer : IFileSystemExplorer
    {
        private readonly IFTP _ftp;

        public FtpFileSystemExplorer(IFTP ftp)
        {
            _ftp = ftp;
        }

        /// <summary>
        /// Lists the folder once; with a null or empty path FilePath is just the entry name, so the
        /// details stay relative to the current folder.
        /// </summary>
        public List<IFileDetail> GetFileDetails(string path)
        {
            List<IFileDetail> details = new List<IFileDetail>();
            foreach (IListItem item in _ftp.List(path))
            {
                // The entry's path keeps the folder's separator: "c:\jobs" holds "c:\jobs\a.txt".
                string filePath = string.IsNullOrEmpty(path) ? item.Name : path.TrimEnd('/', '\\') + (path.Contains("\\") ? "\\" : "/") + item.Name;
                details.Add(new FileDetail(item.IsDirectory, item.Modified, filePath, item.Size));
            }
            return details;
        }

        public string[] GetDirectories(string path)
        {
            List<string> paths = new List<string>();
            // Every entry's path is added, files too, and a folder's own path comes right before
            // its contents; each nested folder costs one more listing.
            foreach (IFileDetail detail in GetFileDetails(path))
            {
                paths.Add(detail.FilePath);
                if (detail.IsDirectory)
                {
                    paths.AddRange(GetDirectories(detail.FilePath));
                }
            }
            return paths.ToArray();
        }

        public bool DirectoryExists(string path)
        {
            return Exists(path, true);
        }

        public bool FileExists(string path)
        {
            return Exists(path, false);
        }

        /// <summary>
        /// Looks for the last part of the path in the listing of its folder.
        /// </summary>
        private bool Exists(string path, bool directory)
        {
            // Trailing separators are dropped first, so "/pub/fw/" splits into folder "/pub" and
            // name "fw"; "/fw" keeps "/" as its folder, and a bare "fw" lists the current folder.
            string trimmed = path.TrimEnd('/', '\\');
            int split = trimmed.LastIndexOfAny(new char[] { '/', '\\' });
            string folder = split < 0 ? string.Empty : (split == 0 ? trimmed.Substring(0, 1) : trimmed.Substring(0, split));
            string name = trimmed.Substring(split + 1);

            foreach (IListItem item in _ftp.List(folder))
            {
                // The name must match exactly, case included, and the kind must agree, so a file
                // named fw does not make DirectoryExists("/pub/fw") true.
                if (item.Name == name && item.IsDirectory == directory)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Read-only detail, built only by GetFileDetails from one listing entry.
        /// </summary>
        private class FileDetail : IFileDetail
        {
            public FileDetail(bool isDirectory, DateTime modified, string filePath, long size)
            {
                IsDirectory = isDirectory;
                Modified = modified;
                FilePath = filePath;
                Size = size;
            }

            public bool IsDirectory { get; private set; }

            public DateTime Modified { get; private set; }

            public string FilePath { get; private set; }

            public long Size { get; private set; }
        }
    }
}
