using System.Xml.Serialization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class representing FTP return code type object.
    /// </summary>
    public class ReturnCodeType
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Gets and sets enumeration value of the reply code type.
        /// </summary>
        [XmlAttribute("Enumeration")]
        public DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations.ReturnCodeTypeEnum Enumeration { get; set; }

        /// <summary>
        /// Gets and sets first digit of the response code.
        /// </summary>
        [XmlAttribute("FirstDigit")]
        public string FirstDigit { get; set; }

        /// <summary>
        /// Gets and sets purpose of the response code.
        /// </summary>
        [XmlAttribute("Purpose")]
        public string Purpose { get; set; }

        /// <summary>
        /// Gets and sets description of the response code.
        /// </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        #endregion CLASS_INTERFACE
    }
}
