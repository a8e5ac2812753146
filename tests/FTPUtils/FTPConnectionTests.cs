/*
 * Runs the FTP and FTPS connection classes against a local server started from a script that
 * serves a temporary folder, and checks each effect directly on that folder. Each test instance
 * creates its own root with drive folders and deletes it in Dispose. RunFileJob takes the
 * connection as dynamic so one sequence drives both classes, and the two GetDetails overloads hand
 * back their different FileDetail arrays as object[]. The other tests cover a refused password, a
 * certificate issued for another host name, deleting a drive root, and factory login with and
 * without the one-time password key service.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using FTPUtils;
using FTPSUtils;

namespace Tests.FTPUtils
{
    /// <summary>
    /// The FTP and FTPS clients against the device's stand-ins. The clients always use port 21 and
    /// the OTP key service is on 30301, so these tests run one at a time.
    /// </summary>
    [Collection("Device stand-ins")]
    public class FTPConnectionTests : IDisposable
    {
        /// <summary>
        /// The GUID makes the folder unique, and xUnit builds a new instance for each test, so no
        /// test sees another test's files.
        /// </summary>
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "ftp-tests-" + Guid.NewGuid().ToString("N"));

        public FTPConnectionTests()
        {
            // A client path such as c:\jobs lands under the c folder here, which is where
            // RunFileJob looks.
            Directory.CreateDirectory(Path.Combine(m_root, "c"));
            Directory.CreateDirectory(Path.Combine(m_root, "d", "bootloader"));
        }

        public void Dispose()
        {
            // The recursive delete also removes anything a failed test left behind.
            Directory.Delete(m_root, true);
        }

        private StandIn StartFtp(bool tls)
        {
            // The clients log in as admin with password secret; the --tls switch makes the server
            // speak FTPS.
            return new StandIn("stubs/ftp/ftp_server.py", "--root \"" + m_root + "\" --port 21 --user admin:secret" + (tls ? " --tls" : ""));
        }

        /// <summary>
        /// Uploads two files into a new folder, lists, downloads, renames, then deletes by wildcard
        /// and the folder, checking each step on the served folder.
        /// </summary>
        private void RunFileJob(dynamic connection)
        {
            string log;
            // Each byte is i*7 truncated to a byte, so the values wrap: for example i=37 gives
            // 259, stored as 3. This makes a mismatch or a cut-off transfer show up.
            byte[] first = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            string folder = Path.Combine(m_root, "c", "jobs");

            Assert.True(connection.CheckConnection(out log), log);
            Assert.True(connection.MkDir("c:\\jobs", out log), log);
            Assert.True(connection.UploadFile(first, "c:\\jobs\\one.bin", out log), log);
            Assert.True(connection.UploadFile(new byte[] { 1, 2, 3 }, "c:\\jobs\\two.bin", out log), log);
            Assert.Equal(first, File.ReadAllBytes(Path.Combine(folder, "one.bin")));
            Assert.True(connection.Exist("c:\\jobs\\two.bin", out log));
            Assert.True(connection.Exist("c:\\jobs\\*.bin", out log));
            Assert.False(connection.Exist("c:\\jobs\\three.bin", out log));

            // The cast picks the overload for the concrete class, because the two classes use
            // different FileDetail types.
            dynamic details = connection is FTPConnection ? (dynamic)GetDetails((FTPConnection)connection) : GetDetails((FTPSConnection)connection);
            // The entries are sorted, so the order in which the server lists them does not matter.
            Assert.Equal(new[] { "one.bin:3000", "two.bin:3" }, ((object[])details).Select(d => ((dynamic)d).Name + ":" + ((dynamic)d).Size).OrderBy(s => s));
            // This allows two minutes of difference between the server's creation time and the
            // local clock.
            Assert.True(Math.Abs((DateTime.Now - (DateTime)((dynamic)((object[])details)[0]).CreateTime).TotalMinutes) < 2);

            byte[] downloaded;
            Assert.True(connection.DownloadFile(out downloaded, "c:\\jobs\\one.bin", out log), log);
            Assert.Equal(first, downloaded);

            // The new name is taken relative to the request's folder: FTPConnection's is the file's
            // folder, FTPSConnection's the root, as both build the request path differently.
            Assert.True(connection.Rename("c:\\jobs\\one.bin", connection is FTPConnection ? "renamed.bin" : "c:\\jobs\\renamed.bin", out log), log);
            string[] items;
            Assert.True(connection.Dir("c:\\jobs", out items, out log), log);
            Assert.Equal(new[] { "renamed.bin", "two.bin" }, items.OrderBy(s => s));

            // A file of another extension, whose name holds two dots, is found by its pattern and
            // stays when the .bin files are deleted.
            File.WriteAllText(Path.Combine(folder, "notes.v1.txt"), "kept");
            Assert.True(connection.Exist("c:\\jobs\\*.txt", out log), log);
            // The wildcard delete must remove only the .bin files.
            Assert.True(connection.Delete("c:\\jobs\\*.bin", out log), log);
            Assert.Equal(new[] { "notes.v1.txt" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
            Assert.True(connection.Delete("c:\\jobs", out log), log);
            Assert.False(Directory.Exists(folder));
            // With a trailing backslash, the check asks about the folder itself, which is now
            // gone.
            Assert.False(connection.Exist("c:\\jobs\\", out log));
        }

        private static object[] GetDetails(FTPConnection connection)
        {
            global::FTPUtils.Utils.FileDetail[] details;
            string log;
            Assert.True(connection.GetFileDetails("c:\\jobs\\", out details, out log), log);
            return details;
        }

        private static object[] GetDetails(FTPSConnection connection)
        {
            global::FTPSUtils.Utils.FileDetail[] details;
            string log;
            Assert.True(connection.GetFileDetails("c:\\jobs\\", out details, out log), log);
            return details;
        }

        [Fact]
        public void FtpFileJob()
        {
            using (StartFtp(false))
            {
                RunFileJob(new FTPConnection("127.0.0.1", "admin", "secret", false));
            }
        }

        [Fact]
        public void FtpsFileJob()
        {
            using (StartFtp(true))
            {
                RunFileJob(new FTPSConnection("127.0.0.1", "admin", "secret", false));
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (StartFtp(true))
            {
                string log;
                Assert.False(new FTPConnection("127.0.0.1", "admin", "wrong", false).CheckConnection(out log));
                Assert.False(new FTPSConnection("127.0.0.1", "admin", "wrong", false).CheckConnection(out log));
                // MkDir must also fail, so a refused login shows up in operations other than
                // CheckConnection.
                Assert.False(new FTPConnection("127.0.0.1", "admin", "wrong", false).MkDir("c:\\jobs", out log));
            }
        }

        [Fact]
        public void FtpsRefusesCertificateOfAnotherHost()
        {
            using (StartFtp(true))
            {
                // The stand-in's certificate (trusted by its --setup) is for 127.0.0.1 alone.
                string log;
                // The host name is localhost, which does not match the certificate, so the TLS
                // handshake fails and the log reports it.
                Assert.False(new FTPSConnection("localhost", "admin", "secret", false).CheckConnection(out log), log);
                Assert.Contains("Authentication failed", log);
            }
        }

        [Fact]
        public void DeleteOfDriveRootKeepsTheRoot()
        {
            using (StartFtp(true))
            {
                string log;
                File.WriteAllText(Path.Combine(m_root, "c", "a.txt"), "a");
                // b.txt is written only after the first delete, so the FTPS class also has a file
                // to remove. The final check needs the c folder to still exist and be empty.
                Assert.True(new FTPConnection("127.0.0.1", "admin", "secret", false).Delete("c:\\", out log), log);
                File.WriteAllText(Path.Combine(m_root, "c", "b.txt"), "b");
                Assert.True(new FTPSConnection("127.0.0.1", "admin", "secret", false).Delete("c:\\", out log), log);
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(m_root, "c")));
            }
        }

        [Fact]
        public void FactoryLogsInWithOneTimePassword()
        {
            using (StartFtp(false))
            using (StandIn keyService = new StandIn("stubs/otp/otp_key_server.py", ""))
            {
                string log;
                // The FACTORY user with an empty password and true as the last argument needs a
                // one-time password; the key service's error output must then name key2.
                Assert.True(new FTPConnection("127.0.0.1", "FACTORY", "", true).CheckConnection(out log), log);
                Assert.Contains("key2", keyService.Errors);
            }
        }

        [Fact]
        public void FactoryWithoutKeyServiceGetsNoPassword()
        {
            // Waiting for port 30301 to be free ensures that no key service from an earlier test
            // is still answering, so the login must fail with the OTP message.
            StandIn.WaitForFreePort(30301);
            using (StartFtp(false))
            {
                string log;
                Assert.False(new FTPConnection("127.0.0.1", "FACTORY", "", true).CheckConnection(out log));
                Assert.Contains("Failed to get OTP.", log);
            }
        }
    }
}
