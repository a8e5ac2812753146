using System.IO;

namespace TigerSwLoadUtils.IO
{
    public static class FileFolderUtils
    {
        /// <summary>Determines whether a saved file path is a folder or a file.</summary>
        /// <returns>True is file path is a folder, false if not a folder, ie a file path.</returns>
        public static bool IsFolder(string filePath)
        {
            // GetAttributes throws when the path does not exist, so this only tells existing files
            // from folders.
            return (File.GetAttributes(filePath) & FileAttributes.Directory) == FileAttributes.Directory;
        }
    }
}
