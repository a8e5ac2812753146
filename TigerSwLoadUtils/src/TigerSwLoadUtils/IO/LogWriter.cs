/*
 * Writes a whole text file into a folder that is fixed at construction. Any failure is rethrown
 * wrapped, with the file name in the message.
 */
using System.IO;
using System;

namespace TigerSwLoadUtils.IO
{
    public class LogWriter
    {
        string m_targetFolderPath = string.Empty;

        #region "Construction"

        public LogWriter(string targetFolderPath)
        {
            m_targetFolderPath = targetFolderPath;
        }
        #endregion

        public void WriteLogFile(string filename, string content)
        {
            try
            {
                // A StreamWriter opened on a path overwrites an existing file, so writing the same
                // file name twice keeps only the second content.
                using (TextWriter writer = new StreamWriter(Path.Combine(m_targetFolderPath, filename)))
                {
                    writer.Write(content);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to write log file " + filename, ex);
            }
        }
    }
}
