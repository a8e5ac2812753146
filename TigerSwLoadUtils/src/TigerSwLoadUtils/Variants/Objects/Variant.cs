/*
 * Models one product variant as a set of attributes that XmlSerializer reads from and writes to a
 * single element, one attribute for each public property except MaterialCode. MaterialCode is
 * recomputed on every read from ProductName or OrderCodeRule, the marketing area and HWRevision,
 * and is never serialized. ToString joins six of the fields, and CompareTo orders variants by that
 * text, so sorting groups them by ProductSeries first, then version, area, name, software version
 * and configuration.
 */
using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    //=========================================================================
    public class Variant : IComparable
    //=========================================================================
    {
        #region Properties

        //---------------------------------------------------------------------
        [XmlAttribute("BOM")]
        //---------------------------------------------------------------------
        public string                   BOM
        {
            // Stays null when the attribute is absent from the XML, as do the other string
            // properties.
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("ProductSeries")]
        //---------------------------------------------------------------------
        public string                   ProductSeries
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("ProductSeriesVersion")]
        //---------------------------------------------------------------------
        public string                   ProductSeriesVersion
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("MarketingArea")]
        //---------------------------------------------------------------------
        public string                   MarketingArea
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("Revision")]
        //---------------------------------------------------------------------
        public string                   Revision
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("ProductName")]
        //---------------------------------------------------------------------
        public string                   ProductName
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("SoftwareVersion")]
        //---------------------------------------------------------------------
        public string                   SoftwareVersion
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("Configuration")]
        //---------------------------------------------------------------------
        public string                   Configuration
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("LanguageID")]
        //---------------------------------------------------------------------
        public string                   LanguageID
        {
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("DeliveryEmbargo")]
        //---------------------------------------------------------------------
        public bool                     DeliveryEmbargo
        {
            // XmlSerializer reads this as an XML Schema boolean, so the attribute takes "true",
            // "false", "1" or "0"; when absent it stays false.
            get;
            set;
        }
        //---------------------------------------------------------------------
        [XmlAttribute ("HWRevision")]
        //---------------------------------------------------------------------
        public string                   HWRevision
        {
            // Appended after the underscore in MaterialCode; when null the code still ends in "_",
            // e.g. "X1E_".
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlAttribute ("OrderCodeRule")]
        //---------------------------------------------------------------------
        public string                   OrderCodeRule
        {
            // Serves only as a fallback for the name part of MaterialCode.
            get;
            set;
        }

        //---------------------------------------------------------------------
        [XmlIgnore]
        //---------------------------------------------------------------------
        public string                   MaterialCode
        {
            // Builds "<name><language>_<HWRevision>". For example, ProductName "X1" with
            // MarketingArea "ANSI" and HWRevision "B" gives "X1A_B".
            get
            {
                string marketingArea   = string.Empty;
                // The language letter comes from the marketing area alone; LanguageID plays no
                // part in MaterialCode.
                string language        = string.Empty;

                // An empty MarketingArea is treated as "IEC".
                if (string.IsNullOrEmpty (MarketingArea))
                {
                    // This default leads to the "E" letter below.
                    marketingArea = "IEC"; 
                }
                else
                {
                    if (MarketingArea.Contains ("+"))
                    {
                        // Keeps the text before '+' without trailing blanks, so "IEC +X" and
                        // "IEC+X" give "IEC", and a value that starts with '+' gives no area.
                        marketingArea = MarketingArea.Substring (0, MarketingArea.IndexOf ("+")).TrimEnd ();
                    }
                    else
                    {
                        marketingArea = MarketingArea;
                    }
                }

                // Any area other than IEC, ANSI or CN leaves the language letter empty.
                if (marketingArea == "IEC")
                {
                    // Matches are exact and case-sensitive, so "iec", or "IEC " with a trailing
                    // blank and no '+', leaves the letter empty.
                    language = "E";
                }
                if (marketingArea == "ANSI")
                {
                    language = "A";
                }
                if (marketingArea == "CN")
                {
                    language = "C";
                }

                string productName;

                // ProductName takes priority; OrderCodeRule is used only when ProductName is
                // empty.
                if (string.IsNullOrEmpty (ProductName))
                {
                    if (!string.IsNullOrEmpty (OrderCodeRule))
                    {
                        // For example, an empty ProductName with OrderCodeRule "R7", MarketingArea
                        // "CN" and HWRevision "2" gives "R7C_2".
                        productName = OrderCodeRule;
                    }
                    else
                    {
                        // With both names empty the code starts directly with the language letter,
                        // e.g. "E_B" for an empty area and HWRevision "B".
                        productName = string.Empty;
                    }
                }
                else
                {
                    productName = ProductName;
                }

                return string.Format ("{0}{1}_{2}", productName, language, HWRevision);                
            }
        }

        #endregion

        #region Methods

        //---------------------------------------------------------------------
        public override string ToString()
        //---------------------------------------------------------------------
        {
            // Null properties format as empty text, leaving adjacent spaces. BOM, Revision,
            // LanguageID, DeliveryEmbargo, HWRevision and OrderCodeRule are left out, so variants
            // that differ only in those produce the same text.
            return string.Format ("{0} {1} {2} {3} {4} {5}", ProductSeries, ProductSeriesVersion, MarketingArea, ProductName, SoftwareVersion, Configuration);
        }
        
        //---------------------------------------------------------------------
        public int CompareTo (object obj)
        //---------------------------------------------------------------------
        {
            // obj must be a Variant: any other type throws InvalidCastException here, and null
            // makes the ToString call below throw NullReferenceException.
            Variant variant = (Variant)obj;

            // string.CompareTo compares by the current culture, so the order can change with
            // culture settings; variants whose text matches compare as 0 even when the omitted
            // fields differ.
            return ToString().CompareTo (variant.ToString ());
        }

        #endregion
    }
}
