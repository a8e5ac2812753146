namespace TigerSwLoadUtils.Objects.Barcode
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// 2D barcode of a module: three pieces separated by a space, the BOM with its revision
    /// as the last character, the module serial number and the tester ID.
    /// For example: 4107046P50-C 1VHR12345678 JKB01
    /// </summary>
    [Serializable]
    public class Module2DData
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public Module2DData()
        {
        }

        /// <summary>
        /// Constructor using raw 2D data.
        /// </summary>
        /// <param name="data">Raw module 2D data</param>
        public Module2DData(string data)
        {
            try
            {
                string[] pieces = data.Split(' ');
                if (pieces.Length != 3 || pieces[0].Length < 2)
                {
                    throw new Exception("Module 2D data contained " + pieces.Length + " pieces, expecting three (3).");
                }

                this.BOM = pieces[0];
                this.SecondPieceFromTheRawData = pieces[1];
                this.ThirdPieceFromTheRawData = pieces[2];
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse module 2D data.", ex);
            }
        }

        /// <summary>
        /// BOM with revision
        /// </summary>
        public string BOM { get; set; }

        /// <summary>
        /// Second piece of the raw data: the serial number
        /// </summary>
        public string SecondPieceFromTheRawData { get; set; }

        /// <summary>
        /// Third piece of the raw data: the tester ID
        /// </summary>
        public string ThirdPieceFromTheRawData { get; set; }

        /// <summary>
        /// BOM without its revision character, for example 4107046P50-
        /// </summary>
        [XmlIgnore]
        public string BOMWithoutRevision
        {
            get { return this.BOM.Substring(0, this.BOM.Length - 1); }
        }

        /// <summary>
        /// Revision, the last character of the BOM
        /// </summary>
        [XmlIgnore]
        public char Revision
        {
            get { return this.BOM[this.BOM.Length - 1]; }
        }

        /// <summary>
        /// Module serial number
        /// </summary>
        [XmlIgnore]
        public string SerialNumber
        {
            get { return this.SecondPieceFromTheRawData; }
        }

        /// <summary>
        /// Tester ID
        /// </summary>
        [XmlIgnore]
        public string ID
        {
            get { return this.ThirdPieceFromTheRawData; }
        }
    }
}
