namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// MMS connection to the device. Data points are in GDA format, like LD0.DP1: the logical
    /// device, which the device's technical key prefixes to make the domain, and the variable.
    /// </summary>
    public interface IMMS : ICommunication
    {
        /// <summary>
        /// Makes the association with the password and finds the device's technical key (the
        /// domain ending in LD0). Throws ServiceException or GeneralException on failure.
        /// </summary>
        void AuthenticateUser(string user, string password);

        /// <summary>
        /// Reads a data point's value; throws ServiceException on failure.
        /// </summary>
        string Read(string dataPoint);

        /// <summary>
        /// Writes a value to a data point; throws ServiceException on failure.
        /// </summary>
        void Write(string dataPoint, string value);
    }
}
