/*
 * Caches the slot list read from an XML resource embedded in the running assembly, loading it on
 * the first read of Slots, and offers two linear lookups over it. GetSlot matches on Connection
 * and, when an index is given, also on Index. GetSlotBySlots matches on Slots and Connection. Both
 * return the first match in list order, or null, and assigning Slots replaces the list that both
 * lookups use.
 */
using System;
using System.Collections.Generic;
using TigerSwLoadUtils.Variants.Objects;
using System.IO;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants
{
    public static class SlotManager
    {
        #region Data Members

        /// <summary>
        /// Null means not loaded. A failed load leaves it null, so the next read tries again.
        /// </summary>
        static List<Slot>   m_slots = null;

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
                Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly ().GetManifestResourceStream ("TigerSwLoadUtils.Variants.Definitions.SlotList.xml");

                textReader = new StreamReader (fileStream);

                XmlSerializer serializer = new XmlSerializer (typeof (List<Slot>));

                List<Slot> slots = (List<Slot>)serializer.Deserialize (textReader);

                m_slots = new List<Slot> ();

                foreach (Slot slot in slots)
                {
                    m_slots.Add (slot);
                }
            }
            catch (Exception ex)
            {
                throw new Exception ("Failed to deserialize slots from XML.", ex);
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
        public static Slot GetSlot (string index, string connection)
        //---------------------------------------------------------------------
        {
            foreach (Slot item in Slots)
            {
                // A null or empty index drops the Index test. Index "2" with connection "X"
                // matches only an entry that has both, while index "" matches the first entry with
                // Connection "X", whatever its Index.
                if (!string.IsNullOrEmpty (index))
                {
                    if ((item.Index == index) && (item.Connection == connection))
                    {
                        return item;
                    }
                }
                else
                {
                    if (item.Connection == connection)
                    {
                        return item;
                    }
                } 
            }

            // No match, including an empty list, returns null rather than throwing.
            return null;
        }

        //---------------------------------------------------------------------
        public static Slot GetSlotBySlots (string slots, string connection)
        //---------------------------------------------------------------------
        {
            foreach (Slot item in Slots)
            {
                // Both values are compared exactly, so a null argument matches only an entry whose
                // attribute is also absent from the XML.
                if ((item.Slots == slots) && (item.Connection == connection))
                {
                    return item;
                }                
            }

            return null;
        }
        #endregion

        #region Properties

        //---------------------------------------------------------------------
        public static List<Slot> Slots
        //---------------------------------------------------------------------
        {
            get
            {
                if (m_slots == null)
                {
                    DeserializeFromXML ();
                }

                return m_slots;
            }
            set
            {
                m_slots = value;
            }
        }

        #endregion
    }
}
