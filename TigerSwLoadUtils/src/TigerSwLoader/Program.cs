/*
 * Runs one loader script from the command line: Main checks for the pause flag, Run wires the
 * CoreFacade events to the console, applies each option through its setter in the order given,
 * then executes the script. Options that take a value consume the next argument; the four flags in
 * m_flags take none. Exit code 0 means the script succeeded or -info saved its file, 1 means bad
 * usage, a failed setter, a failed script or an exception.
 */
using System;
using TigerLoaderCore.Communication;
using TigerLoaderCore.PublicCore;
using TigerLoaderCoreUtils;

namespace TigerSwLoader
{
    /// <summary>
    /// Command-line loader: hands the options to CoreFacade, runs the script and exits with 0 only
    /// when the script succeeded.
    /// </summary>
    public static class Program
    {
        private const string m_usage =
            "TigerSwLoader.exe -info FILE | -script FILE [-ip IP[:PORT]] [-prodinfo FILE] [-eeprom FILE]\n" +
            "    [-pluscode CODE] [-ordnum NUMBER] [-logfile FILE] [-outputfile FILE] [-updateinstructions FILE]\n" +
            "    [-silent] [-reportprogress] [-debug] [-waitforkeypress]";

        private static readonly string[] m_flags = { "-silent", "-reportprogress", "-debug", "-waitforkeypress" };

        public static int Main(string[] args)
        {
            // Checked before Run so the pause also happens when Run returns early with an error.
            bool waitForKeyPress = Array.IndexOf(args, "-waitforkeypress") >= 0;
            int result = Run(args);
            if (waitForKeyPress)
            {
                Console.WriteLine("Press any key to exit.");
                Console.Read();
            }
            return result;
        }

        private static int Run(string[] args)
        {
            try
            {
                CoreFacade core = new CoreFacade();
                // Handlers are attached before any setter runs, so messages raised while applying
                // options already reach the console.
                core.ReportStatusMessageEvent += message => Console.Write(message);
                core.UpdateStatusMessageEvent += message => Console.WriteLine(message);
                core.UpdateProgressEvent += progress => Console.WriteLine("Progress: " + progress + " %");
                core.ReportEventEvent += message => Console.WriteLine(message);
                core.AcceptSSLCertificateEvent += AcceptCertificate;

                string script = null;
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++)
                {
                    string option = args[i].ToLower();
                    // The next argument is taken as the value whatever it looks like, so "-script
                    // -debug" makes "-debug" the script.
                    string value = (i + 1 < args.Length) ? args[i + 1] : null;
                    if (value == null && Array.IndexOf(m_flags, option) < 0)
                    {
                        Console.WriteLine("Option " + args[i] + " needs a value.\n" + m_usage);
                        return 1;
                    }
                    switch (option)
                    {
                        case "-info":
                            // -info returns at once; options before it were already applied and
                            // those after it are ignored.
                            InfoManager.SaveInfo(value);
                            return 0;
                        case "-script": script = value; i++; break;
                        case "-ip": ok = core.SetIP(value); i++; break;
                        case "-prodinfo": ok = core.SetProdInfo(value); i++; break;
                        case "-eeprom": ok = core.SetEeprom(value); i++; break;
                        case "-pluscode": ok = core.SetPlusCode(value); i++; break;
                        case "-ordnum": ok = core.SetOrdNum(value); i++; break;
                        case "-logfile": ok = core.SetLogfile(value); i++; break;
                        case "-outputfile": ok = core.SetOutputFile(value); i++; break;
                        case "-updateinstructions": ok = core.SetUpdateInstructions(value); i++; break;
                        case "-silent": ok = core.SetSilent(); break;
                        case "-reportprogress": ok = core.SetReportFwUpdateProgress(); break;
                        case "-debug": ok = core.SetDebug(); break;
                        case "-waitforkeypress": break;
                        default:
                            Console.WriteLine("Unknown option " + args[i] + ".\n" + m_usage);
                            return 1;
                    }
                }

                if (!ok || script == null)
                {
                    // ok still being true here means no -script was given.
                    Console.WriteLine(ok ? m_usage : "Setting the options failed.");
                    return 1;
                }

                bool success = core.ExecuteScript(script);
                Console.WriteLine(success ? "Script succeeded." : "Script failed.");
                return success ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine("TigerSwLoader failed. " + ex.Message);
                return 1;
            }
        }

        private static void AcceptCertificate(CertificateValidationEventArguments args)
        {
            Console.WriteLine("Server certificate: " + args.Certificate.Subject + ", accepted.");
            // Every certificate presented is accepted after its subject is printed.
            args.Valid = true;
        }
    }
}
