using System;

namespace TigerSwLoadUtils.Objects
{
    /// <summary>
    /// A software package of a product: its BOM, description and load priority from the right
    /// 2D data, and the folder holding its script.txt.
    /// </summary>
    [Serializable]
    public class Software
    {
        public Software()
        {
        }

        public Software(string bom, string description, int? priority)
        {
            this.BOM = bom;
            this.Description = description;
            this.Priority = priority;
        }

        public string Path { get; set; }
        public string BOM { get; set; }
        public string Description { get; set; }
        public int? Priority { get; set; }
    }
}
