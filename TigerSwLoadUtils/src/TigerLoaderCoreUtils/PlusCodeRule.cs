/*
 * Holds one rule that maps a plus code pattern to a list of values and a display name, read from
 * and rebuilt into text of the form code="v1;v2"="name". The string constructor runs
 * ParsePlusCodeRule, which splits at the first '=', cuts the quoted remainder into its two parts
 * and splits the values on ';'. The parameterless constructor fills in placeholder text. IsMatch
 * checks a candidate code against the pattern and picks exact, '*', '?' or combined matching by
 * which wildcards the pattern holds. The properties expose the parts for editing, and
 * PlusCodeRuleLine turns the current state back into rule text.
 */
#region NAMESPACES

using System;
using System.Collections.Generic;

#endregion


namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Class for PlusCodeRule.
    /// </summary>
    public class PlusCodeRule
    {
        #region ENUMS

        /// <summary>
        /// This is the result of IsUsingSpecialChars, which IsMatch uses to pick a compare method.
        /// </summary>
        enum SpecialMatchingChars
        {
            None = 0,
            QuestionMark = 1,
            Asterisk = 2,
            QuestionMarkAndAsterisk = 3
        }

        #endregion


        #region VARIABLES

        private string m_plusCode = string.Empty;
        /// <summary>
        /// Kept in order. GetValuesAsOneString and GetWholePlusCodeRule join it back with ';'.
        /// </summary>
        private List<string> m_values = new List<string>();
        private string m_GUIName = string.Empty;

        #endregion


        #region CONSTRUCTORS

        public PlusCodeRule(string plusCodeRule)
        {
            ParsePlusCodeRule(plusCodeRule);
        }

        public PlusCodeRule()
        {
            // With these placeholders, PlusCodeRuleLine reads Pluscode="Values"="Comment".
            m_plusCode = "Pluscode";
            m_values.Add("Values");
            m_GUIName = "Comment";
        }

        #endregion


        #region PRIVATE METHODS

        private void ParsePlusCodeRule(string plusCodeRule)
        {
            try
            {
                // Splits at the first '=', so the code part cannot itself hold '=', while any
                // later '=' belongs to the values or the name. For example, 12*="A;B"="Name" gives
                // code 12*.
                int equalsPosition = plusCodeRule.IndexOf('=');
                if (equalsPosition == -1)
                {
                    throw new Exception("Plus code rule not valid. Equal character not found.");
                }

                m_plusCode = plusCodeRule.Substring(0, equalsPosition);

                // This is everything after that '=', for example "A;B"="Name" with its quotes.
                string allValuesAndGUIName = plusCodeRule.Substring((equalsPosition + 1), (plusCodeRule.Length - (equalsPosition + 1)));
                /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
                // Takes into account 4=2;228-5056=... e.g. "=" as plus code range or value:
                List<string> splitList = new List<string>();
                // Collects the characters of the current part. Quote characters themselves are
                // never added to it.
                string valuesOrGUI = string.Empty;
                for (int i = 0; i < allValuesAndGUIName.Length; i++)
                {
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////GET FIRST TWO PARTS=START////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    if (allValuesAndGUIName[i].Equals('"'))
                    {
                        // A quote ends a part only when it is followed by '=' and another quote. A
                        // bare '=' stays inside the part, and any other quote is dropped.
                        if (allValuesAndGUIName[i + 1].Equals('='))
                        {
                            // if we find an equals sign, there is a change that it is part of the value or a change that it marks the end of the part
                            if (allValuesAndGUIName[i + 2].Equals('"'))
                            {
                                // the equals sign actually marks the end of the part
                                splitList.Add(valuesOrGUI);
                                valuesOrGUI = string.Empty;
                                i++;
                                // i+2 contains double-quote -> continuing to the beginning of the for-loop -> i++ -> i+3
                            }
                        }
                    }
                    else
                    {
                        valuesOrGUI = valuesOrGUI + allValuesAndGUIName[i];
                    }

                    // if i was the last index -> means that the last part of the string was empty -> add last part to the list
                    if (i == (allValuesAndGUIName.Length - 1 - 1))
                    {
                        // The loop stops one position before the end and treats the last character
                        // as the closing quote of the name. Trace "A;B"="Name" (length 12):
                        // indexes 1 to 3 collect A;B, the quote at 4 followed by =" adds "A;B" and
                        // the loop resumes at 6, and indexes 7 to 10 collect Name, which is added
                        // at index 10.
                        splitList.Add(valuesOrGUI);
                        break;
                    }
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    ////////////////////////////////////GET FIRST TWO PARTS=END////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                    /////////////////////////////////////////////////////////////////////////////////////////////
                }
                /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
                if (splitList.Count != 2)
                {
                    // Exactly two parts are required, the value list and the name. Text with fewer
                    // or more "=" separators fails here.
                    throw new Exception("Found " + splitList.Count + " arguments, expecting 2");
                }

                // The values come from the first part split on ';', and the name is the second
                // part as it stands.
                m_values = GetArgumentValues(splitList[0]);
                m_GUIName = splitList[1];
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse plus code rule. " + ex.Message);
            }
        }

        private List<string> GetArgumentValues(string argument)
        {
            try
            {
                List<string> values = new List<string>();

                string value = string.Empty;
                // Splits on ';' by hand. "A;;B" gives A, an empty value and B. A trailing ';', as
                // in "A;", adds no empty last value. An empty argument gives an empty list.
                for (int i = 0; i < argument.Length; i++)
                {
                    if (argument[i].Equals(';'))
                    {
                        values.Add(value);
                        value = string.Empty;
                    }
                    else
                    {
                        value = value + argument[i];

                        // if last character -> add value
                        if (i == (argument.Length - 1))
                        {
                            values.Add(value);
                        }
                    }
                }

                return values;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get argument values. " + ex.Message);
            }
        }

        /// <summary>
        /// Tests only whether '?' or '*' occur anywhere in the code, not where they occur. The '*'
        /// compare methods check its position themselves.
        /// </summary>
        private SpecialMatchingChars IsUsingSpecialChars()
        {
            try
            {
                if (m_plusCode.Contains("?"))
                {
                    if (m_plusCode.Contains("*"))
                    {
                        return SpecialMatchingChars.QuestionMarkAndAsterisk;
                    }
                    else
                    {
                        return SpecialMatchingChars.QuestionMark;
                    }
                }
                else if (m_plusCode.Contains("*"))
                {
                    return SpecialMatchingChars.Asterisk;
                }
                else
                {
                    return SpecialMatchingChars.None;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to check if plus code rule is using special characters. " + ex.Message);
            }
        }

        private bool RegularCompare(string plusCode)
        {
            try
            {
                // Plain ordinal, case-sensitive string equality.
                if (m_plusCode.Equals(plusCode))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute regular compare. " + ex.Message);
            }
        }

        private bool AsteriskCompare(string plusCode)
        {
            try
            {
                int stringComparePosition = plusCode.Length - 1;
                // The candidate holds at least every character of the rule but the '*'.
                if (plusCode.Length < m_plusCode.Length - 1)
                {
                    return false;
                }
                // With a leading '*', the rest of the pattern must match the end of the candidate,
                // compared right to left. For *123 against 45123, 3, 2 and 1 match the last three
                // characters, the loop ends and the result is true. Against 45124 the first step
                // fails. A rule of just "*" skips the loop and matches any candidate.
                if (m_plusCode[0].Equals('*'))
                {
                    // The loop stops at i > 0, so the '*' itself is never compared.
                    for (int i = m_plusCode.Length - 1; i > 0; i--)
                    {
                        if (!m_plusCode[i].Equals(plusCode[stringComparePosition]))
                        {
                            return false;
                        }
                        else
                        {
                            stringComparePosition--;

                            // The candidate ran out with the pattern, the '*' standing for
                            // nothing, so *123 matches 123.
                            if (stringComparePosition == -1)
                            {
                                return true;
                            }
                        }
                    }
                    return true;
                }
                else if (m_plusCode[m_plusCode.Length - 1].Equals('*'))
                {
                    // With a trailing '*', each pattern character before it must equal the
                    // candidate character at the same index, so 123* matches both 12345 and 123.
                    for (int i = 0; i < (m_plusCode.Length - 1); i++)
                    {
                        if (!m_plusCode[i].Equals(plusCode[i]))
                        {
                            return false;
                        }
                        else
                        {
                            // Likewise with a trailing '*': 123* matches 123.
                            if (i == (plusCode.Length - 1))
                            {
                                // if we are in the last character of the plusCode and it is not false and * is the last
                                // character of our rule -> match found
                                return true;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    // A pattern whose '*' is neither first nor last lands here, so IsMatch throws
                    // for such a rule instead of returning false.
                    throw new Exception("Asterisk character is allowed only in the start of the value or in the end of the value. Not in the middle.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute asterisk compare. " + ex.Message);
            }
        }

        private bool QuestionMarkCompare(string plusCode)
        {
            try
            {
                // '?' stands for exactly one character, so the lengths must agree. 12?4 matches
                // 1234 and 12x4, but not 124 or 12345.
                if (m_plusCode.Length != plusCode.Length)
                {
                    return false;
                }

                for (int i = 0; i < m_plusCode.Length; i++)
                {
                    if (!m_plusCode[i].Equals('?'))
                    {
                        if (!m_plusCode[i].Equals(plusCode[i]))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute question mark compare. " + ex.Message);
            }
        }

        private bool HybridCompare(string plusCode)
        {
            try
            {
                int stringComparePosition = plusCode.Length - 1;
                // The candidate holds at least every character of the rule but the '*'.
                if (plusCode.Length < m_plusCode.Length - 1)
                {
                    return false;
                }
                // This is the same walk as AsteriskCompare, except that a '?' in the pattern
                // accepts any candidate character. For *1?3 against 9153, 3 matches 3, ? takes 5
                // and 1 matches 1, then the loop ends and returns true.
                if (m_plusCode[0].Equals('*'))
                {
                    // m_plusCode.Length - 1 == index of the last character == i=last character
                    for (int i = m_plusCode.Length - 1; i > 0; i--)
                    {
                        if (!(m_plusCode[i].Equals('?'))
                            && (!m_plusCode[i].Equals(plusCode[stringComparePosition])))
                        {
                            // if m_plusCode[i] is not * or ? and current m_plusCode[i] character is not equal to plusCode[stringComparePosition]
                            // -> means that there is not a match
                            return false;
                        }
                        else
                        {
                            stringComparePosition--;
                            if (stringComparePosition == -1)
                            {
                                // in this case we have reached the end of the m_plusCode array and it was successfully matched
                                return true;
                            }
                        }
                    }
                    return true;
                }
                else if (m_plusCode[m_plusCode.Length - 1].Equals('*'))
                {
                    // A prefix walk in which '?' positions are skipped without comparing, so 1?3*
                    // matches both 1x3y and 1x3.
                    for (int i = 0; i < (m_plusCode.Length - 1); i++)
                    {
                        if (!m_plusCode[i].Equals('?'))
                        {
                            if (!m_plusCode[i].Equals(plusCode[i]))
                            {
                                return false;
                            }
                            else
                            {
                                if (i == (plusCode.Length - 1))
                                {
                                    // if we are in the last character of the plusCode and it is not false and * is the last
                                    // character of our rule -> match found
                                    return true;
                                }
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    throw new Exception("Asterisk character is allowed only in the start of the value or in the end of the value. Not in the middle.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute hybrid compare. " + ex.Message);
            }
        }

        private string GetValuesAsOneString()
        {
            try
            {
                string allValues = string.Empty;

                // Joins the values with ';' between them and none at the end. [A, B] gives "A;B",
                // and an empty list gives an empty string.
                for (int i = 0; i < m_values.Count; i++)
                {
                    allValues += m_values[i];
                    if (i < (m_values.Count - 1))
                    {
                        allValues += ";";
                    }
                }

                return allValues;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get values as one string. " + ex.Message);
            }
        }

        private void SetValues(string allValues)
        {
            try
            {
                // Refills the existing list in place, so a list handed out earlier through Values
                // sees the change. string.Split keeps empty pieces, so "A;" gives A and an empty
                // value, and "" gives one empty value.
                m_values.Clear();

                char[] splitChars = { ';' };
                string[] splitList = allValues.Split(splitChars);
                foreach (string value in splitList)
                {
                    m_values.Add(value);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse values from one string. " + ex.Message);
            }
        }

        private string GetWholePlusCodeRule()
        {
            try
            {
                string plusCodeRule = string.Empty;

                // Rebuilds the text in the form ParsePlusCodeRule reads. Code 12*, values A and B
                // and name Box give 12*="A;B"="Box".
                plusCodeRule = plusCodeRule + m_plusCode + '=' + '"';

                for (int i = 0; i < m_values.Count; i++)
                {
                    plusCodeRule = plusCodeRule + m_values[i];
                    if (i < (m_values.Count - 1))
                    {
                        // if not last one, add the split character
                        plusCodeRule = plusCodeRule + ';';
                    }
                }

                plusCodeRule = plusCodeRule + '"' + '=' + '"' + m_GUIName + '"';

                return plusCodeRule;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to build plus code rule. " + ex.Message);
            }
        }

        #endregion


        #region PUBLIC METHODS

        /// <summary>
        /// Dispatches on which wildcards the pattern holds. The candidate is never scanned for
        /// wildcards, so a '*' or '?' in it is an ordinary character.
        /// </summary>
        public bool IsMatch(string plusCode)
        {
            try
            {
                switch (IsUsingSpecialChars())
                {
                    case SpecialMatchingChars.Asterisk:
                        return AsteriskCompare(plusCode);

                    case SpecialMatchingChars.QuestionMark:
                        return QuestionMarkCompare(plusCode);

                    case SpecialMatchingChars.QuestionMarkAndAsterisk:
                        return HybridCompare(plusCode);

                    case SpecialMatchingChars.None:
                        return RegularCompare(plusCode);

                    default:
                        throw new Exception("IsUsingSpecialChars returned unexpected value.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to check if the plus code was match. " + ex.Message);
            }
        }

        #endregion


        #region PROPERTIES

        /// <summary>
        /// Computed from the current fields on each read, so edits made through the other
        /// properties show up here.
        /// </summary>
        public string PlusCodeRuleLine
        {
            get
            {
                return GetWholePlusCodeRule();
            }
        }

        public string PlusCode
        {
            get { return m_plusCode; }
            set { m_plusCode = value; }
        }

        /// <summary>
        /// The setter stores the given list object, so later changes to that list change this rule.
        /// </summary>
        public List<string> Values
        {
            get { return m_values; }
            set { m_values = value; }
        }

        /// <summary>
        /// This is Values joined by ';'. Setting it splits the text and refills the existing list.
        /// </summary>
        public string ValuesAsOneString
        {
            get
            {
                return GetValuesAsOneString();
            }

            set
            {
                SetValues(value);
            }
        }

        public string GUIName
        {
            get { return m_GUIName; }
            set { m_GUIName = value; }
        }

        #endregion
    }
}
