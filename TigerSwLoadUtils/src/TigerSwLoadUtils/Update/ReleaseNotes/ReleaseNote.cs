/*
 * XML-serialized notes for one release, with version, baseline and date read as attribute text.
 * GetNotes returns the notes of one category in document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Update.ReleaseNotes
{
    [XmlType("ReleaseNote")]
    public class ReleaseNote
    {
        [XmlAttribute("Version")]
        public string Version { get; set; }
        [XmlAttribute("Baseline")]
        public string Baseline { get; set; }
        [XmlAttribute("ReleaseDate")]
        public string ReleaseDate { get; set; }
        [XmlArray("Notes")]
        [XmlArrayItem("Note")]
        public List<Note> Notes { get; set; }

        public ReleaseNote()
        {
            
        }

        /// <summary>
        /// Builds a new list, so changing the result leaves Notes untouched. Notes must not be
        /// null.
        /// </summary>
        public List<Note> GetNotes(NoteCategory category)
        {
            List<Note> notes = new List<Note>();

            foreach (Note note in Notes)
            {
                if (note.Category == category)
                {
                    notes.Add(note);
                }
            }

            return notes;
        }
    }
}
