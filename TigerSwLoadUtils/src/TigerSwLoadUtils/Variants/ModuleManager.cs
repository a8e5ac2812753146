/*
 * Loads the module definitions from an embedded ModuleList.xml on first access and looks up one
 * module for a product series. Both GetModule overloads first fetch the series' slot definition
 * from ProductSeriesSlotsManager and throw if there is none. They then scan Modules in list order
 * and return the first module that matches the given keys and for which SlotManager.GetSlot finds
 * a slot. They return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

using TigerSwLoadUtils.Variants.Objects;
using Module = TigerSwLoadUtils.Variants.Objects.Module;

namespace TigerSwLoadUtils.Variants
{
    public static class ModuleManager
    {
        /// <summary>
        /// A plain list, so unlike the BOM-keyed tables it allows duplicates and lookups scan it
        /// linearly.
        /// </summary>
        private static List<Module> m_modules;

        #region Properties

        public static List<Module> Modules
        {
            get
            {
                if (m_modules == null)
                {
                    DeserializeFromXML();
                }

                return m_modules;
            }

            set { ModuleManager.m_modules = value; }
        }

        #endregion

        private static void DeserializeFromXML()
        {
            TextReader textReader = null;

            try
            {
                //Resource location
                const string moduleListResourceLocation = "TigerSwLoadUtils.Variants.Definitions.ModuleList.xml";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(moduleListResourceLocation);
                textReader = new StreamReader(stream);

                //initialize serializer
                XmlSerializer deserializer = new XmlSerializer(typeof(List<Module>));

                //deserialize Module objects from XML file 
                List<Module> moduleList = (List<Module>)deserializer.Deserialize(textReader);

                //place module objects to list
                m_modules = new List<Module>();

                // Copies the deserialized entries in document order, which is the order GetModule
                // searches them.
                foreach (Module module in moduleList)
                {
                    m_modules.Add(module);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to deserialize modules from XML.", ex);
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
        }

        public static Module GetModule(string productSeries, string bomWithoutRevision, string id, string connection)
        {
            //get slots object for product series
            ProductSeriesSlots productSeriesSlots = null;

            // A series missing from the table gives null from the Hashtable indexer and leads to
            // the exception below; a null productSeries makes the indexer itself throw.
            if (ProductSeriesSlotsManager.ProductSeriesSlotsHashtable[productSeries] != null)
            {
                productSeriesSlots = (ProductSeriesSlots)ProductSeriesSlotsManager.ProductSeriesSlotsHashtable[productSeries];
            }
            else
            {
                throw new Exception("ProductSeriesSlots.xml does not contain slots definition for product series " + productSeries);
            }

            //check all modules for match
            foreach (Module module in Modules)
            {
                //Check:
                // - module slots match slots from product series
                // - module BOM match
                // - module ID match --> Selectica ID
                // - module connection match
                // - module part of slots --> in those slots user selected for connection
                if (
                        module.Slots == productSeriesSlots.Slots
                    &&  module.BOM == bomWithoutRevision
                    &&  module.ID == id
                    &&  module.Connections.Contains(connection)
                    )
                {
                    // A module that passes all four checks is still skipped when SlotManager finds
                    // no slot for its own slot index and the connection, and the scan continues.
                    Slot _slot = SlotManager.GetSlot(module.Slot, connection);

                    if (_slot != null)
                    {
                        return module;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Matches InterfaceID instead of ID and requires the module's Slot to equal slotIndex. It
        /// does not check the module's Connections, so connection is used only in the slot lookup.
        /// </summary>
        public static Module GetModule(string productSeries, string bomWithoutRevision, string interfaceID, string connection, string slotIndex)
        {
            //get slots object for product series
            ProductSeriesSlots productSeriesSlots = null;

            if (ProductSeriesSlotsManager.ProductSeriesSlotsHashtable[productSeries] != null)
            {
                productSeriesSlots = (ProductSeriesSlots)ProductSeriesSlotsManager.ProductSeriesSlotsHashtable[productSeries];
            }
            else
            {
                throw new Exception("ProductSeriesSlotsList.xml does not contain slots definition for product series " + productSeries);
            }

            //check all modules for match
            foreach (Module module in Modules)
            {
                //Check:
                // - module slots match slots from product series
                // - module BOM match
                // - module ID match --> Interface ID
                // - module part of slots --> in those slots user selected for connection
                if (
                        module.Slots == productSeriesSlots.Slots
                    &&  module.BOM == bomWithoutRevision
                    &&  module.InterfaceID == interfaceID
                    &&  module.Slot == slotIndex
                    )
                {
                    // slotIndex equals module.Slot here, so this is the same slot lookup as in the
                    // other overload.
                    Slot _slot = SlotManager.GetSlot(slotIndex.ToString(), connection);

                    if (_slot != null)
                    {
                        return module;
                    }
                }
            }

            return null;
        }
    }
}
