/*
 * Holds the hardware definitions embedded in the assembly and loads them on first access. The HWs
 * getter deserializes HWList.xml into a Hashtable keyed by BOM, and SerializeToXML writes the
 * table back out to a file.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

using TigerSwLoadUtils.Variants.Objects;
using System.Windows.Forms;

namespace TigerSwLoadUtils.Variants
{
    public static class HWManager
    {
        /// <summary>
        /// Null until the first read of HWs or an assignment through its setter.
        /// </summary>
        private static Hashtable _HWs;

        #region Properties

        /// <summary>
        /// Gets or sets the hardware definitions.
        /// </summary>
        /// <value>The hardware definitions.</value>
        public static Hashtable HWs
        {
            get
            {
                if (_HWs == null)
                {
                    DeserializeFromXML();
                }

                return _HWs;
            }
            set { HWManager._HWs = value; }
        }

        #endregion

        private static void DeserializeFromXML()
        {
            TextReader textReader = null;

            try
            {
                //Resource location
                const string RESOURCE_LOCATION = "TigerSwLoadUtils.Variants.Definitions.HWList.xml";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(RESOURCE_LOCATION);
                textReader = new StreamReader(stream);

                //initialize serializer
                XmlSerializer deserializer = new XmlSerializer(typeof(List<HW>));

                //deserialize HW objects from XML file 
                List<HW> hwList = (List<HW>)deserializer.Deserialize(textReader);

                //place HW object to hashtable for fast accessing
                _HWs = new Hashtable();

                foreach (HW hw in hwList)
                {
                    // A duplicate BOM makes Add throw; _HWs is already assigned and keeps the
                    // entries added before it, so later reads return that partial table.
                    _HWs.Add(hw.BOM, hw);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to deserialize configurations from XML.", ex);
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
        }

        /// <summary>
        /// Reads the field directly, so HWs must have been read or set first. Keys must be strings,
        /// and element order follows Hashtable enumeration.
        /// </summary>
        public static void SerializeToXML(string filePath)
        {
            List<HW> HWList = new List<HW>();

            foreach (string bom in _HWs.Keys)
            {
                HWList.Add((HW)_HWs[bom]);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(List<HW>));
            TextWriter textWriter = new StreamWriter(filePath);
            serializer.Serialize(textWriter, HWList);
            textWriter.Close();
        }
    }
}
