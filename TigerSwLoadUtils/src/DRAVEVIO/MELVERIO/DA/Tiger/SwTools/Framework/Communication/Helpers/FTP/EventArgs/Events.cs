using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.EventArgs
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP;

    /// <summary>
    /// Class for transferring certificate validation results in server related events.
    /// </summary>
    public class CertificateValidationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="certificate">Remote server's certificate.</param>
        public CertificateValidationEventArgs(X509Certificate certificate)
        {
            // Certificate is stored as given, with no null check.
            this.Certificate = certificate;
            // Starts false, so the certificate counts as valid only if a handler sets Valid to
            // true. With no handler, or a handler that leaves the flag alone, it stays false.
            this.Valid = false;
        }

        /// <summary>
        /// Server's certificate.
        /// </summary>
        public X509Certificate Certificate { get; private set; }

        /// <summary>
        /// Flag telling if the certificate is valid. By default, the flag is set to false, so 
        /// the certificate validation handler client can decide if to approve the certificate or not.
        /// </summary>
        public bool Valid { get; set; }
    }

    /// <summary>
    /// Class for transferring file operation events.
    /// </summary>
    public class FileOperationReadyEventArgs : System.EventArgs
    {
        /// <summary>
        /// Lighter version class constructor.
        /// </summary>
        /// <param name="source">Source name of file operation.</param>
        /// <param name="destination">Destination name of file operation.</param>
        /// <param name="operation">Type of file operation.</param>
        /// <param name="status">Status this event is tied to.</param>
        public FileOperationReadyEventArgs(string source, string destination, FileOperation operation, FileOperationStatus status)
        {
            // Use this form when an operation has both a source and a destination. Target is left
            // null here, so consumers must read Source and Destination instead.
            this.Source = source;
            this.Destination = destination;
            this.Operation = operation;
            this.Status = status;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="target">Target name of file operation.</param>
        /// <param name="operation">Type of file operation.</param>
        /// <param name="status">Status this event is tied to.</param>
        public FileOperationReadyEventArgs(string target, FileOperation operation, FileOperationStatus status)
        {
            // Use this form for an operation on a single path. Source and Destination are left
            // null, so a consumer has to know which constructor built the instance before reading
            // the names.
            this.Target = target;
            this.Operation = operation;
            this.Status = status;
        }

        /// <summary>
        /// Gets source name of the file operation.
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// Gets destination name of the file operation.
        /// </summary>
        public string Destination { get; private set; }

        /// <summary>
        /// Gets target name of the file operation.
        /// </summary>
        public string Target { get; private set; }

        /// <summary>
        /// Gets file operation.
        /// </summary>
        public FileOperation Operation { get; private set; }

        /// <summary>
        /// Gets description of the status.
        /// </summary>
        public FileOperationStatus Status { get; private set; }
    }

    /// <summary>
    /// Class for transferring directory listing to user space.
    /// </summary>
    public class ListReadyEventArgs : System.EventArgs
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="items">Items in the listing.</param>
        public ListReadyEventArgs(List<IListItem> items)
        {
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // show through Items. A null list is accepted as is.
            Items = items;
        }

        /// <summary>
        /// List of items in directory listing.
        /// </summary>
        public List<IListItem> Items { get; private set; }
    }

    /// <summary>
    /// Class for transferring progress information between FTP client and user space.
    /// </summary>
    public class StatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Lighter version class constructor.
        /// </summary>
        /// <param name="source">Source name of file operation.</param>
        /// <param name="destination">Destination name of file operation.</param>
        /// <param name="operation">Type of file operation.</param>
        /// <param name="status">Status this event is tied to.</param>
        /// <param name="percentage">Percentage of completion in file operation.</param>
        public StatusEventArgs(string source, string destination, FileOperation operation, FileOperationStatus status, float percentage)
        {
            // Two-path form: Target stays null. Percentage is stored with no range check, so
            // values below 0 or above 100 pass through unchanged.
            this.Source = source;
            this.Destination = destination;
            this.Operation = operation;
            this.Status = status;
            this.Percentage = percentage;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="target">Target name of file operation.</param>
        /// <param name="operation">Type of file operation.</param>
        /// <param name="status">Status this event is tied to.</param>
        /// <param name="percentage">Percentage of completion in file operation.</param>
        public StatusEventArgs(string target, FileOperation operation, FileOperationStatus status, float percentage)
        {
            // Single-path form: Source and Destination stay null. Percentage is not range-checked
            // here either.
            this.Target = target;
            this.Operation = operation;
            this.Status = status;
            this.Percentage = percentage;
        }

        /// <summary>
        /// Gets source name of the file operation.
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// Gets destination name of the file operation.
        /// </summary>
        public string Destination { get; private set; }

        /// <summary>
        /// Gets target name of the file operation.
        /// </summary>
        public string Target { get; private set; }

        /// <summary>
        /// Gets file operation.
        /// </summary>
        public FileOperation Operation { get; private set; }

        /// <summary>
        /// Gets description of the status.
        /// </summary>
        public FileOperationStatus Status { get; private set; }

        /// <summary>
        /// Gets percentages of completion.
        /// </summary>
        public float Percentage { get; private set; }
    }
}
