namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// Settings handed to CommunicationManager when a connection is created.
    /// </summary>
    public interface ISettings
    {
    }
}
