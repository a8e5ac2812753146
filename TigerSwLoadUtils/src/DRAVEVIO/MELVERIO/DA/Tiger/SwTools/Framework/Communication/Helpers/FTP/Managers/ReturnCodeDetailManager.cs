/*
 * Loads the reply-code detail definitions embedded as XML into a Hashtable keyed by each entry's
 * SecondDigit string. ServerReply indexes this table with the second character of a reply code.
 * The table is loaded on the first read of ReturnCodeDetails. Assigning the property replaces the
 * table, and assigning null forces a reload on the next read.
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
    /// Static class for retrieving FTP return code details.
    /// </summary>
    public static class ReturnCodeDetailManager
    {
        #region CLASS_DATA_MEMBERS

        /// <summary>
        /// Keys are one-character strings such as "5", not chars or ints, so lookups must pass a
        /// string.
        /// </summary>
        private static Hashtable _returnCodeDetails;

        #endregion CLASS_DATA_MEMBERS

        #region PRIVATE

        /// <summary>
        /// Deserializes FTP return code details XML to objects.
        /// </summary>
        private static void DeserializeFromXML()
        {
            TextReader reader = null;

            try
            {
                // If this resource name does not match, the null stream makes the StreamReader
                // constructor throw, and the catch below wraps that exception.
                Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Definitions.ReturnCodeDetails.xml");
                reader = new StreamReader(xmlStream);

                XmlSerializer serializer = new XmlSerializer(typeof(List<ReturnCodeDetail>));
                List<ReturnCodeDetail> returnCodeDetails = (List<ReturnCodeDetail>)serializer.Deserialize(reader);

                _returnCodeDetails = new Hashtable();
                foreach (ReturnCodeDetail returnCodeDetail in returnCodeDetails)
                {
                    // Each SecondDigit must be unique in the XML, because Hashtable.Add throws on
                    // a duplicate key and the whole load then fails.
                    _returnCodeDetails.Add(returnCodeDetail.SecondDigit, returnCodeDetail);
                }
            }
            catch (Exception ex)
            {
                // The original cause is kept as InnerException.
                throw new Exception("Failed to deserialize return code details from XML.", ex);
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
        /// FTP reply code details.
        /// </summary>
        public static Hashtable ReturnCodeDetails
        {
            get
            {
                if (_returnCodeDetails == null)
                {
                    DeserializeFromXML();
                }

                return _returnCodeDetails;
            }
            set
            {
                _returnCodeDetails = value;
            }
        }

        #endregion PROPERTY_INTERFACE

        #endregion PUBLIC
    }
}
