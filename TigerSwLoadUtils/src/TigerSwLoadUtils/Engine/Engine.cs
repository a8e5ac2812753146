/*
 * Drives an external loader executable through script files, one task at a time. ExecuteTask
 * stores the task and dispatches on its type. The EEPROM and directory-list tasks write a
 * temporary script, start the background worker and return at once. Package loading instead runs
 * each package's own script in turn and blocks until each run's completion handler has finished.
 * DoWork launches the executable with the IP, the current script path and an optional product-info
 * file, polls it until it exits, is cancelled or hangs, and treats exit code 0 as success. The
 * script, log and datapoints paths are shared fields, so each new task overwrites the previous
 * task's paths.
 */
using System;
using System.Text;
using TigerLoaderCoreUtils;
using TigerSwLoadUtils.Objects;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using TigerSwLoadUtils.Reporting;
using TigerSwLoadUtils.IEDInformation;

namespace TigerSwLoadUtils.Engine
{
    public class Engine
    {
        private const string TIGERSWLOADER = "TigerSwLoader.exe";
        /// <summary>
        /// Each package folder must contain a script with this name. CleanUpFiles also checks for
        /// it, ignoring case, so that it never deletes such a script.
        /// </summary>
        private const string SCRIPT = "script.txt";

        /// <summary>
        /// Set by ExecuteTask and passed to OnTaskReady listeners. LoadSwPackages reads its
        /// Parameters.
        /// </summary>
        private Task m_currentTask = null;
        private BackgroundWorker m_backgroundWorker = null;
        private string m_ip = string.Empty;
        private bool m_debug = false;
        /// <summary>
        /// Empty until InitTigerSwLoader runs. The constructor skips that call for an empty
        /// location, and LoadSwPackages repeats it for each package folder.
        /// </summary>
        private string m_tigerSwLoaderFile = string.Empty;
        /// <summary>
        /// Passed to the loader with -script. Each task overwrites this path before it starts the
        /// worker.
        /// </summary>
        private string m_currentTaskScriptFile = string.Empty;
        /// <summary>
        /// Set only in debug mode, and only by the EEPROM and directory-list tasks. While it is
        /// non-empty, a failed or cancelled run offers to open the log.
        /// </summary>
        private string m_logFile = string.Empty;
        private string m_getEepromDataDatapointsFile = string.Empty;
        /// <summary>
        /// Set by RunWorkerCompleted. It is true only when the run was not cancelled, raised no
        /// error and returned a true result.
        /// </summary>
        private bool m_continueSwPackageLoading = false;
        /// <summary>
        /// Set in the completed handler's finally block, so it becomes true even if reporting
        /// throws. LoadSwPackages waits on this flag.
        /// </summary>
        private bool m_backgroundWorkerCompletedEventHandled = false;

        /// <summary>
        /// Set only by LoadSwPackages and never cleared here. Once set, every later worker run on
        /// this instance adds -prodinfo.
        /// </summary>
        private string m_prodInfoFile = string.Empty;

        /// <summary>
        /// Both result paths are temporary files that are left for the caller to read. CleanUpFiles
        /// does not delete them.
        /// </summary>
        public string EepromDataResultFile { get; private set; }
        public string DirListResultFile { get; private set; }

        // Definition for delegate.
        public delegate void TaskReadyHandler(Task task);

        // Definition for event.
        public event TaskReadyHandler OnTaskReady;

        /// <summary>
        /// With a non-empty location, the executable is found and queried right away, and a missing
        /// file throws. With a null or empty location, the loader path stays empty until a package
        /// load supplies one.
        /// </summary>
        public Engine(bool debug, string ip, string tigerSwLoaderLocation)
        {
            this.m_debug = debug;
            this.m_ip = ip;

            if (!string.IsNullOrEmpty(tigerSwLoaderLocation))
            {
                InitTigerSwLoader(tigerSwLoaderLocation);
            }

            InitBackgroundWorker();

        }
        /// <summary>
        /// Called from DoWork, so subscribers run on the worker thread, before RunWorkerCompleted.
        /// </summary>
        private void NotifyTaskReady()
        {
            if (null != this.OnTaskReady)
            {
                this.OnTaskReady(this.m_currentTask);
            }
        }

        /// <summary>
        /// Runs the executable with -info and a fresh temporary file, waits for it to exit, and
        /// passes that file to InfoManager.ParseInfo. In debug mode the loader gets a window and is
        /// started through the shell.
        /// </summary>
        private void InitTigerSwLoader(string path)
        {
            this.m_tigerSwLoaderFile = Path.Combine(path, TIGERSWLOADER);

            if (!File.Exists(this.m_tigerSwLoaderFile))
            {
                throw new Exception(this.m_tigerSwLoaderFile + " does not exist!");
            }

            // GetTempFileName creates an empty file, so the loader is given a path that already
            // exists.
            string tempFile = Path.GetTempFileName();

            Process TigerSwLoaderProcess = new Process();
            TigerSwLoaderProcess.StartInfo.FileName = this.m_tigerSwLoaderFile;
            TigerSwLoaderProcess.StartInfo.Arguments = "-info " + "\"" + tempFile + "\"";
            TigerSwLoaderProcess.StartInfo.CreateNoWindow = !this.m_debug;
            TigerSwLoaderProcess.StartInfo.UseShellExecute = this.m_debug;
            TigerSwLoaderProcess.Start();
            TigerSwLoaderProcess.WaitForExit();
            TigerSwLoaderProcess.Dispose();

            TigerLoaderCoreUtils.InfoManager.ParseInfo(tempFile);

            // The temporary file is deleted only after ParseInfo returns.
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
        }

        private void InitBackgroundWorker()
        {
            m_backgroundWorker = new BackgroundWorker();
            m_backgroundWorker.WorkerSupportsCancellation = true;

            m_backgroundWorker.DoWork += new DoWorkEventHandler(m_backgroundWorker_DoWork);
            m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_backgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Deletes the current script unless its file name is script.txt in any letter case. A
        /// package's own script therefore survives, while modified_script.txt and the temporary
        /// scripts are removed. The log and datapoints files are deleted if they exist.
        /// </summary>
        private void CleanUpFiles()
        {
            if (Path.GetFileName(m_currentTaskScriptFile).ToLower() != SCRIPT)
            {
                if (File.Exists(this.m_currentTaskScriptFile))
                {
                    File.Delete(this.m_currentTaskScriptFile);
                }
            }

            if (File.Exists(this.m_logFile))
            {
                File.Delete(this.m_logFile);
            }

            if (File.Exists(this.m_getEepromDataDatapointsFile))
            {
                File.Delete(this.m_getEepromDataDatapointsFile);
            }
        }

        private void ResetFlags()
        {
            m_continueSwPackageLoading = false;
            m_backgroundWorkerCompletedEventHandled = false;
        }


        /// <summary>
        /// Saves the MenuManager document as the datapoints file and writes a script that opens an
        /// MMS connection, reads those datapoints into EepromDataResultFile and closes the
        /// connection. It then starts the worker and returns without waiting. Any failure is
        /// rethrown wrapped, including the one RunWorkerAsync throws while the worker is still
        /// busy.
        /// </summary>
        private void GetEepromData()
        {
            try
            {
                m_getEepromDataDatapointsFile = Path.GetTempFileName();
                m_currentTaskScriptFile = Path.GetTempFileName();
                
                EepromDataResultFile = Path.GetTempFileName();
                                
                MenuManager eepromMgr = new MenuManager();

                eepromMgr.Document.Save(m_getEepromDataDatapointsFile);

                BindingList<TigerLoaderCoreUtils.Command> cmdList = new BindingList<TigerLoaderCoreUtils.Command>();

                // A log path is created only in debug mode. Its presence later lets a failed run
                // offer the log.
                if (m_debug)
                {
                    m_logFile = Path.GetTempFileName();
                    cmdList.Add(new TigerLoaderCoreUtils.Command("Logfile " + "\"" + m_logFile + "\""));
                }

                cmdList.Add(new TigerLoaderCoreUtils.Command("OpenMMS mms_connection {DEFAULT} remote0004"));
                cmdList.Add(new TigerLoaderCoreUtils.Command("MMS_read " + "\"" + m_getEepromDataDatapointsFile + "\"" + " " + "\"" + EepromDataResultFile + "\""));
                cmdList.Add(new TigerLoaderCoreUtils.Command("Close mms_connection"));

                ScriptParser parser = new ScriptParser();
                parser.SaveScriptFile(cmdList, m_currentTaskScriptFile);

                m_backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get eeprom data.", ex);
            }
        }
        
        /// <summary>
        /// Follows the same pattern over FTP in application mode, writing the listing of the fixed
        /// language folder to DirListResultFile. It has no wrapping try, so its exceptions reach
        /// the caller unwrapped.
        /// </summary>
        private void GetDirListFromLanguageFolder()
        {
            m_currentTaskScriptFile = Path.GetTempFileName();
            
            DirListResultFile = Path.GetTempFileName();

            BindingList<TigerLoaderCoreUtils.Command> cmdList = new BindingList<TigerLoaderCoreUtils.Command>();

            if (m_debug)
            {
                m_logFile = Path.GetTempFileName();
                cmdList.Add(new TigerLoaderCoreUtils.Command("Logfile " + "\"" + m_logFile + "\""));
            }

            cmdList.Add(new TigerLoaderCoreUtils.Command("OpenFTP ftp_connection {DEFAULT} {DEFAULT}"));
            cmdList.Add(new TigerLoaderCoreUtils.Command("Mode application"));
            cmdList.Add(new TigerLoaderCoreUtils.Command(string.Format("GetDirList \"{0}\" \"{1}\"", @"c:\htdocs\language", DirListResultFile)));

            cmdList.Add(new TigerLoaderCoreUtils.Command("Close ftp_connection"));

            ScriptParser parser = new ScriptParser();
            parser.SaveScriptFile(cmdList, m_currentTaskScriptFile);

            m_backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Loads packages strictly in order and synchronously. For each package it re-queries the
        /// loader in that folder, reads script.txt, prepends a Base command, redirects the log,
        /// saves the result as modified_script.txt and runs it on the worker. A failed package
        /// throws, so the remaining packages are not loaded. Every exception is rethrown keeping
        /// only its message.
        /// </summary>
        private void LoadSwPackages()
        {

            try
            {
                LoadSwPackagesTaskParameters parameters = null;

                // A null Parameters also fails this check and throws.
                if (m_currentTask.Parameters is LoadSwPackagesTaskParameters)
                {
                    parameters = (LoadSwPackagesTaskParameters)this.m_currentTask.Parameters;
                }
                else
                {
                    throw new Exception("Invalid task parameters, excepting LoadSwPackagesTaskParameters!");
                }

                m_prodInfoFile = parameters.ProductInfoLocation;

                foreach (Software software in parameters.Softwares)
                {
                    InitTigerSwLoader(software.Path);

                    ScriptParser parser = new ScriptParser();
                    
                    parser.ParseScriptFile(Path.Combine(software.Path, SCRIPT));

                    CommandManager cmdMgr = new CommandManager(parser.Commands);
                    // Inserted at index 0, ahead of every command from the package script.
                    cmdMgr.Commands.Insert(0, new TigerLoaderCoreUtils.Command("Base sw " + "\"" + software.Path + "\""));

                    foreach (TigerLoaderCoreUtils.Command cmd in cmdMgr.Commands)
                    {
                        // Only the first Logfile command is changed. For example, BOM ABC with the
                        // product info at D:\x\info.xml gives D:\x\TigerSwLoader_Log_ABC.txt.
                        if (cmd.CommandName == "Logfile")
                        {
                            cmd.Arguments[0] = Path.Combine(Path.GetDirectoryName(parameters.ProductInfoLocation), "TigerSwLoader_Log_" + software.BOM + ".txt");
                            break;
                        }
                    }

                    // The name differs from script.txt, so CleanUpFiles deletes this modified
                    // script after a successful run.
                    this.m_currentTaskScriptFile = Path.Combine(software.Path, "modified_script.txt");

                    parser.SaveScriptFile(cmdMgr.Commands, this.m_currentTaskScriptFile);

                    // An earlier task or a failed package leaves the flags set.
                    ResetFlags();
                    this.m_backgroundWorker.RunWorkerAsync();

                    // Both conditions are needed, because IsBusy turns false before
                    // RunWorkerCompleted has set its flag.
                    while (this.m_backgroundWorker.IsBusy || !this.m_backgroundWorkerCompletedEventHandled)
                    {
                        System.Threading.Thread.Sleep(1);
                    }

                    if (this.m_continueSwPackageLoading)
                    {
                        // Files are cleaned and the flags cleared before the next package starts.
                        CleanUpFiles();
                        ResetFlags();
                    }
                    else
                    {
                        throw new Exception("Error occured while loading sw package " + software.Path);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to run script. " + ex.Message);
            }
        }


        /// <summary>
        /// Asks the user whether to open the log. On Yes, the log path is started as a process, and
        /// that process's Exited event deletes the log.
        /// </summary>
        private void ShowLogfile()
        {
            string title = "Show log file";

            StringBuilder msg = new StringBuilder();
            msg.AppendLine("Log file is available, would you like to open it?");
            msg.Append(Environment.NewLine);
            msg.AppendLine("Be aware that log file will be deleted after closing log file viewer. If you would like to save file, please do so before closing the viewer.");

            MessageBoxIcon icon = MessageBoxIcon.Question;
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;

            DialogResult result = MessageBox.Show(msg.ToString(), title, buttons, icon);

            if (result == DialogResult.Yes)
            {
                Process p = new Process();
                p.EnableRaisingEvents = true;
                p.Exited += new EventHandler(logViewerProcess_Exited);
                p.StartInfo.FileName = this.m_logFile;
                p.Start();
            }
        }

        /// <summary>
        /// An unknown task type does nothing and raises no OnTaskReady. Only LoadSwPackages blocks
        /// until its work is done.
        /// </summary>
        public void ExecuteTask(Task task)
        {
            this.m_currentTask = task;

            switch (this.m_currentTask.Type)
            {
                case TaskType.GetEepromData:
                    GetEepromData();
                    break;

                case TaskType.GetDirListFromLanguageFolder:
                    GetDirListFromLanguageFolder();
                    break;

                case TaskType.LoadSwPackages:
                    LoadSwPackages();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// OK only requests cancellation; DoWork notices it in its polling loop and kills the
        /// running loader. When the worker is idle, OK has no effect.
        /// </summary>
        public void Stop()
        {
            try
            {
                string title = "Stop";
                string msg = "Stop updating?";

                MessageBoxIcon icon = MessageBoxIcon.Question;
                MessageBoxButtons buttons = MessageBoxButtons.OKCancel;

                DialogResult result = MessageBox.Show(msg, title, buttons, icon);

                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.OK)
                {
                    if (m_backgroundWorker.IsBusy)
                    {
                        this.m_backgroundWorker.CancelAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to stop updating.", ex);
            }
        }

        /// <summary>
        /// Deletes the current script, log and datapoints files, following CleanUpFiles' rule for
        /// script.txt.
        /// </summary>
        public void Reset()
        {
            CleanUpFiles();
        }


        #region Background worker

        /// <summary>
        /// The while (true) loop runs at most once, because every path through it ends in break, so
        /// it acts as a block that can be left early. The result starts as false. An exception is
        /// reported here instead of reaching e.Error, and it also skips NotifyTaskReady.
        /// </summary>
        void m_backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = false;

                while (true)
                {
                    if (m_backgroundWorker.CancellationPending == true)
                    {
                        break;
                    }

                    Process TigerSwLoaderProcess = new Process();
                    TigerSwLoaderProcess.StartInfo.FileName = this.m_tigerSwLoaderFile;

                    StringBuilder arguments = new StringBuilder();

                    arguments.Append(string.Format("-ip {0}", this.m_ip));
                    arguments.Append(string.Format(" -script \"{0}\"", this.m_currentTaskScriptFile));

                    if (!string.IsNullOrEmpty(this.m_prodInfoFile))
                    {
                        arguments.Append(string.Format(" -prodinfo \"{0}\"", m_prodInfoFile));
                    }

                    System.Version min_version_supporting_debug_option = null;
                    System.Version min_version_supporting_waitforkeypress = null;
                    System.Version my_version = null;

                    if (this.m_debug)
                    {
                        min_version_supporting_debug_option = new System.Version("2.8.4.4");
                        my_version = new System.Version(FileVersionInfo.GetVersionInfo(this.m_tigerSwLoaderFile).FileVersion);

                        if (my_version.CompareTo(min_version_supporting_debug_option) >= 0)
                        {
                            arguments.Append(string.Format(" -debug"));
                        }

                        min_version_supporting_waitforkeypress = new System.Version("1.0.0.3");

                        if (my_version.CompareTo(min_version_supporting_waitforkeypress) >= 0)
                        {
                            arguments.Append(string.Format(" -waitforkeypress"));
                        }
                    }
                    else
                    {
                        // Outside debug mode the loader runs without a window. In debug mode the
                        // Process defaults are kept.
                        TigerSwLoaderProcess.StartInfo.CreateNoWindow = true;
                        TigerSwLoaderProcess.StartInfo.UseShellExecute = false;
                    }

                    TigerSwLoaderProcess.StartInfo.Arguments = arguments.ToString();

                    TigerSwLoaderProcess.Start();

                    while (!TigerSwLoaderProcess.HasExited)
                    {
                        System.Threading.Thread.Sleep(1);

                        if (m_backgroundWorker.CancellationPending == true)
                        {
                            // After the kill, the wait loop below runs until the process has
                            // really ended.
                            TigerSwLoaderProcess.Kill();
                            break;
                        }

                        // Responding tells only of a main window (without one it is true on
                        // Windows and always false under Mono), so it is asked only with a window.
                        if (!TigerSwLoaderProcess.HasExited && TigerSwLoaderProcess.MainWindowHandle != IntPtr.Zero && !TigerSwLoaderProcess.Responding)
                        {
                            MessageReporter.Report("Process is not responding, trying to kill process.", MessageReporter.MessageType.Error);

                            if (TigerSwLoaderProcess.HasExited)
                            {
                                break;
                            }
                            else
                            {
                                TigerSwLoaderProcess.Kill();
                                break;
                            }
                        }
                    }

                    // Kill returns before the process has terminated, so this loop waits for
                    // HasExited before ExitCode is read.
                    while (!TigerSwLoaderProcess.HasExited)
                    {
                        System.Threading.Thread.Sleep(1);
                    }

                    // Any nonzero exit code, including that of a killed process, gives a false
                    // result.
                    if (TigerSwLoaderProcess.ExitCode == 0)
                    {
                        e.Result = true;
                        TigerSwLoaderProcess.Dispose();
                        break;
                    }
                    else
                    {
                        e.Result = false;
                        TigerSwLoaderProcess.Dispose();
                        break;
                    }
                }

                // Raised after cancellation and failure too, so listeners must judge the outcome
                // themselves.
                NotifyTaskReady();
                
                // Setting e.Cancel makes RunWorkerCompleted see Cancelled. Reading e.Result would
                // then throw, which is why that handler checks Cancelled first.
                if (m_backgroundWorker.CancellationPending == true)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageReporter.Report(ex.Message, MessageReporter.MessageType.Error);
            }
        }


        /// <summary>
        /// Checks the outcome in this order: cancelled, error, false result, true result.
        /// Cancellation and failure are reported and, while a log path exists, the log is offered.
        /// Only success sets m_continueSwPackageLoading.
        /// </summary>
        void m_backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.m_continueSwPackageLoading = false;

            try
            {
                string text = string.Empty;

                MessageReporter.MessageType mType = MessageReporter.MessageType.Error;

                if (e.Cancelled)
                {
                    text = "The operation was canceled by user.";
                    mType = MessageReporter.MessageType.Warning;
                }
                else if (e.Error != null)
                {
                    text = "An error occured: " + e.Error.Message;
                    mType = MessageReporter.MessageType.Error;
                }
                else if (!(bool)e.Result)
                {
                    text = "TigerSwLoader.exe reported failure. Script execution or process itself failed.";
                    mType = MessageReporter.MessageType.Error;
                }
                else if ((bool)e.Result)
                {
                    text = "Process was completed successfully.";
                    mType = MessageReporter.MessageType.Info;
                }

                // Success is the only Info case, and it is not reported; it only allows loading to
                // continue.
                if (mType == MessageReporter.MessageType.Error || mType == MessageReporter.MessageType.Warning)
                {
                    MessageReporter.Report(text, mType);

                    if (!string.IsNullOrEmpty(m_logFile))
                    {
                        ShowLogfile();
                    }
                }
                else
                {
                    this.m_continueSwPackageLoading = true;
                }
            }
            catch (Exception ex)
            {
                MessageReporter.Report(ex.Message, MessageReporter.MessageType.Error);
            }
            finally
            {
                this.m_backgroundWorkerCompletedEventHandled = true;
            }
        }

        #endregion

        /// <summary>
        /// Runs when the log viewer process exits and deletes the log file if it still exists.
        /// </summary>
        private void logViewerProcess_Exited(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(m_logFile))
            {
                if (File.Exists(m_logFile))
                    File.Delete(m_logFile);
            }
        }
    }
}
