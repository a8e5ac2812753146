namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP
{
    /// <summary>
    /// Severity of a UCP client's log entry.
    /// </summary>
    public enum LogType
    {
        INFO,
        WARNING,
        ERROR
    }
}
