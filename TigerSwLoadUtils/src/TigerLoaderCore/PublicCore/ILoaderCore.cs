/*
 * Declares the contract a host program uses to drive the loader, and holds only declarations, so
 * all behavior comes from the implementing class. It has events for status messages, progress,
 * reported events and SSL certificate decisions, and methods that validate or run single commands
 * or whole scripts and read back status and the report. It also has setters for run options and
 * set-only hooks for the script parser and command manager.
 */
using System.Collections.Generic;
using TigerLoaderCore.Communication;
using TigerLoaderCoreUtils;

namespace TigerLoaderCore.PublicCore
{
    public delegate void ReportStatusMessageDelegate(string message);

    public delegate void UpdateStatusMessageDelegate(string message);

    public delegate void UpdateProgressDelegate(int progress);

    public delegate void ReportEventDelegate(string message);

    public delegate void AcceptSSLCertificateDelegate(CertificateValidationEventArguments args);

    /// <summary>
    /// The public surface of the loader core, as CoreFacade offers it.
    /// </summary>
    public interface ILoaderCore
    {
        event ReportStatusMessageDelegate ReportStatusMessageEvent;

        event UpdateStatusMessageDelegate UpdateStatusMessageEvent;

        event UpdateProgressDelegate UpdateProgressEvent;

        event ReportEventDelegate ReportEventEvent;

        event AcceptSSLCertificateDelegate AcceptSSLCertificateEvent;

        List<string> GetSupportedCommands();

        bool ExecuteCommand(string command);

        bool ValidateCommand(string command);

        bool ExecuteScript(string scriptFilePath);

        string GetScriptExecutionStatus();

        string GetLastEvent();

        void ClearReport();

        string GetReport();

        bool SetProdInfo(string prodinfo);

        bool SetUpdateInstructions(string updateInstructions);

        bool SetIP(string ip);

        bool SetEeprom(string eeprom);

        bool SetPlusCode(string plusCode);

        bool SetOrdNum(string ordNum);

        bool SetSilent();

        bool SetLogfile(string logfile);

        bool SetOutputFile(string outputFile);

        bool SetReportFwUpdateProgress();

        bool SetDebug();

        ScriptParser ScriptParser { set; }

        /// <summary>
        /// Set-only: the implementation receives a CommandManager, which holds the parsed Commands
        /// of a script's command lines in a BindingList.
        /// </summary>
        CommandManager CommandManager { set; }

        bool AbortScriptExecution { get; set; }

        /// <summary>
        /// Nullable, giving three states; Core's property of the same name is reset to null at the
        /// start of each OpenFTPS and then takes the certificate event's Valid value.
        /// </summary>
        bool? SSLCertificateValid { get; }
    }
}
