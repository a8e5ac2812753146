using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Rules.Classes
{
    /// <summary>
    /// Description of a material code, read from Rules/Definitions/MaterialCodeDescriptions.xml:
    /// &lt;ArrayOfMaterialCodeDescription&gt;&lt;MaterialCodeDescription MaterialCode="..." Description="..." /&gt;...
    /// </summary>
    [Serializable]
    public class MaterialCodeDescription
    {
        [XmlAttribute("MaterialCode")]
        public string MaterialCode { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }
}
