/*
 * Names the two connection protocols, FTP and MMS.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Types
{
    public enum CommunicationType
    {
        FTP,
        MMS
    }
}
