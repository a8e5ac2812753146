using System.Xml.Serialization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class representing FTP reply object.
    /// </summary>
    public class ReturnCode
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Gets and sets enumeration value of the response.
        /// </summary>
        [XmlAttribute("Enumeration")]
        public DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations.ReturnCodeEnum Enumeration { get; set; }

        /// <summary>
        /// Gets and sets actual value of the response.
        /// </summary>
        [XmlAttribute("Code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets and sets RFC 959 value of the response.
        /// </summary>
        [XmlAttribute("RFC")]
        public string RFC { get; set; }

        /// <summary>
        /// Gets and sets description of the response.
        /// </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        #endregion CLASS_INTERFACE
    }
}
