using System.Xml.Serialization;

namespace TigerSwLoadUtils.ErrorCodes
{
    /// <summary>
    /// A class for describing a single error code.
    /// </summary>
    public class ErrorCode
    {
        [XmlAttribute("MethodName")]
        public string MethodName { get; set; }
        
        [XmlAttribute("ErrorNumber")]
        public string ErrorNumber { get; set; }
        
        [XmlAttribute("Description")]
        public string Description { get; set; }
    }
}
