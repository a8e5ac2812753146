/*
 * These tests drive the static LoggingManager: GetLogger fixes the logger type and level and then
 * fetches the logger for this class. Events logged through it are saved to a file and reopened for
 * comparison. Send mails saved logs through MAPI32.DLL, which MapiStandIn.Install copies next to
 * the library before each mail test, and the mail's outbox folder is passed in the MAPI32_OUTBOX
 * environment variable. The Collection attribute keeps these tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TigerSwLoadUtils.Logging;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Logging.Loggers;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    /// <summary>
    /// LoggingManager is static: these tests share one logger and run one after another.
    /// </summary>
    [Collection("LoggingManager")]
    public class LoggingTests
    {
        /// <summary>
        /// Sets the type and level on every call because they are static, and another test may have
        /// changed them. INFO is the threshold that the first test relies on.
        /// </summary>
        private static ILogger GetLogger()
        {
            LoggingManager.LoggerType = LoggerType.CommandLineLogger;
            LoggingManager.LogLevel = LogEventType.INFO;
            return LoggingManager.GetLogger(typeof(LoggingTests));
        }

        [Fact]
        public void SavedLogOpensBackWithTheSameEvents()
        {
            ILogger logger = GetLogger();
            // The logger is shared, so events from earlier tests would shift the indexes 0 to 2
            // that are compared below.
            logger.LoggedEvents.Clear();
            logger.Log(new InfoLogEvent("Loading started"));
            // DEBUG is below the INFO level, so this event is expected to be dropped. The "INFO
            // WARNING ERROR" assertion checks that.
            logger.Log(new DebugLogEvent("Below the log level"));
            logger.Log(new WarningLogEvent("Old module revision"));
            logger.Log(new ErrorLogEvent("Loading failed", new IOException("Connection lost")));
            string file = Path.GetTempFileName();

            LoggingManager.Save(file);
            // Single picks the one reopened logger whose SourceType is this class, and throws if
            // there are none or several.
            ILogger opened = LoggingManager.Open(file).Single(l => l.SourceType == typeof(LoggingTests).ToString());

            Assert.Equal("INFO WARNING ERROR", string.Join(" ", opened.LoggedEvents.Select(e => e.Type)));
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(logger.LoggedEvents[i].ToString(), opened.LoggedEvents[i].ToString());
                // Timestamps are compared through ToString, so any precision the string form
                // leaves out is not checked.
                Assert.Equal(logger.LoggedEvents[i].LogEventTimestamp.ToString(), opened.LoggedEvents[i].LogEventTimestamp.ToString());
            }
            Assert.Equal("Connection lost", opened.LoggedEvents[2].Exception.Message);
            Assert.NotNull(opened.LoggedEvents[2].Image);
        }

        [Fact]
        public void SentLogLandsInTheMailStandInsFolderWithTheLogAttached()
        {
            MapiStandIn.Install();
            // A fresh random folder per run lets the Single lookups below see only this test's
            // mail files.
            string outbox = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Environment.SetEnvironmentVariable("MAPI32_OUTBOX", outbox);
            GetLogger().Log(new ErrorLogEvent("Loading failed"));
            // The log goes into the outbox's parent folder. That way the only .xml file inside the
            // outbox is the attached copy that Send writes.
            string log = Path.Combine(outbox, "..", Path.GetRandomFileName() + ".xml");
            LoggingManager.Save(log);
            LoggingManager.Recipients = new List<string> { "developer@company.example" };

            // "Loader" reappears in the subject as "Loader error report".
            LoggingManager.Send("Loader", new List<string> { log });

            string message = File.ReadAllText(Directory.GetFiles(outbox, "*.txt").Single());
            Assert.Contains("To: developer@company.example", message);
            Assert.Contains("Subject: Loader error report", message);
            Assert.Contains("Attachment: " + log, message);
            Assert.Contains("TigerSwLoadUtils", message);
            // The attachment written to the outbox must have the same text as the saved log.
            Assert.Equal(File.ReadAllText(log), File.ReadAllText(Directory.GetFiles(outbox, "*.xml").Single()));
        }

        [Fact]
        public void MailOfAMissingAttachmentFails()
        {
            MapiStandIn.Install();
            Environment.SetEnvironmentVariable("MAPI32_OUTBOX", Path.GetTempPath());
            LoggingManager.Recipients = new List<string> { "developer@company.example" };

            // Assert.Throws requires exactly System.Exception; a derived exception type would fail
            // this test.
            Exception ex = Assert.Throws<Exception>(() => LoggingManager.Send("Loader", new List<string> { "/nonexistent/log.xml" }));

            Assert.Contains("MAPI_E_ATTACHMENT_NOT_FOUND", ex.Message);
        }
    }

    /// <summary>
    /// Puts the MAPI32.DLL stand-in that .ci/run builds (stubs/mapi) beside the loaded
    /// TigerSwLoadUtils.dll (a shadow copy under the test runner), where Mono looks for
    /// "MAPI32.DLL" first.
    /// </summary>
    internal static class MapiStandIn
    {
        public static void Install()
        {
            // Walks up from the runner's base directory until a folder that contains "stubs" is
            // found. At the filesystem root, GetDirectoryName returns null and the next
            // Path.Combine throws.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            // The target is the folder of the loaded assembly, not the base directory found above.
            string target = Path.Combine(Path.GetDirectoryName(typeof(LoggingManager).Assembly.Location), "MAPI32.DLL");
            // Copies only when absent, because File.Copy throws if the target already exists, and
            // every mail test calls Install.
            if (!File.Exists(target))
            {
                File.Copy(Path.Combine(dir, "stubs", "mapi", "libMAPI32.DLL.so"), target);
            }
        }
    }
}
