using System;
using System.IO;
using System.Linq;
using FTPUtils;
using FTPSUtils;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// Ftp IP USER PASSWORD REMOTEDIR FILE... [--otp]: the FTP client's job against the device.
        /// </summary>
        static int Ftp(string[] args)
        {
            return FileJob(new FTPConnection(args[0], args[1], args[2], args.Contains("--otp")), args);
        }

        /// <summary>
        /// Ftps IP USER PASSWORD REMOTEDIR FILE... [--otp]: the same over explicit TLS.
        /// </summary>
        static int Ftps(string[] args)
        {
            return FileJob(new FTPSConnection(args[0], args[1], args[2], args.Contains("--otp")), args);
        }

        /// <summary>
        /// Checks the connection, makes REMOTEDIR (a device path such as c:\jobs), uploads the
        /// files into it, lists it, downloads the first file back and compares it, renames it,
        /// then deletes the files by wildcard and the folder.
        /// </summary>
        static int FileJob(dynamic connection, string[] args)
        {
            string log;
            string folder = args[3].TrimEnd('\\');
            string[] files = args.Skip(4).Where(a => a != "--otp").ToArray();

            bool online = connection.CheckConnection(out log);
            Console.Write(log);
            if (!online)
            {
                Console.WriteLine("Connection refused.");
                return 1;
            }
            Step("MkDir " + folder, connection.MkDir(folder, out log), log);
            foreach (string file in files)
            {
                Step("Upload " + file, connection.UploadFile(File.ReadAllBytes(file), folder + "\\" + Path.GetFileName(file), out log), log);
            }
            string first = folder + "\\" + Path.GetFileName(files[0]);
            Step("Exist " + first + ": " + connection.Exist(first, out log), true, log);

            System.Collections.IEnumerable details;
            bool listed;
            if (connection is FTPConnection)
            {
                FTPUtils.Utils.FileDetail[] ftpDetails;
                listed = connection.GetFileDetails(folder + "\\", out ftpDetails, out log);
                details = ftpDetails;
            }
            else
            {
                FTPSUtils.Utils.FileDetail[] ftpsDetails;
                listed = connection.GetFileDetails(folder + "\\", out ftpsDetails, out log);
                details = ftpsDetails;
            }
            Step("GetFileDetails " + folder + "\\", listed, log);
            foreach (dynamic detail in details)
            {
                Console.WriteLine(string.Format("  {0,-20} {1,10} {2:yyyy-MM-dd HH:mm:ss}{3}", detail.Name, detail.Size, detail.CreateTime, detail.IsDirectory ? " <DIR>" : ""));
            }

            byte[] downloaded;
            Step("Download " + first, connection.DownloadFile(out downloaded, first, out log), log);
            bool equal = downloaded.SequenceEqual(File.ReadAllBytes(files[0]));
            Console.WriteLine("  " + downloaded.Length + " bytes, " + (equal ? "byte-equal" : "DIFFERENT"));

            string renamed = folder + "\\renamed_" + Path.GetFileName(files[0]);
            Step("Rename " + first + " to " + renamed, connection.Rename(first, renamed, out log), log);
            string[] items;
            Step("Dir " + folder, connection.Dir(folder, out items, out log), log);
            Console.WriteLine("  " + string.Join(", ", items));

            Step("Delete " + folder + "\\*.*", connection.Delete(folder + "\\*.*", out log), log);
            Step("Delete " + folder, connection.Delete(folder, out log), log);
            Console.WriteLine("Exist " + folder + "\\: " + connection.Exist(folder + "\\", out log));
            return equal ? 0 : 1;
        }

        static void Step(string what, bool result, string log)
        {
            Console.WriteLine(what + (result ? ": done" : ": FAILED"));
            if (!result)
            {
                throw new Exception(what + " failed." + Environment.NewLine + log);
            }
        }
    }
}
