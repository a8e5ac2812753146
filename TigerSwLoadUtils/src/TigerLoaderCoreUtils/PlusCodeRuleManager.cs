/*
 * Keeps one process-wide list of PlusCodeRule objects built from rule strings and answers which
 * rule applies to a given plus code. ParsePlusCodeRules appends one parsed rule per string and
 * then sets Active. GetPlusCodeRuleValues returns the values of the first rule whose pattern
 * matches, while GetPlusCodeRule finds a rule by its exact code text. Reset clears the rules and
 * Active together.
 */
#region NAMESPACES

using System;
using System.Collections.Generic;
using System.ComponentModel;

#endregion


namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Parses PlusCodeRules from tigerswload.exe -r argument. Has automatic plus code comparison.
    /// </summary>
    public static class PlusCodeRuleManager
    {
        #region VARIABLES

        /// <summary>
        /// BindingList raises list-changed events, so anything bound to PlusCodeRules sees adds and
        /// clears.
        /// </summary>
        private static BindingList<PlusCodeRule> m_plusCodeRules;
        private static bool m_active;
 
        #endregion


        #region CONSTRUCTOR

        static PlusCodeRuleManager()
        {
            m_plusCodeRules = new BindingList<PlusCodeRule>();
            m_active = false;
        }

        #endregion


        #region PUBLIC METHODS

        public static void ParsePlusCodeRules(List<string> plusCodeRules)
        {
            try
            {
                // Rules are appended after any already held. If one string fails to parse, the
                // rules before it in this call stay in the list and Active is not set.
                foreach (string plusCodeRule in plusCodeRules)
                {
                    m_plusCodeRules.Add(new PlusCodeRule(plusCodeRule));
                }

                m_active = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse plus code rules. " + ex.Message);
            }
        }

        public static List<string> GetPlusCodeRuleValues(string plusCode)
        {
            try
            {
                // Rules are tried in list order and the first match wins, so a broad pattern such
                // as * listed early takes every code. The rule's own Values list is returned, so
                // changes to it change the rule.
                foreach (PlusCodeRule plusCodeRule in m_plusCodeRules)
                {
                    if (plusCodeRule.IsMatch(plusCode))
                    {
                        return plusCodeRule.Values;
                    }
                }

                // When no rule matches, the result is a new empty list rather than null or an
                // exception.
                return new List<string>();
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get plus code rule values for plus code " + plusCode + ". " + ex.Message);
            }
        }

        public static PlusCodeRule GetPlusCodeRule(string plusCode)
        {
            try
            {
                foreach (PlusCodeRule plusCodeRule in m_plusCodeRules)
                {
                    // An exact text comparison of the stored pattern without wildcard matching, so
                    // the rule "12*" is found only by passing "12*".
                    if (plusCodeRule.PlusCode.Equals(plusCode))
                    {
                        return plusCodeRule;
                    }
                }

                throw new Exception("There is no plus code rule for plus code " + plusCode + " .");
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get plus code. " + ex.Message);
            }
        }

        public static void Reset()
        {
            try
            {
                m_plusCodeRules.Clear();
                m_active = false;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to reset PlusCodeRuleManager. " + ex.Message);
            }
        }

        #endregion


        #region PROPERTIES

        public static BindingList<PlusCodeRule> PlusCodeRules
        {
            get { return m_plusCodeRules; }
            // Replacing the list leaves Active unchanged.
            set { m_plusCodeRules = value; }
        }

        public static bool Active
        {
            get { return m_active; }
        }

        #endregion
    }
}
