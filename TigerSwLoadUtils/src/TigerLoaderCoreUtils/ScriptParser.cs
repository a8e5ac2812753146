/*
 * Reads a sectioned script file into one list of raw lines per known section, and writes selected
 * commands back out as a swload section. ParseScriptFile walks the file line by line with a set of
 * mode flags: each bracketed header picks which list receives the following lines, and a Priority
 * line sets the Priority property along the way. The lists are exposed directly through
 * properties, and the matching Exist flags only test whether a list has entries. SaveScriptFile
 * does not depend on parsing: it records the log file location from the given commands, then
 * overwrites the target file with a [swload] header and the selected commands' full lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Splits a script file into per-section line lists. Lists keep growing if ParseScriptFile is
    /// called again on the same instance.
    /// </summary>
    public class ScriptParser
    {
        //All sections
        private const string m_productionSectionName = "production";
        /// <summary>
        /// Section names are kept in lower case because headers are lowered before the parser's
        /// switch compares them with these constants.
        /// </summary>
        private const string m_swloadSectionName = "swload";
        private const string m_plusCodeRulesSectionName = "pluscoderules";
        private const string m_productConfigurationRulesSectionName = "productconfigurationrules";
        private const string m_tutSettingsSectionName = "tut";

        //All sections lines
        private List<string> m_production = new List<string>();
        /// <summary>
        /// Each list holds the raw lines of its section in file order, without the header line
        /// itself. The swload section's lines go into m_commands.
        /// </summary>
        private List<string> m_commands = new List<string>();
        private List<string> m_plusCodeRules = new List<string>();
        private List<string> m_productConfigurationRules = new List<string>();
        private List<string> m_tutSettings = new List<string>();

        /// <summary>
        /// The lists start empty, Priority starts at 0 and LogfileLocation starts as null until
        /// something sets them.
        /// </summary>
        public ScriptParser()
        {
            
        }

        //**********************
        //Method: GetSectionName
        //Description: Gets section name out of given section line in lower case format
        //**********************
        private string GetSectionName(string sectionLine)
        {
            // A one-character line such as "[" gives a negative length, so Substring throws and
            // the parse fails with this message. "[]" gives an empty name, which then fails as an
            // unsupported section.
            try
            {
                // Takes everything between the first and last character, so "[SwLoad]" gives
                // "swload" and trailing text after ']' breaks the match.
                return sectionLine.Substring(1, sectionLine.Length - 2).ToLower();
            }
            catch (Exception err)
            {
                throw new Exception("Failed to get section name out of section line. " + err.Message);
            }
        }

        #region IsThereSections
        /// <summary>
        /// Each IsThere check reports only whether the matching list has lines, so a header
        /// followed by no lines leaves its flag false.
        /// </summary>
        private bool IsThereProduction()
        {
            if (m_production.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool IsThereCommands()
        {
            if (m_commands.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool IsTherePlusCodeRules()
        {
            if (m_plusCodeRules.Count > 0)
            {
                return true;
            }
                    
            return false;
        }

        private bool IsThereProductConfigurationRules()
        {
            if (m_productConfigurationRules.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool IsThereTUTSettings()
        {
            if (m_tutSettings.Count > 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        //**********************
        //Method: AddCommands
        //Description: Adds commands to the given string builder. Also add swload section to target
        //**********************
        private void AddCommands(BindingList<Command> commands, ref StringBuilder sb)
        {
            try
            {
                // The header is written even when no command is selected, and the file then holds
                // only this line.
                sb.AppendLine("[swload]");

                // Commands are written in list order, and unselected ones are left out.
                foreach (Command command in commands)
                {
                    if (command.Selected)
                    {
                        sb.AppendLine(command.FullCommandLine);
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception("Failed to add commands. " + err.Message);
            }
        }

        //**********************
        //Method: SaveFile
        //Description: Save data from string builder to the file.
        //**********************
        private void SaveFile(string filePath, StringBuilder sb)
        {
            try
            {
                // File.CreateText creates or overwrites the file and writes UTF-8. The using block
                // flushes and closes the writer before returning.
                using (StreamWriter sw = System.IO.File.CreateText(filePath))
                {
                    sw.Write(sb.ToString());
                }
            }
            catch (Exception err)
            {
                throw new Exception("Failed to save script file. " + err.Message);
            }
        }

        //**********************
        //Method: SaveLogfileLocation
        //Description: Looks for Logfile command and saves its location to this object.
        //**********************
        private void SaveLogfileLocation(BindingList<Command> commands)
        {
            // A null list leaves LogfileLocation unchanged, and AddCommands then fails on the same
            // null list.
            if (commands != null)
            {
                // Every command is checked, selected or not, so the last Logfile command in the
                // list sets the location. Without one, the previous value stays.
                foreach (Command command in commands)
                {
                    if (command.SupportedCmd.SupportedCommandName.Equals("Logfile"))
                    {
                        // The first argument of the Logfile command is taken as the location.
                        this.LogfileLocation = command.Arguments[0];
                    }
                }
            }
        }

        //**********************
        //Method: ParseScriptFile
        //Description: Parses the given script file and initializes the binging lists.
        //**********************
        public void ParseScriptFile(string filePath)
        {
            // Counts every physical line read, including blank and comment lines, so the number in
            // an error message matches the file's own numbering.
            int lineNumber = 0;
            bool scriptParsed = false;
            FileStream fs = null;

            try
            {
                if (!File.Exists(filePath))
                {
                    throw new Exception("Script file " + filePath + " not found.");
                }

                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                // Lines before the first section header match no read mode and are dropped,
                // although a Priority line there is still parsed.
                bool readingPriority = false;
                bool readingProduction = false;
                bool readingCommands = false;
                bool readingPlusCodeRules = false;
                bool readingProductConfigurationRules = false;
                bool readingTUTSettings = false;
                bool plusCodeRulesExist = false;
                bool productConfigurationRulesExist = false;

                while (!sr.EndOfStream)
                {
                    lineNumber++;
                    string line = sr.ReadLine();

                    // A blank line would make line[0] throw, so it is skipped before any indexing.
                    if (line.Length == 0)
                    {
                        continue;
                    }

                    // Only a '#' in the first column marks a comment. An indented line starting
                    // with '#' is stored as content of the current section.
                    if (line[0].Equals('#')) //ignoring comment line
                    {
                        continue;
                    }

                    // A Priority line is recognised in any section and still falls through to that
                    // section's line list.
                    readingPriority = line.StartsWith("Priority");

                    // A section header resets every read mode, including priority, before the new
                    // section is chosen.
                    if (line[0].Equals('[')) //section line found
                    {
                        readingPriority = false;
                        readingProduction = false;
                        readingCommands = false;
                        readingPlusCodeRules = false;
                        readingProductConfigurationRules = false;
                        readingTUTSettings = false;

                        string sectionName = GetSectionName(line);
                        // Each case sets one mode and continues, so the header line itself is
                        // never stored. A repeated header, such as a second [swload], appends to
                        // the same list.
                        switch (sectionName)
                        {
                            case m_productionSectionName:
                                readingProduction = true;
                                continue;
                            case m_swloadSectionName:
                                readingCommands = true;
                                continue;
                            case m_plusCodeRulesSectionName:
                                // The two rule formats are mutually exclusive anywhere in one
                                // file, in either order.
                                if (productConfigurationRulesExist)
                                {
                                    throw new Exception(m_plusCodeRulesSectionName + " and " + m_productConfigurationRulesSectionName + " sections cannot exist at the same time!");
                                }
                                else
                                {
                                    readingPlusCodeRules = true;
                                    plusCodeRulesExist = true;
                                }
                                continue;
                            case m_productConfigurationRulesSectionName:
                                if (plusCodeRulesExist)
                                {
                                    throw new Exception(m_plusCodeRulesSectionName + " and " + m_productConfigurationRulesSectionName + " sections cannot exist at the same time!");
                                }
                                else
                                {
                                    readingProductConfigurationRules = true;
                                    productConfigurationRulesExist = true;
                                }
                                continue;
                            case m_tutSettingsSectionName:
                                readingTUTSettings = true;
                                continue;
                            default:
                                // Any other header stops the whole parse instead of skipping that
                                // section.
                                throw new Exception("Section " + sectionName + " not supported.");
                        }
                    }

                    //We are reading priority line
                    if (readingPriority)
                    {
                        // Exactly one space is expected, so "Priority  5" with two spaces fails.
                        string[] priorityPieces = line.Split(' ');
                        if (priorityPieces.Length != 2) //only two allowed
                        {
                            throw new Exception("Priority line contained invalid amount of pieces, expecting two (2).");
                        }
                        

                        // For "Priority 12" this gives "12", and Priority becomes 12. "Priority12"
                        // splits into one piece and fails above. A later Priority line overwrites
                        // an earlier one.
                        string priorityStr = priorityPieces[1].Trim(); 
                        int priorityVal;

                        if (!int.TryParse(priorityStr, out priorityVal))
                        {
                            throw new Exception(priorityStr + " is not valid priority value.");
                        }

                        this.Priority = priorityVal;
                    }

                    // At most one flag is set after any header, so each content line goes into
                    // exactly one list, or none before the first section.
                    if (readingProduction)
                    {
                        m_production.Add(line);
                    }
                    else if (readingCommands)
                    {
                        m_commands.Add(line);
                    }
                    else if (readingPlusCodeRules)
                    {
                        m_plusCodeRules.Add(line);
                    }
                    else if (readingProductConfigurationRules)
                    {
                        m_productConfigurationRules.Add(line);
                    }
                    else if (readingTUTSettings)
                    {
                        m_tutSettings.Add(line);
                    }
                }

                // Set only after the whole file has been read, so an error raised while closing
                // the streams is reported without a line number.
                scriptParsed = true;

                sr.Close();
                fs.Close();
            }
            catch (Exception err)
            {
                // Closing the file stream releases the file handle, so the file is not left open
                // after a failed parse.
                if (fs != null)
                {
                    fs.Close();
                }
                string errorMessage = "Failed to parse script file. ";

                // Line 0 means the failure came before any line was read, such as a missing file.
                if (lineNumber == 0 || scriptParsed)
                {
                    errorMessage += err.Message;
                }
                else
                {
                    errorMessage += "Line " + lineNumber.ToString() + ". " + err.Message; 
                }

                throw new Exception(errorMessage);
            }
        }

        //**********************
        //Method: SaveScriptFile
        //Description: Saves the selected commands from swload settings manager to the given file.
        //**********************
        public void SaveScriptFile(BindingList<Command> commands, string filePath)
        {
            // Parsed section lists are not written here. Only the given commands end up in the
            // file, under a [swload] header.
            try
            {
                StringBuilder sb = new StringBuilder();
                
                // The log file location is captured from the full command list before the file is
                // written.
                SaveLogfileLocation(commands);
                AddCommands(commands, ref sb);

                // A write failure is wrapped twice, so its message starts with "Failed to save
                // script file. " repeated before the underlying text.
                SaveFile(filePath, sb);
            }
            catch (Exception err)
            {
                throw new Exception("Failed to save script file. " + err.Message);
            }
        }

        #region Properties
        
        /// <summary>
        /// These expose the lower-case section names, so callers can build or recognise headers
        /// with the same spelling the parser expects.
        /// </summary>
        public static string ProductionSectionName
        {
            get
            {
                return m_productionSectionName;
            }
        }

        public static string SwLoadSectionName
        {
            get
            {
                return m_swloadSectionName;
            }
        }

        public static string PlusCodeRulesSectionName
        {
            get
            {
                return m_plusCodeRulesSectionName;
            }
        }

        public static string ProductConfigurationRulesSectionName
        {
            get
            {
                return m_productConfigurationRulesSectionName;
            }
        }

        public static string TUTSettingsSectionName
        {
            get
            {
                return m_tutSettingsSectionName;
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so a caller's changes are seen by this parser and
        /// carried into later parses on the same instance.
        /// </summary>
        public List<string> Production
        {
            get
            {
                return m_production;
            }
        }

        public bool ProductionExist
        {
            get
            {
                return IsThereProduction();
            }
        }

        public List<string> Commands
        {
            get
            {
                return m_commands;
            }
        }

        public bool CommandsExist
        {
            get
            {
                return IsThereCommands();
            }
        }

        public List<string> PlusCodeRules
        {
            get
            {
                return m_plusCodeRules;
            }
        }

        public bool PlusCodeRulesExist
        {
            get
            {
                return IsTherePlusCodeRules();
            }
        }

        public List<string> ProductConfigurationRules
        {
            get
            {
                return m_productConfigurationRules;
            }
        }

        public bool ProductConfigurationRulesExist
        {
            get
            {
                return IsThereProductConfigurationRules();
            }
        }

        public List<string> TUTSettings
        {
            get
            {
                return m_tutSettings;
            }
        }

        public bool TUTSettingsExist
        {
            get
            {
                return IsThereTUTSettings();
            }
        }

        /// <summary>
        /// Set only by SaveScriptFile from the commands, never by parsing.
        /// </summary>
        public string LogfileLocation { get; set; }

        /// <summary>
        /// Set from a Priority line while parsing. It stays 0, or keeps an earlier parse's value,
        /// when the file has no Priority line.
        /// </summary>
        public int Priority { get; set; }
        #endregion
    }
}
