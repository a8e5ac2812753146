/*
 * Describes one entry of the slot list XML; SlotManager looks entries up by Index or by Slots,
 * always together with Connection.
 */
using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Variants.Objects
{
    public class Slot
    {
        #region Properties
        
        [XmlAttribute ("Slots")]
        public string   Slots
        {
            get;
            set;
        }

        [XmlAttribute ("Index")]
        public string   Index
        {
            get;
            set;
        }

        /// <summary>
        /// Matched by exact, case-sensitive string equality in both SlotManager lookups.
        /// </summary>
        [XmlAttribute ("Connection")]
        public string   Connection
        {
            get;
            set;
        }

        [XmlAttribute ("Description")]
        public string   Description
        {
            get;
            set;
        }

        #endregion
    }
}
