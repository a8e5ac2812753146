/*
 * Keeps a table of Variant entries keyed by BOM. The table is loaded from an XML resource embedded
 * in the running assembly the first time Variants is read. SerializeToXML writes whatever the
 * table holds at that moment to a file, as a sorted XML list.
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
    public static class VariantManager
    //=========================================================================
    {
        #region DataMembers
        /// <summary>
        /// Maps each BOM string to its Variant. It is null until the first load, or after the
        /// property is set to null.
        /// </summary>
        static Hashtable m_variants = null;
        #endregion

        #region Private Methods

        //---------------------------------------------------------------------
        private static void DeserializeFromXML ()
        //---------------------------------------------------------------------
        {
            TextReader textReader = null;

            try
            {
                Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly ().GetManifestResourceStream ("TigerSwLoadUtils.Variants.Definitions.VariantList.xml");

                textReader = new StreamReader (fileStream);

                XmlSerializer serializer = new XmlSerializer (typeof (List<Variant>));

                List<Variant> variants = (List<Variant>) serializer.Deserialize (textReader);

                m_variants = new Hashtable ();

                foreach (Variant item in variants)
                {
                    // A duplicate or null BOM makes Hashtable.Add throw, and that failure is
                    // wrapped below.
                    m_variants.Add (item.BOM, item);
                }
            }
            catch (Exception ex)
            {
                // Any load failure is rethrown with the original as the inner exception.
                throw new Exception ("Failed to deserialize variants from XML.", ex);
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close ();
                }
            }
        }
        #endregion

        #region Public Methods

        //---------------------------------------------------------------------
        public static void SerializeToXML (string filePath)
        //---------------------------------------------------------------------
        {
            List<Variant> variantsToSerialize = new List<Variant> ();

            // Reads the field directly rather than the property, so Variants must have been read
            // or assigned first; otherwise m_variants is null and this line throws.
            foreach (string key in m_variants.Keys)
            {
                variantsToSerialize.Add ((Variant)m_variants[key]);
            }

            // Sorted with Variant's default comparer. Hashtable enumeration order is not defined,
            // so sorting keeps the written order independent of insertion order.
            variantsToSerialize.Sort ();

            XmlSerializer serializer = new XmlSerializer (typeof (List<Variant>));

            // StreamWriter creates the file at that path or overwrites an existing one.
            TextWriter textWriter = new StreamWriter (filePath);

            serializer.Serialize (textWriter, variantsToSerialize);

            textWriter.Close ();

        }
        #endregion

        #region Properties
        //---------------------------------------------------------------------
        public static Hashtable Variants
        //---------------------------------------------------------------------
        {
            get
            {
                if (m_variants == null)
                {
                    DeserializeFromXML ();
                }

                return m_variants;
            }
            set
            {
                m_variants = value;
            }
        }

        #endregion
    }
}
