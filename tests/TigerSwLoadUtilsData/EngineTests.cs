/*
 * Each test gets its own temporary folder, builds an Engine for a given address and loader folder,
 * and runs one task on a worker thread through Execute. Meanwhile the test thread answers message
 * boxes and records their captions. OnTaskReady sets m_ready, and Execute waits for that signal as
 * well as for the thread to end. Results are then read from the files the task wrote and from the
 * folders under the FTP server root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TigerSwLoadUtils.Engine;
using TigerSwLoadUtils.Objects;
using Tests.Framework;
using Xunit;
using EngineTask = TigerSwLoadUtils.Engine.Task;

namespace Tests.TigerSwLoadUtilsData
{
    /// <summary>
    /// Engine's tasks, each running the real TigerSwLoader.exe (beside the tests) against the
    /// device stand-ins. Engine is created off a UI thread, as its blocking wait needs.
    /// </summary>
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test's packages and logs live in their own
        /// folder, which Dispose removes.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly string m_loaderFolder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly List<string> m_messages = new List<string>();
        /// <summary>
        /// Stays set after the first task, so a test that runs a second task must call Reset
        /// between the two Execute calls.
        /// </summary>
        private readonly ManualResetEvent m_ready = new ManualResetEvent(false);

        public EngineTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private Engine CreateEngine(string ip, string loaderFolder, bool debug = false)
        {
            Engine engine = new Engine(debug, ip, loaderFolder);
            engine.OnTaskReady += task => m_ready.Set();
            return engine;
        }

        /// <summary>
        /// Executes the task on a thread of its own and answers Yes to the message boxes Engine
        /// shows, keeping their captions, until the task has thrown or returned and OnTaskReady has
        /// come.
        /// </summary>
        private Exception Execute(Engine engine, EngineTask task)
        {
            Exception error = null;
            // The exception is captured into error rather than left to escape the worker thread.
            Thread thread = new Thread(() =>
            {
                try
                {
                    engine.ExecuteTask(task);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // A background thread does not keep the process alive if a task never ends.
            thread.IsBackground = true;
            thread.Start();

            DateTime timeout = DateTime.Now.AddMinutes(1);
            // WaitOne(0) polls without blocking. The loop ends when the thread has finished and
            // OnTaskReady has come, after one minute, or as soon as an error is captured.
            while ((thread.IsAlive || !m_ready.WaitOne(0)) && DateTime.Now < timeout && error == null)
            {
                if (Application.OpenForms.Count > 0)
                {
                    // Only the first open form is answered per pass. Setting DialogResult through
                    // Invoke closes the modal box on its own thread.
                    Form box = Application.OpenForms[0];
                    m_messages.Add(box.Text);
                    box.Invoke(new MethodInvoker(() => box.DialogResult = DialogResult.Yes));
                }
                Thread.Sleep(50);
            }
            Assert.True(thread.Join(TimeSpan.FromSeconds(5)), "The task did not end");
            return error;
        }

        /// <summary>
        /// A package folder: the loader with its assemblies and the stand-in libraries, and a
        /// script.txt that puts FILE (written when CONTENT is given) into c:\sw\NAME.
        /// </summary>
        private Software Package(string name, string file, string content)
        {
            string path = Path.Combine(m_folder, name);
            Directory.CreateDirectory(path);
            foreach (string pattern in new[] { "*.dll", "*.so", "TigerSwLoader.exe*" })
            {
                foreach (string loaderFile in Directory.GetFiles(m_loaderFolder, pattern))
                {
                    File.Copy(loaderFile, Path.Combine(path, Path.GetFileName(loaderFile)));
                }
            }
            // With content null the file is never written, so the script's Put fails. The
            // failing-package tests rely on that.
            if (content != null)
            {
                File.WriteAllText(Path.Combine(path, file), content);
            }
            File.WriteAllLines(Path.Combine(path, "script.txt"), new[] { "[swload]", "Logfile \"log.txt\"", "OpenFTP pkg {DEFAULT}",
                "MkDir \"c:\\sw\\" + name + "\"", "Put \"" + file + "\" \"c:\\sw\\" + name + "\\" + file + "\"", "Close pkg" });
            // Path is what Engine uses to find the package's script and loader.
            Software software = new Software(name, null, null);
            software.Path = path;
            return software;
        }

        [Fact]
        public void GetEepromData_FillsTheResultFileFromTheDevice()
        {
            // The device file pairs each EEPROM key with a value; the task is expected to copy
            // these to the result file.
            File.WriteAllText(Path.Combine(m_folder, "device.txt"),
                "[TR1LD0]\n[TR1EEPROM]\nMAC1 = 00-00-5E-00-53-01\nMAC2 = 00-00-5E-00-53-02\nIEDHWREVISION = A\nIEDSERIALNUM = SN2026000001\nIEDPRODDATE = 2026-01-31\n");
            Environment.SetEnvironmentVariable("MMS_DEVICE_FILE", Path.Combine(m_folder, "device.txt"));
            Engine engine = CreateEngine("127.0.0.1", m_loaderFolder);

            // The script logs in as FACTORY, whose one-time password comes from the key service.
            using (new Tests.FTPUtils.StandIn("stubs/otp/otp_key_server.py", ""))
            {
                // Null means the task returned without throwing.
                Assert.Null(Execute(engine, new EngineTask(0, TaskType.GetEepromData, null)));
            }

            // Lines come out in the same order as the EEPROM data points that MenuManager lists.
            Assert.Equal(new[] { "EEPROM.MAC1=00-00-5E-00-53-01", "EEPROM.MAC2=00-00-5E-00-53-02", "EEPROM.IEDHWREVISION=A",
                "EEPROM.IEDSERIALNUM=SN2026000001", "EEPROM.IEDPRODDATE=2026-01-31" }, File.ReadAllLines(engine.EepromDataResultFile));
            Assert.Empty(m_messages);
        }

        [Fact]
        public void GetDirListFromLanguageFolder_ListsTheFolderIntoTheResultFile()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                string language = Path.Combine(server.Root, "c", "htdocs", "language");
                Directory.CreateDirectory(language);
                File.WriteAllText(Path.Combine(language, "en.xml"), "en");
                File.WriteAllText(Path.Combine(language, "fi.xml"), "fi");
                // The address carries the server's port, so the task reaches this server rather
                // than a default port.
                Engine engine = CreateEngine("127.0.0.1:" + server.Port, m_loaderFolder);

                Assert.Null(Execute(engine, new EngineTask(0, TaskType.GetDirListFromLanguageFolder, null)));

                string[] lines = File.ReadAllLines(engine.DirListResultFile);
                // Only two files exist in the folder, so any extra line would mean stray output.
                Assert.Equal(2, lines.Length);
                Assert.EndsWith("en.xml", lines[0]);
                Assert.Empty(m_messages);
            }
        }

        [Fact]
        public void LoadSwPackages_RunsEachPackageScriptWithItsLoader()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                Directory.CreateDirectory(Path.Combine(server.Root, "c", "sw"));
                string prodInfo = Path.Combine(m_folder, "prodinfo.txt");
                File.WriteAllText(prodInfo, "PLUSCODE=P00\nORDERNUMBER=TR1EAAB1AN1BNN1XGA\n");
                List<Software> softwares = new List<Software> { Package("7500001", "app.bin", "app"), Package("7500002", "lang.bin", "lang") };
                // With no loader folder, each package runs the loader copied into its own folder.
                Engine engine = CreateEngine("127.0.0.1:" + server.Port, null);

                Assert.Null(Execute(engine, new EngineTask(0, TaskType.LoadSwPackages, new LoadSwPackagesTaskParameters(softwares, prodInfo))));

                Assert.Equal("lang", File.ReadAllText(Path.Combine(server.Root, "c", "sw", "7500002", "lang.bin")));
                // Per-package logs are written into the packages' parent folder, named after the
                // package.
                Assert.Contains("RESULT=SUCCESS", File.ReadAllText(Path.Combine(m_folder, "TigerSwLoader_Log_7500001.txt")));
                Assert.Empty(m_messages);
            }
        }

        [Fact]
        public void LoadSwPackages_AfterAnotherTask_WaitsForTheFailureReportThoughTheLogIsGone()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                Directory.CreateDirectory(Path.Combine(server.Root, "c", "htdocs", "language"));
                string prodInfo = Path.Combine(m_folder, "prodinfo.txt");
                File.WriteAllText(prodInfo, "PLUSCODE=P00\n");
                // Debug is on here, so the run's log file is created and later offered when the
                // failure is reported.
                Engine engine = CreateEngine("127.0.0.1:" + server.Port, m_loaderFolder, true);
                Assert.Null(Execute(engine, new EngineTask(0, TaskType.GetDirListFromLanguageFolder, null)));
                // Deletes the debug run's log, which a failure then offers to open.
                engine.Reset();
                m_ready.Reset();

                Exception error = Execute(engine, new EngineTask(0, TaskType.LoadSwPackages,
                    new LoadSwPackagesTaskParameters(new List<Software> { Package("7500002", "missing.bin", null) }, prodInfo)));

                Assert.Contains("Error occured while loading sw package", error.Message);
                // The first "Error" box is followed by the offer to open the log and then a second
                // error box, even though the log was deleted.
                Assert.Equal(new[] { "Error", "Show log file", "Error" }, m_messages);
            }
        }

        [Fact]
        public void LoadSwPackages_AFailingPackageIsReportedAndStopsTheRest()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                Directory.CreateDirectory(Path.Combine(server.Root, "c", "sw"));
                string prodInfo = Path.Combine(m_folder, "prodinfo.txt");
                File.WriteAllText(prodInfo, "PLUSCODE=P00\n");
                List<Software> softwares = new List<Software> {
                    Package("7500001", "app.bin", "app"), Package("7500002", "missing.bin", null), Package("7500003", "lang.bin", "lang") };
                Engine engine = CreateEngine("127.0.0.1:" + server.Port, null);

                Exception error = Execute(engine, new EngineTask(0, TaskType.LoadSwPackages, new LoadSwPackagesTaskParameters(softwares, prodInfo)));

                // The message names the path of the package that failed.
                Assert.Contains("Error occured while loading sw package " + softwares[1].Path, error.Message);
                Assert.Equal(new[] { "Error" }, m_messages);
                // The first package was loaded, the second reports a failure, and the third was
                // never started.
                Assert.True(File.Exists(Path.Combine(server.Root, "c", "sw", "7500001", "app.bin")));
                Assert.Contains("RESULT=FAILED", File.ReadAllText(Path.Combine(m_folder, "TigerSwLoader_Log_7500002.txt")));
                Assert.False(Directory.Exists(Path.Combine(server.Root, "c", "sw", "7500003")));
            }
        }
    }
}
