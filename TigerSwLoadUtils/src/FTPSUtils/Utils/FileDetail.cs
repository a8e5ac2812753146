using System;

namespace FTPSUtils.Utils
{
    /// <summary>
    /// File details.
    /// </summary>
    public class FileDetail
    {
        public FileDetail(string name) {
            this.Name = name;
        }

        public FileDetail(bool isDirectory, DateTime createTime, string name) {
            this.IsDirectory = isDirectory;
            this.CreateTime = createTime;
            this.Name = name;
        }

        public FileDetail(bool isDirectory, DateTime createTime, string name, long size) {
            this.IsDirectory = isDirectory;
            this.CreateTime = createTime;
            this.Name = name;
            this.Size = size;
        }

        public FileDetail(string flags, string owner, string group, bool isDirectory, DateTime createTime, string name, long size) {
            this.Flags = flags;
            this.Owner = owner;
            this.Group = group;
            this.IsDirectory = isDirectory;
            this.CreateTime = createTime;
            this.Name = name;
            this.Size = size;
        }

        /// <summary>
        /// File details flags.
        /// </summary>
        public string Flags {
            get;
            private set;
        }

        /// <summary>
        /// File owner.
        /// </summary>
        public string Owner {
            get;
            private set;
        }

        /// <summary>
        /// Owner group.
        /// </summary>
        public string Group {
            get;
            private set;
        }

        /// <summary>
        /// True if item is a directory.
        /// </summary>
        public bool IsDirectory {
            get;
            private set;
        }

        /// <summary>
        /// Creation date as a DateTime object.
        /// </summary>
        public DateTime CreateTime {
            get;
            private set;
        }

        /// <summary>
        /// File/Directory name.
        /// </summary>
        public string Name {
            get;
            private set;
        }

        /// <summary>
        /// File size.
        /// </summary>
        public long Size {
            get;
            private set;
        }
    }
}
