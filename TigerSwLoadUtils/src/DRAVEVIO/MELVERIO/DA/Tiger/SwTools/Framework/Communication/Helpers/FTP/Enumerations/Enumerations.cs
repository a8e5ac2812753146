/*
 * Names the FTP commands the client sends and the numeric reply codes it reads, and groups reply
 * codes by their first digit. FtpClient decides most outcomes by reply type and checks a few exact
 * codes.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations
{
    /// <summary>
    /// FTP commands, as listed in Definitions/Commands.xml.
    /// </summary>
    public enum CommandEnum
    {
        /// <summary>
        /// Each member is passed to CommandManager.GetCmd, whose result is the format string that
        /// the command's argument is placed into.
        /// </summary>
        USER,
        PASS,
        AUTH,
        PBSZ,
        PROT,
        TYPE,
        PASV,
        CWD,
        MKD,
        RMD,
        DELE,
        RNFR,
        RNTO,
        RETR,
        STOR,
        LIST,
        SIZE,
        QUIT
    }

    /// <summary>
    /// FTP reply codes, as listed in Definitions/ReturnCodes.xml.
    /// </summary>
    public enum ReturnCodeEnum
    {
        /// <summary>
        /// Each value is the three-digit reply code itself, so a reply of 230 corresponds to
        /// UserLoggedIn.
        /// </summary>
        RestartMarker = 110,
        ServiceReadyInMinutes = 120,
        DataConnectionAlreadyOpen = 125,
        FileStatusOk = 150,
        CommandOk = 200,
        CommandSuperfluous = 202,
        SystemStatus = 211,
        DirectoryStatus = 212,
        /// <summary>
        /// 213 is the reply to SIZE; ReadFile reads the byte count after the code.
        /// </summary>
        FileStatus = 213,
        HelpMessage = 214,
        SystemType = 215,
        ServiceReady = 220,
        ServiceClosing = 221,
        DataConnectionOpen = 225,
        ClosingDataConnection = 226,
        EnteringPassiveMode = 227,
        UserLoggedIn = 230,
        SecurityExchangeComplete = 234,
        FileActionOk = 250,
        PathnameCreated = 257,
        /// <summary>
        /// 331 belongs to the PositiveIntermediate type, which AuthenticateUser takes as a request
        /// for PASS.
        /// </summary>
        UserNameOk = 331,
        NeedAccount = 332,
        FileActionPending = 350,
        ServiceNotAvailable = 421,
        CannotOpenDataConnection = 425,
        TransferAborted = 426,
        FileUnavailable = 450,
        LocalError = 451,
        InsufficientStorage = 452,
        SyntaxError = 500,
        ParameterSyntaxError = 501,
        CommandNotImplemented = 502,
        BadSequence = 503,
        ParameterNotImplemented = 504,
        /// <summary>
        /// 530 is the one code that Expect turns into a PermissionException instead of a
        /// ServerReplyException.
        /// </summary>
        NotLoggedIn = 530,
        NeedAccountForStoring = 532,
        /// <summary>
        /// On RETR, 550 becomes TransferException of type FileNotFound.
        /// </summary>
        FileNotAvailable = 550,
        PageTypeUnknown = 551,
        StorageExceeded = 552,
        FileNameNotAllowed = 553
    }

    /// <summary>
    /// Reply code types by first digit, as listed in Definitions/ReturnCodeTypes.xml.
    /// </summary>
    public enum ReturnCodeTypeEnum
    {
        /// <summary>
        /// The type is the reply code's first digit: 227 is PositiveCompletion (2), 350 is
        /// PositiveIntermediate (3), 150 is PositivePreliminary (1).
        /// </summary>
        PositivePreliminary = 1,
        PositiveCompletion = 2,
        PositiveIntermediate = 3,
        TransientNegativeCompletion = 4,
        PermanentNegativeCompletion = 5
    }
}
