/*
 * Maps a CommunicationType to the client class that implements it, so a caller gets an
 * ICommunication without naming FtpClient or MmsClient. The settings object passed in must match
 * the chosen type.
 */
using System;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Settings;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Types;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers
{
    /// <summary>
    /// Creates the connection that implements the requested communication type.
    /// </summary>
    internal static class CommunicationFactory
    {
        /// <summary>
        /// The settings are cast to the subtype the chosen type needs, so FTP with anything but
        /// FTPSettings, or MMS with anything but MMSSettings, throws InvalidCastException here.
        /// </summary>
        public static ICommunication CreateInstance(string handle, CommunicationType communicationType, ISettings settings)
        {
            switch (communicationType)
            {
                case CommunicationType.FTP:
                    // Only the FTP client takes the handle; it prefixes the connect line in that
                    // client's log.
                    return new FtpClient(handle, (FTPSettings)settings);
                case CommunicationType.MMS:
                    return new MmsClient((MMSSettings)settings);
                default:
                    // Any other value, including an integer cast to CommunicationType, throws
                    // NotSupportedException with that value in the message.
                    throw new NotSupportedException(string.Format("{0} communication is not supported.", communicationType));
            }
        }
    }
}
