/*
 * Splits a data point string of the form "device/variable" at its first slash into a logical
 * device and a variable name. The constructor does the split, and the read-only properties expose
 * the parts.
 */
using System;

namespace MMSUtils
{
    public class MMSObject
    {
        private string m_logicalDevice = string.Empty;
        private string m_logicalNode = string.Empty;
        private string m_functionalConstraint = string.Empty;
        private string m_data = string.Empty;
        private string m_attribute = string.Empty;
        private string m_variableName = string.Empty;

        public MMSObject(string dataPoint)
        {
            this.ParseDataPoint(dataPoint);
        }

        /// <summary>
        /// Any failure, including a null dataPoint making IndexOf throw, is rethrown with a "Failed
        /// to parse data point." prefix.
        /// </summary>
        private void ParseDataPoint(string dataPoint)
        {
            try
            {
                // Only the first slash splits, e.g. "A/B/C" gives device "A" and variable "B/C";
                // "/x" gives an empty device.
                int index = dataPoint.IndexOf('/');
                if (index == -1)
                {
                    throw new Exception("Invalid syntax, slash character not found.");
                }

                m_logicalDevice = dataPoint.Substring(0, index);
                m_variableName = dataPoint.Substring(index + 1);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse data point. " + ex.Message);
            }
        }

        public string LogicalDevice
        {
            get
            {
                return m_logicalDevice;
            }
        }

        public string LogicalNode
        {
            get
            {
                return m_logicalNode;
            }
        }

        public string FunctionalConstraint
        {
            get
            {
                return m_functionalConstraint;
            }
        }

        public string Data
        {
            get
            {
                return m_data;
            }
        }

        public string Attribute
        {
            get
            {
                return m_attribute;
            }
        }

        public string VariableName
        {
            get
            {
                return m_variableName;
            }
        }
    }
}
