namespace TigerSwLoadUtils.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using TigerSwLoadUtils.Objects.Barcode;

    /// <summary>
    /// Product information delivered from manufacturing.
    /// </summary>
    [Serializable]
    public class ProductInfo
    {
        /// <summary>
        /// Product 2D data type
        /// </summary>
        public enum DataType
        {
            Left2DData = 0,
            Right2DData = 1,
            Module2DData = 2
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public ProductInfo()
        {

        }

        /// <summary>
        /// Checks if all modules for the product has got their 2D data.
        /// </summary>
        /// <returns>True if all modules got their 2D data, false otherwise.</returns>
        private bool IsModules2DDataReady()
        {
            try
            {
                // A product with no right data is never ready. An empty Modules list counts as
                // ready.
                if (this.Right2DData == null || this.Right2DData.Modules == null)
                {
                    return false;
                }
                foreach (Module module in this.Right2DData.Modules)
                {
                    if (module.Module2DData == null)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The failure is rethrown with the original exception kept as the inner exception.
                throw new Exception("Failed to check if all modules have their 2D data.", ex);
            }
        }

        /// <summary>
        /// Check data type from the string
        /// </summary>
        /// <param name="data">String containing product information</param>
        /// <returns>Left 2D data, Right 2D data, or Module 2D data</returns>
        public DataType Get2DDataType(string data)
        {
            try
            {
                // Any string without '|' is treated as module data, including an empty one. Null
                // data throws and is wrapped below.
                if (data.Contains("|"))
                {
                    string[] pieces = data.Split('|');
                    if (pieces.Length == 0)
                    {
                        throw new Exception("Expecting at least one piece of data.");
                    }
                    // Validate the start of the data
                    if (pieces[0].Length == 18)
                    {
                        // Only the length of the first piece is checked. Exactly 18 characters
                        // means left data and exactly 12 means right data, and the content is not
                        // inspected.
                        return DataType.Left2DData;
                    }
                    else if (pieces[0].Length == 12)
                    {
                        return DataType.Right2DData;
                    }
                    else
                    {
                        // Any other length of the first piece is rejected.
                        throw new Exception("Found unknown start data " + pieces[0] + " in 2D data.");
                    }
                }
                else
                {
                    return DataType.Module2DData;
                }
            }
            catch (Exception ex)
            {
                // The raw data is included in the message to help identify the rejected scan.
                throw new Exception("Failed to get 2D data type for 2D data " + data, ex);
            }
        }

        /// <summary>
        /// Saves left 2D data to the object.
        /// </summary>
        /// <param name="data">String containing left 2D data</param>
        public void SaveLeft2DData(string data)
        {
            try
            {
                this.Left2DData = new Left2DData(data);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save left 2D data.", ex);
            }
        }

        /// <summary>
        /// Saves right 2D data to the object.
        /// </summary>
        /// <param name="data">String containing right 2D data</param>
        public void SaveRight2DData(string data)
        {
            try
            {
                // Left data must be saved first, because right data is built from its
                // ProductSeries.
                if (this.Left2DData != null && !string.IsNullOrEmpty(this.Left2DData.ProductSeries))
                {
                    this.Right2DData = new Right2DData(this.Left2DData.ProductSeries, data);
                }
                else
                {
                    throw new Exception("Left 2D missing! Read left 2D data before right 2D data.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save right 2D data.", ex);
            }
        }

        /// <summary>
        /// Checks if the module exists.
        /// </summary>
        /// <param name="module2DData">Module 2D data</param>
        /// <param name="module">Module</param>
        /// <returns>
        /// If result is null, no module found. 
        /// If result is false, module found and newer revision possible.
        /// If result is true, module found and module revision is good.
        /// </returns>
        public bool? GetModule(Module2DData module2DData, ref Module module)
        {
            // The module is cleared first, so a null result always leaves it null. A true or false
            // result always sets it to the matched item.
            module = null;
            try
            {
                // Only modules still lacking 2D data are considered, so identical modules fill in
                // list order. The first BOM match returns even when its revision fails, and later
                // items with the same BOM are not tried. Null Right2DData throws and is wrapped.
                foreach (Module moduleItem in this.Right2DData.Modules)
                {
                    if (moduleItem.BOMWithoutRevision.Equals(module2DData.BOMWithoutRevision) && 
                        moduleItem.Module2DData == null)
                    {
                        module = moduleItem;
                        // Zero or less means the minimum revision is at or below the scanned one.
                        if (moduleItem.CompareTo(module2DData) <= 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get module.", ex);
            }
        }

        /// <summary>
        /// Checks if the module exists.
        /// </summary>
        /// <param name="module2DData">Module 2D data</param>
        /// <param name="connection">Connection</param>
        /// <param name="module">Module</param>
        /// <returns>
        /// If result is null, no module found. 
        /// If result is false, module found and newer revision possible.
        /// If result is true, module found and module revision is good.
        /// </returns>
        public bool? GetModule(Module2DData module2DData, string connection, ref Module module)
        {
            module = null;
            try
            {
                foreach (Module moduleItem in this.Right2DData.Modules)
                {
                    // The connection must also match, using case-sensitive ordinal comparison. A
                    // module with a null Connection throws here.
                    if (moduleItem.BOMWithoutRevision.Equals(module2DData.BOMWithoutRevision) &&
                        moduleItem.Connection.Equals(connection) &&
                        moduleItem.Module2DData == null)
                    {
                        module = moduleItem;
                        if (moduleItem.CompareTo(module2DData) <= 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get module.", ex);
            }
        }

        /// <summary>
        /// Check if there are possible connections with matching module.
        /// </summary>
        /// <param name="module2DData">Module 2D data</param>
        /// <returns>Returns list containing possible connections</returns>
        public List<string> PossibleConnetions(Module2DData module2DData)
        {
            // The list is empty when nothing matches, and it repeats a connection shared by
            // several unscanned modules. With no try block, null Right2DData throws unwrapped.
            List<string> connections = new List<string>();
            foreach (Module moduleItem in this.Right2DData.Modules)
            {
                if (moduleItem.BOMWithoutRevision.Equals(module2DData.BOMWithoutRevision) && 
                    moduleItem.Module2DData == null)
                {
                    connections.Add(moduleItem.Connection);
                }
            }
            return connections;
        }

        /// <summary>
        /// Series
        /// </summary>
        public string Series { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Marketing area
        /// </summary>
        public string MarketingArea { get; set; }

        /// <summary>
        /// Software version
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Configuration
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// Returns left 2D data
        /// </summary>
        public Left2DData Left2DData { get; set; }

        /// <summary>
        /// Returns right 2D data
        /// </summary>
        public Right2DData Right2DData { get; set; }

        /// <summary>
        /// Returns true if all modules have their 2D data.
        /// </summary>
        [XmlIgnore]
        public bool Module2DDataReady
        {
            get
            {
                // This is recomputed on every read and never stored.
                return this.IsModules2DDataReady();
            }
        }

        /// <summary>
        /// Returns Hw revision
        /// </summary>
        [XmlIgnore]
        public string HwRevision
        {
            get
            {
                // This returns the last character of the ordercode, for example "A" for
                // "...P50-A". It throws when Left2DData is null or the ordercode is empty.
                return this.Left2DData.Ordercode.Substring(
                    this.Left2DData.Ordercode.Length - 1, 1);
            }
        }

        /// <summary>
        /// Hw revision node text
        /// </summary>
        [XmlIgnore]
        public string HwRevisionNodeText
        {
            get
            {
                string text = "Hw revision: ";
                if (!string.IsNullOrEmpty(this.HwRevision))
                {
                    text += this.HwRevision;
                }
                return text;
            }
        }

        /// <summary>
        /// Returns production date
        /// </summary>
        public DateTime ProductionDate { get; set; }

        /// <summary>
        /// Returns production date node text
        /// </summary>
        [XmlIgnore]
        public string ProductionDateNodeText
        {
            get
            {
                string text = "Production date: ";
                if (this.ProductionDate != DateTime.MinValue)
                {
                    text += this.ProductionDate.ToString("yyyy-MM-dd");
                }
                return text;
            }
        }
    }
}
