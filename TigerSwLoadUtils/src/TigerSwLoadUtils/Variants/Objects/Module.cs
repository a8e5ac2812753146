/*
 * Maps one module entry of an XML definition onto string properties through XmlSerializer
 * attributes, and adds a computed list view of its slash-separated connection string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    /// <summary>
    /// Every mapped value is kept as raw attribute text; none of them is parsed or validated here.
    /// </summary>
    public class Module
    {
        #region XmlAttributes

        [XmlAttribute("BOM")]
        public string BOM
        {
            get;
            set;
        }

        [XmlAttribute("InterfaceID")]
        public string InterfaceID
        {
            get;
            set;
        }

        [XmlAttribute("ID")]
        public string ID
        {
            get;
            set;
        }

        [XmlAttribute("Description")]
        public string Description
        {
            get;
            set;
        }

        [XmlAttribute("Slots")]
        public string Slots
        {
            get;
            set;
        }

        [XmlAttribute("Slot")]
        public string Slot
        {
            get;
            set;
        }

        [XmlAttribute("LN")]
        public string LN
        {
            get;
            set;
        }

        [XmlAttribute("Connection")]
        public string Connection
        {
            get;
            set;
        }

        #endregion

        #region XmlIgnores

        /// <summary>
        /// Not serialized; it is derived from Connection each time it is read.
        /// </summary>
        [XmlIgnore]
        public List<string> Connections
        {
            get
            {
                List<string> connections = new List<string> ();

                if (!String.IsNullOrEmpty (Connection))
                {
                    // Empty segments are dropped, so "A//B/" yields A and B. Segments are not
                    // trimmed, so spaces next to a slash are kept.
                    string[] conns = Connection.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                    connections.AddRange (conns);
                }

                // A new list is built on every read, so editing it does not change Connection. A
                // null or empty Connection gives an empty list.
                return connections;
            }
        }

        #endregion
    }
}
