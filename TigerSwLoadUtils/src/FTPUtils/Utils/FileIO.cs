using System;
using System.IO;
using System.Windows.Forms;

namespace FTPUtils.Utils
{
    /// <summary>
    /// Thin file helpers that wrap every failure into an Exception with a prefixed message.
    /// </summary>
    internal static class FileIO
    {
        /// <summary>
        /// Loads selected file to byte[].
        /// </summary>
        /// <returns>Binary data.</returns>
        public static byte[] LoadFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath) == false)
                {
                    throw new Exception("File " + filePath + " not found.");
                }
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[fileStream.Length];
                // A single Read call is enough here only if it returns the whole file; a short
                // read is reported as a failure.
                int length = fileStream.Read(data, 0, data.Length);
                if (length != data.Length)
                {
                    throw new Exception("Could not read file completely.");
                }
                // If an exception is thrown earlier, the stream is not closed here.
                fileStream.Close();
                return data;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception and its stack trace are
                // dropped.
                throw new Exception("Failed to load file. " + ex.Message);
            }
        }

        /// <summary>
        /// Saves a byte[] to a file specified by filePath variable.
        /// </summary>
        /// <param name="file">Data to save.</param>
        public static void SaveFile(byte[] file, string filePath)
        {
            // FileMode.Create overwrites an existing file.
            try
            {
                // open stream, closed also when the write fails
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                {
                    // write file to file system
                    fileStream.Write(file, 0, file.Length);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to save file. " + e.Message);
            }
        }
    }
}
