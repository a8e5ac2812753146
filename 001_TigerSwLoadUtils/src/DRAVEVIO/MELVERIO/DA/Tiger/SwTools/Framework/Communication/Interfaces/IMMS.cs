namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// MMS connection to the device.
    /// </summary>
    public interface IMMS : ICommunication
    {
    }
}
