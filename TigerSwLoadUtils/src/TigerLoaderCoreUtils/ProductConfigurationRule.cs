/*
 * Holds one product configuration rule: a code pattern, a list of values and a display text. It is
 * parsed from, or rendered to, a line of the form CODE="V1;V2"="TEXT". IsMatch decides whether a
 * given code fits the pattern. Order codes use a fixed-length compare in which '*' stands for one
 * character. Other codes are routed, by the wildcards the rule code contains, to an exact, a '?',
 * a leading or trailing '*', or a mixed compare. Values can be read and set as a list or as one
 * semicolon-joined string. Most methods rethrow errors as new exceptions that keep only the
 * original message, prefixed with their own text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerLoaderCoreUtils
{
    public class ProductConfigurationRule
    {
        private string m_code = string.Empty;
        /// <summary>
        /// The Values getter returns this live list, so callers that change it change the rule.
        /// </summary>
        private List<string> m_values = new List<string>();
        private string m_GUIName = string.Empty;

        /// <summary>
        /// Records which wildcard characters the rule code contains, which selects the compare that
        /// IsMatch uses.
        /// </summary>
        enum SpecialMatchingChars
        {
            None,
            QuestionMark,
            Asterisk,
            QuestionMarkAndAsterisk
        };

        public ProductConfigurationRule(string productConfigurationRule)
        {
            ParseProductConfigurationRule(productConfigurationRule);
        }

        /// <summary>
        /// Starts with fixed texts, which ProductConfigurationRuleLine renders as
        /// Code="Values"="Comment".
        /// </summary>
        public ProductConfigurationRule()
        {
            m_code = "Code";
            m_values.Add("Values");
            m_GUIName = "Comment";
        }

        //**********************
        //Method: ParseProductConfigurationRule
        //Description: Parses the product configuration rule.
        //             Pattern is like  CODE="VALUES"="GUINAME"
        //             For example:
        //             DT12*="VariantCode133D=¤¤VariantCodeJAM"="This is the awesome GUI"
        //**********************
        private void ParseProductConfigurationRule(string productConfigurationRule)
        {
            try
            {
                //getting the position of separator
                int posOfSeparator = productConfigurationRule.IndexOf('=');

                // Only the first '=' separates the code, so the code itself cannot contain '='.
                if (posOfSeparator == -1)
                {
                    throw new Exception("Product configuration rule is not valid. Equal character not found.");
                }
                
                //setting the argument1
                m_code = productConfigurationRule.Substring(0, posOfSeparator);

                //setting the argument2 & 3 to one string
                string restOfProductConfigurationRule = productConfigurationRule.Substring(posOfSeparator + 1, productConfigurationRule.Length - (posOfSeparator + 1));

                //pattern of arguments is like  CODE="VALUES"="GUINAME"
                List<string> arguments = new List<string>();

                string argument = string.Empty;
                // Walks the text after the code, for example "v1;v2"="Gui". Quote characters are
                // never copied, and a quote followed by =" closes the current argument. x++ steps
                // onto the '=', and the loop increment steps onto the opening quote of the next
                // argument. This yields v1;v2 and then Gui.
                for (int x = 0; x < restOfProductConfigurationRule.Length; x++)
                {
                    if (restOfProductConfigurationRule[x].Equals('"'))
                    {
                        // Reading x + 1 and x + 2 needs two more characters after the quote;
                        // otherwise an index exception ends up in the catch below.
                        if (restOfProductConfigurationRule[x + 1].Equals('='))
                        {
                            if (restOfProductConfigurationRule[x + 2].Equals('"'))
                            {
                                arguments.Add(argument);
                                argument = string.Empty;
                                x++; //increasing one more, because x is increasing also with continue; command 
                            }
                        }
                    }
                    else
                    {
                        argument += restOfProductConfigurationRule[x];
                    }

                    // The last argument ends one character before the end of the text, because the
                    // final character is taken to be its closing quote and is never visited.
                    if (x == restOfProductConfigurationRule.Length - 1-1) //due the " at the end of the line. Because there is not one more equal sign after that
                    {
                        arguments.Add(argument);
                        break;
                    }
                }

                // A rule with a missing or extra =" separator fails here. For example, CODE="V"
                // yields one argument, and CODE= yields none.
                if (arguments.Count != 2)
                {
                    throw new Exception("Found " + arguments.Count.ToString() + " arguments, expecting 2");
                }

                //setting the argument2
                m_values = GetArgumentValues(arguments[0]);

                //setting the argument3
                m_GUIName = arguments[1];
            }
            catch (Exception err)
            {
                throw new Exception("Failed to parse product configuration rule. " + err.Message);
            }
        }

        //**********************
        //Method: GetArgumentValues
        //Description: Gets values from the values argument
        //**********************
        private List<string> GetArgumentValues(string argument)
        {
            try
            {
                List<string> valueList = new List<string>();
                string value = string.Empty;
                // Unlike SetValues, a trailing ';' adds no empty value, and an empty argument
                // gives an empty list. "a;;b" gives a, an empty value and b, while "a;" gives just
                // a.
                for (int x = 0; x < argument.Length; x++)
                {
                    if (argument[x].Equals(';'))
                    {
                        valueList.Add(value);
                        value = string.Empty;
                        continue;
                    }
                    else
                    {
                        value += argument[x];
                        if (x == argument.Length - 1) //end of the line
                        {
                            valueList.Add(value);
                        }
                    }
                }

                return valueList;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to get argument values. " + err.Message);
            }
        }

        //**********************
        //Method: IsUsingSpecialChars
        //Description: Checks what kind of characters does code contain if the are any and returns the result as an enum.
        //**********************
        private SpecialMatchingChars IsUsingSpecialChars()
        {
            try
            {
                // '?' is checked first, so a code with both wildcards gets the mixed category.
                if (m_code.Contains("?")) //can also contain asterisk
                {
                    if (m_code.Contains("*"))
                    {
                        return SpecialMatchingChars.QuestionMarkAndAsterisk;    
                    }

                    return SpecialMatchingChars.QuestionMark;
                }
                else if (m_code.Contains("*"))
                {
                    return SpecialMatchingChars.Asterisk;
                }

                return SpecialMatchingChars.None;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to check if code is using special characters. " + err.Message);
            }
        }

        //**********************
        //Method: RegularCompare
        //Description: A regular compare, returns true if match otherwise false.
        //**********************
        private bool RegularCompare(string code)
        {
            try
            {
                // Case-sensitive ordinal equality, and a null code gives false.
                if (m_code.Equals(code))
                {
                    return true;
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to execute regular compare. " + err.Message);
            }
        }

        //**********************
        //Method: AsteriskCompare
        //Description: A compare for codes which contains asterisk, returns true if match otherwise false.
        //**********************
        private bool AsteriskCompare(string code)
        {
            try
            {
                // Index into code, used when matching backwards from its end.
                int position = code.Length - 1;
                // The code holds at least every character of the rule but the '*'.
                if (code.Length < m_code.Length - 1)
                {
                    return false;
                }
                // A leading '*' makes a suffix match. Rule *12 against AB12 compares 2 with 2,
                // then 1 with 1, from the right and succeeds. Any later '*' in the rule is
                // compared as a literal character. The rule * on its own runs no loop step and
                // matches every code.
                if (m_code[0].Equals('*')) //beginning of the match
                {
                    for (int x = m_code.Length - 1; x > 0; x--)
                    {
                        // Indexes code from its last character down.
                        if (!m_code[x].Equals(code[position]))
                        {
                            return false;
                        }
                        position--;

                        // Reached when code is exactly one character shorter than the rule, as
                        // with 12 against *12, once all of code has been matched.
                        if (position == -1)
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else if (m_code[m_code.Length - 1].Equals('*')) //end of the match
                {
                    // A trailing '*' makes a prefix match: DT12* accepts DT12 and DT123 but not
                    // DT1X3.
                    for (int x = 0; x < m_code.Length - 1; x++)
                    {
                        if (!m_code[x].Equals(code[x]))
                        {
                            return false;
                        }

                        if (x == code.Length - 1)
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else if (m_code.Length == 18)
                {
                    // A rule whose '*' is neither first nor last returns false when the rule code
                    // has 18 characters and throws below at any other length.
                    return false;
                }

                throw new Exception("Asterisk character is allowed only in the start of the value or in the end of the value. Not in the middle.");
            }
            catch (Exception err)
            {
                throw new Exception("Failed to execute code asterisk compare. " + err.Message);
            }
        }

        //**********************
        //Method: QuestionMarkCompare
        //Description: A compare for codes which contains question mark, returns true if match otherwise false.
        //**********************
        private bool QuestionMarkCompare(string code)
        {
            try
            {
                // '?' stands for exactly one character, so the lengths must agree. DT?2 matches
                // DT12 and DTX2 but not DT2.
                if (m_code.Length != code.Length)
                {
                    return false;
                }

                for (int x = 0; x < m_code.Length; x++)
                {
                    if (!m_code[x].Equals('?'))
                    {
                        if (!m_code[x].Equals(code[x]))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to execute question mark compare. " + err.Message);
            }
        }

        //**********************
        //Method: HybridCompare
        //Description: A compare for codes which contains question mark and asterisk, returns true if match otherwise false.
        //**********************
        private bool HybridCompare(string code)
        {
            try
            {
                int position = code.Length - 1;
                // The code holds at least every character of the rule but the '*'.
                if (code.Length < m_code.Length - 1)
                {
                    return false;
                }
                if (m_code[0].Equals('*')) //beginning of the match
                {
                    for (int x = m_code.Length - 1; x > 0; x--)
                    {
                        // Same suffix match as AsteriskCompare, except that a '?' in the rule
                        // accepts any character at its position.
                        if (!m_code[x].Equals('?') && !m_code[x].Equals(code[position]))
                        {
                            return false;
                        }
                        position--;

                        if (position == -1)
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else if (m_code[m_code.Length - 1].Equals('*')) //end of the match
                {
                    for (int x = 0; x < m_code.Length - 1; x++)
                    {
                        // A '?' accepts any character and skips the end-of-code check. AB?*
                        // accepts ABX, and it also accepts AB through the early return at B.
                        if (!m_code[x].Equals('?'))
                        {
                            if (!m_code[x].Equals(code[x]))
                            {
                                return false;
                            }
                            if (x == code.Length - 1)
                            {
                                return true;
                            }
                        }
                    }
                    return true;
                }

                // Reached when the rule's '*' is neither its first nor its last character.
                throw new Exception("Asterisk character is allowed only in the start of the value or in the end of the value. Not in the middle.");
            }
            catch (Exception err)
            {
                throw new Exception("Failed to execute hybrid compare. " + err.Message);
            }
        }

        //**********************
        //Method: OrderCodeCompare
        //Description: A compare for order codes, returns true if match otherwise false.
        //**********************
        private bool OrderCodeCompare(string code)
        {
            // Order codes use '*' as a one-character wildcard and compare '?' literally. AB**
            // matches AB12 but not AB1.
            if (m_code.Equals(code))
            {
                return true;
            }
            else if(m_code.Length != code.Length)
            {
                return false;
            }

            for (int x = 0; x < m_code.Length; x++)
            {
                if (!m_code[x].Equals('*'))
                {
                    if (!m_code[x].Equals(code[x]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //**********************
        //Method: GetValuesAsOneString
        //Description: Gets values as one string, values are separated with semicolons
        //**********************
        private string GetValuesAsOneString()
        {
            try
            {
                string allValues = string.Empty;

                // Joins with ';' and adds no trailing separator, so an empty list gives an empty
                // string.
                for (int x = 0; x < m_values.Count; x++)
                {
                    allValues += m_values[x];

                    if (x < m_values.Count - 1)
                    {
                        allValues += ";";
                    }
                }

                return allValues;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to get values as one string. " + err.Message);
            }
        }

        //**********************
        //Method: SetValues
        //Description: Parses one string which contains all values. Values are separated with semicolons. Then splits values to a list.
        //**********************
        private void SetValues(string allValues)
        {
            try
            {
                // Clears the current list in place, so anyone holding the list returned by Values
                // sees the new content.
                m_values.Clear();
                char[] delimiters = new char[] { ';' };
                // String.Split keeps empty entries. "" gives one empty value, and "a;" gives a and
                // an empty value, unlike the parser's GetArgumentValues.
                string[] valueArray = allValues.Split(delimiters);

                foreach (string value in valueArray)
                {
                    m_values.Add(value);
                }
            }
            catch (Exception err)
            {
                throw new Exception("Failed to parse values from one string. " + err.Message);
            }
        }

        //**********************
        //Method: GetWholeProductConfigurationRule
        //Description: Builds whole product configuration rule in format ARG1="ARG2"="ARG3"
        //**********************
        private string GetWholeProductConfigurationRule()
        {
            try
            {
                string productConfigurationRuleLine = string.Empty;
                // Produces the same shape the constructor parses. Code AB with values v1, v2 and
                // text Gui gives AB="v1;v2"="Gui".
                productConfigurationRuleLine += m_code + "=\"";

                for (int x = 0; x < m_values.Count; x++)
                {
                    productConfigurationRuleLine += m_values[x];

                    if (x < m_values.Count - 1)
                    {
                        productConfigurationRuleLine += ";";
                    }
                }

                productConfigurationRuleLine += "\"=\"" + m_GUIName + "\"";

                return productConfigurationRuleLine;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to build product configuration rule. " + err.Message);
            }
        }
    
        //**********************
        //Method: IsMatch
        //Description: Checks if given code matches values of product configuration rules manager
        //**********************
        public bool IsMatch(string code, bool codeIsOrderCode)
        {
            try
            {
                // Order codes skip the wildcard check and always use OrderCodeCompare.
                if (codeIsOrderCode)
                {
                    return OrderCodeCompare(code);
                }

                // Errors arrive with stacked prefixes, for example: Failed to check if the code
                // was match. Failed to execute code asterisk compare. Asterisk character is
                // allowed only ...
                switch (IsUsingSpecialChars())
                {
                    case SpecialMatchingChars.Asterisk:
                        return AsteriskCompare(code);
                    case SpecialMatchingChars.QuestionMark:
                        return QuestionMarkCompare(code);
                    case SpecialMatchingChars.QuestionMarkAndAsterisk:
                        return HybridCompare(code);
                    case SpecialMatchingChars.None:
                        return RegularCompare(code);
                    default:
                        throw new Exception("IsUsingSpecialChars returned unexpected value.");
                }
            }
            catch (Exception err)
            {
                throw new Exception("Failed to check if the code was match. " + err.Message);
            }
        }

        public string ProductConfigurationRuleLine
        {
            get { return GetWholeProductConfigurationRule(); }
        }

        public string Code
        {
            get
            {
                return m_code;
            }
            set
            {
                m_code = value;
            }
        }

        public List<string> Values
        {
            get
            {
                return m_values;
            }
            set
            {
                // Stores the given reference, so later changes made through either the caller's
                // reference or the rule affect the rule.
                m_values = value;
            }
        }

        /// <summary>
        /// Round-trips through GetValuesAsOneString and SetValues. A value containing ';' splits
        /// into several values when set back.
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
            get
            {
                return m_GUIName;
            }
            set
            {
                m_GUIName = value;
            }
        }
    }
}
