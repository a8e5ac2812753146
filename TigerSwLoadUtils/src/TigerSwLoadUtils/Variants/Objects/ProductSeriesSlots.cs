/*
 * Pairs a product series name with its slot text; both are kept as raw XML attributes.
 */
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    //=========================================================================
    public class ProductSeriesSlots
    //=========================================================================
    {
        #region Properties
        //---------------------------------------------------------------------
        [XmlAttribute ("ProductSeries")]
        //---------------------------------------------------------------------
        public string   ProductSeries
        {
            // Used as the hashtable key in ProductSeriesSlotsManager, so it must be non-null and
            // unique across the loaded list.
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("Slots")]
        //---------------------------------------------------------------------
        public string   Slots
        {
            get;
            set;
        }

        #endregion
    }
}
