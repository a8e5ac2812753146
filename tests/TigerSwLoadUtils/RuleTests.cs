using System.Collections.Generic;
using System.Linq;
using TigerSwLoadUtils.Rules;
using TigerSwLoadUtils.Rules.Helpers;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    /// <summary>
    /// Order-code rules as a rule definition file deserializes them: code HBFA followed by
    /// fourteen zeros; positions 2,3 are BF or BG, position 4 A or B; A goes with BF and B with
    /// BG; plus code P1 always applies and P2 with BG.
    /// </summary>
    public class RuleTests
    {
        private static readonly string Zeros = new string('0', 14);

        private static Item Item(string charNo, string value, string desc = null)
        {
            return new Item { CharNo = charNo, Value = value, Desc = desc };
        }

        private static Rule CreateRule()
        {
            List<Item> allowed = new List<Item> { Item("1", "H"), Item("2,3", "BF"), Item("2,3", "BG"), Item("4", "A", "Type A"), Item("4", "B", "Type B") };
            allowed.AddRange(Enumerable.Range(5, 14).Select(i => Item(i.ToString(), "0")));

            return new Rule(new ROOT
            {
                MaterialCode = "M1",
                Rules = new RuleSet
                {
                    MaterialCodeRule = new MaterialCodeRule { OrderingCodeChars = new OrderingCodeChars { Items = new[] { Item("1", "H"), Item("2,3", "BF,BG") } } },
                    ValidationRules = new[]
                    {
                        new ValidationRule
                        {
                            TestChars = "2,3,4",
                            RuleLines = new[]
                            {
                                new RuleLine { Items = new[] { Item("2,3", "BF"), Item("4", "A") } },
                                new RuleLine { Items = new[] { Item("2,3", "BG"), Item("4", "B") } }
                            }
                        }
                    }
                },
                AllowedChars = allowed.ToArray(),
                SelecticaIDs = new[] { new SelecticaID { Value = "P1" }, new SelecticaID { Value = "P2", Items = new[] { Item("2,3", "BG"), Item("4", "A,B") } } }
            });
        }

        [Fact]
        public void RuleIsChosenByItsOrderingCodeCharacters()
        {
            Rule rule = CreateRule();

            Assert.True(rule.IsThisCorrectRule("HBGA" + Zeros));
            Assert.False(rule.IsThisCorrectRule("HBHA" + Zeros));
            Assert.False(rule.IsThisCorrectRule("XBFA" + Zeros));
            Assert.False(rule.IsThisCorrectRule("HBFA"));
        }

        [Fact]
        public void ValidCodeGetsItsPlusCodes()
        {
            OrderCode code = new OrderCode("HBFA" + Zeros, CreateRule());

            Assert.True(code.Valid);
            Assert.Equal("M1", code.MaterialCode);
            Assert.Equal(new[] { "P1" }, code.PlusCodes);
            Assert.Equal(new[] { "P1", "P2" }, new OrderCode("HBGB" + Zeros, CreateRule()).PlusCodes);
        }

        [Fact]
        public void CombinationOutsideTheRuleLinesIsReported()
        {
            OrderCode code = new OrderCode("HBGA" + Zeros, CreateRule());

            Assert.False(code.Valid);
            Assert.Contains("Group 2,3,4:", code.ValidationReport);
            Assert.Contains("2,3\tB,G", code.ValidationReport);
        }

        [Fact]
        public void CharacterThatIsNotAllowedIsReported()
        {
            OrderCode code = new OrderCode("HBFC" + Zeros, CreateRule());

            Assert.False(code.Valid);
            Assert.StartsWith("Character C at position 4 is not allowed.", code.ValidationReport);
            Assert.Contains("A (Type A)", code.ValidationReport);
        }
    }
}
