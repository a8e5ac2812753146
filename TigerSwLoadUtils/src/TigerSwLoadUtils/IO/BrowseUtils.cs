using System.Collections.Generic;
using System.Windows.Forms;

namespace TigerSwLoadUtils.IO
{
    /// <summary>
    /// Kind of file dialog.
    /// </summary>
    public enum DialogType
    {
        Open,
        Save
    }

    /// <summary>
    /// A file type of a file dialog's filter, e.g. ("Log files", "xml").
    /// </summary>
    public class FileType
    {
        public FileType(string description, string extension)
        {
            this.Description = description;
            this.Extension = extension;
        }

        public string Description { get; private set; }
        public string Extension { get; private set; }

        /// <summary>
        /// Filter entry, e.g. "Log files (*.xml)|*.xml".
        /// </summary>
        public override string ToString()
        {
            return this.Description + " (*." + this.Extension + ")|*." + this.Extension;
        }
    }

    public static class BrowseUtils
    {
        /// <summary>
        /// Shows an open or save file dialog. Returns the chosen path, or an empty string when the
        /// user cancels.
        /// </summary>
        public static string BrowseFile(DialogType type, List<FileType> fileTypes, string initialDirectory, string fileName)
        {
            FileDialog dialog;
            if (type == DialogType.Save)
            {
                dialog = new SaveFileDialog();
            }
            else
            {
                dialog = new OpenFileDialog();
            }

            using (dialog)
            {
                List<string> filters = new List<string>();
                foreach (FileType fileType in fileTypes)
                {
                    filters.Add(fileType.ToString());
                }
                dialog.Filter = string.Join("|", filters.ToArray());
                dialog.InitialDirectory = initialDirectory;
                dialog.FileName = fileName;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.FileName;
                }
                return string.Empty;
            }
        }
    }
}
