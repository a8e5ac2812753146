/*
 * Rule turns one deserialized ROOT definition into a lookup table and a matching test. The
 * constructor calls BuildDataTable at once, so RuleTable holds one row per plus-code combination
 * before any caller can read it. OrderCode.GetPlusCodes later scans those rows by column position
 * and by the Value and NoItems names. IsThisCorrectRule is separate: it reads only the
 * material-code rule, and uses IndexCharacterWrapper and OnePossibility as short-lived holders for
 * the positions that one multi-position value must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Rules.Helpers
{
    /// <summary>
    /// One rule definition, plus a table that expands its plus-code items into one row per
    /// combination of position values.
    /// </summary>
    public class Rule
    {
        /// <summary>
        /// This is both the number of position columns and the exact order-code length
        /// IsThisCorrectRule accepts, so every CharNo in the rule data is expected to lie in 1..18,
        /// matching columns C1..C18.
        /// </summary>
        private const int NUMBER_OF_CHARS = 18;

        public ROOT ROOT { get; private set; }
        public DataTable RuleTable { get; private set; }
        /// <summary>
        /// BuildDataTable and OrderCode.GetPlusCodes both read these names through the properties,
        /// so they always agree on the result column and the always-match column.
        /// </summary>
        public string ValueColumnName 
        {
            get { return "Value"; }
        }
        public string NoItemsColumnName 
        {
            get { return "NoItems"; }
        }

        /// <summary>
        /// ROOT must already be populated, because BuildDataTable enumerates ROOT.SelecticaIDs
        /// during construction. RuleTable is complete as soon as the object exists and is not
        /// rebuilt afterwards.
        /// </summary>
        public Rule(ROOT ROOT)
        {
            this.ROOT = ROOT;

            this.BuildDataTable();
        }

        /// <summary>
        /// Any C column that no item names stays DBNull. OrderCode.GetPlusCodes reads DBNull as an
        /// empty string and skips it, so unnamed positions act as wildcards for that row.
        /// </summary>
        private void BuildDataTable()
        {
            DataTable table = new DataTable();

            // Columns C1..C18 are named by 1-based position, then Value and NoItems are added.
            // GetPlusCodes relies on this order.
            for (int i = 0; i < NUMBER_OF_CHARS; i++)
            {
                table.Columns.Add("C"+(i+1).ToString(), typeof(string));
            }

            table.Columns.Add(this.ValueColumnName, typeof(String));
            table.Columns.Add(this.NoItemsColumnName, typeof(Boolean));

            foreach (SelecticaID id in this.ROOT.SelecticaIDs)
            {
                // An entry with no items gets a row flagged NoItems, which matches every code.
                if (id.Items == null)
                {
                    DataRow row = table.NewRow();

                    row[this.ValueColumnName] = id.Value;
                    row[this.NoItemsColumnName] = true;

                    table.Rows.Add(row);
                }
                else
                {
                    List<CharNumberValuePairs[]> arrays = new List<CharNumberValuePairs[]>();

                    foreach (Item item in id.Items)
                    {
                        ItemWrapper wrapper = new ItemWrapper(item);

                        arrays.Add(wrapper.Pairs);
                    }

                    List<DataRow> rows = new List<DataRow>();

                    // Each item contributes its alternative pairs, and every combination becomes
                    // one row. Items with 2 and 3 alternatives give 6 rows.
                    object[][] products = this.GetCartesianProduct(arrays.ToArray());

                    // arrays.ToArray() is a CharNumberValuePairs[][], which passes as object[][]
                    // through array covariance. That is why each atom is cast back below.
                    foreach (object[] row in products)
                    {
                        DataRow dataRow = table.NewRow();

                        dataRow[this.ValueColumnName] = id.Value;
                        dataRow[this.NoItemsColumnName] = false;

                        foreach (object atom in row)
                        {
                            CharNumberValuePairs pair = (CharNumberValuePairs)atom;

                            // If two items of one SelecticaID name the same position, the later
                            // item's value overwrites the earlier one in that cell.
                            foreach (int charNumber in pair.Pairs.Keys)
                            {
                                dataRow["C"+charNumber.ToString()] = pair.Pairs[charNumber];
                            }
                        }

                        rows.Add(dataRow);
                    }

                    foreach (DataRow row in rows)
                    {
                        table.Rows.Add(row);
                    }
                }
            }

            this.RuleTable = table;


        }

        /// <summary>
        /// Enumerates all combinations with an odometer over ndx, advancing the lowest index that
        /// can still move. Row count is the product of the lengths, and one empty array gives 0
        /// rows.
        /// </summary>
        private object[][] GetCartesianProduct(object[][] atomsArray)
        {
            int N = atomsArray.Length;

            int nLines = 1;

            foreach (object[] array in atomsArray)
            {
                nLines *= array.Length;
            }

            // With arrays of lengths 2 and 3, nLines is 6 and the rows come out as index pairs
            // (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), so the first array varies fastest.
            object[][] result = new object[nLines][];

            int[] ndx = new int[N];
            ndx.Initialize();

            int current = 0;

            for (int resultNdx = 0; resultNdx < nLines; resultNdx++)
            {
                object[] newLine = new object[N];
                for (int j = 0; j < N; j++)
                {
                    // ndx[j] always stays within atomsArray[j], because a digit only advances
                    // while it is below its array's last index.
                    newLine[j] = atomsArray[j][ndx[j]];
                }
                result[resultNdx] = newLine;

                // When the current digit is full, it finds the next one that can advance, resets
                // the lower digits and resumes from 0.
                if (ndx[current] < atomsArray[current].Length - 1)
                {
                    ndx[current]++;
                }
                else
                {
                    // After the last row every digit is at its maximum, so current walks to N and
                    // the guard below makes no further change. The outer loop ends on its own
                    // count at the same step.
                    while (current < N && ndx[current] >= atomsArray[current].Length - 1)
                    {
                        current++;
                    }

                    if (current < ndx.Length)
                    {
                        if (ndx[current] < atomsArray[current].Length - 1)
                        {
                            for (int i = 0; i < current; i++)
                            {
                                ndx[i] = 0;
                            }

                            ndx[current]++;

                            current = 0;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses a rule by the material-code characters: a code is accepted only when it has
        /// length 18 and every OrderingCodeChars item matches.
        /// </summary>
        public bool IsThisCorrectRule(string orderCode)
        {
            // A null orderCode throws here, and any length other than 18 is rejected before the
            // items are read. With no OrderingCodeChars items at all, every 18-character code is
            // accepted.
            if (orderCode.Length != NUMBER_OF_CHARS)
            {
                return false;
            }

            // Items are combined with AND: the first item that fails returns false at once.
            foreach (Item item in this.ROOT.Rules.MaterialCodeRule.OrderingCodeChars.Items)
            {
                ItemWrapper wrapper = new ItemWrapper(item);

                if (wrapper.CharNumbers.Length > 1)
                {
                    List<OnePossibility> possibilities = new List<OnePossibility>();

                    // A multi-position item passes when at least one of its values matches on all
                    // its positions. With no values it has no possibilities and fails. For CharNo
                    // "1,2" with values "AB" and "CD", a code starting "CD" passes on the second
                    // possibility.
                    foreach (string value in wrapper.Values)
                    {
                        // Each value of a multi-position item must have one character per
                        // position, otherwise this throws instead of returning false.
                        if (wrapper.CharNumbers.Length == value.Length)
                        {
                            OnePossibility possibility = new OnePossibility();

                            for (int i = 0; i < wrapper.CharNumbers.Length; i++)
                            {
                                // CharNo numbers are 1-based, so position 1 is stored as index 0.
                                int ndx = wrapper.CharNumbers[i] - 1;

                                possibility.Wrappers.Add(new IndexCharacterWrapper(ndx, value[i]));
                            }

                            possibilities.Add(possibility);
                        }
                        else
                        {
                            throw new Exception("OrderingCodeChars Item (CharNo=" + item.CharNo + ", Value=" + item.Value + ") length mismatch!");
                        }
                    }

                    bool ok = false;

                    foreach (OnePossibility possibility in possibilities)
                    {
                        bool localOk = true;

                        foreach (IndexCharacterWrapper wrapperItem in possibility.Wrappers)
                        {
                            if (orderCode[wrapperItem.Index].ToString() != wrapperItem.Character.ToString())
                            {
                                localOk = false;
                                break;
                            }
                        }

                        if (localOk)
                        {
                            ok = true;
                            break;
                        }
                    }

                    if (!ok)
                    {
                        return false;
                    }
                }
                else
                {
                    int ndx = wrapper.CharNumbers[0] - 1;

                    // A comma in Value means any of the listed single characters is accepted at
                    // this position.
                    if (item.Value.Contains(","))
                    {
                        bool ok = false;
                        foreach (string itemValue in wrapper.Values)
                        {
                            // An out-of-range position fails the whole item on the first value
                            // instead of trying the rest.
                            if (ndx >= 0 && ndx < orderCode.Length)
                            {
                                if (orderCode[ndx].ToString() == itemValue)
                                {
                                    ok = true;
                                    break;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }

                        if (!ok)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (ndx >= 0 && ndx < orderCode.Length)
                        {
                            // The whole Value string is compared with one character, so a
                            // multi-character Value without a comma can never match. For CharNo
                            // "5" and Value "A", orderCode[4] must be 'A'.
                            if (orderCode[ndx].ToString() != item.Value)
                            {
                                return false;
                            }
                        }
                        else
                        {
                           return false;
                        }
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Pairs a 0-based order-code index with the character expected there; both are fixed at
    /// construction.
    /// </summary>
    internal class IndexCharacterWrapper
    {
        public int Index { get; private set; }
        public char Character { get; private set; }
    
        public IndexCharacterWrapper(int index, char character)
        {
            this.Index = index;
            this.Character = character;
        }
    }

    /// <summary>
    /// Holds one candidate value of a multi-position item. IsThisCorrectRule counts it as matching
    /// only when every wrapper's index holds its character.
    /// </summary>
    internal class OnePossibility
    {
        /// <summary>
        /// The list is created inline and exposed without a setter, so Wrappers is never null and
        /// callers add to this same list.
        /// </summary>
        private List<IndexCharacterWrapper> _wrappers = new List<IndexCharacterWrapper>();
        public List<IndexCharacterWrapper> Wrappers
        {
            get { return this._wrappers; }
        }
    }
}
