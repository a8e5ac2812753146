/*
 * Starts a Python script from the repository as a child process and keeps it alive until Dispose
 * kills it. The constructor takes a first stdout line of "ready" as a successful start. Any other
 * first line, or the end of output, means that attempt is waited on and disposed, and a new one
 * starts a second later. After 90 seconds of failed attempts it throws with the collected stderr
 * text. Stderr is gathered asynchronously into a buffer that the Errors property reads under the
 * same lock. WaitForFreePort lets a test wait until no listener holds a given port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.FTPUtils
{
    /// <summary>
    /// Runs one of the stand-ins in stubs/ until disposed. The device's ports are fixed (21,
    /// 30301, 8443), so a start that finds its port in use is retried for a while.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Assigned only once the script has reported ready; failed attempts are disposed before
        /// the next try.
        /// </summary>
        private readonly Process m_process;
        /// <summary>
        /// Appended to from the stderr event thread and read by Errors, so both sides lock on it.
        /// It keeps text from every attempt, including failed ones.
        /// </summary>
        private readonly StringBuilder m_errors = new StringBuilder();

        public static string RepositoryRoot
        {
            get
            {
                // Walks up from the test binaries' folder until it reaches a folder that contains
                // stubs.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                {
                    // The trailing separator is trimmed first, because GetDirectoryName of a path
                    // ending in a separator returns that same folder.
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return dir;
            }
        }

        public StandIn(string script, string arguments)
        {
            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                // The script path is quoted so that a repository path with spaces stays one
                // argument.
                Process process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(RepositoryRoot, script) + "\" " + arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                process.ErrorDataReceived += (sender, e) => { lock (m_errors) { m_errors.AppendLine(e.Data); } };
                process.BeginErrorReadLine();
                // Blocks until the script writes its first line. ReadLine returns null if the
                // output ends first, and that counts as a failed start.
                if (process.StandardOutput.ReadLine() == "ready")
                {
                    m_process = process;
                    return;
                }
                // Waits for the failed process to end before another is started.
                process.WaitForExit();
                process.Dispose();
                if (DateTime.Now > until)
                {
                    throw new Exception(script + " did not start: " + Errors);
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// What the stand-in wrote to stderr so far.
        /// </summary>
        public string Errors
        {
            get { lock (m_errors) { return m_errors.ToString(); } }
        }

        /// <summary>
        /// Waits until nothing listens on the port, so a test can find the service missing.
        /// </summary>
        public static void WaitForFreePort(int port)
        {
            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                // A SocketException before the deadline leads to a retry a second later. After the
                // deadline the when filter no longer matches, so the exception reaches the caller.
                try
                {
                    // Binding the loopback port succeeds only when no listener holds it; stopping
                    // at once releases the port again.
                    TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return;
                }
                catch (SocketException) when (DateTime.Now < until)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                // Kill throws InvalidOperationException when the process has already exited. That
                // case is ignored so Dispose still waits for the process and releases it.
                m_process.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            m_process.WaitForExit();
            m_process.Dispose();
        }
    }
}
