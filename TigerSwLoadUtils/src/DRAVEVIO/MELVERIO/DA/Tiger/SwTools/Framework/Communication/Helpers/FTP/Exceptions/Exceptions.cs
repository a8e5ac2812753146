using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Exceptions
{
    using System;

    /// <summary>
    /// Base class of all custom-made FTP exceptions.
    /// </summary>
    public class FtpException<T> : Exception
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public FtpException(T type)
        {
            // This form sets no message, so Message is the base Exception default; pass a message
            // where readable text is needed. Each subclass closes T over its own nested enum, so
            // there is no single FtpException type that catches every FTP failure: a handler must
            // catch each subclass, or Exception. Enum members take values in declaration order, so
            // inserting a member shifts the numbers of the ones after it.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        public FtpException(T type, string message)
            : base(message)
        {
            // This is the only constructor taking a message without an inner exception. None of
            // the subclasses expose it, so each offers only the type alone, or type, message and
            // inner exception.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public FtpException(T type, string message, Exception innerException) : base(message, innerException)
        {
            // The inner exception keeps the original failure and its stack. ExceptionType has a
            // private setter and no member changes it after construction, so a handler can switch
            // on it safely once caught.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Gets type of the exception.
        /// </summary>
        public T ExceptionType { get; private set; }
    }

    /// <summary>
    /// Exception thrown when FTP data channel related issues occur.
    /// </summary>
    public class ChannelException : FtpException<ChannelException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public ChannelException(ChannelException.Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public ChannelException(ChannelException.Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// FTP data channel exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Server did not reply to data channel key request command.
            /// </summary>
            NoReply
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when FTP server connection related issues occur.
    /// </summary>
    public class ConnectionException : FtpException<ConnectionException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public ConnectionException(ConnectionException.Type type) : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public ConnectionException(Type type, string message, Exception innerException) : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// FTP connection exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Client was FTP server was disconnected.
            /// </summary>
            NotConnected,

            /// <summary>
            /// Failed to connect server.
            /// </summary>
            Failed,

            /// <summary>
            /// FTP server service not available.
            /// </summary>
            Rejected,

            /// <summary>
            /// Connection was unexpectedly interrupted.
            /// </summary>
            Interrupted,

            /// <summary>
            /// FTP service to server refuses connections.
            /// </summary>
            Closed,

            /// <summary>
            /// Login failed due to invalid user name or password.
            /// </summary>
            InvalidUserOrPassword,

            /// <summary>
            /// Server replied with unexpected reply.
            /// </summary>
            UnexpectedReply
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when FTP user does not have required permissions for the requested operation.
    /// </summary>
    public class PermissionException : FtpException<PermissionException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public PermissionException(PermissionException.Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public PermissionException(PermissionException.Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// FTP user permission exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// FTP user does not have required permissions.
            /// </summary>
            PermissionDenied
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when FTP server reply related issues occur.
    /// </summary>
    public class ServerReplyException : FtpException<ServerReplyException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public ServerReplyException(ServerReplyException.Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public ServerReplyException(ServerReplyException.Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// FTP server reply exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// FTP client had a problem reading server reply due to insufficient buffer size.
            /// </summary>
            ReplySyntaxError,

            /// <summary>
            /// Server replied with unexpected reply.
            /// </summary>
            UnexpectedReply,

            /// <summary>
            /// Server did not reply to issued command.
            /// </summary>
            NoReply
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when FTP server SSL/TLS issues occur.
    /// </summary>
    public class SslException : FtpException<SslException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public SslException(SslException.Type type) : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public SslException(Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// SSL/TLS exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Remote server's certificate failed to pass following validation checks: chain validity, name verification, name mismatch, revocation check.
            /// </summary>
            FailedValidation,

            /// <summary>
            /// FTP server native has no SSL/TLS support.
            /// </summary>
            SslNotSupported
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when FTP file transfer related issues occur.
    /// </summary>
    public class TransferException : FtpException<TransferException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public TransferException(Type type) : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public TransferException(Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// FTP file transfer exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Requested file was not found from FTP server.
            /// </summary>
            FileNotFound,

            /// <summary>
            /// Transfer was interrupted for unknown reason.
            /// </summary>
            Interrupted,

            /// <summary>
            /// Current transfer was canceled by the user.
            /// </summary>
            Canceled,

            /// <summary>
            /// File transfer failed due to server error.
            /// </summary>
            Failed,

            /// <summary>
            /// File transfer already in progress.
            /// </summary>
            InProgress,
        }

        #endregion INNER_STRUCTURES
    }
}
