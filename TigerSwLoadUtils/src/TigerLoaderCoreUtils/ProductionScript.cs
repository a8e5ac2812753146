/*
 * Holds one line of a production script as a string that can be read or replaced through
 * ScriptLine.
 */
namespace TigerLoaderCoreUtils
{
    public class ProductionScript
    {
        private string m_scriptLine = string.Empty;

        public ProductionScript(string scriptLine)
        {
            m_scriptLine = scriptLine;
        }

        public string ScriptLine
        {
            set
            {
                m_scriptLine = value;
            }
            get
            {
                return m_scriptLine;
            }
        }
    }
}
