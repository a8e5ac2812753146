using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TigerSwLoadUtils.Authentication;
using TigerSwLoadUtils.ErrorCodes;
using TigerSwLoadUtils.Forms;
using TigerSwLoadUtils.Logging;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Logging.Loggers;
using TigerSwLoadUtils.MRU;
using TigerSwLoadUtils.Update;
using TigerSwLoadUtils.UserControls;

namespace Examples
{
    /// <summary>
    /// Jobs of TigerSwLoadUtils. Jobs that open a window take an optional last argument: the
    /// seconds after which every open window (message boxes included) is closed.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Closes every open form after the seconds the last argument gives, if it is a number.
        /// </summary>
        private static void CloseWindowsAfter(string[] args)
        {
            int seconds;
            if (args.Length == 0 || !int.TryParse(args[args.Length - 1], out seconds))
            {
                return;
            }

            Timer timer = new Timer();
            timer.Interval = seconds * 1000;
            timer.Tick += delegate
            {
                timer.Interval = 1000;
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    Application.OpenForms[i].Close();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Shows a form until it is closed.
        /// </summary>
        private static void ShowForm(Form form, string[] args)
        {
            CloseWindowsAfter(args);
            Application.Run(form);
        }

        /// <summary>
        /// Shows a user control in a window of its own.
        /// </summary>
        private static void ShowControl(Control control, string title, string[] args)
        {
            Form form = new Form();
            form.Text = title;
            form.ClientSize = new Size(Math.Max(control.Width, 300), Math.Max(control.Height, 100));
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            ShowForm(form, args);
        }

        private static ILogger CreateLogger(string loggerType = "CommandLineLogger", string logFile = null)
        {
            LoggingManager.LoggerType = (LoggerType)Enum.Parse(typeof(LoggerType), loggerType, true);
            LoggingManager.LogFilepath = logFile;
            LoggingManager.LogLevel = LogEventType.DEBUG;
            return LoggingManager.GetLogger(typeof(Program));
        }

        /// <summary>
        /// Log OUT.xml [LOGGERTYPE [LOGFILE]]: logs three events through a command line, debug or
        /// file logger, saves the log as XML and opens it back.
        /// </summary>
        static int Log(string[] args)
        {
            ILogger logger = args.Length > 1 ? CreateLogger(args[1], args.Length > 2 ? args[2] : null) : CreateLogger();
            logger.Log(new InfoLogEvent("Loading started"));
            logger.Log(new WarningLogEvent("Module revision is older than expected"));
            logger.Log(new ErrorLogEvent("Loading failed", new IOException("Connection lost")));

            LoggingManager.Save(args[0]);
            Console.WriteLine("Saved " + LoggingManager.TotalLoggedEvents + " events to " + args[0]);

            int count = 0;
            foreach (ILogger opened in LoggingManager.Open(args[0]))
            {
                foreach (ILogEvent logEvent in opened.LoggedEvents)
                {
                    Console.WriteLine("Opened: " + logEvent + " (image " + logEvent.Image.Width + "x" + logEvent.Image.Height + ")");
                    count++;
                }
            }
            return count == LoggingManager.TotalLoggedEvents ? 0 : 1;
        }

        /// <summary>
        /// MailLog OUT.xml RECIPIENT: logs an error, saves the log and sends it by mail.
        /// </summary>
        static int MailLog(string[] args)
        {
            ILogger logger = CreateLogger();
            logger.Log(new ErrorLogEvent("Loading failed", new IOException("Connection lost")));
            LoggingManager.Save(args[0]);

            LoggingManager.Recipients = new List<string> { args[1] };
            LoggingManager.Send("Examples", new List<string> { args[0] });
            Console.WriteLine("Sent the error report with " + args[0] + " attached");
            return 0;
        }

        /// <summary>
        /// LogError [SECONDS]: shows an error event; with OK on the error-report question, the log
        /// is saved where the save dialog points and sent by mail.
        /// </summary>
        static int LogError(string[] args)
        {
            ILogger logger = CreateLogger();
            LoggingManager.Recipients = new List<string> { "developer@company.example" };
            CloseWindowsAfter(args);
            LoggerReporter.LogError(logger, "Loading failed", new IOException("Connection lost"));
            Console.WriteLine("Logged events: " + LoggingManager.TotalLoggedEvents);
            return 0;
        }

        /// <summary>
        /// MRU FILE... [SECONDS]: adds the files to the most recent list (five at most) and lists
        /// them in a menu.
        /// </summary>
        static int MRU(string[] args)
        {
            MRUManager manager = new MRUManager(new StringCollection());
            foreach (string file in args)
            {
                int seconds;
                if (!int.TryParse(file, out seconds))
                {
                    manager.AddMRU(file);
                }
            }

            Form form = new Form();
            form.Text = "Most recent files";
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("File");
            foreach (MRUItem item in manager.MRUIsAsList)
            {
                Console.WriteLine(item.FilePath + " : " + item.DisplayName);
                fileMenu.DropDownItems.Add(new MRUMenuItem(item, null));
            }
            menu.Items.Add(fileMenu);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;
            form.Shown += delegate { fileMenu.ShowDropDown(); };
            ShowForm(form, args);
            return 0;
        }

        /// <summary>
        /// About [SECONDS]: shows the about dialog.
        /// </summary>
        static int About(string[] args)
        {
            ShowForm(new AboutView(), args);
            return 0;
        }

        /// <summary>
        /// SelectIP [IP] [SECONDS]: shows the IP selection as a dialog and prints the IP chosen with
        /// OK.
        /// </summary>
        static int SelectIP(string[] args)
        {
            int seconds;
            SelectIPForm form = args.Length > 0 && !int.TryParse(args[0], out seconds) ? new SelectIPForm(args[0]) : new SelectIPForm();
            CloseWindowsAfter(args);
            DialogResult result = form.ShowDialog();
            Console.WriteLine(result == DialogResult.OK ? "IP address: " + form.IPAddress : result + ": no IP address chosen");
            return 0;
        }

        /// <summary>
        /// IEDMode [SECONDS]: shows the bootloader / application choice and prints it.
        /// </summary>
        static int IEDMode(string[] args)
        {
            IEDModeView view = new IEDModeView();
            ShowControl(view, "IED mode", args);
            Console.WriteLine("Selected mode: " + view.SelectedMode);
            return 0;
        }

        /// <summary>
        /// NIC [SECONDS]: shows the local network adapters and their details.
        /// </summary>
        static int NIC(string[] args)
        {
            CreateLogger();
            NICView view = new NICView();
            Form form = new Form();
            form.Text = "Network adapters";
            form.ClientSize = view.Size;
            form.Controls.Add(view);
            form.Load += delegate
            {
                view.SetEnabled(true);
                view.InitializeNICManagement();
            };
            ShowForm(form, args);
            if (view.SelectedNIC != null)
            {
                Console.WriteLine("Selected: " + view.SelectedNIC.Description + " " + view.SelectedNIC.MAC + " " + view.SelectedNIC.NICIPWrappersToString);
            }
            return 0;
        }

        /// <summary>
        /// Update FOLDER CURRENTVERSION [PLATFORM] [SECONDS]: reads FOLDER/PLATFORM/UpdateInfo.xml,
        /// tells whether an update is available, saves the update instructions and shows the
        /// release notes.
        /// </summary>
        static int Update(string[] args)
        {
            string folder = args[0].EndsWith(Path.DirectorySeparatorChar.ToString()) ? args[0] : args[0] + Path.DirectorySeparatorChar;
            string platform = args.Length > 2 ? args[2] : string.Empty;
            UpdateManager manager = new UpdateManager("Examples", "Examples.exe", "Examples", folder, new Version(args[1]), platform);
            if (!manager.ValidURL)
            {
                return 1;
            }
            Console.WriteLine("Current version: " + manager.CurrentVersion + ", latest: " + manager.LatestVersion);
            Console.WriteLine("Update available: " + manager.UpdateAvailable);
            Console.WriteLine("Update instructions saved to " + manager.SaveUpdateInstructions());

            ReleaseNotesUserControl notes = new ReleaseNotesUserControl();
            notes.InitializeTreeView("Examples", manager.ReleaseNotes);
            ShowControl(notes, "Release notes", args);
            return 0;
        }

        /// <summary>
        /// Authentication LASTAUTHENTICATION LASTSTARTUP MAXDAYS [SECONDS]: the days left since the
        /// last online authentication; on expiry or a clock set back, says so.
        /// </summary>
        static int Authentication(string[] args)
        {
            AuthenticationResponse result = null;
            AuthenticationManager.CheckAuthenticationKeyReadyEvent += delegate(AuthenticationResponse response) { result = response; };
            AuthenticationManager.CheckAuthenticationKey(new AuthenticationParameters(args[0], args[1], int.Parse(args[2])));

            CloseWindowsAfter(args);
            if (result.Exception != null)
            {
                Console.WriteLine("Authentication check failed: " + result.Exception.Message);
                MessageBox.Show(result.Exception.Message, "Authentication check failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            if (result.Result == false)
            {
                Console.WriteLine("Authentication expired");
                AuthenticationManager.InformUserOnlineAuthenticationIsRequired("Examples", false);
                return 1;
            }
            Console.WriteLine(AuthenticationManager.GetDaysLeftMessage(result.DaysLeft));
            MessageBox.Show(AuthenticationManager.GetAuthenticationSuccessfulMessage(result.DaysLeft), "Authentication");
            return 0;
        }

        /// <summary>
        /// AuthorizationRequest USER [SECONDS]: tells the user they are not authorized and, on Yes,
        /// asks for a manager's contact and mails the authorization request.
        /// </summary>
        static int AuthorizationRequest(string[] args)
        {
            CloseWindowsAfter(args);
            AuthenticationManager.InformUserOfAuthorizationRequired("Examples", args[0]);
            return 0;
        }

        /// <summary>
        /// ContactInfo [SECONDS]: shows the contact dialog and prints what was entered.
        /// </summary>
        static int ContactInfo(string[] args)
        {
            EnterContactInfoView view = new EnterContactInfoView("Enter manager contact info", "Enter contact info for manager who can approve / verify your authorization request.");
            CloseWindowsAfter(args);
            DialogResult result = view.ShowDialog();
            Console.WriteLine(result + ": " + view.ContactName + " " + view.ContactEmail);
            return 0;
        }

        /// <summary>
        /// Prompts FOLDER [SECONDS]: checks the network and the update location FOLDER, asking to
        /// retry while either is missing.
        /// </summary>
        static int Prompts(string[] args)
        {
            CloseWindowsAfter(args);
            Console.WriteLine("Network available: " + TigerSwLoadUtils.Prompts.PromptUtils.IsNetworkAvailable());
            Console.WriteLine("Update location available: " + TigerSwLoadUtils.Prompts.PromptUtils.IsURLAvailable(null, args[0]));
            return 0;
        }

        /// <summary>
        /// ErrorCodes FILE: reads error codes from XML and lists them.
        /// </summary>
        static int ErrorCodes(string[] args)
        {
            using (FileStream stream = File.OpenRead(args[0]))
            {
                ErrorCodeManager.DeserializeFromXML(stream);
            }
            foreach (ErrorCode code in ErrorCodeManager.ErrorCodes.Values)
            {
                Console.WriteLine(code.MethodName + " " + code.ErrorNumber + " " + code.Description);
            }
            return 0;
        }
    }
}
