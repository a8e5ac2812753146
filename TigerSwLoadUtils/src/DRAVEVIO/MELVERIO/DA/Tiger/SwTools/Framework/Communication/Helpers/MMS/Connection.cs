using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Exceptions;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Objects;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Exceptions;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Objects;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using Service = MMSUtils.MMSservice;

    /// <summary>
    /// A class for managing a single connection to a remote DRAVEVIO AC 800M controller.
    /// </summary>
    internal class Connection : IDisposable
    {
        #region CLASS_DATA_MEMBERS

        private MMSSettings _settings;
        private int _handle;
        private StringBuilder _log = new StringBuilder();
        private List<string> _domains = new List<string>();
        /// <summary>
        /// Empty until SaveTechnicalKey succeeds. Read and Write called before that build domain
        /// names from the logical device alone.
        /// </summary>
        private string _technicalKey = String.Empty;

        #endregion CLASS_DATA_MEMBERS

        #region CLASS_OPERATIONS

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="settings">MMS connection settings.</param>
        public Connection(MMSSettings settings)
        {
            _settings = settings;
            _log.AppendLine(Environment.NewLine);
        }

        #endregion CLASS_OPERATIONS

        #region PRIVATE_OPERATIONS

        /// <summary>
        /// Writes message to log file.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        private void WriteLog(string message)
        {
            _log.AppendLine(message);
        }

        #endregion PRIVATE_OPERATIONS
        
        #region INTERNAL_OPERATIONS

        /// <summary>
        /// Opens connection but does not proceed to authentication yet.
        /// </summary>
        internal void Open()
        {
            WriteLog("Opening connection...");
            WriteLog("");

            WriteLog("Connection open.");
            WriteLog("");
        }

        /// <summary>
        /// Closes opened connection.
        /// </summary>
        internal void Close()
        {
            WriteLog("Closing connection...");

            // Close never throws. A nonzero result or any exception is only logged, and the
            // finally block clears both flags even when the conclude call fails.
            try
            {
                int result = Service.Association_Conclude(_handle);
                if (result != 0)
                {
                    throw new ServiceException(ServiceException.Type.Association_Conclude_Failed, result);
                }

                WriteLog("Connection closed.");
                WriteLog("");
            }
            catch (Exception ex)
            {
                WriteLog(String.Format("Failed to close connection. Exception: {0}", ex.Message));
                WriteLog("");
            }
            finally
            {
                UserLoggedIn = false;
                Online = false;
            }
        }

        /// <summary>
        /// Authenticates user.
        /// </summary>
        internal void AuthenticateUser(string username, string password)
        {
            // Cleared first so a failed attempt leaves UserLoggedIn false. Online keeps its
            // previous value until authentication succeeds.
            UserLoggedIn = false;

            WriteLog("Authenticating user...");
            WriteLog("");

            _handle = Service.Association_Initiate_Auth(_settings.ServerName, _settings.Host, _settings.Timeout, password);

            // A negative result is an error code and is carried in the exception. Zero or greater
            // is kept as the handle for all later calls.
            if (_handle < 0)
            {
                throw new ServiceException(ServiceException.Type.Association_Initiate_Auth_Failed, _handle);
            }

            WriteLog("User authenticated.");
            WriteLog("");

            UserLoggedIn = true;
            Online = true;
        }

        /// <summary>
        /// Saves list of target domains based on the association established between AC 800M controller and MMS.
        /// </summary>
        internal void SaveDomains()
        {
            WriteLog("Saving domains...");
            WriteLog("");

            // Cleared before the request, so a failed request leaves the domain list empty rather
            // than stale.
            _domains.Clear();

            // The service writes into these unmanaged buffers. The name list is read back from the
            // last one as an ANSI string ending at the first null byte, before they are freed.
            IntPtr pointerToItemsLeft = Marshal.AllocHGlobal(2);
            IntPtr pointerToNumNames = Marshal.AllocHGlobal(4);
            IntPtr pointerToVarListName = Marshal.AllocHGlobal(3300);

            int result = Service.VMD_GetNameList(_handle, (short)MMSUtils.CMMSClass.DOM, (short)MMSUtils.CMMSObjectScope.VMD_specific, String.Empty, false, String.Empty, pointerToItemsLeft, pointerToNumNames, pointerToVarListName);
            string names = (result == 0) ? Marshal.PtrToStringAnsi(pointerToVarListName) : null;
            Marshal.FreeHGlobal(pointerToItemsLeft);
            Marshal.FreeHGlobal(pointerToNumNames);
            Marshal.FreeHGlobal(pointerToVarListName);

            switch(result)
            {
                case 0:

                    // Names arrive as one string separated by carriage returns. Empty pieces, such
                    // as the one after a trailing '\r', are skipped below.
                    string[] domains = names.Split(new Char[]{'\r'});

                    foreach (string domain in domains)
                    {
                        if (domain.Length > 0)
                        {
                            _domains.Add(domain);
                        }
                    }

                    break;

                default:

                    // Any nonzero result, positive or negative, is treated as failure, with the
                    // raw code kept.
                    throw new ServiceException(ServiceException.Type.VMD_GetNameList_Failed, result);
            }

            WriteLog("Saved following domains:");
            WriteLog("");

            foreach (string domain in _domains)
            {
                WriteLog(domain);
            }
            WriteLog("");
        }

        /// <summary>
        /// Saves system technical key based on existing MMS connection. Process for
        /// technical key extraction uses the following assumption:
        /// 
        /// When requesting list of domains from AC 800M controller, each domain is returned
        /// separately as a consequence of the domain name containing at least two words, like ABCDEFGH.LD0.
        /// 
        /// Because AC 800M controller does not have an ability to return multiple technical
        /// keys ie. logical devices, it is safe to say that only one domain ends with "LD0". What follows
        /// that special postfix, is, indeed, the technical key of the system.
        /// </summary>
        internal void SaveTechnicalKey()
        {
            WriteLog("Saving technical key...");
            WriteLog("");

            string technicalKeyPostfix = "LD0";

            // Requires SaveDomains to have run first. With an empty list the loop does nothing and
            // the method throws.
            foreach (string domain in _domains)
            {
                // The first domain ending in "LD0" wins, using a case-sensitive match. Later
                // matches are ignored.
                if (domain.EndsWith(technicalKeyPostfix))
                {
                    // The key is everything before the suffix: the domain X1LD0 gives the key X1.
                    _technicalKey = domain.Substring(0,(domain.Length - technicalKeyPostfix.Length));
                    WriteLog(String.Format("Technical key {0} saved.", _technicalKey));
                    WriteLog("");
                    return;
                }
            }

            throw new GeneralException(GeneralException.Type.TechnicalKeyNotFound, String.Format("None of the domains matched search criteria {0}.", technicalKeyPostfix));
        }

        /// <summary>
        /// Reads data point from AC 800M controller using MMS protocol.
        /// </summary>
        /// <param name="dataPoint">Data point in GDA format, like DOMAIN1.DP1.</param>
        internal string Read(string dataPoint)
        {
            WriteLog(String.Format("Reading data point {0} value...", dataPoint));
            WriteLog("");

            DataPoint dp = new DataPoint(dataPoint);

            // The value is read back from this buffer as an ANSI string ending at the first null
            // byte, before it is freed.
            IntPtr pointerToVarValueRaw = Marshal.AllocHGlobal(70000);

            // The technical key and the logical device are joined with no separator. The key X1
            // and device LD0 give X1LD0, which rebuilds the domain name found by SaveDomains.
            string domainName = String.Format("{0}{1}", _technicalKey, dp.LogicalDevice);

            int result = Service.NamedVariableRead(_handle, domainName, dp.VariableName, -1, pointerToVarValueRaw, 0, 0, 0, 0);
            string value = (result == 0) ? Marshal.PtrToStringAnsi(pointerToVarValueRaw) : null;
            Marshal.FreeHGlobal(pointerToVarValueRaw);

            // 0 is success, and -1 to -3 have their own messages. Any other value, positive or
            // negative, throws as unknown with the raw code kept.
            switch(result)
            {
                case 0:
                    dp.Value = value;
                    break;

                case -1:
                    throw new ServiceException(ServiceException.Type.NamedVariableRead, "No such variable.", result);

                case -2:
                    throw new ServiceException(ServiceException.Type.NamedVariableRead, "Variable not primitive.", result);

                case -3:
                    throw new ServiceException(ServiceException.Type.NamedVariableRead, "Variable not readable (type not supported).", result);

                default:
                    throw new ServiceException(ServiceException.Type.NamedVariableRead, "Unknown error.", result);
            }

            WriteLog(String.Format("Data point value is {0}", dp.Value));
            WriteLog("");

            return dp.Value;
        }

        /// <summary>
        /// Writes value to a data point on AC 800M controller using MMS protocol.
        /// </summary>
        /// <param name="dataPoint">Data point in GDA format, like DOMAIN1.DP1.</param>
        /// <param name="value">Value to be written to data point.</param>
        internal void Write(string dataPoint, string value)
        {
            WriteLog(String.Format("Writing value {0} to data point {1}...", value, dataPoint));
            WriteLog("");

            DataPoint dp = new DataPoint(dataPoint);

            // Built the same way as in Read, so SaveTechnicalKey must have run first.
            string domainName = String.Format("{0}{1}", _technicalKey, dp.LogicalDevice);

            int result = Service.NamedVariableWrite(_handle, domainName, dp.VariableName, -1, value, 0, 0, 0, 0);

            // The codes map the same way as in Read: 0 succeeds, and every other value throws with
            // the raw code kept.
            switch (result)
            {
                case 0:
                    WriteLog(String.Format("Wrote data point value."));
                    WriteLog("");
                    break;

                case -1:
                    throw new ServiceException(ServiceException.Type.NamedVariableWrite, "No such variable.", result);

                case -2:
                    throw new ServiceException(ServiceException.Type.NamedVariableWrite, "Variable not primitive.", result);

                case -3:
                    throw new ServiceException(ServiceException.Type.NamedVariableWrite, "Variable not writable (type not supported).", result);

                default:
                    throw new ServiceException(ServiceException.Type.NamedVariableWrite, "Unknown error.", result);
            }
        }

        /// <summary>
        /// The log grows for the life of the connection until ClearLog is called.
        /// </summary>
        internal string GetLog()
        {
            return _log.ToString();
        }

        internal void ClearLog()
        {
            // This also drops the leading line break the constructor added, so a cleared log
            // starts with the next message.
            _log = new StringBuilder();
        }

        #endregion INTERNAL_OPERATIONS

        #region ENTRY_POINTS

        #region IDISPOSABLE_INTERFACE

        /// <summary>
        /// Dispose method to release resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~Connection()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose method containing release resource implementation.
        /// </summary>
        /// <param name="disposing">If true, resource is released. If false, resources belonging to this instance are not released.</param>
        protected void Dispose(bool disposing)
        {
        }

        #endregion IDISPOSABLE_INTERFACE

        #region PRIVATE_PROPERTY_INTERFACE

        /// <summary>
        /// Gets whether the connection to AC 800M is open.
        /// </summary>
        public bool Online { get; private set; }

        /// <summary>
        /// Gets whether the user has been authenticated.
        /// </summary>
        public bool UserLoggedIn { get; private set; }

        #endregion PROPERTY_INTERFACE

        #endregion ENTRY_POINTS
    }
}
