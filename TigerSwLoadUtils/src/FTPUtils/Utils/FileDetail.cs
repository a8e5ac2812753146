using System;
using System.Xml.Serialization;

namespace FTPUtils.Utils
{
    /// <summary>
    /// Details for one directory entry over FTP
    /// Unix: http://cr.yp.to/ftp/list/binls.html#details
    /// Windows: http://cr.yp.to/ftp/list/msdos.html
    /// </summary>
    public class FileDetail
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FileDetail()
        { }

        /// <summary>
        /// Convenience constructor. Filename only.
        /// </summary>
        public FileDetail(string name)
        {
            // Properties not set by a constructor keep their defaults: null strings, false,
            // DateTime.MinValue and a size of 0. Callers cannot tell an unset size from an empty
            // file.
            Name = name;
        }

        /// <summary>
        /// Convenience constructor. Directory flag and name.
        /// </summary>
        public FileDetail(bool isDirectory, string name)
        {
            IsDirectory = isDirectory;
            Name = name;
        }

        /// <summary>
        /// Convenience constructor. Directory flag, timestamp and name.
        /// </summary>
        public FileDetail(bool isDirectory, DateTime createTime, string name)
        {
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
        }

        /// <summary>
        /// Convenience constructor. Directory flag, name, and size
        /// </summary>
        public FileDetail(bool isDirectory, string name, long size)
        {
            IsDirectory = isDirectory;
            Name = name;
            Size = size;
        }

        /// <summary>
        /// Convenience constructor. Directory flag, timestamp, name, and size
        /// </summary>
        public FileDetail(bool isDirectory, DateTime createTime, string name, long size)
        {
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
            Size = size;
        }

        /// <summary>
        /// Convenience constructor. Flags, owner, group, directory flag, name and size.
        /// </summary>
        public FileDetail(String flags, String owner, string group, bool isDirectory, string name, long size)
        {
            // This overload carries no time, so CreateTime stays DateTime.MinValue.
            Flags = flags;
            Owner = owner;
            Group = group;
            IsDirectory = isDirectory;
            Name = name;
            Size = size;
        }

        /// <summary>
        /// Convenience constructor. Flags, owner, group, directory flag, timestamp, name and size.
        /// </summary>
        public FileDetail(String flags, String owner, string group, bool isDirectory, DateTime createTime, string name, long size)
        {
            Flags = flags;
            Owner = owner;
            Group = group;
            IsDirectory = isDirectory;
            CreateTime = createTime;
            Name = name;
            Size = size;
        }

        /// <summary>
        /// Flags.
        /// </summary>
        [XmlAttribute("Flags")]
        public String Flags
        { get; private set; }

        /// <summary>
        /// Owner
        /// </summary>
        [XmlAttribute("Owner")]
        public String Owner
        { get; private set; }

        /// <summary>
        /// Group
        /// </summary>
        [XmlAttribute("Group")]
        public String Group
        { get; private set; }

        /// <summary>
        /// Directory.
        /// </summary>
        [XmlAttribute("IsDirectory")]
        public bool IsDirectory
        { get; private set; }

        /// <summary>
        /// Create time.
        /// </summary>
        [XmlAttribute("CreateTime")]
        public DateTime CreateTime
        { get; private set; }

        /// <summary>
        /// File or directory name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        { get; private set; }

        /// <summary>
        /// File size.
        /// </summary>
        [XmlAttribute("Size")]
        public long Size
        { get; private set; }
    }
}
