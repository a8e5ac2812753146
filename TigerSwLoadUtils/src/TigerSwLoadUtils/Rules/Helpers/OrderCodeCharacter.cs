/*
 * Holds one order-code position, or group of positions, together with the code text found there
 * and the allowed values collected for it. Each time an allowed value is added, the class checks
 * whether the code text equals one of the collected values. The first match sets the pass flag and
 * the description. Later matches are ignored.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class OrderCodeCharacter
    {
        /// <summary>
        /// Filled only through AddAllowedCharacters. The AllowedCharacters getter exposes the list
        /// itself.
        /// </summary>
        private List<ParsedItem> _allowedCharacters = new List<ParsedItem>();

        /// <summary>
        /// Raw CharNo text of the first item for this position, for example "1,2". It is used as is
        /// in reports and in substring lookups.
        /// </summary>
        public string Indexes { get; private set; }
        public string Characters { get; private set; }
        public string Description { get; private set; }
        public List<ParsedItem> AllowedCharacters
        {
            get { return this._allowedCharacters; }
        }
        public bool AllowedCharsCheckPassed { get; private set; }

        public OrderCodeCharacter(string indexes, string characters)
        {
            this.Indexes = indexes;

            this.Characters = characters;
            this.AllowedCharsCheckPassed = false;
        }

        /// <summary>
        /// Returns an empty string once the check has passed. When it has not, the text names the
        /// code text and positions and lists each allowed value as "value (description)" on its own
        /// tab-indented line, with no newline after the last one. The single-character and
        /// multi-character branches differ only in the wording of the first sentence.
        /// </summary>
        private string GetValidationReport()
        {
            StringBuilder sbReport = new StringBuilder();

            if (this.Characters.Length == 1)
            {
                if (!this.AllowedCharsCheckPassed)
                {
                    // Description is set only when a match occurs, so on a failing character it is
                    // normally empty and the parenthesised part is left out.
                    if (!string.IsNullOrEmpty(this.Description))
                    {
                        sbReport.Append("Character " + this.Characters + " at position " + this.Indexes + " (" + this.Description + ") is not allowed. ");
                    }
                    else
                    {
                        sbReport.Append("Character " + this.Characters + " at position " + this.Indexes + " is not allowed. ");
                    }

                    if (this._allowedCharacters.Count == 1)
                    {
                        sbReport.AppendLine("Allowed value would be ");
                    }
                    else
                    {
                        sbReport.AppendLine("Allowed values would be ");
                    }
                    sbReport.AppendLine("");

                    int i = 1;

                    foreach (ParsedItem parsedItem in this._allowedCharacters)
                    {
                        sbReport.Append("\t" + parsedItem.ToString());

                        if (i < this._allowedCharacters.Count)
                        {
                            sbReport.AppendLine("");
                        }

                        i = i + 1;
                    }
                }
            }
            else
            {
                if (!this.AllowedCharsCheckPassed)
                {
                    if (!string.IsNullOrEmpty(this.Description))
                    {
                        sbReport.Append("Characters " + this.Characters + " at position " + this.Indexes + " (" + this.Description + ") are not allowed. ");
                    }
                    else
                    {
                        sbReport.Append("Characters " + this.Characters + " at position " + this.Indexes + " are not allowed. ");
                    }

                    if (this._allowedCharacters.Count == 1)
                    {
                        sbReport.AppendLine("Allowed value would be ");
                    }
                    else
                    {
                        sbReport.AppendLine("Allowed values would be ");
                    }
                    sbReport.AppendLine("");

                    int i = 1;

                    foreach (ParsedItem parsedItem in this._allowedCharacters)
                    {
                        sbReport.Append("\t" + parsedItem.ToString());

                        if (i < this._allowedCharacters.Count)
                        {
                            sbReport.AppendLine("");
                        }

                        i = i + 1;
                    }
                }
            }

            return sbReport.ToString();
        }

        /// <summary>
        /// Rescans the whole list after each addition until one value equals Characters exactly.
        /// After that the flag never reverts, and the description of the first matching item is
        /// kept.
        /// </summary>
        public void AddAllowedCharacters(ParsedItem parsedItem)
        {
            this._allowedCharacters.Add(parsedItem);

            if (!this.AllowedCharsCheckPassed)
            {
                foreach (ParsedItem allowedChar in this._allowedCharacters)
                {
                    if (allowedChar.Value == this.Characters)
                    {
                        this.Description = allowedChar.Description;

                        this.AllowedCharsCheckPassed = true;

                        break;
                    }
                }
            }
        }

        public bool Valid
        {
            get
            {
                return this.AllowedCharsCheckPassed;
            }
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
