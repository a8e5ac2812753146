using System;
using System.Collections.Generic;

namespace TigerSwLoadUtils.Rules.Helpers
{
    /// <summary>
    /// Splits an item's CharNo and Value at their commas.
    /// </summary>
    public static class ItemUtils
    {
        /// <summary>
        /// "3,4" gives [3,4]; a piece that is not an integer throws.
        /// </summary>
        public static int[] GetCharacterNumbers(string charNo)
        {
            string[] parts = charNo.Split(',');
            int[] numbers = new int[parts.Length];

            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out numbers[i]))
                {
                    throw new Exception(parts[i] + " is not a valid integer!");
                }
            }

            return numbers;
        }

        /// <summary>
        /// "AB,CD" gives ["AB","CD"].
        /// </summary>
        public static string[] GetValues(string value)
        {
            return value.Split(',');
        }
    }

    /// <summary>
    /// One alternative of an item: each position mapped to its character.
    /// </summary>
    public class CharNumberValuePairs
    {
        private Dictionary<int, string> _pairs = new Dictionary<int, string>();

        public Dictionary<int, string> Pairs
        {
            get { return this._pairs; }
        }
    }

    /// <summary>
    /// An item split into its positions, its alternative values and, for each alternative, the
    /// character of each position.
    /// </summary>
    public class ItemWrapper
    {
        public ItemWrapper(Item item)
        {
            this.Item = item;
            this.CharNumbers = ItemUtils.GetCharacterNumbers(item.CharNo);
            this.Values = ItemUtils.GetValues(item.Value);

            List<CharNumberValuePairs> pairs = new List<CharNumberValuePairs>();

            foreach (string value in this.Values)
            {
                CharNumberValuePairs pair = new CharNumberValuePairs();

                // A single position keeps the whole value; several positions take one character
                // each.
                if (this.CharNumbers.Length == 1)
                {
                    pair.Pairs.Add(this.CharNumbers[0], value);
                }
                else
                {
                    for (int i = 0; i < this.CharNumbers.Length && i < value.Length; i++)
                    {
                        pair.Pairs.Add(this.CharNumbers[i], value[i].ToString());
                    }
                }

                pairs.Add(pair);
            }

            this.Pairs = pairs.ToArray();
        }

        public Item Item { get; private set; }
        public int[] CharNumbers { get; private set; }
        public string[] Values { get; private set; }
        public CharNumberValuePairs[] Pairs { get; private set; }
    }
}
