/*
 * Describes one product series entry. ProductSeriesConfigurationsManager matches a configuration
 * code against it either by the exact Configuration text or by the numeric range from
 * ConfigurationMin to ConfigurationMax.
 */
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    //=========================================================================
    public class ProductSeriesConfigurations
    //=========================================================================
    {
        #region Properties
        //---------------------------------------------------------------------
        [XmlAttribute ("ProductSeries")]
        //---------------------------------------------------------------------
        public string   ProductSeries
        {
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("Configuration")]
        //---------------------------------------------------------------------
        public string   Configuration
        {
            // Compared with == against the full code, so case and every character must match.
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("ConfigurationMin")]
        //---------------------------------------------------------------------
        public string   ConfigurationMin
        {
            // Kept as text but parsed with int.Parse during the range lookup. Both bounds are
            // inclusive, and a value that is not an integer makes that lookup throw
            // FormatException.
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("ConfigurationMax")]
        //---------------------------------------------------------------------
        public string   ConfigurationMax
        {
            get;
            set;
        }
        #endregion
    }
}
