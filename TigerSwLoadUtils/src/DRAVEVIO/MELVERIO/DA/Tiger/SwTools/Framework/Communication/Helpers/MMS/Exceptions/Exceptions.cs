using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Exceptions
{
    using System;

    /// <summary>
    /// Base class of all custom-made MMS exceptions.
    /// </summary>
    /// <remarks>
    /// URL: http://www.proconx.com/en/software/Datasheet_MMS-DLL.pdf
    /// 2. Status and error codes.
    /// Almost all functions in this manual return a 0, or a positive number as confirmation that
    /// the requested operation was successful and without any errors (or the requested
    /// information has been returned).
    /// If an internal error occurs while running an operation, or in the TCP or protocol level, a
    /// negative value will be returned, with the absolute value greater than 100.
    /// Other negative return numbers have other meaning, depending on the specific function. See
    /// data sheet for each specific function for a detailed description.
    /// </remarks>
    public class MmsException<T> : Exception
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public MmsException(T type)
        {
            // ReturnCode stays 0 in every constructor that takes no code. Since 0 is also the
            // service's success value, 0 here means no code was supplied. As with T in the FTP
            // exceptions, each subclass closes T differently, so there is no single MmsException
            // type to catch them all.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public MmsException(T type, int returnCode)
        {
            // No message is set, so Message is the base default; the service result is carried
            // only in ReturnCode.
            this.ExceptionType = type;
            this.ReturnCode = returnCode;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        public MmsException(T type, string message) : base(message)
        {
            // GeneralException and ConnectionException have no constructor that takes a code, so
            // their ReturnCode is always 0.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        public MmsException(T type, string message, int returnCode)
            : base(message)
        {
            // Use this form to keep both readable text and the raw service result. Connection
            // passes the nonzero value it got back from the service.
            this.ExceptionType = type;
            this.ReturnCode = returnCode;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public MmsException(T type, string message, Exception innerException) : base(message, innerException)
        {
            // Wraps a lower-level failure without a service code, so ReturnCode stays 0.
            this.ExceptionType = type;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public MmsException(T type, string message, Exception innerException, int returnCode)
            : base(message, innerException)
        {
            // Keeps the original failure and the service result together. ExceptionType and
            // ReturnCode have private setters and nothing changes them after construction.
            this.ExceptionType = type;
            this.ReturnCode = returnCode;
        }

        /// <summary>
        /// Gets type of the exception.
        /// </summary>
        public T ExceptionType { get; private set; }

        /// <summary>
        /// Gets return code of the exception.
        /// </summary>
        public int ReturnCode { get; private set; }
    }

    /// <summary>
    /// Exception thrown when MMS connection related issues occur.
    /// </summary>
    public class ConnectionException : MmsException<ConnectionException.Type>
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
        /// MMS connection exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Handle has not been created.
            /// </summary>
            NotCreated,

            /// <summary>
            /// Handle is not online.
            /// </summary>
            NotOnline,

            /// <summary>
            /// User has not logged in.
            /// </summary>
            NotLoggedIn
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when general MMS issues occur.
    /// </summary>
    public class GeneralException : MmsException<GeneralException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        public GeneralException(GeneralException.Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        public GeneralException(GeneralException.Type type, string message)
            : base(type, message)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Exception inner exception.</param>
        public GeneralException(GeneralException.Type type, string message, Exception innerException)
            : base(type, message, innerException)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// General MMS exception types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Technical key was not found in domain list.
            /// </summary>
            TechnicalKeyNotFound
        }

        #endregion INNER_STRUCTURES
    }

    /// <summary>
    /// Exception thrown when a call of the MMS service returns an error code.
    /// </summary>
    public class ServiceException : MmsException<ServiceException.Type>
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="returnCode">Return code of the service.</param>
        public ServiceException(ServiceException.Type type, int returnCode)
            : base(type, String.Format("{0}, return code {1}.", type, returnCode), returnCode)
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="type">Exception type.</param>
        /// <param name="message">Exception message.</param>
        /// <param name="returnCode">Return code of the service.</param>
        public ServiceException(ServiceException.Type type, string message, int returnCode)
            : base(type, message, returnCode)
        {
        }

        #endregion CLASS_INTERFACE

        #region INNER_STRUCTURES

        /// <summary>
        /// MMS service exception types, one per failing service call.
        /// </summary>
        public enum Type
        {
            Association_Conclude_Failed,
            Association_Initiate_Auth_Failed,
            VMD_GetNameList_Failed,
            NamedVariableRead,
            NamedVariableWrite
        }

        #endregion INNER_STRUCTURES
    }
}
