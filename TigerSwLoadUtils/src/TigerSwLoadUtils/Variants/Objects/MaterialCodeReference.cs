/*
 * Maps one MaterialCodeReference element from XML: its MaterialCode attribute and a wrapped list
 * of SelecticaID child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    public class MaterialCodeReference
    {
        #region Properties

        [XmlAttribute("MaterialCode")]
        public string MaterialCode { get; set; }

        [XmlArray]
        [XmlArrayItem(ElementName = "SelecticaID")]
        public List<SelecticaID> SelecticaIDs { get; set; }
        #endregion
    }
}
