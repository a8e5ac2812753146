/*
 * Maps a FileOperation value to a short label for display, such as Read to "Downloading". Any
 * value without a case gets a fixed fallback text, including an integer cast to the enum outside
 * its defined members.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP
{
    /// <summary>
    /// Static class having file operation utility functions. 
    /// </summary>
    public static class FileOperationUtils
    {
        public static string GetDescription(FileOperation fileOperation)
        {

            switch (fileOperation)
            {
                case FileOperation.Read:
                    return "Downloading";
                case FileOperation.Write:
                    return "Uploading";
                case FileOperation.Remove:
                    return "Removing";
                case FileOperation.Rename:
                    return "Renaming";
                default:
                    return "Description not available.";
            }
        }
    }
}
