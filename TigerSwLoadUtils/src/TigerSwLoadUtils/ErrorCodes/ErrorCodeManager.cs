using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.ErrorCodes
{
    /// <summary>
    /// A class for serializing and deserializing xml containing error code information.
    /// </summary>
    public static class ErrorCodeManager
    {
        /// <summary>
        /// Keyed by MethodName and stays null until DeserializeFromXML succeeds.
        /// </summary>
        private static Hashtable m_errorCodes;

        /// <summary>
        /// Deserializes error codes from xml stream and creates a hashtable.
        /// </summary>
        /// <param name="xmlStream"></param>
        public static void DeserializeFromXML(Stream xmlStream)
        {
            TextReader reader = null;
            try
            {
                reader = new StreamReader(xmlStream);
                XmlSerializer serializer = new XmlSerializer(typeof(List<ErrorCode>));
                List<ErrorCode> list = (List<ErrorCode>)serializer.Deserialize(reader);
                Hashtable errorCodes = new Hashtable();
                foreach (ErrorCode errCode in list)
                {
                    // A duplicate MethodName makes Hashtable.Add throw, and the whole load fails.
                    errorCodes.Add(errCode.MethodName, errCode);
                }
                m_errorCodes = errorCodes;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to deserialize error codes from XML.", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// An accessor for the error code cache.
        /// </summary>
        public static Hashtable ErrorCodes
        {
            // Throws instead of returning null, so callers must load the XML first.
            get
            {
                if (m_errorCodes == null)
                {
                    throw new Exception("Error codes need to be deserialized first.");
                }
                return m_errorCodes;
            }
        }
    }
}
