/*
 * Reads and writes a product info file made of KEY=VALUE lines and keeps the seven recognised
 * values in fields. ParseProdInfo reads the file line by line and skips blank lines and lines
 * starting with '#'. It splits every other line at its first '=' through ParseProductInfo and
 * stores the value when the trimmed key matches one of the key constants. SaveProdInfo writes the
 * same key names back, either from the fields or from its arguments. ValidateValues does not touch
 * the fields; it checks values the caller passes against CPUEepromDefaultValues.
 */
#region NAMESPACES

using System;
using System.Text;
using System.IO;

#endregion


namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Handles prodinfo data.
    /// </summary>
    public class ProdInfoManager
    {
        #region PLUSCODE_CONST

        /// <summary>
        /// Each key name is a case label in ParseProdInfo's switch, so it has to stay const.
        /// SaveProdInfo writes the same text as literals, so changing a key here without changing
        /// the matching literal means saved files no longer parse into that field.
        /// </summary>
        private const string m_plusCodeInfoName = "PLUSCODE";

        #endregion


        #region ORDERNUM_CONST

        private const string m_ordNumInfoName = "ORDERNUMBER";

        #endregion


        #region MAC1_CONST

        private const string m_mac1InfoName = "MAC1";
 
        #endregion


        #region MAC2_CONST

        private const string m_mac2InfoName = "MAC2";

        #endregion


        #region IEDHWREV_CONST

        private const string m_iedHwRevisionInfoName = "IEDHWREVISION";

        #endregion


        #region IEDSERIALNUM_CONST

        private const string m_iedSerialNumInfoName = "IEDSERIALNUM";

        #endregion


        #region IEDPRODDATE_CONST

        private const string m_iedProdDateInfoName = "IEDPRODDATE";

        #endregion


        #region VARIABLES

        /// <summary>
        /// Fields start empty and ParseProdInfo never clears them, so a key missing from a parsed
        /// file leaves whatever value was there before.
        /// </summary>
        private string m_plusCode = string.Empty;
        private string m_ordNum = string.Empty;
        private string m_mac1 = string.Empty;
        private string m_mac2 = string.Empty;
        private string m_iedHwRevision = string.Empty;
        private string m_iedSerialNum = string.Empty;
        private string m_iedProdDate = string.Empty;
 
        #endregion


        #region CONSTRUCTORS

        /// <summary>
        /// All seven values stay empty until ParseProdInfo fills them.
        /// </summary>
        public ProdInfoManager()
        {
            
        }

        /// <summary>
        /// Values are stored exactly as given, with no trimming or checking.
        /// </summary>
        public ProdInfoManager(string plusCode,
                               string ordNum,
                               string mac1,
                               string mac2,
                               string iedHwRevision,
                               string iedSerialNum,
                               string iedProdDate)
        {
            m_plusCode = plusCode;
            m_ordNum = ordNum;
            m_mac1 = mac1;
            m_mac2 = mac2;
            m_iedHwRevision = iedHwRevision;
            m_iedSerialNum = iedSerialNum;
            m_iedProdDate = iedProdDate;
        }

        #endregion
        #region PRIVATE METHODS


        /// <param name="prodInfoLine">For example: MAC1 = 00-02-FF-40-55-00 </param>
        /// <param name="info">For example: MAC1</param>
        /// <param name="value">For example: 00-02-FF-40-55-00</param>
        private void ParseProductInfo(string prodInfoLine, out string info, out string value)
        {
            try
            {
                // Only the first '=' splits the line, so a value may contain '=' itself: "A=B=C"
                // gives info "A" and value "B=C".
                int equalSignPosition = prodInfoLine.IndexOf('=');
                if (equalSignPosition == -1)
                {
                    throw new Exception("Invalid syntax, equalsign character not found.");
                }

                // Both parts are trimmed, so "MAC1 = 00-02" gives "MAC1" and "00-02". An empty key
                // or value is returned as empty, not rejected.
                info = prodInfoLine.Substring(0, equalSignPosition).Trim();
                value = prodInfoLine.Substring(equalSignPosition + 1, (prodInfoLine.Length - (equalSignPosition + 1))).Trim();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse product info " + prodInfoLine + ". " + ex.Message);
            }
        }

        #endregion
        #region PUBLIC METHODS

        /// <summary>
        /// Loads a file into this instance, overwriting only the fields whose keys appear in the
        /// file. Calling it twice merges the two files, and the later file wins for keys present in
        /// both.
        /// </summary>
        public void ParseProdInfo(string prodinfo)
        {
            try
            {


                // The inner try adds the line number; the outer one adds the general prefix.
                int row = 0;
                // Set after the read loop, so an error while closing the streams is reported
                // without a line number.
                bool prodInfoParsed = false;
                FileStream fs = null;

                try
                {
                    //check that the file exists
                    if (!File.Exists(prodinfo))
                    {
                        // row is still 0 here, so the final message gets no line number.
                        throw new Exception("Product info file " + prodinfo + " not found.");
                    }

                    fs = new FileStream(prodinfo, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs);

                    while (!sr.EndOfStream)
                    {
                        /////////////////////////////////CHECK IF THERE IS ANYTHING=START/////////////////////////////////
                        row++;
                        string currentLine = sr.ReadLine();

                        // The length check must come before reading currentLine[0], which would
                        // throw on an empty line. A line holding only spaces is not treated as
                        // blank; it reaches ParseProductInfo and throws there because it has no
                        // '='.
                        if (currentLine.Length == 0)
                        {
                            continue;
                        }

                        if (currentLine[0].Equals('#'))
                        {
                            continue;
                        }
                        /////////////////////////////////CHECK IF THERE IS ANYTHING=END/////////////////////////////////

                        /////////////////////////////////PARSE PRODUCT INFO LINE=START/////////////////////////////////
                        /////////////////////////////////PARSE PRODUCT INFO LINE=START/////////////////////////////////
                        string info;
                        string value;
                        // A line without '=' throws here and stops the whole parse. Fields set by
                        // earlier lines keep their new values.
                        ParseProductInfo(currentLine, out info, out value);

                        // Keys are case-sensitive and must match exactly; unknown keys are
                        // ignored. A repeated key keeps the last value.
                        switch (info)
                        {
                            case m_plusCodeInfoName:
                                m_plusCode = value;
                                break;

                            case m_ordNumInfoName:
                                m_ordNum = value;
                                break;

                            case m_mac1InfoName:
                                m_mac1 = value;
                                break;

                            case m_mac2InfoName:
                                m_mac2 = value;
                                break;

                            case m_iedHwRevisionInfoName:
                                m_iedHwRevision = value;
                                break;

                            case m_iedSerialNumInfoName:
                                m_iedSerialNum = value;
                                break;

                            case m_iedProdDateInfoName:
                                m_iedProdDate = value;
                                break;
                        }
                        /////////////////////////////////PARSE PRODUCT INFO LINE=END/////////////////////////////////
                        /////////////////////////////////PARSE PRODUCT INFO LINE=END/////////////////////////////////
                    }

                    prodInfoParsed = true;

                    sr.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    string message = "Failed to parse script file. ";

                    if ((row == 0) || (prodInfoParsed == true))
                    {
                        message = message + ex.Message;
                    }
                    else
                    {
                        message = message + "Line " + row + ". " + ex.Message;
                    }
                    throw new Exception(message);
                }
            }
            catch (Exception ex)
            {
                // Adds the outermost prefix to every failure, including a missing file.
                throw new Exception("Failed to parse product info. " + ex.Message);
            }
        }

        /// <summary>
        /// File.CreateText overwrites an existing file. Keys are written so that ParseProdInfo
        /// reads them back.
        /// </summary>
        public void SaveProdInfo(string filePath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // The property getters return the current field values. A null field is written as
                // nothing after the '=', because string concatenation treats null as empty.
                sb.AppendLine("PLUSCODE=" + PlusCode);
                sb.AppendLine("ORDERNUMBER=" + OrderNumber);
                sb.AppendLine("MAC1=" + MAC1);
                sb.AppendLine("MAC2=" + MAC2);
                sb.AppendLine("IEDHWREVISION=" + IEDHwRevision);
                sb.AppendLine("IEDSERIALNUM=" + IEDSerialNumber);
                sb.AppendLine("IEDPRODDATE=" + IEDProductionDate);

                StreamWriter sw = File.CreateText(filePath);

                sw.Write(sb.ToString());

                sw.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save product info. " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the arguments rather than the fields, so this instance is left unchanged. The key
        /// order and layout match the other overload, and the existing file is overwritten the same
        /// way.
        /// </summary>
        public void SaveProdInfo(string filePath, string plusCode, string ordNum, string mac1,
                                 string mac2, string iedHwRevision, string iedSerialNum, string iedProdDate)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("PLUSCODE=" + plusCode);
                sb.AppendLine("ORDERNUMBER=" + ordNum);
                sb.AppendLine("MAC1=" + mac1);
                sb.AppendLine("MAC2=" + mac2);
                sb.AppendLine("IEDHWREVISION=" + iedHwRevision);
                sb.AppendLine("IEDSERIALNUM=" + iedSerialNum);
                sb.AppendLine("IEDPRODDATE=" + iedProdDate);

                StreamWriter sw = File.CreateText(filePath);

                sw.Write(sb.ToString());

                sw.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save product info. " + ex.Message);
            }
        }

        /// <summary>
        /// Checks each value only for being empty or still holding its CPUEepromDefaultValues
        /// default. It throws at the first failure, in the order MAC1, MAC2, revision, serial,
        /// date.
        /// </summary>
        public void ValidateValues(string mac1, string mac2, string iedHwRevision,
                                   string iedSerialNum, string iedProdDate)
        {
            // The == check is exact and case-sensitive. A value that differs from the default only
            // in letter case or surrounding spaces passes as valid.
            if (string.IsNullOrEmpty(mac1) ||
                mac1 == CPUEepromDefaultValues.DefautlMACAddress)
            {
                throw new Exception(string.Format("MAC1 value not valid."));
            }

            if (string.IsNullOrEmpty(mac2) ||
                mac2 == CPUEepromDefaultValues.DefautlMACAddress)
            {
                throw new Exception(string.Format("MAC2 value not valid."));
            }

            if (string.IsNullOrEmpty(iedHwRevision) ||
                iedHwRevision == CPUEepromDefaultValues.DefaultHwRevision)
            {
                throw new Exception(string.Format("Hw revision value not valid."));
            }

            if (string.IsNullOrEmpty(iedSerialNum) ||
                iedSerialNum == CPUEepromDefaultValues.DefaultSerialNumber)
            {
                throw new Exception(string.Format("Serial number value not valid."));
            }

            if (string.IsNullOrEmpty(iedProdDate) ||
                iedProdDate == CPUEepromDefaultValues.DefaultProductionDate)
            {
                throw new Exception(string.Format("Production date value not valid."));
            }
        }

        #endregion


        #region PROPERTIES

        /// <summary>
        /// The values have getters only. After construction they change only through ParseProdInfo,
        /// and the one-argument SaveProdInfo reads them.
        /// </summary>
        public string PlusCode
        {
            get { return m_plusCode; }
        }

        public string OrderNumber
        {
            get { return m_ordNum; }
        }

        public string MAC1
        {
            get { return m_mac1; }
        }

        public string MAC2
        {
            get { return m_mac2; }
        }

        public string IEDHwRevision
        {
            get { return m_iedHwRevision; }
        }

        public string IEDSerialNumber
        {
            get { return m_iedSerialNum; }
        }

        public string IEDProductionDate
        {
            get { return m_iedProdDate; }
        }

        #endregion
    }
}
