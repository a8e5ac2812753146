/*
 * Keeps one ValidationGroup per validation rule, keyed by the rule's TestChars text, and lets
 * OrderCode record each rule's outcome by that key.
 */
using System;
using System.Collections.Generic;

namespace TigerSwLoadUtils.Rules.Helpers
{
    public class ValidationGroupManager
    {
        private Dictionary<string, ValidationGroup> _validationGroups = new Dictionary<string, ValidationGroup>();

        /// <summary>
        /// Two rules with the same TestChars make Dictionary.Add throw, so TestChars must be unique
        /// within a rule set.
        /// </summary>
        public ValidationGroupManager(string orderCode, ValidationRule[] validationRules)
        {
            foreach (ValidationRule rule in validationRules)
            {
                this._validationGroups.Add(rule.TestChars, new ValidationGroup(orderCode, rule));
            }
        }

        /// <summary>
        /// Throws when the rule's TestChars was not registered at construction.
        /// </summary>
        public void SetGroupOk(ValidationRule rule, bool ok)
        {
            if (this._validationGroups.ContainsKey(rule.TestChars))
            {
                this._validationGroups[rule.TestChars].Ok = ok;
            }
            else
            {
                throw new Exception("Dictionary does not contain key " + rule.TestChars);
            }
        }

        public Dictionary<string, ValidationGroup> ValidationGroups
        {
            get { return this._validationGroups; }
        }
    }
}
