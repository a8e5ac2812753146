/*
 * Loads the reply-code type definitions embedded as XML into a Hashtable keyed by each entry's
 * FirstDigit string. ServerReply indexes this table with the first character of a reply code, for
 * example "2" for "226". The table is loaded on the first read of ReturnCodeTypes. Assigning the
 * property replaces it, and assigning null causes a reload on the next read.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Static class for retrieving FTP return code types.
    /// </summary>
    public static class ReturnCodeTypeManager
    {
        #region CLASS_DATA_MEMBERS

        /// <summary>
        /// Null until it is first read or assigned. Keys are one-character strings.
        /// </summary>
        private static Hashtable _returnCodeTypes;

        #endregion CLASS_DATA_MEMBERS

        #region PRIVATE

        /// <summary>
        /// Deserializes FTP return code types XML to objects.
        /// </summary>
        private static void DeserializeFromXML()
        {
            TextReader reader = null;

            try
            {
                // If this resource name does not match, the null stream makes the StreamReader
                // constructor throw, and the catch below wraps that exception.
                Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Definitions.ReturnCodeTypes.xml");
                reader = new StreamReader(xmlStream);

                XmlSerializer serializer = new XmlSerializer(typeof(List<ReturnCodeType>));
                List<ReturnCodeType> returnCodeTypes = (List<ReturnCodeType>)serializer.Deserialize(reader);

                _returnCodeTypes = new Hashtable();
                foreach (ReturnCodeType returnCodeType in returnCodeTypes)
                {
                    // Each FirstDigit must be unique in the XML, because Hashtable.Add throws on a
                    // duplicate key and the whole load then fails.
                    _returnCodeTypes.Add(returnCodeType.FirstDigit, returnCodeType);
                }
            }
            catch (Exception ex)
            {
                // The original cause is kept as InnerException.
                throw new Exception("Failed to deserialize return code types from XML.", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        #endregion PRIVATE

        #region PUBLIC

        #region PROPERTY_INTERFACE

        /// <summary>
        /// FTP reply code types.
        /// </summary>
        public static Hashtable ReturnCodeTypes
        {
            get
            {
                if (_returnCodeTypes == null)
                {
                    DeserializeFromXML();
                }

                return _returnCodeTypes;
            }
            set
            {
                _returnCodeTypes = value;
            }
        }

        #endregion PROPERTY_INTERFACE

        #endregion PUBLIC
    }
}
