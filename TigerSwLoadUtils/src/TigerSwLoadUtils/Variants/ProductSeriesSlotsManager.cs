/*
 * Loads the product series slot list from an XML resource embedded in the running assembly on the
 * first read of ProductSeriesSlotsHashtable. It caches the list as a Hashtable that maps each
 * ProductSeries to its ProductSeriesSlots entry. Later reads return the same table; assigning the
 * property replaces it, and assigning null forces a reload on the next read.
 */
using System;
using System.Collections.Generic;
using TigerSwLoadUtils.Variants.Objects;
using System.IO;
using System.Xml.Serialization;
using System.Collections;

namespace TigerSwLoadUtils.Variants
{
    //=========================================================================
    public static class ProductSeriesSlotsManager
    //=========================================================================
    {
        #region Data Members

        /// <summary>
        /// Keys are ProductSeries strings and values are ProductSeriesSlots objects, so callers
        /// must cast what they read. A missing key reads back as null from the Hashtable indexer.
        /// </summary>
        static Hashtable m_productSeriesSlotsHashtable = null;

        #endregion

        #region Private Methods
        //---------------------------------------------------------------------
        private static void DeserializeFromXML ()
        //---------------------------------------------------------------------
        {
            TextReader textReader = null;

            try
            {
                // A missing resource gives a null stream, which makes the StreamReader constructor
                // throw; that error is wrapped below.
                Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly ().GetManifestResourceStream ("TigerSwLoadUtils.Variants.Definitions.ProductSeriesSlotsList.xml");

                textReader = new StreamReader (fileStream);

                XmlSerializer serializer = new XmlSerializer (typeof (List<ProductSeriesSlots>));

                List<ProductSeriesSlots> productSeriesSlots = (List<ProductSeriesSlots>)serializer.Deserialize (textReader);

                m_productSeriesSlotsHashtable = new Hashtable ();

                foreach (ProductSeriesSlots item in productSeriesSlots)
                {
                    // Hashtable.Add throws on a duplicate or null ProductSeries, and that failure
                    // is wrapped below.
                    m_productSeriesSlotsHashtable.Add (item.ProductSeries, item);
                }
            }
            catch (Exception ex)
            {
                // Any load failure is rethrown with the original as the inner exception.
                throw new Exception ("Failed to deserialize ProductSeriesSlots from XML.", ex);
            }
            finally
            {
                if (textReader != null)
                {
                    // Closing the reader also closes the resource stream.
                    textReader.Close();
                }
            }
        }

        #endregion

        #region Properties

        //---------------------------------------------------------------------
        public static Hashtable ProductSeriesSlotsHashtable
        //---------------------------------------------------------------------
        {
            get
            {
                if (m_productSeriesSlotsHashtable == null)
                {
                    DeserializeFromXML ();
                }

                return m_productSeriesSlotsHashtable;
            }
            set
            {
                m_productSeriesSlotsHashtable = value;
            }
        }

        #endregion
    }
}
