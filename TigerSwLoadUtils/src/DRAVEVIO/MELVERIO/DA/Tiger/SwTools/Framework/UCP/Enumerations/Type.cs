namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Enumerations
{
    /// <summary>
    /// Message types; each name is the token written on the wire.
    /// </summary>
    public enum Type
    {
        INFO,
        WARNING,
        ERROR,
        CRITICAL,
        READY,
        PROGRESS,
        UPDATE_MODE
    }
}
