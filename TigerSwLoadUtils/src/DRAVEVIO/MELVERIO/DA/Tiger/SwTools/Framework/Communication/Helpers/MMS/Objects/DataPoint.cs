using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.MMS.Objects
{
    /// <summary>
    /// A data point in GDA format, like LD0.DP1: the logical device before the first '.', the
    /// variable name after it, and the value read from or written to it.
    /// </summary>
    internal class DataPoint
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="dataPoint">Data point in GDA format, like LD0.DP1.</param>
        public DataPoint(string dataPoint)
        {
            int index = dataPoint.IndexOf('.');
            if (index < 0)
            {
                throw new FormatException(String.Format("Data point {0} is not in GDA format LOGICALDEVICE.VARIABLE.", dataPoint));
            }

            LogicalDevice = dataPoint.Substring(0, index);
            VariableName = dataPoint.Substring(index + 1);
        }

        /// <summary>
        /// Gets the logical device, which the technical key prefixes to make the domain name.
        /// </summary>
        public string LogicalDevice { get; private set; }

        /// <summary>
        /// Gets the variable name within the domain.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets or sets the value of the data point.
        /// </summary>
        public string Value { get; set; }
    }
}
