/*
 * Loads the FTP reply code definitions embedded as XML into a Hashtable keyed by ReturnCodeEnum.
 * It finds the definition whose Code string matches a reply's code. The table is built on the
 * first read of ReturnCodes, and GetReturnCode reads through that property, so the first lookup
 * triggers the load. ServerReply passes the first three characters of each reply here, then
 * derives the type and detail from the returned object's Code.
 */
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations;
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Static class for retrieving supported FTP server return codes.
    /// </summary>
    internal static class ReturnCodeManager
    {
        #region CLASS_DATA_MEMBERS

        /// <summary>
        /// Keyed by ReturnCodeEnum, so a lookup by code string cannot use the hash and has to scan.
        /// </summary>
        private static Hashtable _returnCodes;

        #endregion CLASS_DATA_MEMBERS

        #region PRIVATE

        /// <summary>
        /// Deserializes FTP return code XML to objects.
        /// </summary>
        private static void DeserializeFromXML()
        {
            TextReader reader = null;

            try
            {
                // If this resource name does not match, the null stream makes the StreamReader
                // constructor throw, and the catch below wraps that exception.
                Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Definitions.ReturnCodes.xml");
                reader = new StreamReader(xmlStream);

                XmlSerializer serializer = new XmlSerializer(typeof(List<ReturnCode>));
                List<ReturnCode> returnCodes = (List<ReturnCode>)serializer.Deserialize(reader);

                _returnCodes = new Hashtable();
                foreach (ReturnCode returnCode in returnCodes)
                {
                    // Two entries with the same Enumeration make Add throw and the load fail. Two
                    // entries with the same Code string are both accepted.
                    _returnCodes.Add(returnCode.Enumeration, returnCode);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to deserialize return codes from XML.", ex);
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

        #region INTERNAL

        /// <summary>
        /// Gets return code object based on code string.
        /// </summary>
        /// <param name="code">Code string of the requested return code object.</param>
        /// <returns>Return code object.</returns>
        internal static ReturnCode GetReturnCode(string code)
        {
            // This is a linear scan comparing Code with ordinal string equality, so "226" matches
            // only an entry whose Code is exactly "226". Hashtable enumeration order is
            // unspecified, so if several entries share a Code, which one is returned is not fixed.
            foreach (ReturnCodeEnum enumeration in ReturnCodes.Keys)
            {
                ReturnCode returnCode = (ReturnCode)ReturnCodes[enumeration];
                if (returnCode.Code == code)
                {
                    return returnCode;
                }
            }

            // Returns null rather than throwing when no entry has the given code.
            return null;
        }

        #endregion INTERNAL

        #region PUBLIC

        #region PROPERTY_INTERFACE

        /// <summary>
        /// FTP reply codes.
        /// </summary>
        public static Hashtable ReturnCodes
        {
            get
            {
                if (_returnCodes == null)
                {
                    DeserializeFromXML();
                }

                return _returnCodes;
            }
            set
            {
                _returnCodes = value;
            }
        }

        #endregion PROPERTY_INTERFACE

        #endregion PUBLIC
    }
}
