using System;
using System.Windows.Forms;
using System.IO;
using TigerLoaderCore.EventCore;

namespace TigerLoaderCore.IO
{
    /// <summary>
    /// This class loads and saves files and reports each operation as an event.
    /// </summary>
    internal class FileIO
    {
        /// <summary>
        /// Event handler declaration.
        /// </summary>
        public delegate void ReportEventEventHandler(string message);

        /// <summary>
        /// Event for reporting a new event.
        /// </summary>
        public event ReportEventEventHandler ReportEventEvent;

        /// <summary>
        /// Reports a new event.
        /// </summary>
        /// <param name="message">Event description.</param>
        /// <param name="type">Type of event.</param>
        private void ReportEvent(string message, EventType type)
        {
            // Every event goes to three places in order: the shared event store, the output file,
            // then any subscribed listener.
            LoaderEvent Event = new LoaderEvent(message, type);
            EventStorage.AddEvent(Event);
            LogFileWriter.WriteLineToOutputFile(Event.ToString());
            // Checked so reporting works when nobody has subscribed to the event.
            if (ReportEventEvent != null)
            {
                ReportEventEvent(Event.ToString());
            }
        }

        /// <summary>
        /// Reports an info event.
        /// </summary>
        /// <param name="message">Event description.</param>
        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }

        /// <summary>
        /// Reports a warning event.
        /// </summary>
        /// <param name="message">Event description.</param>
        private void ReportWarning(string message)
        {
            ReportEvent(message, EventType.Warning);
        }

        /// <summary>
        /// Reports an error event.
        /// </summary>
        /// <param name="message">Event description.</param>
        private void ReportError(string message)
        {
            ReportEvent(message, EventType.Error);
        }

        /// <summary>
        /// Loads a file from given path.
        /// </summary>
        /// <param name="filePath">Full path to file.</param>
        /// <returns>File as byte array</returns>
        public byte[] LoadFile(string filePath)
        {
            FileStream file = null;
            try
            {
                // Check if file exists.
                if (!File.Exists(filePath))
                {
                    // Thrown inside the try, so the caller sees it wrapped as "Failed to open
                    // file. File ... not found."
                    throw new Exception("File " + filePath + " not found.");
                }

                // Load image.
                file = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // The buffer size comes from the stream length, which is a long; files of 2 GB or
                // more overflow the array size and fail.
                byte[] file_byte_array = new byte[file.Length];
                int bytesRead = file.Read(file_byte_array, 0, file_byte_array.Length);

                // A single Read may return fewer bytes than asked; a short read is treated as
                // failure rather than retried.
                if (bytesRead != file_byte_array.Length)
                {
                    throw new Exception("Could not read file completely.");
                }
                file.Close();

                ReportInfo(
                    string.Format(
                    "Loaded file {0}, {1} bytes.",
                    filePath,
                    file_byte_array.Length));

                return file_byte_array;
            }
            catch (Exception ex)
            {
                if (file != null)
                {
                    file.Close();
                }
                // Wraps every failure with a fixed prefix and keeps only the message; for example
                // a missing file becomes "Failed to open file. File x.bin not found."
                throw new Exception(string.Format(
                    "Failed to open file. {0}",
                    ex.Message));
            }
        }

        /// <summary>
        /// Saves a file to given path.
        /// </summary>
        /// <param name="file">File's data as byte[]</param>
        /// <param name="filePath">Path where the file is saved.</param>
        public void SaveFile(byte[] file, string filePath)
        {
            // A null array throws here and is reported to the caller as a save failure.
            FileStream stream = null;
            try
            {
                // Save file.
                stream = new FileStream(filePath, FileMode.Create);
                stream.Write(
                    file,
                    0,
                    file.Length);
                stream.Close();
                // Reported only after the stream is closed, so the logged byte count refers to
                // data already written.
                ReportInfo(
                    string.Format(
                    "Saved file {0}, {1} bytes.",
                    filePath,
                    file.Length));
            }
            catch (Exception ex)
            {
                if (stream != null)
                {
                    stream.Close();
                }
                throw new Exception(string.Format(
                    "Failed to save file. {0}",
                    ex.Message));
            }
        }
    }
}
