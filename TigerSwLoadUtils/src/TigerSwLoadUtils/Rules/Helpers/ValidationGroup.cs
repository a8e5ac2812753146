/*
 * Tracks the outcome of one ValidationRule for one order code. It also captures the code
 * characters at the positions named by the rule's first line, so a failure can be reported. Ok
 * stays null until OrderCode's validation sets it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class ValidationGroup
    {
        public Dictionary<string, string> IndexesAndValues { get; private set; }
        public ValidationRule Rule { get; private set; }
        public bool? Ok { get; set; }

        public ValidationGroup(string orderCode, ValidationRule rule)
        {
            this.Rule = rule;

            this.IndexesAndValues = this.ParseIndexesAndValues(orderCode);
            this.Ok = null;
        }

        /// <summary>
        /// Only the first RuleLine is read. Each of its items becomes a key taken from the raw
        /// CharNo text. A CharNo that appears twice in that line makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> ParseIndexesAndValues(string orderCode)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            if (this.Rule.RuleLines != null && this.Rule.RuleLines.Length > 0)
            {
                RuleLine line = this.Rule.RuleLines[0];

                if (line != null && line .Items != null && line.Items.Length > 0)
                {
                    foreach (Item item in line.Items)
                    {
                        result.Add(item.CharNo, this.GetValues(orderCode, item.CharNo));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects the code characters at the listed 1-based positions and joins them with commas.
        /// For example, CharNo "3,4" on code "XYZW" gives "Z,W". Any position outside the code
        /// throws, and the message shows the 0-based index.
        /// </summary>
        private string GetValues(string orderCode, string charNo)
        {
            string values = string.Empty;

            int[] indexes = ItemUtils.GetCharacterNumbers(charNo);

            foreach (int index in indexes)
            {
                int _ndx = index - 1;

                if (_ndx >= 0 && _ndx < orderCode.Length)
                {
                    values = values + orderCode[_ndx].ToString() + ",";
                }
                else 
                {
                    throw new Exception("Cannot determine which order character should be used because index " + _ndx + " was outside the bounds of the order code " + orderCode + " array.");
                }
            }

            if (values.EndsWith(","))
            {
                values = values.Substring(0, values.Length - 1);
            }

            return values;
        }

        /// <summary>
        /// Writes one "\t\tpositions\tcharacters" line per key, with no newline after the last one.
        /// An empty dictionary gives an empty string.
        /// </summary>
        private string GetValidationReport()
        {
            StringBuilder sbReport = new StringBuilder();

            if (this.IndexesAndValues.Keys.Count > 0)
            {
                int i = 1;

                foreach (string key in this.IndexesAndValues.Keys)
                {
                    sbReport.Append("\t\t" + key + "\t" + this.IndexesAndValues[key]);

                    if (i < this.IndexesAndValues.Keys.Count)
                    {
                        sbReport.AppendLine("");
                    }

                    i = i + 1;
                }
            }

            return sbReport.ToString();
        }

        public string ValidationReport
        {
            get
            {
                return this.GetValidationReport();
            }
        }
    }
}
