using System.Collections.Generic;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces
{
    /// <summary>
    /// Looks into a file system: what a folder holds and whether an entry is there.
    /// </summary>
    public interface IFileSystemExplorer
    {
        /// <summary>
        /// Gets the entries of a folder.
        /// </summary>
        List<IFileDetail> GetFileDetails(string path);

        /// <summary>
        /// Gets the paths of everything below a folder, each folder before its content.
        /// </summary>
        string[] GetDirectories(string path);

        bool DirectoryExists(string path);

        bool FileExists(string path);
    }
}
