/*
 * Holds the configuration definitions embedded in the assembly and loads them on first access. The
 * Configurations getter deserializes ConfigurationList.xml from the manifest resources into a
 * Hashtable keyed by BOM. SerializeToXML writes the current table back out as a list to a file.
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
    public static class ConfigurationManager
    {
        /// <summary>
        /// Null until the first read of Configurations or an assignment through its setter.
        /// </summary>
        private static Hashtable _configurations;

        #region Properties

        /// <summary>
        /// Gets or sets the configurations.
        /// </summary>
        /// <value>The configurations.</value>
        public static Hashtable Configurations
        {
            get
            {
                if (_configurations == null)
                {
                    DeserializeFromXML();
                }

                return _configurations;
            }
            set { ConfigurationManager._configurations = value; }
        }

        #endregion

        private static void DeserializeFromXML()
        {
            TextReader textReader = null;

            try
            {
                //Resource location
                const string RESOURCE_LOCATION = "TigerSwLoadUtils.Variants.Definitions.ConfigurationList.xml";
                // A missing resource gives a null stream, which makes the StreamReader constructor
                // throw; like any load error, it is rethrown wrapped in a general exception.
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(RESOURCE_LOCATION);
                textReader = new StreamReader(stream);

                //initialize serializer
                XmlSerializer deserializer = new XmlSerializer(typeof(List<Configuration>));

                //deserialize Configuration objects from XML file 
                List<Configuration> configurationList = (List<Configuration>)deserializer.Deserialize(textReader);

                //place configuration object to hashtable for fast accessing
                _configurations = new Hashtable();

                foreach (Configuration configuration in configurationList)
                {
                    // A duplicate BOM makes Add throw. By then _configurations has been assigned
                    // and keeps the entries added before the duplicate, so later reads return that
                    // partial table.
                    _configurations.Add(configuration.BOM, configuration);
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
        /// Reads the field directly, so Configurations must have been read or set first. Keys are
        /// cast to string, and the output order follows Hashtable enumeration rather than the
        /// resource order.
        /// </summary>
        public static void SerializeToXML(string filePath)
        {
            List<Configuration> configurationList = new List<Configuration>();

            foreach (string bom in _configurations.Keys)
            {
                configurationList.Add((Configuration)_configurations[bom]);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(List<Configuration>));
            TextWriter textWriter = new StreamWriter(filePath);
            serializer.Serialize(textWriter, configurationList);
            textWriter.Close();
        }
    }
}
