/*
 * Wraps a rule Item and maps its 1-based positions to the expected text at each one. OrderCode
 * reads the keys to pick code characters, and OrderCodeCharacter compares Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class ParsedItem
    {
        public Item Item { get; private set; }
        public string Value
        {
            get { return this.Item.Value; }
        }
        private Dictionary<int, string> _parsedValue;
        public Dictionary<int, string> ParsedValue
        {
            get { return _parsedValue; }
        }
        /// <summary>
        /// Falls back to a fixed placeholder when the item has no Desc text.
        /// </summary>
        public string Description
        {
            get 
            {
                if (!string.IsNullOrEmpty(this.Item.Desc))
                {
                    return this.Item.Desc;
                }

                return "Description not available.";
            }
        }

        public ParsedItem(Item item)
        {
            this.Item = item;
            this.ParseCharNumbersAndValues();
        }

        /// <summary>
        /// A comma-separated CharNo pairs the i-th position with the i-th character of Value, so
        /// "1,2" with "AB" gives {1:"A", 2:"B"}. Value must be at least as long as the list. A
        /// single CharNo maps the whole Value to that position. Non-integer positions throw, and so
        /// does a repeated position, through Dictionary.Add.
        /// </summary>
        private void ParseCharNumbersAndValues()
        {
            this._parsedValue = new Dictionary<int, string>();

            if (this.Item.CharNo.Contains(","))
            {
                string[] parts = this.Item.CharNo.Split(',');

                char[] chars = this.Item.Value.ToCharArray();

                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];

                    int charNo = 0;

                    if (!int.TryParse(part, out charNo))
                    {
                        throw new Exception(part + " is not a valid integer!");
                    }

                    this._parsedValue.Add(charNo, this.Item.Value[i].ToString());
                }
            }
            else
            {
                int charNo = 0;

                if (!int.TryParse(this.Item.CharNo, out charNo))
                {
                    throw new Exception(this.Item.CharNo + " is not a valid integer!");
                }

                this._parsedValue.Add(charNo, this.Item.Value);
            }
        }

        public override string ToString()
        {
            return this.Value + " (" + this.Description + ")";
        }
    }
}
