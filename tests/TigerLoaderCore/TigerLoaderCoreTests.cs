/*
 * Drives the loader core end to end through CoreFacade. Each test writes a script into its own
 * temp folder, runs it with ExecuteScript, then checks the returned result, the log written by the
 * script's first command, and the files left locally or under the FtpStandIn server's Root. The
 * constructor clears the static InfoManager and PlusCodeRuleManager before it builds the facade,
 * so supported commands and rules from an earlier test do not carry over. The tests cover the info
 * file's command list, FTP, FTPS and MMS scripts, validation before anything runs, stopping at a
 * failing command, and plus-code rules chosen from product info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TigerLoaderCore.PublicCore;
using TigerLoaderCoreUtils;
using Tests.Framework;
using Xunit;

namespace Tests.TigerLoaderCore
{
    /// <summary>
    /// The loader core through CoreFacade, as TigerSwLoader joins it, against the stand-ins.
    /// </summary>
    public class TigerLoaderCoreTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) gives each test instance its own folder,
        /// so runs do not share files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "loader-" + Guid.NewGuid().ToString("N"));
        private readonly CoreFacade m_core;

        public TigerLoaderCoreTests()
        {
            Directory.CreateDirectory(m_folder);
            // The tests expect relative names in a script, such as Put "a.txt" or GetDirList's
            // "list.txt", to resolve against this folder, which is also the script's folder. The
            // contents alpha and beta are what Get later reads back.
            File.WriteAllText(Path.Combine(m_folder, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(m_folder, "b.txt"), "beta");
            // Both managers hold static state, so a new CoreFacade alone would not clear what an
            // earlier test left in them.
            InfoManager.Reset();
            PlusCodeRuleManager.Reset();
            m_core = new CoreFacade();
            m_core.SetOutputFile(Path.Combine(m_folder, "output.txt"));
        }

        public void Dispose()
        {
            // The recursive delete also removes everything the scripts wrote here: logs, listings
            // and fetched files.
            Directory.Delete(m_folder, true);
        }

        private string Local(string name)
        {
            return Path.Combine(m_folder, name);
        }

        /// <summary>
        /// Writes a script whose first command writes the log file, runs it and returns the log.
        /// </summary>
        private bool Run(out string log, params string[] lines)
        {
            // Every script opens with the [swload] header and a Logfile command, so any run that
            // gets that far leaves a log. Callers' lines follow and may open further sections,
            // such as [pluscoderules].
            List<string> script = new List<string> { "[swload]", "Logfile \"" + Local("log.txt") + "\"" };
            script.AddRange(lines);
            File.WriteAllLines(Local("script.txt"), script);
            bool result = m_core.ExecuteScript(Local("script.txt"));
            // A run refused before Logfile executes leaves no log file here, and the empty string
            // is returned.
            log = File.Exists(Local("log.txt")) ? File.ReadAllText(Local("log.txt")) : string.Empty;
            return result;
        }

        [Fact]
        public void InfoFileListsTheScriptCommandsAndOnlyThem()
        {
            // Saving, clearing and parsing back means the names asserted below come from the file,
            // not from memory.
            InfoManager.SaveInfo(Local("info.txt"));
            InfoManager.Reset();
            InfoManager.ParseInfo(Local("info.txt"));

            List<string> names = InfoManager.SupportedCommands.ConvertAll(c => c.SupportedCommandName);
            // An ordinal sort puts capitals before lower case and a prefix before its longer
            // forms, which is why MMS_write precedes MkDir and Get precedes GetDirList.
            names.Sort(StringComparer.Ordinal);
            Assert.Equal("Base Close Delete Exist Get GetDirList Logfile MMS_read MMS_write MkDir Mode OpenFTP OpenFTPS OpenMMS Priority Put Rename",
                string.Join(" ", names));
        }

        [Fact]
        public void FtpScriptLoadsListsGetsAndDeletesFilesOnTheDefaultAddress()
        {
            // false gives plain FTP; the FTPS test passes true.
            using (FtpStandIn server = new FtpStandIn(false))
            {
                List<int> progress = new List<int>();
                // The handler is subscribed before progress reporting is switched on, and the test
                // only requires a 100 among the reported values.
                m_core.UpdateProgressEvent += p => progress.Add(p);
                m_core.SetReportFwUpdateProgress();
                // {DEFAULT} in the OpenFTP line takes this address, including the server's port.
                m_core.SetIP("127.0.0.1:" + server.Port);
                // The writes expect the server root to already hold c and d\bootloader folders.
                // These two files lie outside c:\load, so neither the wildcard Delete nor the
                // folder Delete may touch them.
                string[] outside = { Path.Combine(server.Root, "c", "keep.txt"), Path.Combine(server.Root, "d", "bootloader", "boot.bin") };
                Array.ForEach(outside, file => File.WriteAllText(file, "keep"));

                // The device's paths, with backslashes; the last Delete takes forward slashes.
                string log;
                // Rename takes a bare new name, so b.txt becomes c:\load\c.txt. The *.txt Delete
                // removes d.txt but not e.bin. Deleting c:/load then clears c.txt and sub.
                Assert.True(Run(out log,
                    "Priority 2",
                    "OpenFTP ftp_connection {DEFAULT} {DEFAULT}",
                    "Mode application",
                    "MkDir \"c:\\load\"",
                    "Put \"a.txt\" \"c:\\load\\a.txt\"",
                    "Put \"b.txt\" \"c:\\load\\b.txt\"",
                    "GetDirList \"c:\\load\" \"list.txt\"",
                    "Get \"c:\\load\\a.txt\" \"back.txt\"",
                    "Rename \"c:\\load\\b.txt\" \"c.txt\"",
                    "Exist \"c:\\load\\c.txt\"",
                    "MkDir \"c:\\load\\sub\"",
                    "Put \"a.txt\" \"c:\\load\\sub\\d.txt\"",
                    "Put \"a.txt\" \"c:\\load\\sub\\e.bin\"",
                    "Delete \"c:\\load\\sub\\*.txt\"",
                    "GetDirList \"c:\\load\\sub\" \"sub.txt\"",
                    "Delete \"c:\\load\\a.txt\"",
                    "Delete \"c:/load\"",
                    "Close ftp_connection"), log);

                Assert.EndsWith("RESULT=SUCCESS" + Environment.NewLine, log);
                // The listing was taken before the Rename, so it shows a.txt and b.txt, in device
                // form with backslashes.
                Assert.Equal(new[] { "c:\\load\\a.txt", "c:\\load\\b.txt" }, File.ReadAllLines(Local("list.txt")));
                Assert.Equal("alpha", File.ReadAllText(Local("back.txt")));
                Assert.Equal(new[] { "c:\\load\\sub\\e.bin" }, File.ReadAllLines(Local("sub.txt")));
                Assert.All(outside, file => Assert.True(File.Exists(file), file));
                // After the folder Delete, c\load must still exist but be empty;
                // GetFileSystemEntries would throw on a missing folder.
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(server.Root, "c", "load")));
                Assert.Contains(100, progress);
            }
        }

        [Fact]
        public void ValidationRefusesUnknownCommandsAndWrongArgumentCountsBeforeAnythingRuns()
        {
            string log;
            // The first script uses an unknown command; the second gives Base one argument too
            // few.
            Assert.False(Run(out log, "Base sw \"" + m_folder + "\"", "Unknown x"));
            Assert.False(Run(out log, "Base sw", "Close"));
            // An empty status shows no command ran. The report holds the messages of both runs.
            Assert.Equal(string.Empty, m_core.GetScriptExecutionStatus());
            Assert.Contains("Command Unknown not found.", m_core.GetReport());
            Assert.Contains("Command Base argument count mismatch.", m_core.GetReport());
        }

        [Fact]
        public void FailingCommandStopsTheScriptWithFailedResult()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                string log;
                // Put fails because missing.txt does not exist locally. The MkDir after it is not
                // run, as the missing "after" folder shows.
                Assert.False(Run(out log,
                    "OpenFTP ftp_connection 127.0.0.1:" + server.Port,
                    "Put \"missing.txt\" \"/missing.txt\"",
                    "MkDir \"/after\"",
                    "Close ftp_connection"));

                Assert.EndsWith("RESULT=FAILED" + Environment.NewLine, log);
                Assert.False(Directory.Exists(Path.Combine(server.Root, "after")));
            }
        }

        [Fact]
        public void RulesAndProductInfoDecideWhatIsLoaded()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                // Plus code 411 matches the 4?? rule but not 5??, so the rules below let a.txt
                // through and hold back b.txt.
                File.WriteAllText(Local("prodinfo.txt"), "PLUSCODE=411\nMAC1=00-02-FF-40-55-00\nMAC2=00-02-FF-40-55-01\n" +
                    "IEDHWREVISION=C\nIEDSERIALNUM=1234\nIEDPRODDATE=2026-01-01\n");
                m_core.SetProdInfo(Local("prodinfo.txt"));
                // The test never creates eeprom.dat itself. The uploaded file carries the product
                // info's IEDSERIALNUM, so the core builds it from the product info.
                m_core.SetEeprom("eeprom.dat");
                string[] script = {
                    "OpenFTP ftp_connection 127.0.0.1:" + server.Port,
                    "Put \"a.txt\" \"/a.txt\"",
                    "Put \"b.txt\" \"/b.txt\"",
                    "Put \"eeprom.dat\" \"/eeprom.dat\"",
                    "Close ftp_connection",
                    "[pluscoderules]",
                    "4??=\"a.txt\"=\"Four\"",
                    "5??=\"b.txt\"=\"Five\"" };

                string log;
                Assert.True(Run(out log, script), log);
                Assert.True(File.Exists(Path.Combine(server.Root, "a.txt")));
                Assert.False(File.Exists(Path.Combine(server.Root, "b.txt")));
                Assert.Contains("IEDSERIALNUM=1234", File.ReadAllText(Path.Combine(server.Root, "eeprom.dat")));

                // A plus code from the options wins over the product info's; a default value of the
                // product info is not written to the eeprom.
                PlusCodeRuleManager.Reset();
                // 512 matches only the 5?? rule, so this run puts b.txt and not a.txt.
                m_core.SetPlusCode("512");
                File.WriteAllText(Local("prodinfo.txt"), "MAC1=00-00-00-00-00-00\n");
                m_core.SetProdInfo(Local("prodinfo.txt"));
                // b.txt reaches the server before the run fails, so the refused MAC1 is caught
                // when the commands execute, not during validation.
                Assert.False(Run(out log, script));
                Assert.True(File.Exists(Path.Combine(server.Root, "b.txt")));
                Assert.Contains("MAC1 value not valid.", log);
            }
        }

        [Fact]
        public void FtpsScriptAsksForTheCertificateAndRefusesARefusedOne()
        {
            // true gives FTPS, with a certificate whose subject is CN=127.0.0.1.
            using (FtpStandIn server = new FtpStandIn(true))
            {
                bool accept = true;
                string subject = null;
                // sub must already exist, because the script puts into it without a MkDir.
                Directory.CreateDirectory(Path.Combine(server.Root, "c", "jobs", "sub"));
                File.WriteAllText(Path.Combine(server.Root, "c", "keep.txt"), "keep");
                // The *.* Delete removes b.txt. The c.txt put afterwards goes when sub itself is
                // deleted, leaving sub present but empty. a.txt is renamed to a2.txt and fetched
                // back into back.txt.
                string[] script = {
                    "OpenFTPS ftps_connection 127.0.0.1:" + server.Port + " 60 tester secret",
                    "Put \"a.txt\" \"c:\\jobs\\a.txt\"",
                    "Mode factory",
                    "Put \"b.txt\" \"c:\\jobs\\sub\\b.txt\"",
                    "Delete \"c:\\jobs\\sub\\*.*\"",
                    "Put \"b.txt\" \"c:\\jobs\\sub\\c.txt\"",
                    "Delete \"c:\\jobs\\sub\"",
                    "Rename \"c:\\jobs\\a.txt\" \"a2.txt\"",
                    "Get \"c:\\jobs\\a2.txt\" \"back.txt\"",
                    "Close ftps_connection" };

                // With nothing subscribed to decide, the certificate is refused.
                string log;
                Assert.False(Run(out log, script));
                // SSLCertificateValid reflects the decision made during the last run.
                Assert.False(m_core.SSLCertificateValid);

                // The lambda reads accept each time it is raised, so later runs change the answer
                // just by setting accept, without subscribing again.
                m_core.AcceptSSLCertificateEvent += args => { subject = args.Certificate.Subject; args.Valid = accept; };
                Assert.True(Run(out log, script), log);
                Assert.Equal("CN=127.0.0.1", subject);
                Assert.True(m_core.SSLCertificateValid);
                Assert.Equal("alpha", File.ReadAllText(Local("back.txt")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(server.Root, "c", "jobs", "sub")));
                Assert.True(File.Exists(Path.Combine(server.Root, "c", "keep.txt")));

                accept = false;
                Assert.False(Run(out log, script));
                Assert.False(m_core.SSLCertificateValid);
                Assert.EndsWith("RESULT=FAILED" + Environment.NewLine, log);

                // Mode logs in again with the account it names, here a wrong password.
                accept = true;
                // Index 2 is the Mode line. It now names the tester account with a wrong password,
                // so the fresh login fails.
                script[2] = "Mode application tester wrong";
                Assert.False(Run(out log, script));
            }
        }

        [Fact]
        public void MmsScriptWritesAndReadsTheDataPointsOfItsFile()
        {
            // The MMS side finds this device file through MMS_DEVICE_FILE. Its password matches
            // the OpenMMS line, and its [AB12LD0] values are what LD0 reads return. The variable
            // stays set for the rest of the process.
            File.WriteAllText(Local("device.txt"), "password = secret\n[AB12LD0]\nSerialNumber = 1234\nHwRevision = C\n");
            Environment.SetEnvironmentVariable("MMS_DEVICE_FILE", Local("device.txt"));
            File.WriteAllText(Local("datapoints.xml"),
                "<DataPoints><DataPoint>LD0.SerialNumber</DataPoint><DataPoint>LD0.HwRevision</DataPoint></DataPoints>");
            // No port is given; {DEFAULT} in OpenMMS takes this address.
            m_core.SetIP("127.0.0.1");

            string log;
            Assert.True(Run(out log,
                "OpenMMS mms_connection {DEFAULT} remote0004 FACTORY secret",
                "MMS_write \"LD0.HwRevision\" \"D\"",
                "MMS_read \"datapoints.xml\" \"result.txt\"",
                "Close mms_connection"), log);
            // Values come back in the XML's DataPoint order. HwRevision reads D from the
            // MMS_write, not C from the file.
            Assert.Equal(new[] { "LD0.SerialNumber=1234", "LD0.HwRevision=D" }, File.ReadAllLines(Local("result.txt")));

            // A missing data points file fails MMS_read while the script runs, and the log ends in
            // FAILED.
            Assert.False(Run(out log, "OpenMMS mms_connection {DEFAULT} remote0004 FACTORY secret", "MMS_read \"missing.xml\" \"result.txt\""));
            Assert.EndsWith("RESULT=FAILED" + Environment.NewLine, log);
        }
    }
}
