using System;
using System.Xml.Serialization;

namespace TigerSwLoadUtils.Rules
{
    /// <summary>
    /// Root of a rule definition file (Rules/Definitions/*.xml):
    /// &lt;ROOT MaterialCode="..."&gt;
    ///   &lt;Rules&gt;
    ///     &lt;MaterialCodeRule&gt;&lt;OrderingCodeChars&gt;&lt;Item CharNo="1" Value="H" /&gt;...&lt;/OrderingCodeChars&gt;&lt;/MaterialCodeRule&gt;
    ///     &lt;ValidationRules&gt;&lt;ValidationRule TestChars="5,6"&gt;&lt;RuleLine&gt;&lt;Item CharNo="5" Value="A" /&gt;...&lt;/RuleLine&gt;...&lt;/ValidationRule&gt;&lt;/ValidationRules&gt;
    ///   &lt;/Rules&gt;
    ///   &lt;AllowedChars&gt;&lt;Item CharNo="5" Value="A" Desc="..." /&gt;...&lt;/AllowedChars&gt;
    ///   &lt;SelecticaIDs&gt;&lt;SelecticaID Value="..."&gt;&lt;Item CharNo="5" Value="A,B" /&gt;...&lt;/SelecticaID&gt;...&lt;/SelecticaIDs&gt;
    /// &lt;/ROOT&gt;
    /// CharNo holds 1-based positions, several joined with ','; Value holds the allowed values,
    /// several joined with ',', each with one character per position.
    /// </summary>
    [Serializable]
    [XmlRoot("ROOT")]
    public class ROOT
    {
        [XmlAttribute("MaterialCode")]
        public string MaterialCode { get; set; }

        [XmlElement("Rules")]
        public RuleSet Rules { get; set; }

        [XmlArray("AllowedChars")]
        [XmlArrayItem("Item")]
        public Item[] AllowedChars { get; set; }

        [XmlArray("SelecticaIDs")]
        [XmlArrayItem("SelecticaID")]
        public SelecticaID[] SelecticaIDs { get; set; }
    }

    /// <summary>
    /// The rules of a definition: which order codes it is for, and the valid combinations.
    /// </summary>
    [Serializable]
    public class RuleSet
    {
        [XmlElement("MaterialCodeRule")]
        public MaterialCodeRule MaterialCodeRule { get; set; }

        [XmlArray("ValidationRules")]
        [XmlArrayItem("ValidationRule")]
        public ValidationRule[] ValidationRules { get; set; }
    }

    /// <summary>
    /// The order code characters that select this rule definition.
    /// </summary>
    [Serializable]
    public class MaterialCodeRule
    {
        [XmlElement("OrderingCodeChars")]
        public OrderingCodeChars OrderingCodeChars { get; set; }
    }

    [Serializable]
    public class OrderingCodeChars
    {
        [XmlElement("Item")]
        public Item[] Items { get; set; }
    }

    /// <summary>
    /// Positions and their values.
    /// </summary>
    [Serializable]
    public class Item
    {
        [XmlAttribute("CharNo")]
        public string CharNo { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlAttribute("Desc")]
        public string Desc { get; set; }
    }

    /// <summary>
    /// A combination check over the positions TestChars: the code passes when one of its lines
    /// matches.
    /// </summary>
    [Serializable]
    public class ValidationRule
    {
        [XmlAttribute("TestChars")]
        public string TestChars { get; set; }

        [XmlElement("RuleLine")]
        public RuleLine[] RuleLines { get; set; }
    }

    [Serializable]
    public class RuleLine
    {
        [XmlElement("Item")]
        public Item[] Items { get; set; }
    }

    /// <summary>
    /// A plus code (Value) that an order code gets when its characters match the items; with no
    /// items it always applies.
    /// </summary>
    [Serializable]
    public class SelecticaID
    {
        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlElement("Item")]
        public Item[] Items { get; set; }
    }
}
