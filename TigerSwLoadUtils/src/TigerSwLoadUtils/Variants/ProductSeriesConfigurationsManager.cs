/*
 * Loads the product series configuration list from an XML resource embedded in the running
 * assembly the first time the ProductSeriesConfigurations property is read, then caches it in a
 * static field. GetproductSeriesConfigurations searches that cached list for a configuration code,
 * first by exact text and then by a numeric range taken from the code after its first two
 * characters. The property setter can replace the cache, and setting it to null makes the next
 * read load the resource again.
 */
using System;
using System.Collections.Generic;
using TigerSwLoadUtils.Variants.Objects;
using System.IO;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants
{
    //=========================================================================
    public static class ProductSeriesConfigurationsManager
    //=========================================================================
    {
        #region Data Members
        /// <summary>
        /// Null means not loaded yet. It stays null when loading fails, so the next read tries
        /// again.
        /// </summary>
        static List<ProductSeriesConfigurations> m_productSeriesConfigurations = null;
        #endregion

        #region Private Methods
        //---------------------------------------------------------------------
        private static void DeserializeFromXML ()
        //---------------------------------------------------------------------
        {
            TextReader textReader = null;

            try
            {
                // The resource name must match the embedded file exactly. If no resource is found,
                // the stream is null and the StreamReader constructor throws; that error is
                // wrapped below.
                Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly ().GetManifestResourceStream ("TigerSwLoadUtils.Variants.Definitions.ProductSeriesConfigurationsList.xml");

                textReader = new StreamReader (fileStream);

                XmlSerializer serializer = new XmlSerializer (typeof (List<ProductSeriesConfigurations>));

                List<ProductSeriesConfigurations> productSeriesConfigurations = (List<ProductSeriesConfigurations>)serializer.Deserialize (textReader);

                m_productSeriesConfigurations = new List<ProductSeriesConfigurations> ();

                foreach (ProductSeriesConfigurations item in productSeriesConfigurations)
                {
                    m_productSeriesConfigurations.Add (item);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is rethrown with the original as the inner
                // exception.
                throw new Exception ("Failed to deserialize product series configurations from XML.", ex);
            }
            finally
            {
                if (textReader != null)
                {
                    // Closing the reader also closes the resource stream.
                    textReader.Close ();
                }
            }
        }
        #endregion

        #region Public Methods

        //---------------------------------------------------------------------
        public static ProductSeriesConfigurations GetproductSeriesConfigurations (string configuration)
        //---------------------------------------------------------------------
        {
            // Codes shorter than four characters are rejected before any search; a null code
            // throws NullReferenceException here.
            if (configuration.Length < 4)
            {
                throw new Exception ("Configuration " + configuration + " length is less than four characters!");
            }

            //Check for exact match first
            foreach (ProductSeriesConfigurations item in ProductSeriesConfigurations)
            {
                if (item.Configuration == configuration)
                {
                    return item;
                }
            }

            //Check for match within min and max
            string sub = configuration.Substring (2);

            // The range test drops the first two characters and needs the rest to be an integer.
            // For example, "AB0150" becomes 150, and the first item in list order whose bounds
            // cover 150, such as ConfigurationMin "100" and ConfigurationMax "199", is returned.
            int confResult = 0;

            if (!int.TryParse (sub, out confResult))
            {
                throw new Exception (sub + " cannot be converted to integer!");
            }

            // Bounds are parsed for every item visited, so each item before a match needs integer
            // text in both bounds.
            foreach (ProductSeriesConfigurations item in ProductSeriesConfigurations)
            {
                int min = int.Parse (item.ConfigurationMin);
                int max = int.Parse (item.ConfigurationMax);

                if (confResult >= min && confResult <= max)
                {
                    return item;
                }
            }

            // Returns null when neither pass finds an item.
            return null;
        }

        #endregion

        #region Properties
        //---------------------------------------------------------------------
        public static List<ProductSeriesConfigurations> ProductSeriesConfigurations
        //---------------------------------------------------------------------
        {
            get
            {
                if (m_productSeriesConfigurations == null)
                {
                    DeserializeFromXML ();
                }

                return m_productSeriesConfigurations;
            }
            set
            {
                m_productSeriesConfigurations = value;
            }
        }

        #endregion
    }
}
