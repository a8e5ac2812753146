using System.Xml.Serialization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class representing FTP command object.
    /// </summary>
    public class Command
    {
        #region CLASS_INTERFACE

        /// <summary>
        /// Gets and sets enumeration value of the command.
        /// </summary>
        [XmlAttribute("Enumeration")]
        public DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations.CommandEnum Enumeration { get; set; }

        /// <summary>
        /// Gets and sets actual value of the command.
        /// </summary>
        [XmlAttribute("Cmd")]
        public string Cmd { get; set; }

        /// <summary>
        /// Gets and sets RFC 959 value of the command.
        /// </summary>
        [XmlAttribute("RFC")]
        public string RFC { get; set; }

        /// <summary>
        /// Gets and sets description of the command.
        /// </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        #endregion CLASS_INTERFACE
    }
}
