/*
 * Binds one identifier value to the order-code references listed beneath it in XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    //=========================================================================
    public class SelecticaID
    //=========================================================================
    {
        #region Properties
        //---------------------------------------------------------------------
        [XmlAttribute ("Value")]
        //---------------------------------------------------------------------
        public string                           Value
        {
            // Raw attribute text, stored without any parsing.
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlArray]
        [XmlArrayItem (ElementName = "OrderCodeReference")]
        //---------------------------------------------------------------------
        public List<OrderCodeReference> OrderCodeReferences
        {
            // An XmlArray without a name makes the wrapper element take the property name,
            // OrderCodeReferences, with one OrderCodeReference child element per item.
            get;
            set;
        }
        #endregion
    }
}
