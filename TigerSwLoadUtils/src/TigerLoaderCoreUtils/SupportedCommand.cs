namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// A command name listed in the info file of supported commands.
    /// </summary>
    public class SupportedCommand
    {
        private string m_supportedCommandName = string.Empty;

        public SupportedCommand(string supportedCommandName)
        {
            m_supportedCommandName = supportedCommandName;
        }

        public string SupportedCommandName
        {
            get
            {
                return m_supportedCommandName;
            }
        }
    }
}
