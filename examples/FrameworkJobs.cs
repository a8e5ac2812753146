using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Utilities.IO;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// Ucp [PORT]: a UCP Server listens on PORT (a free one when not given), a Client connects
        /// and sends an INFO message that the Server receives; then a second Client connects to a
        /// plain listener that plays the device and writes two lines, which the Client receives.
        /// </summary>
        static int Ucp(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : FreePort();
            int received = 0;

            Server server = new Server(port);
            server.MessageReceivedEvent += (s, e) => { Console.WriteLine("Server received: {0} {1} {2}", e.Message.TimestampAsString, e.Message.TypeAsString, e.Message.Description); received++; };
            server.Start();
            Thread.Sleep(300);

            Client client = new Client("127.0.0.1", port.ToString());
            client.MessageSentEvent += (s, e) => Console.WriteLine("Client sent: " + e.Message);
            client.LogEvent += e => { if (e.Type != LogType.INFO) Console.WriteLine("Client log: " + e); };
            client.Start();
            client.SendMessage(new Message("#2026-12-14 #12:00:00 #INFO #Loading started"));
            Thread.Sleep(500);
            client.Stop();
            server.Stop();

            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            Client listener = new Client("127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port.ToString());
            listener.MessageReceivedEvent += (s, e) => { Console.WriteLine("Client received: {0} {1}", e.Message.TypeAsString, e.Message.Description); received++; };
            listener.Start();
            using (TcpClient peer = device.AcceptTcpClient())
            {
                byte[] lines = System.Text.Encoding.ASCII.GetBytes("421 Update mode." + Environment.NewLine + "#2026-12-14 #12:00:05 #PROGRESS #40" + Environment.NewLine);
                peer.GetStream().Write(lines, 0, lines.Length);
                Thread.Sleep(500);
            }
            listener.Stop();
            device.Stop();

            Console.WriteLine("Messages received: " + received);
            return received == 3 ? 0 : 1;
        }

        /// <summary>
        /// Ftp IP PORT USER PASSWORD [None|ExplicitSSL] [accept|refuse]: connects through
        /// CommunicationManager, creates /jobs/sub, writes a file there, lists the folder, reads the
        /// file back and compares it, renames and removes it, removes the folders and disconnects.
        /// </summary>
        static int Ftp(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("Usage: Ftp IP PORT USER PASSWORD [None|ExplicitSSL] [accept|refuse]");
                return 2;
            }
            SecurityMode mode = args.Length > 4 ? (SecurityMode)Enum.Parse(typeof(SecurityMode), args[4], true) : SecurityMode.None;
            bool accept = args.Length < 6 || args[5] != "refuse";

            IFTP ftp = CommunicationManager.CreateFTPCommunication("ftp", new FTPSettings(args[0], mode) { Port = int.Parse(args[1]) });
            ftp.CertificateValidationEvent += (s, e) => { Console.WriteLine("Certificate {0}: {1}", accept ? "accepted" : "refused", e.Certificate.Subject); e.Valid = accept; };
            ftp.StatusEvent += (s, e) => Console.WriteLine("  {0} {1}: {2:0}%", e.Operation, e.Destination, e.Percentage);
            ftp.FileOperationReadyEvent += (s, e) => Console.WriteLine("Ready: {0} {1}", e.Operation, e.Target ?? e.Source + " -> " + e.Destination);

            ftp.Connect();
            Console.WriteLine("Online: {0}, certificate valid: {1}", ftp.Online, ftp.SSLCertificateValid);
            if (!ftp.Online)
            {
                CommunicationManager.RemoveCommunication("ftp");
                return accept ? 1 : 0;
            }

            ftp.AuthenticateUser(args[2], args[3]);
            Console.WriteLine("Logged in: " + ftp.UserLoggedIn);
            ftp.CreateDir("jobs");
            ftp.ChangeDir("jobs");
            ftp.CreateDir("sub");
            ftp.ChangeDir("sub");

            string local = Path.GetTempFileName();
            string back = Path.GetTempFileName();
            byte[] data = new byte[100000];
            new Random().NextBytes(data);
            File.WriteAllBytes(local, data);
            ftp.WriteFile("data.bin", local);
            Console.WriteLine("Current folder: " + ftp.CurrentDir());

            foreach (IFileDetail detail in new FtpFileSystemExplorer(ftp).GetFileDetails("/jobs/sub"))
            {
                Console.WriteLine("Listed: {0} {1} bytes{2}", detail.FilePath, detail.Size, detail.IsDirectory ? " (folder)" : "");
            }

            ftp.ReadFile("data.bin", back);
            bool equal = File.ReadAllBytes(back).SequenceEqual(data);
            Console.WriteLine("Read back byte-equal: " + equal);

            ftp.Rename("data.bin", "renamed.bin");
            ftp.RemoveFile("renamed.bin");
            ftp.ChangeDir("/");
            ftp.RemoveDir("jobs/sub");
            ftp.RemoveDir("jobs");
            File.Delete(local);
            File.Delete(back);

            Console.WriteLine("Found by handle: " + (CommunicationManager.GetCommunication("ftp") == ftp));
            CommunicationManager.RemoveCommunication("ftp");
            Console.WriteLine("Online after RemoveCommunication: " + ftp.Online);
            return equal ? 0 : 1;
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
