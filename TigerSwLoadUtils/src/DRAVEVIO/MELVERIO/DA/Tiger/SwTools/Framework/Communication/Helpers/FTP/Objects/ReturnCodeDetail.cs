using System.Xml.Serialization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class representing FTP reply code detail object.
    /// </summary>
    public class ReturnCodeDetail
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Gets and sets second digit of the response code.
        /// </summary>
        [XmlAttribute("SecondDigit")]
        public string SecondDigit { get; set; }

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
