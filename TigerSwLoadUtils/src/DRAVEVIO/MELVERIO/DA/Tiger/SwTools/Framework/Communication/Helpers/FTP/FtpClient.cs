/*
 * Speaks FTP over one control socket. Send writes a command line built from CommandManager's
 * template, ReadReply parses the answer, and Expect adds a check of the reply type; the public
 * operations are built from these three. Each file or listing transfer opens its own passive data
 * connection in Transfer and moves bytes in Copy, wrapped in TLS when the control stream is.
 * _control, _stream, Online and UserLoggedIn form the shared connection state; Close resets all of
 * them, and a failed read or write on the control link calls it, so later commands throw
 * NotConnected. Calls go Connect, then AuthenticateUser, then file operations, with each step
 * written to the timestamped _log.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Exceptions;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// FTP client over sockets: one control connection, passive data connections, and with
    /// SecurityMode.ExplicitSSL both upgraded to TLS (AUTH TLS, PBSZ 0, PROT P). Every operation
    /// runs to its end before it returns and raises its events on the caller's thread.
    /// </summary>
    internal class FtpClient : IFTP
    {
        #region CLASS_DATA_MEMBERS

        /// <summary>
        /// Chunk size for Copy; StatusEvent fires once per chunk read, so a file is reported in
        /// steps of at most this many bytes.
        /// </summary>
        private const int BUFFER_SIZE = 8192;

        /// <summary>
        /// Milliseconds a read or write on a connection may wait.
        /// </summary>
        private const int TIMEOUT = 30000;

        /// <summary>
        /// Used only to prefix the connect line in the log.
        /// </summary>
        private readonly string _handle;
        private readonly FTPSettings _settings;
        /// <summary>
        /// Grows with every command, reply and event until ClearLog empties it.
        /// </summary>
        private readonly StringBuilder _log = new StringBuilder();
        /// <summary>
        /// Mirrors the server's working directory so event paths and CurrentDir can be built
        /// without asking the server.
        /// </summary>
        private ServerPath _path = new ServerPath("/");
        private TcpClient _control;
        /// <summary>
        /// The control connection's network stream, or the SslStream wrapping it after AUTH TLS;
        /// Send and ReadLine use it, and Transfer checks its type to choose TLS for data
        /// connections.
        /// </summary>
        private Stream _stream;

        #endregion CLASS_DATA_MEMBERS

        #region CLASS_INTERFACE

        public FtpClient(string handle, FTPSettings settings)
        {
            _handle = handle;
            _settings = settings;
        }

        public event EventHandler<CertificateValidationEventArgs> CertificateValidationEvent;

        public event EventHandler<FileOperationReadyEventArgs> FileOperationReadyEvent;

        public event EventHandler<StatusEventArgs> StatusEvent;

        public event EventHandler<ListReadyEventArgs> ListReadyEvent;

        /// <summary>
        /// Set true only after a positive greeting; Close sets it false.
        /// </summary>
        public bool Online { get; private set; }

        public bool UserLoggedIn { get; private set; }

        /// <summary>
        /// Null until the control certificate callback runs; data connections accept their
        /// certificate only when it is true.
        /// </summary>
        public bool? SSLCertificateValid { get; private set; }

        /// <summary>
        /// Opens the control connection and reads the greeting. In ExplicitSSL mode the link is
        /// upgraded to TLS; a refused certificate or a failed handshake leaves it offline, with
        /// SSLCertificateValid telling which.
        /// </summary>
        public void Connect()
        {
            // A reconnect starts again from the root directory and with no certificate verdict.
            _path = new ServerPath("/");
            SSLCertificateValid = null;
            try
            {
                Log(string.Format("{0}: connecting to {1}:{2}", _handle, _settings.IP, _settings.Port));
                _control = Open(_settings.IP, _settings.Port);
                _stream = _control.GetStream();
            }
            catch (Exception ex)
            {
                // Releases whatever was opened before the failure.
                Close();
                throw new ConnectionException(ConnectionException.Type.Failed, "Failed to connect server. " + ex.Message, ex);
            }

            // ReadReply does not check Online, so the greeting can be read before the connection
            // is marked online.
            ServerReply greeting = ReadReply();
            if (greeting.Type.Enumeration != ReturnCodeTypeEnum.PositiveCompletion)
            {
                Close();
                throw new ConnectionException(ConnectionException.Type.Rejected, "Server rejected the connection: " + greeting.Reply, null);
            }
            // Must be set before AUTH, since Send refuses to send anything while Online is false.
            Online = true;

            if (_settings.SecurityMode == SecurityMode.ExplicitSSL)
            {
                if (Send(CommandEnum.AUTH, null).Type.Enumeration != ReturnCodeTypeEnum.PositiveCompletion)
                {
                    Close();
                    throw new SslException(SslException.Type.SslNotSupported, "Server does not support AUTH TLS.", null);
                }

                try
                {
                    // Replaces _stream, so every later command and reply goes over TLS.
                    _stream = Secure(_stream, ValidateControlCertificate);
                    Log("TLS established.");
                }
                catch (Exception ex)
                {
                    Log("TLS failed: " + ex.Message);
                    // No exception is thrown here; the caller finds Online false and reads
                    // SSLCertificateValid: false if the certificate was refused, null if the
                    // handshake failed before the callback ran.
                    Close();
                }
            }
        }

        public void Disconnect()
        {
            try
            {
                if (Online)
                {
                    // QUIT is sent only while online, because Send would throw otherwise; the
                    // finally block closes even if QUIT fails.
                    Send(CommandEnum.QUIT, null);
                }
            }
            finally
            {
                Close();
            }
        }

        public string GetLog()
        {
            return _log.ToString();
        }

        public void ClearLog()
        {
            // Setting Length to 0 empties the builder in place.
            _log.Length = 0;
        }

        /// <summary>
        /// Logs in, then switches to binary transfers, and to protected data connections on a TLS
        /// link. A refused login throws ConnectionException of type InvalidUserOrPassword.
        /// </summary>
        public void AuthenticateUser(string user, string password)
        {
            // Reset first so a failed login leaves it false.
            UserLoggedIn = false;
            ServerReply reply = Send(CommandEnum.USER, user);
            // A 3xx reply to USER asks for the password; a 2xx reply skips PASS and goes straight
            // to the code check below.
            if (reply.Type.Enumeration == ReturnCodeTypeEnum.PositiveIntermediate)
            {
                reply = Send(CommandEnum.PASS, password);
            }

            // The exact code must be 230; any other reply, such as 202 on USER, counts as a failed
            // login.
            if (reply.Code.Enumeration != ReturnCodeEnum.UserLoggedIn)
            {
                throw new ConnectionException(ConnectionException.Type.InvalidUserOrPassword, "Login failed: " + reply.Reply, null);
            }
            UserLoggedIn = true;

            // PBSZ and PROT are sent only on a TLS link and after login; without them the server
            // would not expect TLS on the data connections Transfer opens.
            if (_stream is SslStream)
            {
                Expect(CommandEnum.PBSZ, null, ReturnCodeTypeEnum.PositiveCompletion);
                Expect(CommandEnum.PROT, null, ReturnCodeTypeEnum.PositiveCompletion);
            }
            Expect(CommandEnum.TYPE, null, ReturnCodeTypeEnum.PositiveCompletion);
        }

        public void ChangeDir(string path)
        {
            Expect(CommandEnum.CWD, path, ReturnCodeTypeEnum.PositiveCompletion);
            // The local path changes only after the server accepts CWD, so a refused change leaves
            // CurrentDir as it was.
            _path.Change(path);
        }

        public string CurrentDir()
        {
            return _path.ToString();
        }

        public void CreateDir(string name)
        {
            Expect(CommandEnum.MKD, name, ReturnCodeTypeEnum.PositiveCompletion);
        }

        public void RemoveDir(string name)
        {
            Expect(CommandEnum.RMD, name, ReturnCodeTypeEnum.PositiveCompletion);
        }

        public void RemoveFile(string name)
        {
            Expect(CommandEnum.DELE, name, ReturnCodeTypeEnum.PositiveCompletion);
            OnFileOperationReady(new FileOperationReadyEventArgs(_path.Combine(name), FileOperation.Remove, FileOperationStatus.Ready));
        }

        public void Rename(string oldName, string newName)
        {
            // The server must answer RNFR with a 3xx reply (350) before RNTO is sent; any other
            // reply throws and RNTO is skipped.
            Expect(CommandEnum.RNFR, oldName, ReturnCodeTypeEnum.PositiveIntermediate);
            Expect(CommandEnum.RNTO, newName, ReturnCodeTypeEnum.PositiveCompletion);
            OnFileOperationReady(new FileOperationReadyEventArgs(_path.Combine(oldName), _path.Combine(newName), FileOperation.Rename, FileOperationStatus.Ready));
        }

        public void WriteFile(string remoteFile, string localFile)
        {
            using (FileStream file = File.OpenRead(localFile))
            {
                // The local file's length drives the progress percentage; the source is the local
                // file and the destination the remote path.
                Transfer(CommandEnum.STOR, remoteFile, file, file.Length, localFile, _path.Combine(remoteFile), FileOperation.Write);
            }
        }

        public void ReadFile(string remoteFile, string localFile)
        {
            // SIZE is optional to a server; without it the progress is only reported at the end.
            ServerReply size = Send(CommandEnum.SIZE, remoteFile);
            long length;
            // A SIZE reply looks like "213 20000"; Substring(4) skips the code and the space and
            // leaves "20000". Any other code, or text that does not parse, gives -1, which Copy
            // takes as an unknown length. Send is used here rather than Expect, so a refused SIZE
            // does not stop the read.
            if (size.Code.Enumeration != ReturnCodeEnum.FileStatus || !long.TryParse(size.Reply.Substring(4).Trim(), out length))
            {
                length = -1;
            }

            using (FileStream file = File.Create(localFile))
            {
                // Here the remote path is the source and the local file the destination.
                Transfer(CommandEnum.RETR, remoteFile, file, length, _path.Combine(remoteFile), localFile, FileOperation.Read);
            }
        }

        public List<IListItem> List(string path)
        {
            MemoryStream listing = new MemoryStream();
            // A null source and destination make Transfer and Copy raise no progress or ready
            // events for a listing; a null path sends an empty argument.
            Transfer(CommandEnum.LIST, path ?? string.Empty, listing, -1, null, null, FileOperation.Read);

            List<IListItem> items = new List<IListItem>();
            // Splitting on both CR and LF with empty entries removed turns CRLF line ends into
            // single lines with no blanks between them.
            foreach (string line in Encoding.UTF8.GetString(listing.ToArray()).Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ListItem item = ListItem.Parse(line);
                // Lines that do not parse, and the "." and ".." entries, are left out.
                if (item != null && item.Name != "." && item.Name != "..")
                {
                    items.Add(item);
                }
            }

            // The event carries the same list that is returned.
            if (ListReadyEvent != null)
            {
                ListReadyEvent(this, new ListReadyEventArgs(items));
            }
            return items;
        }

        #endregion CLASS_INTERFACE

        #region PRIVATE

        private TcpClient Open(string host, int port)
        {
            // The timeouts apply to each blocking read and write on both control and data
            // connections.
            return new TcpClient(host, port) { ReceiveTimeout = TIMEOUT, SendTimeout = TIMEOUT };
        }

        private SslStream Secure(Stream stream, RemoteCertificateValidationCallback validation)
        {
            SslStream ssl = new SslStream(stream, false, validation);
            // The configured IP is the name the certificate is checked against; no client
            // certificates are sent, only TLS 1.2 is offered, and revocation is not checked.
            ssl.AuthenticateAsClient(_settings.IP, null, SslProtocols.Tls12, false);
            return ssl;
        }

        /// <summary>
        /// The certificate is judged by the CertificateValidationEvent handler alone, whatever the
        /// platform's own checks say.
        /// </summary>
        private bool ValidateControlCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            CertificateValidationEventArgs args = new CertificateValidationEventArgs(certificate);
            if (CertificateValidationEvent != null)
            {
                CertificateValidationEvent(this, args);
            }
            // With no handler attached, the verdict is whatever args.Valid holds after
            // construction.
            SSLCertificateValid = args.Valid;
            Log(string.Format("Server certificate {0}: {1}", args.Valid ? "accepted" : "refused", certificate.Subject));
            return args.Valid;
        }

        /// <summary>
        /// Data connections belong to the server whose certificate was accepted on the control
        /// connection.
        /// </summary>
        private bool ValidateDataCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return SSLCertificateValid == true;
        }

        /// <summary>
        /// Moves one file or listing over a passive data connection: PASV, connect, the command,
        /// then the data, then the closing reply. Progress goes to StatusEvent when the length is
        /// known; a file operation ends with FileOperationReadyEvent.
        /// </summary>
        private void Transfer(CommandEnum command, string argument, Stream local, long length, string source, string destination, FileOperation operation)
        {
            // The PASV reply holds six numbers, h1,h2,h3,h4,p1,p2; the first four form the host
            // and the port is p1*256+p2, so p1=19 and p2=137 give port 5001.
            ServerReply passive = Expect(CommandEnum.PASV, null, ReturnCodeTypeEnum.PositiveCompletion);
            Match address = Regex.Match(passive.Reply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
            if (!address.Success)
            {
                throw new ServerReplyException(ServerReplyException.Type.UnexpectedReply, "No address in passive reply: " + passive.Reply, null);
            }
            string host = string.Join(".", address.Groups[1].Value, address.Groups[2].Value, address.Groups[3].Value, address.Groups[4].Value);
            int port = int.Parse(address.Groups[5].Value) * 256 + int.Parse(address.Groups[6].Value);

            // In passive mode the data socket is connected before the command that uses it is
            // sent.
            using (TcpClient data = Open(host, port))
            {
                ServerReply start = Send(command, argument);
                // The server must answer with a 1xx reply (125 or 150) before data flows; 550 on
                // RETR is reported as FileNotFound and every other refusal as Failed.
                if (start.Type.Enumeration != ReturnCodeTypeEnum.PositivePreliminary)
                {
                    if (start.Code.Enumeration == ReturnCodeEnum.FileNotAvailable && command == CommandEnum.RETR)
                    {
                        throw new TransferException(TransferException.Type.FileNotFound, "File not found: " + start.Reply, null);
                    }
                    throw new TransferException(TransferException.Type.Failed, "Transfer refused: " + start.Reply, null);
                }

                Stream channel = data.GetStream();
                try
                {
                    // Data connections use TLS exactly when the control connection does, and
                    // accept only a server whose control certificate was accepted.
                    if (_stream is SslStream)
                    {
                        channel = Secure(channel, ValidateDataCertificate);
                    }
                    bool upload = command == CommandEnum.STOR;
                    // STOR copies from the local stream to the channel; RETR and LIST copy from
                    // the channel to the local stream.
                    Copy(upload ? local : channel, upload ? channel : local, length, source, destination, operation);
                }
                catch (Exception ex)
                {
                    // Any error while securing or copying is wrapped as Interrupted, with the
                    // original kept as the inner exception.
                    throw new TransferException(TransferException.Type.Interrupted, "Transfer interrupted. " + ex.Message, ex);
                }
                finally
                {
                    // Closing the channel is what ends an upload on the server side, so it must
                    // happen before the closing reply is read.
                    channel.Close();
                }
            }

            // The closing reply (usually 226) comes on the control connection only after the data
            // connection has closed.
            ServerReply end = ReadReply();
            if (end.Type.Enumeration != ReturnCodeTypeEnum.PositiveCompletion)
            {
                throw new TransferException(TransferException.Type.Failed, "Transfer failed: " + end.Reply, null);
            }

            // Listings pass a null source, so only file transfers raise FileOperationReadyEvent.
            if (source != null)
            {
                OnFileOperationReady(new FileOperationReadyEventArgs(source, destination, operation, FileOperationStatus.Ready));
            }
        }

        private void Copy(Stream from, Stream to, long length, string source, string destination, FileOperation operation)
        {
            byte[] buffer = new byte[BUFFER_SIZE];
            long done = 0;
            int count;
            // Read may return fewer bytes than the buffer; done counts what was actually moved,
            // and a return of 0 ends the copy.
            while ((count = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                to.Write(buffer, 0, count);
                done += count;
                if (source != null && length > 0 && StatusEvent != null)
                {
                    // Percent is done*100/length in floating point: for a length of 20000, the
                    // first full chunk gives 8192*100/20000 = 40.96. With length -1 or 0, no
                    // progress is reported.
                    StatusEvent(this, new StatusEventArgs(source, destination, operation, FileOperationStatus.InProgress, done * 100f / length));
                }
            }
            to.Flush();
        }

        private void OnFileOperationReady(FileOperationReadyEventArgs args)
        {
            // ?? binds looser than +, so when Target is null the line shows "source ->
            // destination".
            Log(string.Format("{0} ready: {1}", FileOperationUtils.GetDescription(args.Operation), args.Target ?? args.Source + " -> " + args.Destination));
            if (FileOperationReadyEvent != null)
            {
                FileOperationReadyEvent(this, args);
            }
        }

        /// <summary>
        /// Sends a command and throws unless its reply is of the expected type.
        /// </summary>
        private ServerReply Expect(CommandEnum command, string argument, ReturnCodeTypeEnum expected)
        {
            ServerReply reply = Send(command, argument);
            if (reply.Type.Enumeration != expected)
            {
                // A 530 reply means the session is not logged in and becomes a
                // PermissionException; every other wrong reply type becomes a
                // ServerReplyException.
                if (reply.Code.Enumeration == ReturnCodeEnum.NotLoggedIn)
                {
                    throw new PermissionException(PermissionException.Type.PermissionDenied, command + " failed: " + reply.Reply, null);
                }
                throw new ServerReplyException(ServerReplyException.Type.UnexpectedReply, command + " failed: " + reply.Reply, null);
            }
            return reply;
        }

        private ServerReply Send(CommandEnum command, string argument)
        {
            // Every command passes through this check, so once Close has run nothing more is sent.
            if (!Online)
            {
                throw new ConnectionException(ConnectionException.Type.NotConnected, "Not connected to server.", null);
            }

            // A null argument is formatted as an empty string into the command template.
            string line = string.Format(CommandManager.GetCmd(command), argument);
            // The password is masked in the log; every other command is logged as sent, without
            // its line end.
            Log("> " + (command == CommandEnum.PASS ? "PASS ****" : line.TrimEnd()));
            byte[] bytes = Encoding.UTF8.GetBytes(line);
            try
            {
                _stream.Write(bytes, 0, bytes.Length);
                _stream.Flush();
            }
            catch (Exception ex)
            {
                // A failed write leaves the control link unusable, so it is closed before the
                // exception is thrown.
                Close();
                throw new ConnectionException(ConnectionException.Type.Interrupted, "Connection interrupted. " + ex.Message, ex);
            }
            return ReadReply();
        }

        /// <summary>
        /// Reads one reply. A multi-line reply ("123-..." up to "123 ...") ends at the line that
        /// repeats its code with a space; the lines before it go to AdditionalValues.
        /// </summary>
        private ServerReply ReadReply()
        {
            List<string> lines = new List<string>();
            string line = ReadLine();
            lines.Add(line);
            // A reply whose fourth character is '-' continues over several lines: after
            // "230-Welcome", lines are read until one starts with "230 ".
            if (line.Length > 3 && line[3] == '-')
            {
                string last = line.Substring(0, 3) + " ";
                do
                {
                    line = ReadLine();
                    lines.Add(line);
                }
                while (!line.StartsWith(last));
            }

            ServerReply reply;
            try
            {
                // Only the final line is parsed into the reply's code and text.
                reply = new ServerReply(line);
            }
            catch (Exception ex)
            {
                throw new ServerReplyException(ServerReplyException.Type.UnexpectedReply, "Unknown reply: " + line, ex);
            }
            // The final line is removed so that AdditionalValues holds only the lines before it; a
            // single-line reply adds nothing.
            lines.RemoveAt(lines.Count - 1);
            reply.AdditionalValues.AddRange(lines);
            return reply;
        }

        private string ReadLine()
        {
            List<byte> bytes = new List<byte>();
            try
            {
                int b;
                // The stream is read one byte at a time up to LF, so no bytes after the reply are
                // consumed from the stream.
                while ((b = _stream.ReadByte()) != '\n')
                {
                    if (b < 0)
                    {
                        // ReadByte returns -1 once the server has closed the connection.
                        throw new IOException("Connection closed by server.");
                    }
                    bytes.Add((byte)b);
                }
            }
            catch (Exception ex)
            {
                // Any read failure, timeouts included, closes the connection before it is reported
                // as NoReply.
                Close();
                throw new ServerReplyException(ServerReplyException.Type.NoReply, "No reply from server. " + ex.Message, ex);
            }

            // Lines are decoded as UTF-8 and lose the CR of their CRLF ending.
            string line = Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
            Log("< " + line);
            return line;
        }

        private void Close()
        {
            // The null checks let Close run on a partly opened or already closed client.
            Online = false;
            UserLoggedIn = false;
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
            if (_control != null)
            {
                _control.Close();
                _control = null;
            }
        }

        private void Log(string text)
        {
            // Each entry is stamped with the local time to the millisecond.
            _log.AppendLine(string.Format("{0:HH:mm:ss.fff} {1}", DateTime.Now, text));
        }

        #endregion PRIVATE

        #region INNER_STRUCTURES

        /// <summary>
        /// One line of a LIST reply: Unix form ("-rw-r--r-- 1 owner group size Mon dd hh:mm name"),
        /// or the device forms "name size|&lt;DIR&gt; dd/MM/yy hh:mm:ss" and
        /// "dd/MM/yy hh:mm:ss size|&lt;DIR&gt; name". Other lines give null.
        /// </summary>
        private class ListItem : IListItem
        {
            public string Name { get; private set; }

            public bool IsDirectory { get; private set; }

            public long Size { get; private set; }

            public DateTime Modified { get; private set; }

            public static ListItem Parse(string line)
            {
                // Consecutive whitespace counts as one separator, so "Mar  5" gives the fields
                // "Mar" and "5", which the single-space stamp below joins back.
                string[] unix = Regex.Split(line.Trim(), @"\s+");
                // The first ten characters must look like a permission string, such as
                // "drwxr-xr-x", and the line must have at least nine fields.
                if (Regex.IsMatch(line, "^[-dl][-rwxsStT]{9}") && unix.Length >= 9)
                {
                    // The name is what follows the eighth field, spaces included.
                    Match name = Regex.Match(line, @"^(\S+\s+){8}(.*)$");
                    string stamp = string.Join(" ", unix[5], unix[6], unix[7]);
                    DateTime modified;
                    // Fields 5 to 7 form either "MMM d HH:mm" or "MMM d yyyy"; a stamp in neither
                    // form becomes DateTime.MinValue.
                    if (!DateTime.TryParseExact(stamp, new string[] { "MMM d HH:mm", "MMM d yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out modified))
                    {
                        modified = DateTime.MinValue;
                    }
                    // Field 4 is the size, and a leading 'd' marks a directory; a link ('l')
                    // counts as a file.
                    return Create(name.Groups[2].Value, line[0] == 'd', unix[4], modified);
                }

                // Device lines must have exactly four fields; any other count, such as a name with
                // spaces, gives null.
                if (unix.Length == 4)
                {
                    bool dateFirst = Regex.IsMatch(unix[0], @"^\d\d[/-]\d\d[/-]\d\d");
                    DateTime modified;
                    // The result of TryParseExact is not checked; on failure modified is
                    // DateTime.MinValue.
                    DateTime.TryParseExact(dateFirst ? unix[0] + " " + unix[1] : unix[2] + " " + unix[3], new string[] { "dd/MM/yy HH:mm:ss", "dd-MM-yy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out modified);
                    // With the date first, the name is field 3 and field 2 holds the size or
                    // "<DIR>"; otherwise the name is field 0 and field 1 holds the size.
                    return dateFirst ? Create(unix[3], unix[2] == "<DIR>", unix[2], modified) : Create(unix[0], unix[1] == "<DIR>", unix[1], modified);
                }
                return null;
            }

            private static ListItem Create(string name, bool isDirectory, string size, DateTime modified)
            {
                long length;
                // A size that does not parse leaves 0, and directories always get 0.
                long.TryParse(size, out length);
                return new ListItem() { Name = name, IsDirectory = isDirectory, Size = isDirectory ? 0 : length, Modified = modified };
            }
        }

        #endregion INNER_STRUCTURES
    }
}
