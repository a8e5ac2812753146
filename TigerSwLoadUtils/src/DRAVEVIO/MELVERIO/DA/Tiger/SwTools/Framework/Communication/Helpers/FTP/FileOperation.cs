namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP
{
    /// <summary>
    /// File operations reported through FileOperationReadyEvent and StatusEvent.
    /// </summary>
    public enum FileOperation
    {
        Read,
        Write,
        Remove,
        Rename
    }

    /// <summary>
    /// Where a reported file operation stands.
    /// </summary>
    public enum FileOperationStatus
    {
        InProgress,
        Ready
    }
}
