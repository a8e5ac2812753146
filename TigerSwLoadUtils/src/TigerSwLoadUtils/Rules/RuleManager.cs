/*
 * Loads every rule set embedded in the assembly and picks the one that handles a given order code.
 * The constructor first reads the material code descriptions resource. It then deserializes every
 * other resource under the Definitions prefix as a ROOT and wraps it in a Rule. ProcessOrderCode
 * uses the first rule that claims the code to build an OrderCode. Material descriptions are looked
 * up separately by exact code text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TigerSwLoadUtils.Rules.Classes;
using TigerSwLoadUtils.Rules.Helpers;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Data;

namespace TigerSwLoadUtils.Rules
{
    public class RuleManager
    {
        private List<MaterialCodeDescription> m_materialCodeDescriptions = new List<MaterialCodeDescription>();

        private List<TigerSwLoadUtils.Rules.Helpers.Rule> m_rules = new List<Helpers.Rule>();

        public RuleManager()
        {
            this.DeserializeMaterialCodeDescriptions();

            this.DeserializeDefinitions();
        }

        /// <summary>
        /// A missing resource gives a null stream, so StreamReader throws. That error, like any
        /// deserialization failure, is wrapped in one Exception with the original as its inner
        /// exception.
        /// </summary>
        private void DeserializeMaterialCodeDescriptions()
        {
            TextReader reader = null;

            try
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TigerSwLoadUtils.Rules.Definitions.MaterialCodeDescriptions.xml");

                reader = new StreamReader(stream);

                XmlSerializer ser = new XmlSerializer(typeof(List<MaterialCodeDescription>));

                this.m_materialCodeDescriptions = (List<MaterialCodeDescription>)ser.Deserialize(reader);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to deserialize material code descriptions from XML.", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Every matching resource must deserialize as ROOT. Unlike the descriptions loader,
        /// failures here are not wrapped.
        /// </summary>
        private void DeserializeDefinitions()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] names = assembly.GetManifestResourceNames();

            foreach (string name in names)
            {
                if (name.StartsWith("TigerSwLoadUtils.Rules.Definitions.") && !name.StartsWith("TigerSwLoadUtils.Rules.Definitions.MaterialCodeDescriptions"))
                {
                    Stream stream = assembly.GetManifestResourceStream(name);

                    XmlSerializer ser = new XmlSerializer(typeof(ROOT));

                    using (XmlReader xr = XmlReader.Create(stream))
                    {
                        ROOT root = (ROOT)ser.Deserialize(xr);

                        if (root != null)
                        {
                            this.m_rules.Add(new TigerSwLoadUtils.Rules.Helpers.Rule(root));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rules are tried in the order GetManifestResourceNames returned them, and the first one
        /// that accepts the code wins.
        /// </summary>
        private TigerSwLoadUtils.Rules.Helpers.Rule GetRule(string orderCode)
        {
            foreach (TigerSwLoadUtils.Rules.Helpers.Rule rule in this.m_rules)
            {
                if (rule.IsThisCorrectRule(orderCode))
                {
                    return rule;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when no rule accepts the code. OrderCode's constructor can still throw for
        /// an accepted code, for example one that is too short for its validation groups.
        /// </summary>
        public OrderCode ProcessOrderCode(string orderCode)
        {
            TigerSwLoadUtils.Rules.Helpers.Rule rule = this.GetRule(orderCode);

            if (rule != null)
            {
                return new OrderCode(orderCode, rule);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive string match. Returns null when nothing matches.
        /// </summary>
        public MaterialCodeDescription GetMaterialCodeDescription(string materialCode)
        {
            if (this.m_materialCodeDescriptions != null)
            {
                foreach (MaterialCodeDescription materialCodeDescription in this.m_materialCodeDescriptions)
                {
                    if (materialCodeDescription.MaterialCode == materialCode)
                    {
                        return materialCodeDescription;
                    }
                }

                return null;
            }

            return null;
        }

        public List<TigerSwLoadUtils.Rules.Helpers.Rule> AvailableRules
        {
            get { return this.m_rules; }
        }
    }
}
