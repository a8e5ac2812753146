namespace TigerSwLoadUtils.Objects.Barcode
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Left 2D barcode of a product: pieces separated by '|', the 18-character order code first,
    /// then product series, MAC1, MAC2 and the plus codes.
    /// For example: HBFHACACNBA1BNN1XG|3602|00-02-FF-40-55-00|00-02-FF-40-55-01|P1|P2
    /// </summary>
    [Serializable]
    public class Left2DData
    {
        private const int ORDERCODE_LENGTH = 18;

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public Left2DData()
        {
        }

        /// <summary>
        /// Constructor using raw 2D data.
        /// </summary>
        /// <param name="data">Raw left 2D data</param>
        public Left2DData(string data)
        {
            try
            {
                string[] pieces = data.Split('|');
                if (pieces.Length < 4)
                {
                    throw new Exception("Left 2D data contained " + pieces.Length + " pieces, expecting at least four (4).");
                }
                if (pieces[0].Length != ORDERCODE_LENGTH)
                {
                    throw new Exception("Order code " + pieces[0] + " is not " + ORDERCODE_LENGTH + " characters long.");
                }

                this.Ordercode = pieces[0];
                this.ProductSeries = pieces[1];
                this.MAC1 = pieces[2];
                this.MAC2 = pieces[3];
                this.Pluscodes = new List<string>();
                for (int i = 4; i < pieces.Length; i++)
                {
                    this.Pluscodes.Add(pieces[i]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse left 2D data.", ex);
            }
        }

        /// <summary>
        /// Order code
        /// </summary>
        public string Ordercode { get; set; }

        /// <summary>
        /// Product series, for example 3602
        /// </summary>
        public string ProductSeries { get; set; }

        /// <summary>
        /// MAC address 1
        /// </summary>
        public string MAC1 { get; set; }

        /// <summary>
        /// MAC address 2
        /// </summary>
        public string MAC2 { get; set; }

        /// <summary>
        /// Plus codes
        /// </summary>
        public List<string> Pluscodes { get; set; }
    }
}
