namespace TigerSwLoadUtils.Objects.Barcode
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Right 2D barcode of a product: pieces separated by '|', the 12-character serial number
    /// first, then one piece per module or software package, told apart by their prefix:
    /// "T:" tested module, "U:" untested (trace only) module, "E:" extra test, each followed by
    /// module data such as "4107046P50-A JKBEXP2-6", and "S:BOM;Description;Priority" for a
    /// software package (the priority may be left empty).
    /// </summary>
    [Serializable]
    public class Right2DData
    {
        private const int SERIALNUMBER_LENGTH = 12;

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public Right2DData()
        {
        }

        /// <summary>
        /// Constructor using parameters.
        /// </summary>
        /// <param name="productSeries">Product series from the left 2D data</param>
        /// <param name="data">Raw right 2D data</param>
        public Right2DData(string productSeries, string data)
        {
            try
            {
                string[] pieces = data.Split('|');
                if (pieces[0].Length != SERIALNUMBER_LENGTH)
                {
                    throw new Exception("Serial number " + pieces[0] + " is not " + SERIALNUMBER_LENGTH + " characters long.");
                }

                this.SerialNumber = pieces[0];
                this.Modules = new List<Module>();
                this.ExtraTests = new List<Module>();
                this.SoftwarePackages = new List<Software>();

                for (int i = 1; i < pieces.Length; i++)
                {
                    string piece = pieces[i];
                    string content = piece.Length > 2 ? piece.Substring(2) : string.Empty;

                    if (piece.StartsWith("T:"))
                    {
                        this.Modules.Add(new Module(productSeries, ModuleType.Tested, content));
                    }
                    else if (piece.StartsWith("U:"))
                    {
                        this.Modules.Add(new Module(productSeries, ModuleType.Untested, content));
                    }
                    else if (piece.StartsWith("E:"))
                    {
                        this.ExtraTests.Add(new Module(productSeries, ModuleType.Extra, content));
                    }
                    else if (piece.StartsWith("S:"))
                    {
                        string[] fields = content.Split(';');
                        if (fields.Length != 3)
                        {
                            throw new Exception("Software data " + content + " contained " + fields.Length + " fields, expecting three (3).");
                        }
                        int? priority = null;
                        if (!string.IsNullOrEmpty(fields[2]))
                        {
                            priority = int.Parse(fields[2]);
                        }
                        this.SoftwarePackages.Add(new Software(fields[0], fields[1], priority));
                    }
                    else
                    {
                        throw new Exception("Found unknown piece " + piece + " in right 2D data.");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse right 2D data.", ex);
            }
        }

        /// <summary>
        /// Product serial number
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Tested and untested modules
        /// </summary>
        public List<Module> Modules { get; set; }

        /// <summary>
        /// Extra tests
        /// </summary>
        public List<Module> ExtraTests { get; set; }

        /// <summary>
        /// Software packages
        /// </summary>
        public List<Software> SoftwarePackages { get; set; }
    }
}
