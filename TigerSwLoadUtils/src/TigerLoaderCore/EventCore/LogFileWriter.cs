/*
 * Builds a text log report and writes it to a chosen file, and separately appends single lines to
 * an output file. State is kept in static fields set up by the static constructor and changed
 * through the properties. An empty log location means no log file is wanted, which LogFileRequired
 * reports. WriteLogFile puts together the general info, bootloader info, versions,
 * EventStorage.CompleteReport and a final RESULT line, in that order. Write and delete failures
 * are stored as error events in EventStorage rather than thrown.
 */
using System.Text;
using System;
using System.IO;
using System.Reflection;

namespace TigerLoaderCore.EventCore
{
    internal static class LogFileWriter
    {
        #region Private Variables

        /// <summary>
        /// Used as the path in WriteLogFile. Empty means unset, and with an empty path the
        /// StreamWriter constructor throws, so WriteLogFile reports an error and returns false.
        /// </summary>
        private static string m_logFileLocation;
        private static string m_outputFileLocation;
        private static string m_separator;
        private static string m_bootloaderInfo;

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// This static method is called the first time LogFileWriter is called, before first usage.
        /// </summary>
        static LogFileWriter()
        {
            m_logFileLocation = string.Empty;
            // Path.Combine gives c:\log\logfilewriter_output.txt. WriteLineToOutputFile creates
            // the c:\log folder on first use if it is missing.
            m_outputFileLocation = System.IO.Path.Combine("c:\\log", "logfilewriter_output.txt");
            // Placed between the version number and the assembly name in the versions section.
            m_separator = "\t";
            m_bootloaderInfo = string.Empty;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Checks if log file part is set into use.
        /// </summary>
        /// <returns>If log file is going to be written into use.</returns>
        private static bool IsLogFileLocationSet()
        {
            // Only the exact empty string counts as unset, so a path made only of spaces counts as
            // set.
            if (m_logFileLocation.Equals(string.Empty))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets general info.
        /// </summary>
        /// <returns>General info to write into file.</returns>
        private static string GetGeneralInfo()
        {
            try
            {
                StringBuilder record = new StringBuilder();
                record.AppendLine("[GENERAL INFO]");
                record.AppendLine("");
                // Local time on a 24-hour clock, to the second.
                record.AppendLine("Log created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                return record.ToString();
            }
            catch (Exception ex)
            {
                // Only the inner message is carried into the new exception, so the inner stack
                // trace is dropped.
                throw new Exception("Failed to get general info. " + ex.Message);
            }
        }

        /// <summary>
        /// Gets bootloader info.
        /// </summary>
        /// <returns>BootloaderInfo to write into file.</returns>
        private static string GetBootloaderInfo()
        {
            try
            {
                StringBuilder record = new StringBuilder();
                record.AppendLine("[BOOTLOADER INFO]");
                record.AppendLine("");

                // While no bootloader text has been given, a placeholder line stands in so the
                // section is never blank.
                if (m_bootloaderInfo.Equals(string.Empty))
                {
                    record.AppendLine("Info not available.");
                }
                else
                {
                    // Append rather than AppendLine, so the stored text has to supply its own
                    // trailing line break.
                    record.Append(m_bootloaderInfo);
                }
                return record.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get bootloader info. " + ex.Message);
            }
        }

        /// <summary>
        /// Gets list of versions.
        /// </summary>
        /// <returns>List of versions to write into file.</returns>
        private static string GetVersions()
        {
            StringBuilder record = new StringBuilder();
            try
            {
                record.AppendLine("[VERSIONS]");
                record.AppendLine("");
                
                // GetEntryAssembly can return null, for example when called from unmanaged code.
                // The resulting exception is caught below, so this section writes a failure line
                // instead of throwing like the other sections.
                Assembly assembly = Assembly.GetEntryAssembly();
                record.AppendLine(assembly.GetName().Version.ToString() +
                m_separator +
                assembly.GetName().Name);
                
                    
            }
            catch (Exception)
            {
                record.AppendLine(string.Format("Failed to get versions."));
            }

            return record.ToString();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Saves log file.
        /// </summary>
        /// <returns>If writing of log file was successful.</returns>
        public static bool WriteLogFile(OverallResult result)
        {
            try
            {
                

                // Opens the file in overwrite mode, so each call replaces any earlier log at that
                // path.
                StreamWriter outfile = new StreamWriter(m_logFileLocation);

                StringBuilder content = new StringBuilder();
                content.Append(GetGeneralInfo());
                // AppendLine of a NewLine writes two line breaks, which leaves one blank line
                // between sections.
                content.AppendLine(Environment.NewLine);
                
                content.Append(GetBootloaderInfo());
                content.AppendLine(Environment.NewLine);
                content.Append(GetVersions());
                content.AppendLine(Environment.NewLine);
                
                content.Append(EventStorage.CompleteReport);
                content.AppendLine(Environment.NewLine);
                // Always the last line, for example RESULT=<enum member name> from
                // result.ToString().
                content.AppendLine(string.Format("RESULT={0}", result.ToString()));

                outfile.Write(content.ToString());
                outfile.Close();

                return true;
            }
            catch (Exception ex)
            {
                // The failure is kept in EventStorage and also appended to the output file, so it
                // stays visible when no log file could be written.
                LoaderEvent EventTemp = new LoaderEvent("Failed to write log file. " + ex.Message, EventType.Error);
                EventStorage.AddEvent(EventTemp);
                WriteLineToOutputFile(EventTemp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes one line into output file.
        /// </summary>
        /// <returns>If write was successful.</returns>
        public static bool WriteLineToOutputFile(string line)
        {
            try
            {
                // Folder creation runs on each call, so a folder deleted between calls comes back.
                string FolderPath = Path.GetDirectoryName(m_outputFileLocation);
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                // Each call adds one line with a trailing newline. The file keeps growing until
                // DeleteOutputFile removes it.
                File.AppendAllText(m_outputFileLocation, string.Format("{0}{1}", line, System.Environment.NewLine));
                return true;
            }
            catch (Exception ex)
            {
                LoaderEvent EventTemp = new LoaderEvent(
                    string.Format(
                    "Failed to write line {0} to {1}. Exception: {2}",
                    line,
                    m_outputFileLocation,
                    ex.Message),
                    EventType.Error);
                // Only stored here, not written to the output file again, because writing it again
                // would call this method from inside its own failure path.
                EventStorage.AddEvent(EventTemp);
                return false;
            }
        }

        /// <summary>
        /// Deletes output file.
        /// </summary>
        /// <returns>If deletion was successful.</returns>
        public static bool DeleteOutputFile()
        {
            try
            {
                // A missing file counts as success, so this can be called before any line is
                // written.
                if (File.Exists(m_outputFileLocation))
                {
                    File.Delete(m_outputFileLocation);
                }
                return true;
            }
            catch (Exception ex)
            {
                LoaderEvent EventTemp = new LoaderEvent("Failed to delete output file. " + ex.Message, EventType.Error);
                EventStorage.AddEvent(EventTemp);
                // Appending the error to the same file recreates it. If that also fails,
                // WriteLineToOutputFile stores its own error event and returns false.
                WriteLineToOutputFile(EventTemp.ToString());
                return false;
            }
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Gets or sets LogFileLocation.
        /// Contains log file location.
        /// </summary>
        public static string LogFileLocation
        {
            get
            {
                return m_logFileLocation;
            }
            set
            {
                m_logFileLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets OutputFileLocation.
        /// Contains output file location.
        /// </summary>
        public static string OutputFileLocation
        {
            get
            {
                return m_outputFileLocation;
            }
            set
            {
                // Only later writes and deletions use the new path; nothing already written is
                // moved.
                m_outputFileLocation = value;
            }
        }

        /// <summary>
        /// Gets LogFileRequired.
        /// Contains information about if log file is required of not.
        /// </summary>
        public static bool LogFileRequired
        {
            get
            {
                // Derived each time from the log location, so it changes as soon as
                // LogFileLocation is set.
                return IsLogFileLocationSet();
            }
        }

        /// <summary>
        /// Gets or sets BootloaderInfo.
        /// Contains bootloader related info.
        /// </summary>
        public static string BootloaderInfo
        {
            get
            {
                return m_bootloaderInfo;
            }
            set
            {
                m_bootloaderInfo = value;
            }
        }
        #endregion Properties
    }
}
