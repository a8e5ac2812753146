namespace TigerSwLoadUtils.Objects
{
    using System;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using TigerSwLoadUtils.Objects.Barcode;
    using TigerSwLoadUtils.Variants;

    /// <summary>
    /// Module contains module configuration from Right2DData as well as the module data from raw 2D barcode data.
    /// </summary>
    [Serializable]
    public class Module : IComparable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Module()
        {
        }

        /// <summary>
        /// Constructor using parameters.
        /// </summary>
        /// <param name="productSeries">Product series for example 3602</param>
        /// <param name="type">Module type</param>
        /// <param name="data">Data</param>
        public Module(string productSeries, ModuleType type, string data)
        {
            this.ProductSeries = productSeries;
            this.Type = type;
            // Parsing errors propagate out of this constructor, so a module with malformed data is
            // never created this way.
            this.ParseData(data);
        }

        /// <summary>
        /// Parse data
        /// </summary>
        /// <param name="data">Data</param>
        private void ParseData(string data)
        {
            try
            {
                //BOM 4107046P50-A JKBEXP2-6
                string[] pieces = data.Split(' ');
                // Exactly one space is expected. For example, "4107046P50-A JKBEXP2-6" gives BOM
                // "4107046P50-A" and Connection "JKBEXP2-6". A double, leading or trailing space
                // yields extra pieces and is rejected. A leading space yields an empty BOM.
                if (pieces.Length == 2)
                {
                    this.BOM = pieces[0];
                    this.Connection = pieces[1];
                }
                else
                {
                    throw new Exception("Module data contained " + pieces.Length + " pieces, expecting two (2).");
                }
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with the cause kept as the inner exception, including
                // a null data string.
                throw new Exception("Failed to parse data.", ex);
            }
        }

        /// <summary>
        /// Get sub node
        /// </summary>
        /// <param name="variable">Variable</param>
        /// <param name="value">Value</param>
        /// <returns>Returns sub node containing desired values.</returns>
        private TreeNode GetSubNode(string variable, string value)
        {
            TreeNode subNode = new TreeNode(variable + ": " + value);
            // A null or empty value is shown in red with a tooltip instead of being omitted.
            if (string.IsNullOrEmpty(value))
            {
                subNode.ForeColor = System.Drawing.Color.Red;
                subNode.ToolTipText = "Value missing!";
            }
            else
            {
                subNode.ForeColor = System.Drawing.Color.Black;
                subNode.ToolTipText = string.Empty;
            }
            return subNode;
        }

        /// <summary>
        /// Get module type tree node text.
        /// </summary>
        /// <returns>Returns module type text.</returns>
        public string GetTypeText()
        {
            switch (Type)
            {
                case ModuleType.Tested:
                    return "test and trace";
                case ModuleType.Untested:
                    return "trace only";
                case ModuleType.Extra:
                    return "extra";
                default:
                    return "Type not defined.";
            }
        }

        /// <summary>
        /// Set tree node text.
        /// </summary>
        /// <param name="appendType">If true, fill type also.</param>
        /// <returns>Returns tree node text.</returns>
        public string GetTreeNodeText(bool appendType)
        {
            try
            {
                string treeNodeText = string.Empty;

                // BOMWithoutRevision throws when BOM is missing rather than returning empty. That
                // exception is wrapped by the catch below.
                if (!string.IsNullOrEmpty(this.BOMWithoutRevision))
                {
                    treeNodeText += this.BOMWithoutRevision;
                }
                // The minimum revision is always written. For example, BOM "4107046P50-A" gives
                // "4107046P50- , Minimum revision: A".
                treeNodeText += " , Minimum revision: " + this.MinimumRevision;
                if (!string.IsNullOrEmpty(this.CurrentRevision))
                {
                    treeNodeText += " , Current revision: " + this.CurrentRevision;
                }
                if (!string.IsNullOrEmpty(this.Connection))
                {
                    treeNodeText += " , " + this.Connection;
                }
                if (!string.IsNullOrEmpty(this.ID))
                {
                    treeNodeText += " , " + this.ID;
                }
                if (!string.IsNullOrEmpty(this.SerialNumber))
                {
                    treeNodeText += " , " + this.SerialNumber;
                }
                if (appendType)
                {
                    treeNodeText += " , " + this.GetTypeText();
                }

                return treeNodeText;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get treenode text for module.", ex);
            }
        }

        /// <summary>
        /// Fill sub nodes.
        /// </summary>
        /// <param name="moduleNode">Module node</param>
        /// <param name="appendType">If true, append type</param>
        public void FillSubNodes(TreeNode moduleNode, bool appendType)
        {
            // The first two lines throw when BOM is missing, and then no sub nodes are added. The
            // Interface ID, Slot, LN and Description lines each perform a separate ModuleManager
            // lookup.
            moduleNode.Nodes.Add(this.GetSubNode("BOM", this.BOMWithoutRevision));
            moduleNode.Nodes.Add(this.GetSubNode("Minimum revision", this.MinimumRevision.ToString()));
            moduleNode.Nodes.Add(this.GetSubNode("Current revision", this.CurrentRevision));
            moduleNode.Nodes.Add(this.GetSubNode("Connection", this.Connection));
            moduleNode.Nodes.Add(this.GetSubNode("ID", this.ID));
            moduleNode.Nodes.Add(this.GetSubNode("Interface ID", this.InterfaceID));
            moduleNode.Nodes.Add(this.GetSubNode("Slot", this.Slot));
            moduleNode.Nodes.Add(this.GetSubNode("LN", this.LN));
            moduleNode.Nodes.Add(this.GetSubNode("Serial number", this.SerialNumber));
            moduleNode.Nodes.Add(this.GetSubNode("Description", this.Description));
            if (appendType)
            {
                moduleNode.Nodes.Add(this.GetSubNode("Type", this.GetTypeText()));
            }
        }

        /// <summary>
        /// Compares the right 2D data revision with the module 2D data revision.
        /// </summary>
        /// <param name="obj">Module 2D data</param>
        /// <returns>The right 2D module data revision is less than or equal to module 2D data revision, return value greater than 0</returns>
        public int CompareTo(object obj)
        {
            try
            {
                Module2DData module2DData = null;
                if (obj is Module2DData)
                {
                    module2DData = obj as Module2DData;
                }
                else
                {
                    // A null argument also fails the type test and lands here.
                    throw new Exception("Parameter object is not Module2DData object!");
                }

                // A negative or zero result means the scanned revision is at or above the minimum.
                // For example, minimum 'B' against scanned 'C' is negative. ProductInfo.GetModule
                // accepts results of zero or less.
                return this.MinimumRevision.CompareTo(module2DData.Revision);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to compare module objects.", ex);
            }
        }

        /// <summary>
        /// Returns product series.
        /// </summary>
        public string ProductSeries { get; set; }

        /// <summary>
        /// 2D data from module raw 2D barcode.
        /// </summary>
        public Module2DData Module2DData { get; set; }

        /// <summary>
        /// Returns module type
        /// </summary>
        public ModuleType Type { get; set; }

        /// <summary>
        /// Returns BOM
        /// </summary>
        public string BOM { get; set; }

        /// <summary>
        /// Returns module ordercode without revision.
        /// </summary>
        [XmlIgnore]
        public string BOMWithoutRevision
        {
            get
            {
                // This is derived from BOM and marked XmlIgnore, so only BOM is serialized.
                if (!string.IsNullOrEmpty(this.BOM))
                {
                    // The revision is the final character. For example, "4107046P50-A" gives
                    // "4107046P50-", and the hyphen is kept.
                    return this.BOM.Substring(0, this.BOM.Length - 1);
                }
                else
                {
                    // GetTreeNodeText, FillSubNodes and the ModuleManager lookups all pass through
                    // here, so each of them throws when BOM is missing.
                    throw new Exception("BOM not available!");
                }
            }
        }

        /// <summary>
        /// Returns minimum revision
        /// </summary>
        [XmlIgnore]
        public char MinimumRevision
        {
            get
            {
                if (!string.IsNullOrEmpty(this.BOM))
                {
                    // This gives 'A' for "4107046P50-A". It is a single character, so a
                    // two-character revision would split across both properties.
                    return this.BOM[this.BOM.Length - 1];
                }
                else
                {
                    throw new Exception("BOM not available!");
                }
            }
        }

        /// <summary>
        /// Returns current revision
        /// </summary>
        [XmlIgnore]
        public string CurrentRevision
        {
            get
            {
                // Scanned values are empty until Module2DData is assigned.
                if (this.Module2DData != null)
                {
                    return this.Module2DData.Revision.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns module connection
        /// </summary>
        public string Connection { get; set; }

        /// <summary>
        /// Returns module serial number
        /// </summary>
        [XmlIgnore]
        public string SerialNumber
        {
            get
            {
                if (this.Module2DData != null)
                {
                    return this.Module2DData.SerialNumber;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns tester ID
        /// </summary>
        [XmlIgnore]
        public string ID
        {
            get
            {
                if (this.Module2DData != null)
                {
                    return this.Module2DData.ID;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns interface ID
        /// </summary>
        [XmlIgnore]
        public string InterfaceID
        {
            get
            {
                string interfaceID = string.Empty;
                // The lookup key includes ID, which stays empty until 2D data is scanned, so the
                // result can change after scanning. A missing BOM throws here.
                TigerSwLoadUtils.Variants.Objects.Module module = 
                    ModuleManager.GetModule(this.ProductSeries, this.BOMWithoutRevision, this.ID, this.Connection);
                if (module != null)
                {
                    interfaceID = module.InterfaceID;
                }
                return interfaceID;
            }
        }

        /// <summary>
        /// Returns slot
        /// </summary>
        [XmlIgnore]
        public string Slot
        {
            get
            {
                string slot = string.Empty;
                TigerSwLoadUtils.Variants.Objects.Module module =
                    ModuleManager.GetModule(this.ProductSeries, this.BOMWithoutRevision, this.ID, this.Connection);
                if (module != null)
                {
                    slot = module.Slot;
                }
                return slot;
            }
        }

        /// <summary>
        /// Returns LN
        /// </summary>
        [XmlIgnore]
        public string LN
        {
            get
            {
                string ln = string.Empty;
                TigerSwLoadUtils.Variants.Objects.Module module =
                    ModuleManager.GetModule(this.ProductSeries, this.BOMWithoutRevision, this.ID, this.Connection);
                if (module != null)
                {
                    ln = module.LN;
                }
                return ln;
            }
        }

        /// <summary>
        /// Returns description
        /// </summary>
        [XmlIgnore]
        public string Description
        {
            get
            {
                string description = string.Empty;
                TigerSwLoadUtils.Variants.Objects.Module module =
                    ModuleManager.GetModule(this.ProductSeries, this.BOMWithoutRevision, this.ID, this.Connection);
                if (module != null)
                {
                    description = module.Description;
                }
                return description;
            }
        }

        /// <summary>
        /// Returns second piece from the whole raw data piece.
        /// </summary>
        [XmlIgnore]
        public string SecondPieceFromTheRawData
        {
            get
            {
                // This returns readable placeholder text rather than an empty string.
                if (this.Module2DData != null && !string.IsNullOrEmpty(this.Module2DData.SecondPieceFromTheRawData))
                {
                    return this.Module2DData.SecondPieceFromTheRawData;
                }
                return "Second piece of the raw data not available.";
            }
        }

        /// <summary>
        /// Returns third piece from the whole raw data piece.
        /// </summary>
        [XmlIgnore]
        public string ThirdPieceFromTheRawData
        {
            get
            {
                if (this.Module2DData != null && !string.IsNullOrEmpty(this.Module2DData.ThirdPieceFromTheRawData))
                {
                    return this.Module2DData.ThirdPieceFromTheRawData;
                }
                return "Third piece of the raw data not available.";
            }
        }
    }
}
