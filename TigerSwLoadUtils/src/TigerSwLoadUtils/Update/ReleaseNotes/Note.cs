/*
 * XML-serialized release note entry: Category and Severity are read as attributes, and the text
 * comes from a Description element.
 */
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Update.ReleaseNotes
{
    [XmlType("Note")]
    public class Note
    {
        [XmlAttribute("Category")]
        public NoteCategory Category { get; set; }
        [XmlAttribute("Severity")]
        public NoteSeverity Severity { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }

        public Note()
        {
        }
    }
}
