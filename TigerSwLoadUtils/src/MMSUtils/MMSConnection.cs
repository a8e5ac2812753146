/*
 * Holds one association with a remote device through MMSservice calls. Connect opens the
 * association and keeps its handle in m_handle. It then has GetDomains fill m_domains and
 * GetTechnicalKey derive a prefix from the domain ending in "LD0". Read and Write build each
 * logical device name as that prefix plus the caller's name, so they rely on a successful Connect
 * first. The public methods report through a bool and an out log string and do not rethrow. The
 * private helpers throw, and their messages end up in that log.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using TigerAuthUtils;
using OTPUtils = TigerAuthUtils.Interfaces.IOTPUtils;

namespace MMSUtils
{
	/// <summary>
	/// MMS connection class.
	/// </summary>
	public class MMSConnection
	{
		/// <summary>
		/// Association handle from Association_Initiate_Auth; a negative value means failure, and
		/// Connect sets it to -1 after concluding an association whose setup failed.
		/// </summary>
		private int m_handle;
        private string m_serverName = string.Empty;
        private string m_ip = string.Empty;
        private string m_password = string.Empty;
        private int m_timeout;
        /// <summary>
        /// Selects in GetPassword between the stored password and a one-time password made for
        /// m_ip.
        /// </summary>
        private bool m_useOTP;
        /// <summary>
        /// Prefix taken from the "LD0" domain and put in front of every logical device name in Read
        /// and Write.
        /// </summary>
        private String m_technicalKey = string.Empty;
        /// <summary>
        /// Refilled by each GetDomains call, which clears it first.
        /// </summary>
        private List<string> m_domains = new List<string>();
		
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serverName">Name of the server to connect.</param>
        /// <param name="ip">IP to connect.</param>
        /// <param name="password">Password to use.</param>
        /// <param name="timeout">Timeout for connection in milliseconds.</param>
        /// <param name="useOTP">Whether a one-time password is created instead of using the given password.</param>
        public MMSConnection(string serverName, string ip, string password, int timeout, bool useOTP)
        {
            m_serverName = serverName;
            m_ip = ip;
            m_password = password;
            m_timeout = timeout;
            m_useOTP = useOTP;
        }

        /// <summary>
        /// Stores the domains of connection into a member variable.
        /// </summary>
        private void GetDomains()
        {
            // Unmanaged output buffers of 2, 4 and 3300 bytes for VMD_GetNameList; the finally
            // block frees all three whether the call succeeds or throws.
            IntPtr moreFollowsIntPtr = Marshal.AllocHGlobal(2);
            IntPtr numOfNamesIntPtr = Marshal.AllocHGlobal(4);
            IntPtr names = Marshal.AllocHGlobal(3300);
            try
            {
                m_domains.Clear();

                int returnValue = MMSservice.VMD_GetNameList(m_handle, (short)CMMSClass.DOM, (short)CMMSObjectScope.VMD_specific, String.Empty, false, String.Empty, moreFollowsIntPtr, numOfNamesIntPtr, names);
                switch (returnValue)
                {
                    case 0:
                        // The names come back as one ANSI string separated by carriage returns;
                        // empty pieces, such as one after a final separator, are dropped.
                        string[] namesStr = Marshal.PtrToStringAnsi(names).Split('\r');
                        foreach (string name in namesStr)
                        {
                            if (name.Length > 0)
                            {
                                m_domains.Add(name);
                            }
                        }
                        break;
                    default:
                        throw new Exception("VDM_GetNameList failed, return value " + returnValue.ToString() + ".");
                }

            }
            catch (Exception ex)
            {
                // Wraps every failure, including the non-zero return above, so the caller sees one
                // message chain.
                throw new Exception("Failed to get domains. " + ex.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(moreFollowsIntPtr);
                Marshal.FreeHGlobal(numOfNamesIntPtr);
                Marshal.FreeHGlobal(names);
            }
        }
	
		/// <summary>
		/// Gets the technical key and stores it into a member variable.
		/// </summary>
		private void GetTechnicalKey()
		{
			// The first domain in list order that ends in "LD0" sets the key to everything before
			// that suffix, e.g. "ABCLD0" gives "ABC" and "LD0" alone gives an empty key.
			try
			{
                // shortest form of LD0-domain
                string LD0Domain = "LD0";
                
				foreach (string s in m_domains)
				{
                    if (s.EndsWith(LD0Domain))
					{
                        m_technicalKey = s.Substring(0, s.Length - LD0Domain.Length);
						return;
					}
				}
                // An empty domain list or one with no "LD0" domain ends up here and leaves the
                // previous key unchanged.
                throw new Exception(LD0Domain + " not found.");
			}
			catch(Exception ex)
			{
				throw new Exception("Failed to get technical key. " + ex.Message);
			}
		}

        private string GetPassword()
        {
            string password = string.Empty;
            // A new one-time password is created on every call, so each Connect attempt asks for a
            // fresh one.
            if (m_useOTP)
            {
                OTPUtils otp = TigerAuthUtilsFactory.GetOTPUtils("FACTORY");
                password = otp.CreateOTP(m_ip);
            }
            else
            {
                password = m_password;
            }
            return password;
        }
		
		/// <summary>
		/// Connect, implement Logon function if needed.
		/// If success, return true, otherwise false.
		/// </summary>
        public bool Connect(out string log)
		{
            log = string.Empty;
            bool associated = false;
            try
			{
				//
				// Attempt to make an association to the VMD
				//
                log += "Executing MMS connect... \n";
                // GetPassword runs before the association call, so a one-time-password failure
                // lands in the catch while associated is still false and nothing is concluded.
                this.m_handle = MMSservice.Association_Initiate_Auth(m_serverName, m_ip, m_timeout, GetPassword());

                log += "Association_Initiate_Auth returned " + this.m_handle + " \n";
				// Zero counts as a valid handle; only negative values are failures.
				if (this.m_handle >= 0)
				{
                    log += "Association_Initiate_Auth OK. \n";
                    associated = true;
				}
				else
				{
                    throw new Exception("Association_Initiate_Auth FAILED. \n");
				}
				
                // Domains and the technical key are both part of a successful connect; a failure
                // in either concludes the new association in the catch block.
                GetDomains();
                log += "Found " + m_domains.Count + " domains:\n";
                foreach (string domain in m_domains)
                {
                    log += domain + "\n";
                }
                GetTechnicalKey();
                log += "Technical key: " + m_technicalKey + "\n";

				return true;
			}
			catch(Exception ex)
			{
                log += "MMS connect failed. " + ex.Message;
                if (associated)
                {
                    // The caller gets no connection to close, so the association is concluded here.
                    MMSservice.Association_Conclude(this.m_handle);
                    this.m_handle = -1;
                }
				return false;
			}
		}
		
		/// <summary>
        /// Disconnect, implement Logoff if needed.
		/// </summary>
        public bool Disconnect(out string log)
        {
            log = string.Empty;
            try
			{
				//
				// Shut-down association
				//
                log += "Closing MMS connection... \n";
                // Uses the stored handle as it is; neither m_handle nor the domains are reset
                // afterwards, and only a return value of 0 counts as closed.
                int retVal = MMSservice.Association_Conclude(this.m_handle);
                log += "Association_Conclude returned " + retVal + " \n";
				if(retVal == 0)
				{
                    log += "MMS connection closed successfully. ";
					return true;
				}
				else 
				{
                    throw new Exception("Association_Conclude FAILED. ");
				}
			}
			catch(Exception ex)
			{
                log += "Failed to close MMS. " + ex.Message;
				return false;
			}
		}

        public bool CheckConnection(out string log)
        {
            log = string.Empty;
            try
            {
                // A domain-list round trip serves as the probe; it also refreshes m_domains, and a
                // failure leaves them empty, while m_technicalKey is left unchanged.
                GetDomains();
                return true;
            }
            catch (Exception ex)
            {
                log += "Failed to test connection. " + ex.Message;
                return false;
            }
        }

		/// <summary>
		/// Reads a named variable.
		/// </summary>
        public bool Read(string logicalDevice, string variableName, out string variableValue, out string log)
		{
            variableValue = string.Empty;
            log = string.Empty;
            // A 70000-byte unmanaged buffer for the result string, freed when the method ends.
            IntPtr resultIntPtr = Marshal.AllocHGlobal(70000);
            try
			{
				//
				// Read the named variable
				//
                log += "Executing MMS read... \n";
                
                // The device name is the technical key from Connect followed by logicalDevice, so
                // an empty key sends the caller's name unchanged.
                int retval = MMSservice.NamedVariableRead(m_handle, m_technicalKey + logicalDevice, variableName, -1, resultIntPtr, 0, 0, 0, 0);

                log += "NamedVariableRead returned " + retval + " \n";
                switch (retval)
				{
					case 0:
                        // Reads the result buffer as a null-terminated ANSI string.
                        variableValue = Marshal.PtrToStringAnsi(resultIntPtr);
                        log += "Variable succesfully read. \n";
						return true;

					case -1:
                        // Returns true with the message as the value, so only the value text tells
                        // this case apart from a real read.
                        variableValue = "No such variable.";
                        log += variableValue + "\n";
						return true;
					
					case -2:
						throw new Exception("Variable not primitive. ");

                    case -3:
						throw new Exception("Variable not readable (type not supported). ");
					
					default:
						throw new Exception("Unknown error. ");
				}
			}
			catch(Exception ex)
			{
                log += "Failed to Read. " + ex.Message;
                return false;
			}
            finally
            {
                Marshal.FreeHGlobal(resultIntPtr);
            }
		}
		
		/// <summary>
		/// Writes a named variable.
		/// </summary>
        public bool Write(string logicalDevice, string variableName, string data, out string log)
		{
            log = string.Empty;
            try
			{
                //
                // Write the named variable
                //
                log += "Executing MMS write... \n";
			    // The value is passed as a string; unlike in Read, a return of -1 here is a
			    // failure.
			    int retval = MMSservice.NamedVariableWrite(m_handle, m_technicalKey + logicalDevice, variableName, -1, data, 0, 0, 0, 0);
                
                log += "NamedVariableWrite returned " + retval + " \n";
                switch (retval)
				{
					case 0:
						log += "Variable succesfully written. \n";
						return true;
					
					case -1:
						throw new Exception("No such variable. ");

					case -2:
						throw new Exception("Variable not primitive. ");

					case -3:
						throw new Exception("Variable not writable (type not supported). ");

					default:
						throw new Exception("Unknown error. ");
				}
			}
			catch(Exception ex)
			{
                // Every non-zero return value ends here, with its meaning appended to the log.
                log += "Failed to Write. " + ex.Message;
				return false;
			}
		}
	}
}
