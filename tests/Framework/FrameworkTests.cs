/*
 * Drives the framework's FTP communication against a Python FTP server script, in plain and
 * explicit TLS mode, and drives its UCP client and server over loopback sockets. FtpStandIn gives
 * each FTP test a fresh temporary root folder and a free port. RoundTrip then runs one fixed
 * sequence of folder, transfer, listing, rename and removal calls, checking the results both
 * through the client and directly in that folder. Connections are registered in
 * CommunicationManager under a handle, and the tests that register one remove it at their end.
 * Other tests use a TcpListener thread in place of a server to check multi-line replies, cover
 * path arithmetic in ServerPath, and check how UCP lines are split into messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Exceptions;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.IO;
using Xunit;
using UcpType = DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Enumerations.Type;

namespace Tests.Framework
{
    /// <summary>
    /// Runs the FTP stand-in (stubs/ftp/ftp_server.py) on a free port over its own folder.
    /// </summary>
    internal sealed class FtpStandIn : IDisposable
    {
        private readonly Tests.FTPUtils.StandIn _standIn;

        public FtpStandIn(bool tls)
        {
            // A new folder per server keeps files from earlier tests out of the listing that
            // RoundTrip expects to hold one file.
            Root = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            // The port is chosen just before start; if another process takes it first, StandIn
            // keeps retrying the start.
            Port = FrameworkTests.FreePort();
            // The --user argument sets the login that RoundTrip and the password tests
            // authenticate with.
            _standIn = new Tests.FTPUtils.StandIn("stubs/ftp/ftp_server.py",
                string.Format("--root {0} --port {1} --user tester:secret{2}", Root, Port, tls ? " --tls" : ""));
        }

        public string Root { get; private set; }

        public int Port { get; private set; }

        public void Dispose()
        {
            // The server process is stopped before its folder is deleted, so the script no longer
            // works in it.
            _standIn.Dispose();
            Directory.Delete(Root, true);
        }
    }

    public class FrameworkTests
    {
        internal static int FreePort()
        {
            // Port 0 makes the OS choose a free port. The listener is stopped right away so the
            // server can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static IFTP Open(string handle, FtpStandIn server, SecurityMode mode)
        {
            // The connection is registered under the handle; registering a second one under the
            // same handle throws, as the first test checks.
            return CommunicationManager.CreateFTPCommunication(handle, new FTPSettings("127.0.0.1", mode) { Port = server.Port });
        }

        /// <summary>
        /// Writes a file into a new folder, lists it, reads it back and renames and removes it.
        /// </summary>
        private static void RoundTrip(IFTP ftp, FtpStandIn server)
        {
            // Event arguments and percentages are collected in lists, so the last operation and
            // the last reported progress can be checked after each call.
            List<FileOperationReadyEventArgs> ready = new List<FileOperationReadyEventArgs>();
            List<float> percentages = new List<float>();
            ftp.FileOperationReadyEvent += (s, e) => ready.Add(e);
            ftp.StatusEvent += (s, e) => percentages.Add(e.Percentage);
            ftp.AuthenticateUser("tester", "secret");

            // The nested folders a/b show in the results: the upload is reported with the
            // destination a/b/data.bin, relative to the current folder.
            ftp.CreateDir("a");
            ftp.ChangeDir("a");
            ftp.CreateDir("b");
            ftp.ChangeDir("b");
            // The bytes (i*7) mod 256 form a repeating pattern, so a truncated or shifted transfer
            // fails the byte comparison.
            byte[] data = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
            // The local source file lies next to the server root, not inside it, so it never
            // appears in the server's folders. Its name reuses the root's GUID.
            string local = Path.Combine(server.Root, "..", Path.GetFileName(server.Root) + ".bin");
            File.WriteAllBytes(local, data);
            ftp.WriteFile("data.bin", local);
            // The upload is checked on disk in the server folder, independently of the client.
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(server.Root, "a", "b", "data.bin")));
            Assert.Equal("a/b/data.bin", ready.Last().Destination);
            // The progress events must end at exactly 100 percent.
            Assert.Equal(100f, percentages.Last());

            // Listing /a/b through the explorer must return only the uploaded file, with its full
            // path and byte count.
            IFileDetail detail = new FtpFileSystemExplorer(ftp).GetFileDetails("/a/b").Single();
            Assert.Equal("/a/b/data.bin", detail.FilePath);
            Assert.Equal(50000L, detail.Size);
            Assert.False(detail.IsDirectory);

            // The download goes to a second local file so it can be compared with the original
            // bytes.
            ftp.ReadFile("data.bin", local + ".back");
            Assert.Equal(data, File.ReadAllBytes(local + ".back"));
            File.Delete(local);
            File.Delete(local + ".back");

            ftp.Rename("data.bin", "new.bin");
            Assert.True(File.Exists(Path.Combine(server.Root, "a", "b", "new.bin")));
            ftp.RemoveFile("new.bin");
            Assert.Equal(FileOperation.Remove, ready.Last().Operation);
            // Back at the root, RemoveDir gets a relative two-level path. Only the inner folder b
            // is checked to be gone.
            ftp.ChangeDir("/");
            ftp.RemoveDir("a/b");
            Assert.False(Directory.Exists(Path.Combine(server.Root, "a", "b")));
        }

        [Fact]
        public void FtpJobRunsThroughCommunicationManager()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                IFTP ftp = Open("plain", server, SecurityMode.None);
                // A second registration under the same handle is refused with a plain Exception.
                Assert.Throws<Exception>(() => Open("plain", server, SecurityMode.None));
                ftp.Connect();
                Assert.True(ftp.Online);
                RoundTrip(ftp, server);

                Assert.Same(ftp, CommunicationManager.GetCommunication("plain"));
                // Removing the communication also takes it offline, and the handle can no longer
                // be looked up.
                CommunicationManager.RemoveCommunication("plain");
                Assert.False(ftp.Online);
                Assert.Throws<Exception>(() => CommunicationManager.GetCommunication("plain"));
            }
        }

        [Fact]
        public void ExplicitSslMovesFilesWhenTheCertificateIsAccepted()
        {
            using (FtpStandIn server = new FtpStandIn(true))
            {
                IFTP ftp = Open("tls", server, SecurityMode.ExplicitSSL);
                // The handler accepts any non-null certificate the server presents. The next test
                // shows the result without a handler.
                ftp.CertificateValidationEvent += (s, e) => e.Valid = e.Certificate != null;
                ftp.Connect();
                Assert.True(ftp.Online);
                Assert.True(ftp.SSLCertificateValid);
                RoundTrip(ftp, server);
                CommunicationManager.RemoveCommunication("tls");
            }
        }

        [Fact]
        public void RefusedCertificateLeavesTheLinkOffline()
        {
            using (FtpStandIn server = new FtpStandIn(true))
            {
                IFTP ftp = Open("refused", server, SecurityMode.ExplicitSSL);
                // With no CertificateValidationEvent handler the certificate counts as refused.
                // Connect returns without throwing, but the link stays offline.
                ftp.Connect();
                Assert.False(ftp.Online);
                Assert.False(ftp.SSLCertificateValid);
                // Logging in on a link that is not online fails with ConnectionException.
                Assert.Throws<ConnectionException>(() => ftp.AuthenticateUser("tester", "secret"));
                CommunicationManager.RemoveCommunication("refused");
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (FtpStandIn server = new FtpStandIn(false))
            {
                IFTP ftp = Open("wrong", server, SecurityMode.None);
                ftp.Connect();
                ConnectionException ex = Assert.Throws<ConnectionException>(() => ftp.AuthenticateUser("tester", "wrong"));
                // The server's refusal maps to InvalidUserOrPassword and leaves the user logged
                // out.
                Assert.Equal(ConnectionException.Type.InvalidUserOrPassword, ex.ExceptionType);
                Assert.False(ftp.UserLoggedIn);
                CommunicationManager.RemoveCommunication("wrong");
            }
        }

        [Fact]
        public void MultiLineReplyIsReadWholeAndUnknownReplyIsRejected()
        {
            // This listener acts as a minimal FTP server: one thread sends scripted replies and
            // reads client lines between them.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread peer = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    // The greeting spans three lines. "220-" opens a multi-line reply and "220 "
                    // with a space closes it, and the link only goes online if the client reads up
                    // to the closing line.
                    byte[] greeting = Encoding.ASCII.GetBytes("220-Welcome\r\n more text\r\n220 Ready\r\n");
                    client.GetStream().Write(greeting, 0, greeting.Length);
                    // Reads the first line the client sends, then answers with a 299 code the
                    // client does not expect.
                    reader.ReadLine();
                    byte[] odd = Encoding.ASCII.GetBytes("299 Odd reply\r\n");
                    client.GetStream().Write(odd, 0, odd.Length);
                    // Waits for one more client line before sending 221 and closing the
                    // connection.
                    reader.ReadLine();
                    byte[] bye = Encoding.ASCII.GetBytes("221 Bye\r\n");
                    client.GetStream().Write(bye, 0, bye.Length);
                }
            });
            peer.Start();

            IFTP ftp = CommunicationManager.CreateFTPCommunication("replies", new FTPSettings("127.0.0.1", SecurityMode.None) { Port = ((IPEndPoint)listener.LocalEndpoint).Port });
            ftp.Connect();
            Assert.True(ftp.Online);
            // The 299 reply surfaces as UnexpectedReply, and the code appears in the message.
            ServerReplyException ex = Assert.Throws<ServerReplyException>(() => ftp.AuthenticateUser("tester", "secret"));
            Assert.Equal(ServerReplyException.Type.UnexpectedReply, ex.ExceptionType);
            Assert.Contains("299", ex.Message);
            CommunicationManager.RemoveCommunication("replies");
            listener.Stop();
        }

        [Fact]
        public void ServerPathChangesAndCombines()
        {
            // ToString drops the leading slash, so /a prints as a. In the change, "." is skipped
            // and ".." removes c, leaving a/b.
            ServerPath path = new ServerPath("/a");
            path.Change("b/./c/..");
            Assert.Equal("a/b", path.ToString());
            // Combine returns the joined path but leaves the current path unchanged.
            Assert.Equal("a/b/c/d", path.Combine("c/d"));
            Assert.Equal("a/b", path.ToString());
            // An absolute "/.." resets to the root and cannot go above it, so the path prints as
            // "/".
            path.Change("/..");
            Assert.Equal("/", path.ToString());
        }

        [Fact]
        public void UcpServerReceivesWhatTheClientSendsAndTheClientReceivesLines()
        {
            int port = FreePort();
            List<Message> atServer = new List<Message>();
            Server server = new Server(port);
            server.MessageReceivedEvent += (s, e) => atServer.Add(e.Message);
            server.Start();
            // The pause gives the server time to start listening before the client connects.
            Thread.Sleep(300);
            Client client = new Client("127.0.0.1", port.ToString());
            List<Message> sent = new List<Message>();
            client.MessageSentEvent += (s, e) => sent.Add(e.Message);
            client.Start();
            // Lines take the form #date #time #TYPE #description; the type word selects
            // Message.Type.
            client.SendMessage(new Message("#2026-12-14 #12:00:00 #INFO #Loading"));
            client.SendMessage(new Message("#2026-12-14 #12:00:01 #READY #Done"));
            Thread.Sleep(500);
            client.Stop();
            // Lines joined in one read or split across two reach the server one message each.
            using (TcpClient peer = new TcpClient("127.0.0.1", port))
            {
                StreamWriter writer = new StreamWriter(peer.GetStream(), Encoding.ASCII) { AutoFlush = true };
                // The first write carries a whole line plus the start of the next, and the second
                // write finishes it. The server must hold the partial "WAR" until the newline
                // arrives and then yield one WARNING message.
                writer.Write("#2026-12-14 #12:00:02 #INFO #One" + Environment.NewLine + "#2026-12-14 #12:00:03 #WAR");
                Thread.Sleep(300);
                writer.Write("NING #Two" + Environment.NewLine);
                Thread.Sleep(500);
            }
            server.Stop();
            // Only the two messages sent through Client raise MessageSentEvent; the raw socket
            // writes do not.
            Assert.Equal(2, sent.Count);
            Assert.Equal(new[] { UcpType.INFO, UcpType.READY, UcpType.INFO, UcpType.WARNING }, atServer.Select(m => m.Type).ToArray());
            Assert.Equal(new[] { "Loading", "Done", "One", "Two" }, atServer.Select(m => m.Description).ToArray());

            // A listener takes the place of the device here, and a Client connects to it in order
            // to receive lines.
            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            Client listener = new Client("127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port.ToString());
            List<Message> received = new List<Message>();
            listener.MessageReceivedEvent += (s, e) => received.Add(e.Message);
            listener.Start();
            using (TcpClient peer = device.AcceptTcpClient())
            {
                StreamWriter writer = new StreamWriter(peer.GetStream(), Encoding.ASCII) { AutoFlush = true };
                // The line "421 Update mode.", which lacks the # form, still yields an UPDATE_MODE
                // message. The PROGRESS line is again split across two writes.
                writer.Write("421 Update mode." + Environment.NewLine + "#2026-12-14 #12:00:05 #PRO");
                Thread.Sleep(300);
                writer.Write("GRESS #40" + Environment.NewLine);
                Thread.Sleep(500);
            }
            listener.Stop();
            device.Stop();
            Assert.Equal(new[] { UcpType.UPDATE_MODE, UcpType.PROGRESS }, received.Select(m => m.Type).ToArray());
            // The description of a PROGRESS line is read as the percentage, 40 here.
            Assert.Equal(40, received[1].Progress);
        }

        [Theory]
        [InlineData("#2026-12-14 #12:00:00")]
        [InlineData("#2026-12-14 #12:00:00 #NOTICE #text")]
        [InlineData("#2026-12-14 #12:00:00 #ERROR")]
        public void UcpLineWithTooFewPiecesOrABadTypeIsRejected(string line)
        {
            // A line without a description, or with an unknown type word, must throw; ThrowsAny
            // accepts any exception type.
            Assert.ThrowsAny<Exception>(() => new Message(line));
        }
    }
}
