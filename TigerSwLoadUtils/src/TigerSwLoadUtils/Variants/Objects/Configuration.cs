/*
 * Maps one configuration entry from XML attributes plus a list of order code references;
 * ConfigurationManager keys these objects by BOM.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    public class Configuration : IComparable
    {
        #region Properties

        [XmlAttribute("BOM")]
        public string BOM { get; set; }

        [XmlAttribute("MaterialCode")]
        public string MaterialCode { get; set; }

        [XmlAttribute("DisplayText")]
        public string DisplayText { get; set; }

        [XmlAttribute("SelecticaID")]
        public string SelecticaID { get; set; }

        [XmlAttribute("Type")]
        public ConfigurationType Type { get; set; }

        [XmlArray]        
        [XmlArrayItem(ElementName = "OrderCodeReference")]
        public List<OrderCodeReference> OrderCodeReferences { get; set; }
        #endregion

        /// <summary>
        /// Lists the order code references one per line; throws if OrderCodeReferences is null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (OrderCodeReference ocr in OrderCodeReferences)
            {
                sb.AppendLine(ocr.ToString());
            }

            return sb.ToString();
        }

        #region IComparable Members

        /// <summary>
        /// Orders configurations by DisplayText with culture-sensitive string comparison. obj must
        /// be a Configuration or the cast throws, and a null DisplayText on this instance also
        /// throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Configuration _conf = (Configuration)obj;
            
            return DisplayText.CompareTo(_conf.DisplayText);
        }

        #endregion
    }
}
