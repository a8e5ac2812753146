/*
 * Declares the managed forms of the Simple MAPI message, recipient and attachment structures and
 * the return codes of its calls, for passing to MAPISendMail through platform invoke. The classes
 * use sequential layout and ANSI strings, so their field order and types must follow the native
 * structures exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace TigerSwLoadUtils.IO
{
    /// <summary> Simple MAPI message (MapiMessage), passed to MAPISendMail by reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MapiMessage
    {
        /// <summary>
        /// Field order is the native layout; reordering, removing or adding fields breaks
        /// marshaling.
        /// </summary>
        public int reserved;
        public string subject;
        public string noteText;
        public string messageType;
        public string dateReceived;
        public string conversationID;
        public int flags;
        /// <summary>
        /// originator, recips and files are unmanaged pointers: the caller marshals the recipient
        /// or attachment descriptions into unmanaged memory, stores the address here and sets
        /// recipCount or fileCount to how many there are.
        /// </summary>
        public IntPtr originator;
        public int recipCount;
        public IntPtr recips;
        public int fileCount;
        public IntPtr files;
    }

    /// <summary> Simple MAPI recipient description (MapiRecipDesc).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MapiRecipDesc
    {
        public int reserved;
        public int recipClass;
        public string name;
        public string address;
        public int eIDSize;
        public IntPtr entryID;
    }

    /// <summary> Simple MAPI attachment description (MapiFileDesc).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MapiFileDesc
    {
        public int reserved;
        public int flags;
        public int position;
        public string path;
        public string name;
        public IntPtr type;
    }

    /// <summary> Simple MAPI return codes.
    /// </summary>
    public enum MAPIERRORS
    {
        /// <summary>
        /// Values are the numeric codes the MAPI calls return, so a result can be cast to this
        /// enum; no member has the value 7.
        /// </summary>
        SUCCESS_SUCCESS = 0,
        MAPI_USER_ABORT = 1,
        MAPI_E_FAILURE = 2,
        MAPI_E_LOGIN_FAILURE = 3,
        MAPI_E_DISK_FULL = 4,
        MAPI_E_INSUFFICIENT_MEMORY = 5,
        MAPI_E_ACCESS_DENIED = 6,
        MAPI_E_TOO_MANY_SESSIONS = 8,
        MAPI_E_TOO_MANY_FILES = 9,
        MAPI_E_TOO_MANY_RECIPIENTS = 10,
        MAPI_E_ATTACHMENT_NOT_FOUND = 11,
        MAPI_E_ATTACHMENT_OPEN_FAILURE = 12,
        MAPI_E_ATTACHMENT_WRITE_FAILURE = 13,
        MAPI_E_UNKNOWN_RECIPIENT = 14,
        MAPI_E_BAD_RECIPTYPE = 15,
        MAPI_E_NO_MESSAGES = 16,
        MAPI_E_INVALID_MESSAGE = 17,
        MAPI_E_TEXT_TOO_LARGE = 18,
        MAPI_E_INVALID_SESSION = 19,
        MAPI_E_TYPE_NOT_SUPPORTED = 20,
        MAPI_E_AMBIGUOUS_RECIPIENT = 21,
        MAPI_E_MESSAGE_IN_USE = 22,
        MAPI_E_NETWORK_FAILURE = 23,
        MAPI_E_INVALID_EDITFIELDS = 24,
        MAPI_E_INVALID_RECIPS = 25,
        MAPI_E_NOT_SUPPORTED = 26
    }
}
