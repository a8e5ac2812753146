/*
 * Keeps one process-wide list of supported script command names, writes it out as a text info file
 * and reads such a file back into the list. SaveInfo builds the text in a StringBuilder through
 * Initialize and AddSupportedCommands, then SaveInfoFile replaces any existing file with it.
 * ParseInfo scans a file line by line, adds each name found under a [Commands] header through
 * AddSupportedCommand, and then sorts the list by name. The file SaveInfo writes is in the form
 * ParseInfo reads, since its heading lines start with '#' and are skipped. Each method wraps
 * failures in a new Exception whose message is prefixed to the inner one.
 */
#region REFERENCES

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

#endregion


namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Handles tigerswload info file. Shows what kind of scripts tigerswload.exe supports
    /// </summary>
    public static class InfoManager
    {
        #region ENUMS

        /// <summary>
        /// This is the only known section. GetSection matches header names against the lowercased
        /// enum name, so "[Commands]" and "[COMMANDS]" both resolve here.
        /// </summary>
        private enum Sections
        {
            Commands
        }

        #endregion


        #region PRIVATES

        /// <summary>
        /// Entries accumulate across ParseInfo and AddSupportedCommand calls until Reset clears the
        /// list.
        /// </summary>
        private static List<SupportedCommand> m_supportedCommands;

        #endregion


        #region CONSTRUCTORS

        static InfoManager()
        {
            m_supportedCommands = new List<SupportedCommand>();
        }

        #endregion


        #region PRIVATE METHODS

        private static void Initialize(ref StringBuilder sb)
        {
            try
            {
                sb.AppendLine("### TIGERSWLOAD INFO ###");
                // AppendLine(Environment.NewLine) writes a newline and then another line break,
                // which leaves an empty line after the header.
                sb.AppendLine(Environment.NewLine);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize info. " + ex.Message);
            }
        }

        private static string BuildSection(string sectionName)
        {
            try
            {
                // Wraps a name in brackets, so "Commands" becomes "[Commands]", the header form
                // that ParseInfo recognizes.
                return "[" + sectionName + "]";
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to build section. " + ex.Message);
            }
        }

        private static string GetSectionName(string sectionLine)
        {
            try
            {
                // Drops the first and last characters and lowercases the rest, so "[Commands]"
                // gives "commands". A one-character line such as "[" throws here, and the error
                // then reaches the caller with its line number.
                return sectionLine.Substring(1, sectionLine.Length - 2).ToLower();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get section name out of section line. " + ex.Message);
            }
        }

        private static Sections GetSection(string sectionName)
        {
            try
            {
                // Compares against the lowercase enum name, so the name passed in must already be
                // lowercased, as GetSectionName returns it. Any other name throws.
                if (sectionName.Equals(Sections.Commands.ToString().ToLower()))
                {
                    return Sections.Commands;
                }
                else
                {
                    throw new Exception("Section name " + sectionName + " not recognized.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get section. " + ex.Message);
            }
        }

        private static void AddSupportedCommands(ref StringBuilder sb)
        {
            try
            {
                sb.AppendLine("# SUPPORTED SCRIPT COMMANDS #");
                sb.AppendLine(BuildSection(Sections.Commands.ToString()));
                sb.AppendLine("");

                // Names are written in the list's current order, one per line, which is the form
                // ParseInfo adds back.
                foreach (SupportedCommand supportedCommand in m_supportedCommands)
                {
                    sb.AppendLine(supportedCommand.SupportedCommandName);
                }
                sb.AppendLine(Environment.NewLine);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to add supported commands. " + ex.Message);
            }
        }

        private static void SaveInfoFile(string filePath, StringBuilder sb)
        {
            try
            {
                // Deleting first and then calling CreateText replaces the whole file with the new
                // text.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                StreamWriter sw = File.CreateText(filePath);

                sw.Write(sb.ToString());

                sw.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save info file. " + ex.Message);
            }
        }

        #endregion


        #region PUBLIC METHODS

        /// <summary>
        /// Saves the info of the TigerSwLoad into a file.
        /// </summary>
        /// <param name="filePath">Path of the file where everything will be saved.</param>
        public static void SaveInfo(string filePath)
        {
            try
            {
                // The file is written only after the whole text is built, so a failure while
                // building leaves any existing file untouched.
                StringBuilder sb = new StringBuilder();
                Initialize(ref sb);
                AddSupportedCommands(ref sb);
                SaveInfoFile(filePath, sb);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save info to file " + filePath + ". " + ex.Message);
            }
        }

        /// <summary>
        /// Parses supported commands from info file.
        /// </summary>
        /// <param name="filePath">Path of the info file.</param>
        public static void ParseInfo(string filePath)
        {
            // row counts every line read so far, blank and comment lines included, and is used in
            // error messages. scriptParsed marks that the read loop finished, so later failures
            // are reported without a line number.
            int row = 0;
            bool scriptParsed = false;
            FileStream fs = null;

            try
            {
                //check that the file exists
                if (!File.Exists(filePath))
                {
                    throw new Exception("Info file " + filePath + " not found.");
                }

                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                // Stays false until a [Commands] header is seen, so non-empty, non-comment lines
                // before the first header are ignored and not added.
                bool checkSection = false;

                while (!sr.EndOfStream)
                {
                    /////////////////////////////////CHECK IF THERE IS ANYTHING=START/////////////////////////////////
                    row++;
                    string currentLine = sr.ReadLine();

                    // Only lines that are exactly empty are skipped. A line of spaces reaches the
                    // section check and, inside [Commands], is added as a command name.
                    if (currentLine.Length == 0)
                    {
                        continue;
                    }

                    if (currentLine[0].Equals('#'))
                    {
                        continue;
                    }
                    /////////////////////////////////CHECK IF THERE IS ANYTHING=END/////////////////////////////////

                    /////////////////////////////////DETERMINE SECTION=START/////////////////////////////////
                    if (currentLine[0].Equals('['))
                    {
                        // Each header resets the flag, so the most recent header decides what
                        // happens to the lines that follow it.
                        checkSection = false;

                        // An unknown header makes GetSection throw, which ends the parse with that
                        // line's number in the message.
                        Sections section = GetSection(GetSectionName(currentLine));
                        if (section == Sections.Commands)
                        {
                            checkSection = true;
                        }
                        else
                        {
                            throw new Exception("Section not recognized.");
                        }
                    }
                    /////////////////////////////////DETERMINE SECTION=END/////////////////////////////////
                    else if (checkSection == true)
                    {
                        /////////////////////////////////FIND SUPPORTED COMMAND=START/////////////////////////////////
                        AddSupportedCommand(currentLine);
                        /////////////////////////////////FIND SUPPORTED COMMAND=END/////////////////////////////////
                    }
                }

                // Set before closing and sorting, so a failure from here on is reported without a
                // line number.
                scriptParsed = true;

                sr.Close();
                // Closing the StreamReader also closes fs. The list is then sorted by name with
                // CommandComparer, so it is in order right after a parse. Names added later
                // through AddSupportedCommand are appended unsorted.
                fs.Close();

                // sort m_supportedCommands
                m_supportedCommands.Sort(new CommandComparer(CommandComparer.Order.Ascending));
            }
            catch (Exception ex)
            {
                // The stream is closed on failure as well, so an exception does not leave the file
                // open.
                if (fs != null)
                {
                    fs.Close();
                }
                string message = "Failed to parse info file. ";

                if ((row == 0) || (scriptParsed == true))
                {
                    message = message + ex.Message;
                }
                else
                {
                    message = message + "Line " + row + ". " + ex.Message;
                }
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Adds new supported command to supported commands list.
        /// </summary>
        /// <param name="commandName">Name of the supported command.</param>
        public static void AddSupportedCommand(string commandName)
        {
            try
            {
                // Duplicates are not checked, so a name can appear more than once, and
                // GetSupportedCommand then returns the first.
                m_supportedCommands.Add(new SupportedCommand(commandName));
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to add new supported command. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns supported command corresponding to commandName.
        /// </summary>
        /// <param name="commandName">Name of the supported command.</param>
        /// <returns>Returns SupportedCommand.</returns>
        public static SupportedCommand GetSupportedCommand(string commandName)
        {
            try
            {
                // A linear search with case-sensitive string equality. When nothing matches, it
                // throws instead of returning null.
                foreach (SupportedCommand supportedCommand in m_supportedCommands)
                {
                    if (supportedCommand.SupportedCommandName.Equals(commandName))
                    {
                        return supportedCommand;
                    }
                }

                throw new Exception("Corresponding supported command not found.");
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get supported command for " + commandName + ". " + ex.Message);
            }
        }

        /// <summary>
        /// Resets the whole manager so that it will be like it was created for the first time.
        /// </summary>
        public static void Reset()
        {
            try
            {
                m_supportedCommands.Clear();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to reset InfoManager. " + ex.Message);
            }
        }


        #endregion


        #region PROPERTIES

        /// <summary>
        /// Returns collection of all supported commands.
        /// </summary>
        public static List<SupportedCommand> SupportedCommands
        {
            get
            {
                // Returns the live list itself, so changes made through it affect what SaveInfo
                // writes and what lookups see.
                return m_supportedCommands;
            }
        }

        #endregion
    }
}
