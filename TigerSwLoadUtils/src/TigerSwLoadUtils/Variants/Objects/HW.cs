/*
 * Maps one hardware definition from XML: a BOM attribute and a list of MaterialCodeReference
 * elements; HWManager keys these objects by BOM.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    public class HW
    {
        #region Properties

        [XmlAttribute("BOM")]
        public string BOM { get; set; }

        [XmlArray]
        [XmlArrayItem(ElementName = "MaterialCodeReference")]
        public List<MaterialCodeReference> MaterialCodeReferences { get; set; }
        #endregion

    }
}
