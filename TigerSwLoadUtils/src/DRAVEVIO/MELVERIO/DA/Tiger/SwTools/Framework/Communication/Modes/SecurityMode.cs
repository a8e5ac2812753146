namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Modes
{
    public enum SecurityMode
    {
        /// <summary>
        /// Plain FTP.
        /// </summary>
        None,

        /// <summary>
        /// The control link is upgraded with AUTH TLS, data links are protected too.
        /// </summary>
        ExplicitSSL
    }
}
