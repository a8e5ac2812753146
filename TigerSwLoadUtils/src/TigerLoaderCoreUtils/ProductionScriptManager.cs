/*
 * Wraps each given script line in a ProductionScript, in input order, and exposes them as a
 * BindingList so bound views see changes. The list is filled once in the constructor, and its
 * property has no setter.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerLoaderCoreUtils
{
    public class ProductionScriptManager
    {
        private BindingList<ProductionScript> m_productionScriptLines = new BindingList<ProductionScript>();

        public ProductionScriptManager(List<string> scriptLines)
        {
            foreach (string scriptLine in scriptLines)
            {
                m_productionScriptLines.Add(new ProductionScript(scriptLine));
            }
        }

        public BindingList<ProductionScript> ProductionScriptLines
        {
            get
            {
                return m_productionScriptLines;
            }
        }
    }
}
