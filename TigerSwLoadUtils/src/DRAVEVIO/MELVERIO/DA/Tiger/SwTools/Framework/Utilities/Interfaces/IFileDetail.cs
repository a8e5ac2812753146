using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces
{
    /// <summary>
    /// A file or folder found in a file system.
    /// </summary>
    public interface IFileDetail
    {
        bool IsDirectory { get; }

        DateTime Modified { get; }

        /// <summary>
        /// The folder that was listed joined with the entry's name.
        /// </summary>
        string FilePath { get; }

        long Size { get; }
    }
}
