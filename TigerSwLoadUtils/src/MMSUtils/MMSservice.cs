/*
 * Declares P/Invoke entry points into the native MMS.dll library; each static extern method
 * forwards its arguments to the native function of the same name and hands back that function's
 * int result. The class keeps no state of its own. The handle returned by
 * Association_Initiate_Auth is the connHandle that the other connection-level calls take, and
 * Association_Conclude ends that association.
 */
using System;
using System.Runtime.InteropServices;

namespace MMSUtils
{
    /// <summary>
    /// MMS functions imported from MMS.dll for MMS client.
    /// </summary>
    public class MMSservice
    {
        //================== DLL import Section ==================

        private const string MMSDLLName = "MMS.dll";
        
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int InitMMS();

        [DllImport(MMSservice.MMSDLLName)]
        public static extern int CleanMMS();

        /// <summary>
        /// MMSConnection treats a negative return as a failed association and keeps a non-negative
        /// one as the handle for later reads, writes and name-list requests; tOut is the connection
        /// timeout in milliseconds.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int Association_Initiate_Auth(string serverARName, string ipAddr, int tOut, string pwd);

        /// <summary>
        /// MMSConnection.Disconnect counts only a return of 0 as a successful close.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int Association_Conclude(int connHandle);

        [DllImport(MMSservice.MMSDLLName)]
        public static extern int VMD_Identify(int connHandle, IntPtr vendor, IntPtr model, IntPtr rev);

        [DllImport(MMSservice.MMSDLLName)]
        public static extern int VMD_Status(int connHandle, int logicalStatus, int physicalStatus, Boolean localDetailPres, int localDetailLen);

        /// <summary>
        /// moreFollows, numNames and names are caller-allocated unmanaged buffers; names receives
        /// '\r'-separated ANSI text.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int VMD_GetNameList(int connHandle, short mmsClass, short objScope, string domName, Boolean contAfterPres, string continueAfterName, IntPtr moreFollows, IntPtr numNames, IntPtr names);

        /// <summary>
        /// outStr must point to a caller buffer big enough for the value text.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int NamedVariableRead(int connHandle, string domainName, string variableName, int typeID, IntPtr outStr, int newTypeID, byte asn1DataType, byte encClassTag, byte pc);

        /// <summary>
        /// Unlike NamedVariableRead, the value goes in as a plain string, so no unmanaged buffer is
        /// needed. MMSConnection maps the result as 0 success, -1 no such variable, -2 not
        /// primitive, -3 type not supported.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int NamedVariableWrite(int connHandle, string domainName, string variableName, int typeID, string inStr, int newTypeID, byte asn1DataType, byte encClassTag, byte pc);

        // for file transfer
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int ObtainFile(int connHandle, string srcFileName, string dstFileName, int timeOut);
        
        // for file transfer
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int FileGet(int connHandle, string remoteFileName, string localFileName, int timeOut);
        
        /// <summary>
        /// Like VMD_GetNameList, this returns its results through three IntPtr arguments rather
        /// than through the return value.
        /// </summary>
        [DllImport(MMSservice.MMSDLLName)]
        public static extern int FileDirectory(int connHandle, string fileSpec, string contFileName, Boolean details, IntPtr moreFollows, IntPtr numNames, IntPtr nptr);

        [DllImport(MMSservice.MMSDLLName)]
        public static extern int FileDelete(int connHandle, string fileSpec);
        
        //================== DLL import Section (End) ==================

    }
}
