/*
 * Validates one order code against a rule set and reports the problems it finds. The constructor
 * builds one OrderCodeCharacter for each position, or group of positions, that has
 * allowed-character items in the rule's ROOT. Each character checks itself against those items as
 * they are added. ValidateOrderCode then runs the ValidationRules, but only when every character
 * passed, and records a pass or fail on the matching group in ValidationGroupManager. Valid,
 * ValidationReport and PlusCodes are recomputed from this state on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class OrderCode
    {
        public string Code { get; private set; }
        public List<OrderCodeCharacter> Characters { get; set; }
        public ValidationGroupManager ValidationGroupManager { get; private set; }
        public Rule Rule { get; private set; }

        /// <summary>
        /// Both arguments are required and throw a plain Exception when null or empty. The group
        /// manager must exist before ValidateOrderCode runs, because that method writes its results
        /// into the groups. Character initialization must also come before validation, because
        /// validation reads AllowedCharsCheckPassed from the characters.
        /// </summary>
        public OrderCode(string orderCode, Rule rule)
        {
            if (!string.IsNullOrEmpty(orderCode))
            {
                this.Code = orderCode;
            }
            else
            {
                throw new Exception("Order code parameter cannot be null or empty string!");
            }

            if (rule != null)
            {
                this.Rule = rule;
                this.ValidationGroupManager = new ValidationGroupManager(this.Code, this.Rule.ROOT.Rules.ValidationRules);
            }
            else
            {
                throw new Exception("Rule parameter can not be null!");
            }

            this.InitializeOrderCodeChars();
            this.ValidateOrderCode();
        }

        /// <summary>
        /// Walks the 1-based positions in order and skips any position already covered by an
        /// earlier multi-position character. For example, with code "AB3" and an allowed item
        /// CharNo "1,2", Value "AB", position 1 creates a character with Indexes "1,2" and
        /// Characters "AB", and it passes. Position 2 is then skipped because GetOrderCodeCharacter
        /// finds "2" in "1,2".
        /// </summary>
        private void InitializeOrderCodeChars()
        {
            this.Characters = new List<OrderCodeCharacter>();

            for (int i = 0; i < this.Code.Length; i++)
            {
                if (!this.OrderCodeCharInitialized((i + 1).ToString()))
                {
                    string index = (i + 1).ToString();
                    List<Item> allowedCharacterItems = this.GetAllowedCharsitems(index);

                    OrderCodeCharacter orderCodeCharacter = null;

                    foreach (Item allowedCharacterItem in allowedCharacterItems)
                    {
                        ParsedItem parsedItem = new ParsedItem(allowedCharacterItem);

                        // Only the first matching item decides the character's Indexes and the
                        // text taken from the code. Later items for the same position are only
                        // added as alternative allowed values.
                        if(orderCodeCharacter == null)
                        {
                            StringBuilder sbCharacters = new StringBuilder();
                            foreach (int charNumber in parsedItem.ParsedValue.Keys)
                            {
                                // ParsedValue keys are 1-based positions, so each one is shifted
                                // to index the code string.
                                sbCharacters.Append(this.Code[charNumber - 1].ToString());
                            }

                            orderCodeCharacter = new OrderCodeCharacter(allowedCharacterItem.CharNo, sbCharacters.ToString());
                        }

                        orderCodeCharacter.AddAllowedCharacters(parsedItem);
                    }

                    // A position with no allowed-chars item leaves orderCodeCharacter null; it is
                    // not added, so that position is not checked.
                    if (orderCodeCharacter != null)
                    {
                        this.Characters.Add(orderCodeCharacter);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by substring on each character's Indexes text, not by parsing the numbers.
        /// </summary>
        private bool OrderCodeCharInitialized(string index)
        {
            OrderCodeCharacter orderCodeChar = this.GetOrderCodeCharacter(index);

            if (orderCodeChar != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires every character to have passed and every group to hold true. A group still at
        /// null, which happens when ValidateOrderCode returned early, counts as invalid.
        /// </summary>
        private bool IsOrderCodeValid()
        {
            foreach (OrderCodeCharacter orderCodeChar in this.Characters)
            {
                if (!orderCodeChar.Valid)
                {
                    return false;
                }
            }

            foreach (string key in this.ValidationGroupManager.ValidationGroups.Keys)
            {
                ValidationGroup validationGroup = this.ValidationGroupManager.ValidationGroups[key];

                if (validationGroup.Ok == null)
                {
                    return false;
                }
                else if (!validationGroup.Ok.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If any character failed, no group is touched, so all groups stay null.
        /// </summary>
        private void ValidateOrderCode()
        {
            foreach (OrderCodeCharacter orderCodeChar in this.Characters)
            {
                if (!orderCodeChar.AllowedCharsCheckPassed)
                {
                    return;
                }
            }

            // A rule passes when at least one of its lines matches completely. A line matches when
            // each of its items matches at least one of its values.
            foreach (ValidationRule validationRule in this.Rule.ROOT.Rules.ValidationRules)
            {
                bool ok = false;

                foreach (RuleLine ruleLine in validationRule.RuleLines)
                {
                    int lineOkParts = 0;
                    foreach (Item item in ruleLine.Items)
                    {
                        int[] indexes = ItemUtils.GetCharacterNumbers(item.CharNo);
                        string[] values = ItemUtils.GetValues(item.Value);

                        // For a multi-position item, the i-th character of a value is compared
                        // with the code at the i-th listed position. For example, with CharNo
                        // "3,4" and values "12" and "34", code "AB34" fails on "12" at '1' vs '3',
                        // then matches "34".
                        if (item.CharNo.Contains(","))
                        {
                            foreach (string value in values)
                            {
                                bool partOk = true;
                                for (int i = 0; i < value.Length; i++)
                                {
                                    if (this.Code[indexes[i] - 1] != value[i])
                                    {
                                        partOk = false;
                                        break;
                                    }
                                }

                                if (partOk)
                                {
                                    lineOkParts++;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (string value in values)
                            {
                                if (this.Code[indexes[0] - 1].ToString() == value)
                                {
                                    lineOkParts++;
                                    break;
                                }
                            }
                        }
                    }

                    // Counting matched items against the item count means a single unmatched item
                    // rejects the whole line.
                    if (lineOkParts == ruleLine.Items.Length)
                    {
                        this.ValidationGroupManager.SetGroupOk(validationRule, true);
                        ok = true;
                        break;
                    }
                }

                if (!ok)
                {
                    this.ValidationGroupManager.SetGroupOk(validationRule, false);
                }
            }
        }

        private OrderCodeCharacter GetOrderCodeCharacter(string index)
        {
            foreach (OrderCodeCharacter orderCodeChar in this.Characters)
            {
                if (orderCodeChar.Indexes.Contains(index))
                {
                    return orderCodeChar;
                }
            }

            return null;
        }

        /// <summary>
        /// Failing characters come first, separated by blank lines. Groups follow under a single
        /// header, and only groups explicitly set to false are listed. Groups still at null add
        /// nothing.
        /// </summary>
        private string GetValidationReport()
        {
            StringBuilder sbReport = new StringBuilder();

            // Do character by character report
            foreach(OrderCodeCharacter orderCodeChar in this.Characters)
            {
                if (!orderCodeChar.Valid)
                {
                    if (!string.IsNullOrEmpty(sbReport.ToString()))
                    {
                        sbReport.AppendLine(Environment.NewLine);
                    }

                    sbReport.Append(orderCodeChar.ValidationReport);
                }
            }

            // Do group by group report
            if (this.ValidationGroupManager.ValidationGroups != null && this.ValidationGroupManager.ValidationGroups.Keys.Count > 0)
            {
                bool headerAdded = false;

                int i = 1;

                foreach(string key in this.ValidationGroupManager.ValidationGroups.Keys)
                {
                    ValidationGroup item = this.ValidationGroupManager.ValidationGroups[key];

                    if (item.Ok != null)
                    {
                        if (!item.Ok.Value)
                        {
                            if (!headerAdded)
                            {
                                sbReport.AppendLine("Following index / value combinations are not valid:");
                                sbReport.AppendLine("");

                                headerAdded = true;
                            }

                            if (!string.IsNullOrEmpty(sbReport.ToString()))
                            {
                                sbReport.AppendLine("");
                            }

                            sbReport.AppendLine("\tGroup " + item.Rule.TestChars + ":");
                            sbReport.AppendLine("");

                            sbReport.Append(item.ValidationReport);

                            // The trailing blank line depends on the key's position among all
                            // groups, not among the failing ones.
                            if (i < this.ValidationGroupManager.ValidationGroups.Keys.Count)
                            {
                                sbReport.AppendLine("");
                            }
                        }
                    }

                    i = i + 1;
                }
            }

            return sbReport.ToString();
        }

        /// <summary>
        /// Every row whose NoItems column is true contributes its value without any check, and that
        /// column must hold a bool. For the other rows, each non-empty cell in the columns before
        /// the last two must equal the code character at the same 0-based column. For example,
        /// cells "A", "", "3" match code "AB3". DBNull cells give an empty string and are skipped.
        /// </summary>
        private List<string> GetPlusCodes()
        {
            List<string> plusCodes = new List<string>();

            foreach(System.Data.DataRow row in this.Rule.RuleTable.Rows)
            {
                bool plusCodeOk = true;

                if (!(bool)row[this.Rule.NoItemsColumnName])
                {
                    for (int i = 0; i < this.Rule.RuleTable.Columns.Count - 2; i++)
                    {
                        if (row[i] != null && !string.IsNullOrEmpty(row[i].ToString()))
                        {
                            // A position past the end of a shorter code matches no value.
                            if (i >= this.Code.Length || row[i].ToString() != this.Code[i].ToString())
                            {
                                plusCodeOk = false;
                            }
                        }
                    }
                }

                if (plusCodeOk)
                {
                    plusCodes.Add(row[this.Rule.ValueColumnName].ToString());
                }
            }

            return plusCodes;
        }

        /// <summary>
        /// Returns every allowed-chars item whose comma-separated CharNo lists this position, in
        /// the order they appear in ROOT. The pieces are compared as exact text, so spaces or
        /// leading zeros do not match.
        /// </summary>
        private List<Item> GetAllowedCharsitems(string charNo)
        {
            List<Item> items = new List<Item>();
            foreach (Item item in this.Rule.ROOT.AllowedChars)
            {
                string[] charNumbers;

                if (item.CharNo.Contains(","))
                {
                    charNumbers = item.CharNo.Split(',');
                }
                else
                {
                    charNumbers = new string[] { item.CharNo };
                }

                foreach (string charNumber in charNumbers)
                {
                    if (charNumber == charNo)
                    {
                        items.Add(item);
                        break;
                    }
                }
            }
            return items;
        }

        public bool Valid
        {
            get
            {
                return this.IsOrderCodeValid();
            }
        }

        public string ValidationReport
        {
            get
            {
                return this.GetValidationReport();
            }
        }

        public string MaterialCode
        {
            get
            {
                if (this.Rule != null)
                {
                    return this.Rule.ROOT.MaterialCode;
                }
                else
                {
                    throw new Exception("Can not get material code because SetRule method has not been called!");
                }
            }
        }

        public List<string> PlusCodes
        {
            get
            {
                return this.GetPlusCodes();
            }
        }
    }
}
