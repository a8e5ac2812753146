using System.Xml;

namespace TigerSwLoadUtils.IEDInformation
{
    /// <summary>
    /// The CPU eeprom data points that the product info needs (MAC addresses, hardware revision,
    /// serial number, production date), as the datapoints file of the loader's MMS_read command:
    /// &lt;DataPoints&gt;&lt;DataPoint&gt;DOMAIN.VARIABLE&lt;/DataPoint&gt;...&lt;/DataPoints&gt;.
    /// </summary>
    public class MenuManager
    {
        private const string DOMAIN = "EEPROM";

        /// <summary>
        /// Variable names of the data points, named as the product info file names the values
        /// (see ProdInfoManager).
        /// </summary>
        private static readonly string[] m_variables = { "MAC1", "MAC2", "IEDHWREVISION", "IEDSERIALNUM", "IEDPRODDATE" };

        public MenuManager()
        {
            this.Document = new XmlDocument();
            XmlElement dataPoints = this.Document.CreateElement("DataPoints");

            foreach (string variable in m_variables)
            {
                dataPoints.AppendChild(this.Document.CreateElement("DataPoint")).InnerText = DOMAIN + "." + variable;
            }

            this.Document.AppendChild(dataPoints);
        }

        public XmlDocument Document { get; private set; }
    }
}
