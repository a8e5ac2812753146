/*
 * Keeps one process-wide list of product configuration rules in static fields and answers lookups
 * over it. ParseProductConfigurationRules appends parsed lines and sets Active, while Reset
 * empties the list and clears Active. The query methods walk the list in insertion order, calling
 * each rule's IsMatch or comparing its joined values. The list is a BindingList, so bound views
 * see additions and removals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerLoaderCoreUtils
{
    public static class ProductConfigurationRuleManager
    {
        private static BindingList<ProductConfigurationRule> m_productConfigurationRules = new BindingList<ProductConfigurationRule>();
        private static bool m_active = false;

        //**********************
        //Method: ParseProductConfigurationRules
        //Description: Parses product configuration rules and add them to the product configuration rules manager
        //**********************
        public static void ParseProductConfigurationRules(List<string> productConfigurationRules)
        {
            try
            {
                // Appends to the rules already held, so call Reset first to replace them. If a
                // line fails to parse, the earlier lines stay added and Active keeps its previous
                // value.
                foreach (string productConfigurationRuleLine in productConfigurationRules)
                {
                    m_productConfigurationRules.Add(new ProductConfigurationRule(productConfigurationRuleLine));
                }

                // Set even when the input list is empty.
                m_active = true;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to parse product configuration rules. " + err.Message);
            }
        }

        public static List<string> GetProductConfigurationRuleValues(string code, bool codeIsOrderCode)
        {
            try
            {
                List<string> selectedItems = new List<string>();
                
                // The values of every matching rule are concatenated in list order, with
                // duplicates kept. No match gives an empty list.
                foreach (ProductConfigurationRule productConfigurationRule in m_productConfigurationRules)
                {
                    if (productConfigurationRule.IsMatch(code, codeIsOrderCode))
                    {
                            selectedItems.AddRange(productConfigurationRule.Values);
                    }
                }

                return selectedItems;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to get product configuration rule values for code " + code + ". " + err.Message);
            }
        }

        public static BindingList<ProductConfigurationRule> GetProductConfigurationRules(string valuesAsOneString)
        {
            try
            {
                BindingList<ProductConfigurationRule> rules = new BindingList<ProductConfigurationRule>();

                foreach (ProductConfigurationRule productConfigurationRule in m_productConfigurationRules)
                {
                    // Exact, case-sensitive comparison of the semicolon-joined values, so the
                    // order and spacing of the values must agree.
                    if (productConfigurationRule.ValuesAsOneString == valuesAsOneString)
                    {
                        rules.Add(productConfigurationRule);
                    }
                }

                return rules;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to get product configuration rule(s). " + err.Message);
            }
        }

        public static void Reset()
        {
            try
            {
                m_productConfigurationRules.Clear();
                m_active = false;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to reset ProductConfigurationRuleManager. " + err.Message);
            }
        }

        public static bool MatchingProductConfigurationRuleExists(string valuesAsOneString, string orderCode)
        {
            try
            {
                // Narrows to rules with the same values first, then tests the order code with the
                // order-code compare, in which '*' stands for one character.
                BindingList<ProductConfigurationRule> relatedRules = GetProductConfigurationRules(valuesAsOneString);

                foreach (ProductConfigurationRule relatedRule in relatedRules)
                {
                    if (relatedRule.IsMatch(orderCode, true))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception("Failed to check if matching product configuration rule exist for order code " + orderCode + " and values " + valuesAsOneString + " . " + err.Message);
            }
        }

        public static BindingList<ProductConfigurationRule> ProductConfigurationRules
        {
            get
            {
                return m_productConfigurationRules;
            }
            set
            {
                // Replacing the list leaves Active as it was.
                m_productConfigurationRules = value;
            }
        }

        public static bool Active
        {
            get
            {
                return m_active;
            }
        }
    }
}
