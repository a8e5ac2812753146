using System;
using System.Collections.Generic;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// FTP connection to the device, plain or upgraded to TLS (explicit SSL). File operations
    /// raise FileOperationReadyEvent when done and StatusEvent while data moves.
    /// </summary>
    public interface IFTP : ICommunication
    {
        /// <summary>
        /// Raised with the server's certificate during the TLS handshake; the handler's Valid
        /// decides whether the link is kept.
        /// </summary>
        event EventHandler<CertificateValidationEventArgs> CertificateValidationEvent;

        event EventHandler<FileOperationReadyEventArgs> FileOperationReadyEvent;

        event EventHandler<StatusEventArgs> StatusEvent;

        event EventHandler<ListReadyEventArgs> ListReadyEvent;

        bool UserLoggedIn { get; }

        /// <summary>
        /// Null until a certificate has been judged, then the handler's decision.
        /// </summary>
        bool? SSLCertificateValid { get; }

        void AuthenticateUser(string user, string password);

        void ChangeDir(string path);

        string CurrentDir();

        void CreateDir(string name);

        void RemoveDir(string name);

        void RemoveFile(string name);

        void WriteFile(string remoteFile, string localFile);

        void ReadFile(string remoteFile, string localFile);

        void Rename(string oldName, string newName);

        /// <summary>
        /// Lists a folder; an empty path lists the current one.
        /// </summary>
        List<IListItem> List(string path);
    }
}
