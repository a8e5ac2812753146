/*
 * Exposes a Core object's public instance methods as text commands and runs scripts made of them,
 * reporting each step. The constructor caches Core's own public methods by reflection and
 * registers their names with InfoManager. ValidateCommand and ExecuteCommand match a Command to a
 * cached method by name, check its argument count and invoke it. ExecuteScript either parses a
 * file or uses a ScriptParser and CommandManager set beforehand, then RunScript validates every
 * command before executing them in order. Messages go out through ReportEvent, which stores, logs
 * and raises them, and through the status and progress events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using TigerLoaderCoreUtils;
using TigerLoaderCore.EventCore;
using TigerLoaderCore.MainCore;
using TigerLoaderCore.Properties;

//generic naming:
//SP: scriptParser

namespace TigerLoaderCore.PublicCore
{
    /// <summary>
    /// This class is the only public interface for the core object module
    /// </summary>
    public class CoreFacade : ILoaderCore
    {

        /// <summary>
        /// Appended to a pending status text and sent alone through UpdateStatusMessageEvent once
        /// an operation succeeds.
        /// </summary>
        private const string m_okResultText = "OK";
        /// <summary>
        /// Used instead of the OK text when the core call returns false or any step throws.
        /// </summary>
        private const string m_failedResultText = "FAILED";

        /// <summary>
        /// Receives the opening text of an operation, such as "Set IP: x ... ", before the outcome
        /// is known.
        /// </summary>
        public event ReportStatusMessageDelegate ReportStatusMessageEvent; //event for reporting gui status messages

        /// <summary>
        /// Receives only the OK or FAILED suffix, so a GUI can append it to the text it got from
        /// ReportStatusMessageEvent.
        /// </summary>
        public event UpdateStatusMessageDelegate UpdateStatusMessageEvent; //event for updating gui status messages

        /// <summary>
        /// Raised only through UpdateProgress, which is fed by the core's own progress event.
        /// </summary>
        public event UpdateProgressDelegate UpdateProgressEvent; //event for updating progress

        /// <summary>
        /// Gets the formatted LoaderEvent text from ReportEvent, and also raw messages forwarded
        /// unchanged from the core.
        /// </summary>
        public event ReportEventDelegate ReportEventEvent;   //event for reporting an event to the user

        /// <summary>
        /// A subscriber decides whether a server certificate is accepted by setting Valid on the
        /// arguments; with no subscriber the certificate is rejected.
        /// </summary>
        public event AcceptSSLCertificateDelegate AcceptSSLCertificateEvent;


        /// <summary>
        /// Core's public methods declared on Core itself; this array is the full set of commands
        /// that can be validated or executed.
        /// </summary>
        private MethodInfo[] m_methods;
        /// <summary>
        /// Created once in the constructor and never replaced; every command and Set call goes to
        /// this instance.
        /// </summary>
        private Core m_core;
        /// <summary>
        /// Non-null means a parsed script is ready, so ExecuteScript skips parsing; it is cleared
        /// after every ExecuteScript call.
        /// </summary>
        private ScriptParser m_SP;
        /// <summary>
        /// Holds the commands of the current script; ExecuteScript requires it when m_SP was
        /// supplied from outside.
        /// </summary>
        private CommandManager m_commandManager;

        public CoreFacade()
        {
            // Runs before anything is reported, because the InfoManager registration below already
            // writes lines to the output file through ReportInfo.
            LogFileWriter.DeleteOutputFile();

            m_core = new Core();

            //add event from core to facade
            m_core.UpdateProgressEvent += new Core.UpdateProgressEventHandler(m_core_UpdateProgressEvent);
            // Forwarded messages skip EventStorage and the output file; see
            // m_core_ReportEventEvent.
            m_core.ReportEventEvent += new Core.ReportEventEventHandler(m_core_ReportEventEvent);
            // Lets the core ask this facade's subscribers whether a certificate is acceptable.
            m_core.AcceptSSLCertificateEvent += new Core.AcceptSSLCertificateEventHandler(m_core_AcceptSSLCertificateEvent);

            //get core public methods from core object by reflection, without the inherited ones
            MethodInfo[] methods = m_core.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

            // DeclaredOnly drops inherited members such as ToString, so only methods written on
            // Core become commands; property accessors declared on Core still appear here.
            m_methods = new MethodInfo[methods.Length];
            for (int i = 0; i < methods.Length; i++)
            {
                // The reflection array is copied element by element into the field.
                m_methods[i] = methods[i];
            }

            // Must follow the filling of m_methods, since GetSupportedCommands reads it. No GUI
            // can have subscribed yet, so its status events do nothing here; only the info events
            // are stored and logged.
            InitializeSupportedCommands();
        }

        /// <summary>
        /// Registers every cached method name with InfoManager; an overloaded name is added once
        /// per overload.
        /// </summary>
        private void InitializeSupportedCommands()
        {
            // Any failure is rethrown with a prefix, so construction of the facade fails as a
            // whole.
            try
            {
                List<string> commands = GetSupportedCommands();
                foreach (string cmd in commands)
                {
                    InfoManager.AddSupportedCommand(cmd);
                }
            }
            catch (Exception ex) { throw new Exception("Failed to initialize supported commands. " + ex.Message); }
        }

        /// <summary>
        /// Raises ReportStatusMessageEvent only when there is a subscriber. An exception from a
        /// subscriber is rethrown with a prefix, keeping only its message, so a faulty GUI handler
        /// makes the calling operation fail.
        /// </summary>
        private void ReportStatus(string message)
        {
            try
            {
                if (ReportStatusMessageEvent != null)
                {
                    ReportStatusMessageEvent(message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to report status. " + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as ReportStatus, for the OK or FAILED suffix.
        /// </summary>
        private void UpdateStatus(string message)
        {
            try
            {
                if (UpdateStatusMessageEvent != null)
                {
                    UpdateStatusMessageEvent(message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to update status. " + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern for progress values. It is reached only from m_core_UpdateProgressEvent, so
        /// a subscriber exception surfaces inside the core's raising code.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            try
            {
                if (UpdateProgressEvent != null)
                {
                    UpdateProgressEvent(progress);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to update status. " + ex.Message);
            }
        }

        /// <summary>
        /// Every message is stored in EventStorage and written to the output file whether or not
        /// anyone subscribes; the event then carries the same ToString text.
        /// </summary>
        private void ReportEvent(string message, EventType type)
        {
            // The stored and logged text is the LoaderEvent's ToString form, not the raw message.
            LoaderEvent le = new LoaderEvent(message, type);
            EventStorage.AddEvent(le);
            LogFileWriter.WriteLineToOutputFile(le.ToString());

            if (ReportEventEvent != null)
            {
                ReportEventEvent(le.ToString());
            }
        }

        private void ReportInfo(string message)
        {
            ReportEvent(message, EventType.Info);
        }

        private void ReportWarning(string message)
        {
            ReportEvent(message, EventType.Warning);
        }

        private void ReportError(string message)
        {
            ReportEvent(message, EventType.Error);
        }

        #region Private Interface Methods

        /// <summary>
        /// Matches names case-insensitively, so "setip" finds SetIP, and the first match in
        /// m_methods wins. The allowed argument count runs from the number of non-optional
        /// parameters up to the total. For M(string a, string b = "x") that is 1 to 2, so zero or
        /// three arguments fail.
        /// </summary>
        private bool ValidateCommand(Command command)
        {

            ReportInfo("Validating command " + command.CommandName + " ...");

            //get matching method name
            foreach (MethodInfo method in m_methods)
            {
                // Only the name is compared here, not the argument types; every argument is a
                // string and is checked again at invocation.
                if (method.Name.ToLower() == command.CommandName.ToLower())
                {
                    //check argument count
                    int argNumMax = method.GetParameters().Length;
                    // Counts parameters that need no value because they declare a default.
                    int argNumMin = 0;
                    foreach(ParameterInfo p in method.GetParameters())
                    {
                        if (!p.IsOptional)
                            argNumMin++;
                    }

                    // The error text quotes the full parameter count even when fewer arguments
                    // would be accepted.
                    if (command.Arguments.Count < argNumMin || command.Arguments.Count > argNumMax)
                    {
                        ReportError("Command " + command.CommandName + " argument count mismatch. Should contain " +
                            method.GetParameters().Length + " attributes but contained " + 
                            command.Arguments.Count + ".");
                        return false;
                    }

                    ReportInfo("Command " + command.CommandName + " is valid.");
                    return true;
                }
            }

            // Reached only when no cached method has the command's name.
            ReportError("Command " + command.CommandName + " not found.");
            return false;
        }

        private bool ExecuteCommand(Command command)
        {
            bool result = false;
            bool commandFound = false;
            // Left empty for single commands run outside a script, and stale after a script until
            // the next script sets it again.
            string status = m_executionStatus;
            // Silent mode hides only the command line; the counter and the outcome are still
            // reported.
            if (!m_silentMode)
            {
                status += " " + command.FullCommandLine;
            }
            status += " ... ";

            //report start of command execution commandInfo
            ReportInfo(status);
            // This call sits outside the try, so an exception from a status subscriber leaves the
            // method and reaches the caller's handler.
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                //go through methods to find matching method name
                foreach (MethodInfo method in m_methods)
                {
                    if (method.Name.ToLower() == command.CommandName.ToLower())
                    {
                        commandFound = true;
                        //generate list of arguments
                        List<Object> args = new List<Object>();
                        // Every argument stays a string; InvokeMember must find a method whose
                        // parameters accept those strings.
                        foreach (string arg in command.Arguments)
                        {
                            args.Add(arg);
                        }

                        //handle possible optional parameters
                        int extraParametersRequired = method.GetParameters().Length - command.Arguments.Count;
                        // When fewer arguments than parameters were given, each missing trailing
                        // one is filled with Type.Missing. With OptionalParamBinding, InvokeMember
                        // then uses the parameter's declared default. For M(string a, string b =
                        // "x") and one argument, b becomes "x".
                        if (extraParametersRequired > 0)
                        {
                            List<ParameterInfo> optionalParams = new List<ParameterInfo>();
                            foreach (ParameterInfo param in method.GetParameters())
                            {
                                if (param.IsOptional)
                                    optionalParams.Add(param);
                            }

                            // Fewer arguments against a method with no optional parameter at all
                            // cannot be bound, so the call is refused before invoking.
                            if (optionalParams.Count == 0)
                                throw new TargetParameterCountException("Invalid parameter count for " + method.Name + ".");

                            for (int i = 0; i < extraParametersRequired; i++)
                            {
                                args.Add(Type.Missing);
                            }
                        }

                        // InvokeMember binds by name and by the runtime types of the arguments, so
                        // with overloads the one whose parameters fit the strings is chosen.
                        Object retObj = m_core.GetType().InvokeMember(method.Name,
                            BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding,
                            null, m_core, args.ToArray());

                        // Only a bool return sets the result and stops the search. A method with
                        // another return type leaves the result false and the status text empty,
                        // without raising the not-found error.
                        if (retObj is bool)
                        {
                            if ((bool)retObj)
                            {
                                statusText = m_okResultText;
                                UpdateStatus(statusText);
                            }
                            else
                            {
                                statusText = m_failedResultText;
                                UpdateStatus(statusText);
                            }
                            result = (bool)retObj;

                            break;
                        }
                    }
                }

                // Set only when no name matched at all; a validated command normally never gets
                // here.
                if (!commandFound) { throw new Exception("Command " + command.CommandName + " not found."); }

            }
            catch (Exception ex)
            {
                // Covers binding failures, exceptions thrown inside the core method and status
                // subscriber failures alike, all turned into a false return.
                ReportError("Command " + command.CommandName + " execution failed. " + ex.Message);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            // The combined start-and-outcome line was logged just before this return, so each
            // command leaves one summary line in the output file.
            return result;
        }

        /// <summary>
        /// A new ScriptParser is assigned to m_SP before parsing, so m_SP is set even if parsing
        /// throws. A script with no commands is an error, while plus code and product configuration
        /// rules are optional and go to their static managers. Every failure is reported and turned
        /// into false.
        /// </summary>
        private bool ParseScriptFile(string filePath)
        {
            try
            {
                m_SP = new ScriptParser();
                m_SP.ParseScriptFile(filePath);

                ReportInfo("Script file " + filePath + " parsed successfully.");
                if (m_SP.CommandsExist)
                {
                    // Replaces any earlier CommandManager, so RunScript sees only this file's
                    // commands.
                    m_commandManager = new CommandManager(m_SP.Commands);
                    ReportInfo(m_commandManager.Commands.Count.ToString() + " commands found from " + filePath + ".");
                }
                else { throw new Exception("There's no commands in the script."); }

                if (m_SP.PlusCodeRulesExist)
                {
                    // The rules are held by a static manager, so they persist beyond this facade
                    // call and serve later ones.
                    PlusCodeRuleManager.ParsePlusCodeRules(m_SP.PlusCodeRules);

                    ReportInfo(PlusCodeRuleManager.PlusCodeRules.Count.ToString() + " plus code rules found from " +
                        filePath);
                }
                else
                {
                    ReportInfo("Plus code rules not found.");
                }

                if (m_SP.ProductConfigurationRulesExist)
                {
                    ProductConfigurationRuleManager.ParseProductConfigurationRules(m_SP.ProductConfigurationRules);

                    ReportInfo(ProductConfigurationRuleManager.ProductConfigurationRules.Count.ToString() +
                        " product configuration rules found from " + filePath);
                }
                else
                {
                    ReportInfo("Product configuration rules not found.");
                }

                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Works in two passes: first every command is validated, so an invalid line stops the
        /// script before anything runs. Then the commands are executed in order, and the first
        /// failure stops the rest. Communications are closed on normal completion, on abort and on
        /// failure. A null m_commandManager throws here and is reported as a script failure.
        /// </summary>
        private bool RunScript()
        {
            try
            {

                // Validate all script commands
                foreach (Command command in m_commandManager.Commands)
                {
                    // Each validation adds info or error events, so a long script logs one
                    // validation pair per command before any execution.
                    if (!ValidateCommand(command))
                    {
                        throw new Exception("Failed to validate command.");
                    }
                }

                ReportInfo("All script commands are valid.");

                // Execute all script commands one by one
                int lineCount = 0;

                foreach (Command command in m_commandManager.Commands)
                {
                    //halt script execution        
                    if (AbortScriptExecution)
                    {
                        // The abort flag is checked only between commands; a command already
                        // running finishes first.
                        m_core.CloseAll();
                        return false;
                    }

                    // Counts from 1, so the second of five commands gives "2/5"; ExecuteCommand
                    // puts this at the start of its status line.
                    m_executionStatus = (++lineCount).ToString() + "/" + m_commandManager.Commands.Count.ToString();
                    if (!ExecuteCommand(command))
                    {
                        throw new Exception("Command execution failed.");
                    }
                }

                //close all communications (should be already closed)
                m_core.CloseAll();

                return true;
            }
            catch (Exception ex)
            {
                ReportError("Failed to run script file. " + ex.Message);
                try
                {
                    // Closing is attempted again after an error. Its own failure is reported
                    // separately so it does not replace the original error message.
                    if (!m_core.CloseAll())
                    {
                        throw new Exception("Failed to close all communications after error situation.");
                    }
                }
                catch (Exception closeEx)
                {
                    ReportError(closeEx.Message);
                }
                return false;
            }
        }

        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Lists the cached method names in m_methods order, one entry per overload, so overloaded
        /// names repeat. On failure the list built so far is returned.
        /// </summary>
        public List<string> GetSupportedCommands()
        {
            string status = "Retrieving supported script commands ... ";
            ReportStatus(status);
            string statusText = string.Empty;

            List<string> commands = new List<string>();
            try
            {
                foreach (MethodInfo method in m_methods)
                {
                    commands.Add(method.Name);
                }

                statusText = m_okResultText;
                UpdateStatus(statusText);
            }
            catch (Exception ex)
            {
                ReportError("Failed to get supported commands. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
            }

            ReportInfo(status + statusText);
            return commands;
        }

        /// <summary>
        /// Parses the text into a Command, then runs the private Command overloads: validation
        /// first, then execution. A failure is reported by the inner method and again here with the
        /// "Failed to execute command." prefix. The execution counter is not updated, so the status
        /// line reuses whatever m_executionStatus holds.
        /// </summary>
        public bool ExecuteCommand(string command)
        {
            bool success = false;

            try
            {
                Command cmd = new Command(command);
                // Overload resolution picks the private ValidateCommand(Command) because the
                // argument is a Command, not a string.
                if (!ValidateCommand(cmd))
                {
                    throw new Exception("Failed to validate command.");
                }

                if (!ExecuteCommand(cmd))
                {
                    throw new Exception("Failed to execute command.");
                }

                success = true;
            }
            catch (Exception ex)
            {
                ReportError("Failed to execute command. " + ex.Message);
                success = false;
            }

            return (success);
        }

        /// <summary>
        /// Only checks that the name exists and the argument count fits; argument types are not
        /// checked until ExecuteCommand tries to bind. Parse errors from the Command constructor
        /// are reported and return false.
        /// </summary>
        public bool ValidateCommand(
            //parameters
            string command)
        {

            bool result = false;
            string status = "Validating command " + command + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                //parse the commandline
                Command cmd = new Command(command);

                //validate the command
                if (!ValidateCommand(cmd))
                {
                    throw new Exception("Failed to validate command " + cmd.CommandName + ".");
                }

                statusText = m_okResultText;
                UpdateStatus(statusText);

                result = true;
            }
            catch (Exception ex)
            {
                ReportError("Failed to validate command. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Sets the core's base directory from the script's folder, then parses the file unless a
        /// script was preloaded through the ScriptParser setter. It runs the script and, if
        /// LogFileWriter requires it, writes the log file with the overall result. A failed log
        /// write makes the method return false even after a successful run.
        /// </summary>
        public bool ExecuteScript(string scriptFilePath)
        {
            bool success = false;

            try
            {
                // Sent only through the status event; it is not stored or logged as an event.
                string status = "\nExecuting script...\n";
                ReportStatus(status);

                //Get file path and name from command with FileInfo method
                FileInfo fileFromPath = new FileInfo(scriptFilePath);

                //Set base working directory for loader operations (normally the working dir)
                m_core.Base("sw", fileFromPath.DirectoryName);

                //parse if script provided via file, otherwise
                //use pre-parsed script
                if (m_SP == null)
                {
                    // Also runs when only CommandManager was preset: with m_SP null the file is
                    // parsed and its commands replace the preset ones.
                    if (!ParseScriptFile(scriptFilePath))
                    {
                        throw new Exception("Failed to parse script file.");
                    }
                }
                else
                {
                    // A preset ScriptParser alone is not enough, because RunScript reads commands
                    // only from m_commandManager.
                    if (m_commandManager == null)
                    {
                        throw new Exception("Command manager not initialized.");
                    }
                }

                //run the script
                success = RunScript();

                //Halt script execution
                if (AbortScriptExecution) { return false; }


                //write log files
                if (LogFileWriter.LogFileRequired)
                {
                    // Tracks only the log write; success still holds the script result for the
                    // final return.
                    bool result = false;
                    string statusLog = "\nWriting log file ... ";
                    ReportStatus(statusLog);
                    string statusTextLog = string.Empty;

                    // The overall result written to the log follows the script run, not the log
                    // write itself.
                    OverallResult or;
                    if (success) { or = OverallResult.SUCCESS; }
                    else { or = OverallResult.FAILED; }

                    // A false return from WriteLogFile is reported as FAILED but does not throw.
                    if (!LogFileWriter.WriteLogFile(or))
                    {
                        statusTextLog = m_failedResultText;
                        UpdateStatus(statusTextLog);
                        result = false;
                    }
                    else
                    {
                        statusTextLog = m_okResultText;
                        UpdateStatus(statusTextLog);
                        result = true;
                    }

                    ReportInfo(statusLog + statusTextLog);

                    // Returns false while success may still be true; the finally block still
                    // clears m_SP.
                    if (!result) { return false; }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside RunScript, such as an invalid path given to FileInfo or
                // a failed Base call.
                ReportError("Failed to execute script. " + ex.Message);
                success = false;
            }
            finally
            {
                // A pre-parsed script runs once; the next run parses its own script file.
                m_SP = null;
            }

            // AbortScriptExecution is not cleared here; while it stays true, every later run stops
            // before its first command and returns false.
            return success;
        }

        /// <summary>
        /// Returns the "n/total" counter of the most recent command started by a script, or an
        /// empty string before any script has run.
        /// </summary>
        public string GetScriptExecutionStatus()
        {
            return (m_executionStatus);
        }

        /// <summary>
        /// Formats only the newest stored event as "timestamp Type: message" followed by a newline,
        /// and returns an empty string when no events exist.
        /// </summary>
        public string GetLastEvent()
        {
            string evts = string.Empty;
            if (EventStorage.Events.Count == 0)
            {
                return evts;
            }
            LoaderEvent le = EventStorage.Events[EventStorage.Events.Count - 1];
            evts = le.Timestamp + " " + le.Type.ToString() + ": " + le.Message + Environment.NewLine;

            return evts;
        }


        /// <summary>
        /// Empties the shared EventStorage that ReportEvent fills; the output file written by
        /// LogFileWriter is not touched.
        /// </summary>
        public void ClearReport()
        {
            EventStorage.ClearEvents();
        }

        /// <summary>
        /// Returns whatever EventStorage builds from all events stored since the last ClearReport.
        /// </summary>
        public string GetReport()
        {
            return (EventStorage.CompleteReport);
        }

        /// <summary>
        /// Passes the value to the core setter using the same pattern as every Set method below.
        /// The opening text goes to ReportStatus, the core's bool selects OK or FAILED for
        /// UpdateStatus, and the combined line is logged. A false result and an exception both end
        /// as FAILED and return false, but only an exception adds an error event.
        /// </summary>
        public bool SetProdInfo(
            //parameters
            string prodinfo)
        {
            bool result = false;
            string status = "Set product info: " + prodinfo + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    // The core's return value decides success; this wrapper adds no checks of its
                    // own on prodinfo.
                    result = m_core.SetProdInfo(prodinfo);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }

            }
            catch (Exception ex)
            {
                ReportError("Failed to set product info. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Same wrapper pattern as SetProdInfo, around the core's SetUpdateInstructions.
        /// </summary>
        public bool SetUpdateInstructions(
            //parameters
            string updateInstructions)
        {

            bool result = false;
            string status = "Set update instructions: " + updateInstructions + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetUpdateInstructions(updateInstructions);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set update instructions. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Same wrapper pattern, around the core's SetIP; the address text is passed on as given.
        /// </summary>
        public bool SetIP(
            //parameters
            string ip)
        {
            bool result = false;
            string status = "Set IP: " + ip + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetIP(ip);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set IP. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Set name of the eeprom file transfered if any
        /// </summary>
        /// <param name="eeprom">The eeprom file to set.</param>
        /// <returns>true, if successful.</returns>
        public bool SetEeprom(string eeprom)
        {
            bool result = false;
            string status = "Set eeprom: " + eeprom + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetEeprom(eeprom);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set eeprom. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Same wrapper pattern, around the core's SetPlusCode.
        /// </summary>
        public bool SetPlusCode(
           //parameters
           string plusCode)
        {

            bool result = false;
            string status = "Set plus code: " + plusCode + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetPlusCode(plusCode);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set plus code. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Set order number.
        /// </summary>
        /// <param name="ordNum">The order number.</param>
        /// <returns>true, if successful.</returns>
        public bool SetOrdNum(
            //parameters
            string ordNum)
        {
            bool result = false;
            string status = "Set order number: " + ordNum + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetOrdNum(ordNum);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set order number. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Read only by the private ExecuteCommand to drop the command line from status text;
        /// nothing in this class sets it back to false.
        /// </summary>
        private bool m_silentMode = false;
        /// <summary>
        /// Changes only this facade's reporting and does not call the core; it raises no status
        /// events, only an info event.
        /// </summary>
        public bool SetSilent()
        {
            try
            {
                m_silentMode = true;
                ReportInfo("Silent mode enabled.");
                return true;
            }
            catch (Exception ex)
            {
                ReportError("Failed to set silent mode. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Set name of the log file for user log file
        /// </summary>
        /// <param name="logfile">The log file to set.</param>
        /// <returns>true, if successful.</returns>
        public bool SetLogfile(string logfile)
        {
            bool result = false;
            string status = "Set logfile: " + logfile + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetLogfile(logfile);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set logfile. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Set name of the output file for loader log file
        /// </summary>
        /// <param name="outputFile">The output file path.</param>
        /// <returns>true, if successful.</returns>
        public bool SetOutputFile(string outputFile)
        {
            bool result = false;
            string status = "Set output file: " + outputFile + " ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetOutputFile(outputFile);
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set output file. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Same wrapper pattern with no argument, around the core's SetReportFwUpdateProgress.
        /// </summary>
        public bool SetReportFwUpdateProgress()
        {
            bool result = false;
            string status = "Set report fw update progress ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetReportFwUpdateProgress();
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set report fw update progress. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }

        /// <summary>
        /// Same wrapper pattern with no argument, around the core's SetDebug.
        /// </summary>
        public bool SetDebug()
        {
            bool result = false;
            string status = "Set debug ... ";
            ReportStatus(status);

            string statusText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetDebug();
                }
                else { throw new Exception("Core instance not created."); }

                if (result)
                {
                    statusText = m_okResultText;
                    UpdateStatus(statusText);
                }
                else
                {
                    statusText = m_failedResultText;
                    UpdateStatus(statusText);
                }
            }
            catch (Exception ex)
            {
                ReportError("Failed to set debug. " + ex.Message);

                statusText = m_failedResultText;
                UpdateStatus(statusText);
                result = false;
            }

            //write command info to log file
            ReportInfo(status + statusText);

            return result;
        }



        #endregion

        #region Core Events

        /// <summary>
        /// Goes through UpdateProgress, so a subscriber exception is rethrown into the core while
        /// it raises progress.
        /// </summary>
        private void m_core_UpdateProgressEvent(int progress)
        {
            UpdateProgress(progress);
        }

        /// <summary>
        /// Unlike ReportEvent, the core's message is passed on unchanged and is neither stored in
        /// EventStorage nor written to the output file.
        /// </summary>
        private void m_core_ReportEventEvent(string message)
        {
            if (ReportEventEvent != null)
            {
                ReportEventEvent(message);
            }
        }

        /// <summary>
        /// Converts the framework's FTP certificate arguments into TigerLoaderCore's own type,
        /// raises AcceptSSLCertificateEvent synchronously, then copies the subscriber's Valid
        /// decision back. The core reads that decision after this handler returns.
        /// </summary>
        void m_core_AcceptSSLCertificateEvent(DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs.CertificateValidationEventArgs args)
        {
            if (AcceptSSLCertificateEvent != null)
            {
                TigerLoaderCore.Communication.CertificateValidationEventArguments cveArgs = new TigerLoaderCore.Communication.CertificateValidationEventArguments(args.Certificate);
                AcceptSSLCertificateEvent(cveArgs);
                args.Valid = cveArgs.Valid;
            }
            else
            {
                // With no subscriber to decide, the certificate is not accepted.
                args.Valid = false;
            }
        }
        #endregion

        #region Public Members Pre-Processing

        /// <summary>
        /// Write-only; setting it preloads a parsed script so the next ExecuteScript skips parsing.
        /// It must be paired with the CommandManager setter, and it is cleared after that run.
        /// </summary>
        public ScriptParser ScriptParser
        {
            set { m_SP = value; }
        }

        /// <summary>
        /// Supplies the commands RunScript executes when a script was preloaded; unlike m_SP, it is
        /// not cleared after a run.
        /// </summary>
        public CommandManager CommandManager
        {
            set { m_commandManager = value; }
        }

        /// <summary>
        /// Holds "n/total" for the command being run; RunScript sets it and
        /// GetScriptExecutionStatus reads it.
        /// </summary>
        private string m_executionStatus = string.Empty;

        /// <summary>
        /// Polled by RunScript before each command and by ExecuteScript after the run; setting it
        /// true stops the script at the next command boundary.
        /// </summary>
        public bool AbortScriptExecution
        {
            get;
            set;
        }

        /// <summary>
        /// Null only when no core exists; otherwise it returns whatever the core reports.
        /// </summary>
        public bool? SSLCertificateValid
        {
            get
            {
                if (m_core != null)
                    return m_core.SSLCertificateValid;

                return null;
            }
        }

        #endregion
    }
}
