/*
 * Reads the catalogues embedded in the library through static managers whose Hashtable indexers
 * return null on a miss, and turns Variant fields into material codes. RuleManager's rule tables
 * validate order codes into material and plus codes. A ProductInfo built from scanned left, right
 * and module codes is then converted to XML. RuleManager and ProductInfo are created fresh in each
 * test, while the catalogues are static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TigerSwLoadUtils.Objects;
using TigerSwLoadUtils.Objects.Barcode;
using TigerSwLoadUtils.Rules;
using TigerSwLoadUtils.Rules.Helpers;
using TigerSwLoadUtils.Variants;
using TigerSwLoadUtils.Variants.Objects;
using TigerSwLoadUtils.XML;
using Xunit;
using ProductModule = TigerSwLoadUtils.Objects.Module;
using ConfigurationCatalogue = TigerSwLoadUtils.Variants.ConfigurationManager;

namespace Tests.TigerSwLoadUtilsData
{
    public class DataTests
    {
        private const string LEFT = "TR1EAAB1AN1BNN1XGA|3602|00-00-5E-00-53-01|00-00-5E-00-53-02|P00";
        private const string RIGHT = "SN2026000001|T:7400101P10-A X100|U:7400102P20-B X110|S:7500001;Relay software;1";

        [Fact]
        public void Catalogues_FindAnEntryAndMissAnother_AndSaveBack()
        {
            // Null makes the next read load the embedded catalogue again, whatever another test set.
            VariantManager.Variants = null;
            // A Hashtable indexer returns null for a missing key instead of throwing.
            Assert.Equal("TR1E_A", ((Variant)VariantManager.Variants["7100001"]).MaterialCode);
            Assert.Null(VariantManager.Variants["7199999"]);
            Assert.Equal(ConfigurationType.Language, ((Configuration)ConfigurationCatalogue.Configurations["7200002"]).Type);
            Assert.Null(ConfigurationCatalogue.Configurations["7299999"]);
            Assert.Equal("PSM_48V", ((HW)HWManager.HWs["7300001"]).MaterialCodeReferences[0].SelecticaIDs[0].Value);
            Assert.Null(HWManager.HWs["7399999"]);
            // Lookup is by product series, part number prefix, module ID and connection. The same
            // part in series 3603 gives null.
            Assert.Equal("IF02", ModuleManager.GetModule("3602", "7400102P20-", "BIO01", "X110").InterfaceID);
            Assert.Null(ModuleManager.GetModule("3603", "7400102P20-", "BIO01", "X110"));
            // The optional fifth argument narrows the match further for series 3603.
            Assert.Equal("PSMLPHD1", ModuleManager.GetModule("3603", "7400101P10-", "IF01", "X100", "1").LN);
            Assert.Equal("S4", SlotManager.GetSlotBySlots("S4", "X110").Slots);
            Assert.Null(SlotManager.GetSlot("3", "X110"));
            // An unknown product series throws, unlike a known series without a matching module,
            // which gives null.
            Assert.Throws<Exception>(() => ModuleManager.GetModule("3699", "7400101P10-", "PSM01", "X100"));
            // Two different prefixes map to the two series, and an unknown prefix gives null.
            Assert.Equal("3603", ProductSeriesConfigurationsManager.GetproductSeriesConfigurations("TR10").ProductSeries);
            Assert.Equal("3602", ProductSeriesConfigurationsManager.GetproductSeriesConfigurations("TR05").ProductSeries);
            Assert.Null(ProductSeriesConfigurationsManager.GetproductSeriesConfigurations("TR50"));

            string file = Path.GetTempFileName();
            // The file holds a List<Variant>. Its first entry is 7100002, not 7100001, so saved
            // order does not follow ascending BOM.
            VariantManager.SerializeToXML(file);
            using (StreamReader reader = new StreamReader(file))
            {
                List<Variant> saved = (List<Variant>)new XmlSerializer(typeof(List<Variant>)).Deserialize(reader);
                Assert.Equal(VariantManager.Variants.Count, saved.Count);
                Assert.Equal("7100002", saved[0].BOM);
            }
            File.Delete(file);
        }

        [Fact]
        public void Variant_MarketingAreaWithAPlusPart_KeepsTheAreaInTheMaterialCode()
        {
            // The area's first letter is inserted between ProductName and "_HWRevision". The "+"
            // part and the space before it are dropped, and "+X" alone leaves no letter, giving
            // TR1_A.
            Assert.Equal("TR1E_A", new Variant { ProductName = "TR1", MarketingArea = "IEC+X", HWRevision = "A" }.MaterialCode);
            Assert.Equal("TR1A_A", new Variant { ProductName = "TR1", MarketingArea = "ANSI +X", HWRevision = "A" }.MaterialCode);
            Assert.Equal("TR1_A", new Variant { ProductName = "TR1", MarketingArea = "+X", HWRevision = "A" }.MaterialCode);
        }

        [Fact]
        public void OrderCode_ValidCodesGetTheirMaterialCodeAndPlusCodes()
        {
            RuleManager ruleManager = new RuleManager();

            // Returns null instead of an OrderCode when no rule matches the prefix, or when the
            // code is one character short (17 instead of 18).
            OrderCode basic = ruleManager.ProcessOrderCode("TR1EAAB1AN1BNN1XGA");
            OrderCode extended = ruleManager.ProcessOrderCode("TR1EABC2BX2BPN1XGA");
            OrderCode motor = ruleManager.ProcessOrderCode("TR2EAAB1AN1BNN1XGA");

            Assert.True(basic.Valid);
            Assert.Equal(new[] { "P00" }, basic.PlusCodes);
            Assert.True(extended.Valid);
            // Plus codes add up: each position that decides one contributes its code to the list.
            Assert.Equal(new[] { "P00", "P10", "P20" }, extended.PlusCodes);
            Assert.Equal("TR2E_A", motor.MaterialCode);
            // An unknown material code gives null instead of throwing.
            Assert.StartsWith("Motor", ruleManager.GetMaterialCodeDescription(motor.MaterialCode).Description);
            Assert.Null(ruleManager.GetMaterialCodeDescription("XX"));
            Assert.Null(ruleManager.ProcessOrderCode("XX1EAAB1AN1BNN1XGA"));
            Assert.Null(ruleManager.ProcessOrderCode("TR1EAAB1AN1BNN1XG"));
        }

        [Fact]
        public void OrderCode_APositionWithoutAllowedChars_AndACodeShorterThanTheRuleTable()
        {
            Rule rule = new RuleManager().AvailableRules.Find(r => r.ROOT.MaterialCode == "TR1E_A");

            // Position 13 decides plus code P20; a code that ends before it gets the others.
            Assert.Equal(new[] { "P00", "P10" }, new OrderCode("TR1EABC2BX2B", rule).PlusCodes);

            // Removing the entry for position 12 stops that position from being checked, so the Z
            // at position 12 in the next code is accepted.
            rule.ROOT.AllowedChars = Array.FindAll(rule.ROOT.AllowedChars, item => item.CharNo != "12");
            OrderCode code = new OrderCode("TR1EAAB1AN1ZNN1XGA", rule);
            Assert.True(code.Valid);
            Assert.Equal(new[] { "P00" }, code.PlusCodes);
        }

        [Fact]
        public void OrderCode_BreakingACombinationRule_IsInvalidAndTheReportNamesTheRule()
        {
            // The characters at positions 5, 6 and 9 break a combination rule, and only that group
            // is named in the report.
            OrderCode code = new RuleManager().ProcessOrderCode("TR1EABB1AN1BNN1XGA");

            Assert.False(code.Valid);
            Assert.Contains("Group 5,6,9:", code.ValidationReport);
            Assert.DoesNotContain("Group 10,11", code.ValidationReport);
        }

        [Fact]
        public void OrderCode_CharacterNotAllowed_IsInvalidAndTheReportNamesThePosition()
        {
            // The report names the rejected pair, its positions, and the allowed alternatives with
            // their descriptions.
            OrderCode code = new RuleManager().ProcessOrderCode("TR1EAZB1AN1BNN1XGA");

            Assert.False(code.Valid);
            Assert.Contains("Characters AZ at position 5,6 are not allowed", code.ValidationReport);
            Assert.Contains("AB (Configuration B)", code.ValidationReport);
        }

        [Fact]
        public void ProductInfo_LeftRightAndModuleCodes_GiveTheProductInfoXml()
        {
            ProductInfo productInfo = new ProductInfo();
            Assert.Equal(ProductInfo.DataType.Left2DData, productInfo.Get2DDataType(LEFT));
            productInfo.SaveLeft2DData(LEFT);
            Assert.Equal(ProductInfo.DataType.Right2DData, productInfo.Get2DDataType(RIGHT));
            productInfo.SaveRight2DData(RIGHT);

            // Each module barcode matches exactly one possible connection, and the Module it
            // matches then gets that barcode.
            foreach (string data in new[] { "7400101P10-C MS0000000001 PSM01", "7400102P20-B MS0000000002 BIO01" })
            {
                Assert.Equal(ProductInfo.DataType.Module2DData, productInfo.Get2DDataType(data));
                Module2DData module2DData = new Module2DData(data);
                ProductModule module = null;
                Assert.Single(productInfo.PossibleConnetions(module2DData));
                Assert.True(productInfo.GetModule(module2DData, ref module));
                module.Module2DData = module2DData;
            }
            Assert.True(productInfo.Module2DDataReady);

            // Modules keep the order of the right data, so Module[1] is the T: entry and Module[2]
            // the U: entry.
            XmlDocument xml = XMLUtils.ConvertToToXML(productInfo);

            Assert.Equal("A", xml.SelectSingleNode("/ProductInfo/HwRevision").InnerText);
            Assert.Equal("P00", xml.SelectSingleNode("/ProductInfo/Pluscodes/Pluscode").InnerText);
            Assert.Equal("IF02", xml.SelectSingleNode("/ProductInfo/Modules/Module[2]/InterfaceID").InnerText);
            Assert.Equal("MS0000000001", xml.SelectSingleNode("/ProductInfo/Modules/Module[1]/SerialNumber").InnerText);
            Assert.Equal("1", xml.SelectSingleNode("/ProductInfo/SoftwarePackages/SoftwarePackage/Priority").InnerText);
        }

        [Fact]
        public void ProductInfo_UnknownStartOf2DData_Throws()
        {
            Exception ex = Assert.Throws<Exception>(() => new ProductInfo().Get2DDataType("TR1EAAB1|3602"));

            // The message is on the inner exception; the outer exception only wraps it.
            Assert.Contains("unknown start data TR1EAAB1", ex.InnerException.Message);
        }

        [Fact]
        public void ProductInfo_ModuleWithOlderRevisionOrNotInTheProduct_IsTold()
        {
            ProductInfo productInfo = new ProductInfo();
            productInfo.SaveLeft2DData(LEFT);
            productInfo.SaveRight2DData(RIGHT);
            ProductModule module = null;

            // With revision A below B the result is false, yet module is still set to the match at
            // X110.
            Assert.False(productInfo.GetModule(new Module2DData("7400102P20-A MS0000000002 BIO01"), ref module));
            Assert.Equal("X110", module.Connection);
            // A part number that is not in the product gives null at the given connection and
            // clears module.
            Assert.Null(productInfo.GetModule(new Module2DData("7400199P20-A MS0000000003 BIO01"), "X110", ref module));
            Assert.Null(module);
            Assert.False(productInfo.Module2DDataReady);
        }

        [Fact]
        public void ProductInfo_ProductionDateNodeText_FollowsTheProductionDate()
        {
            ProductInfo productInfo = new ProductInfo();
            productInfo.ProductionDate = new DateTime(2026, 1, 31);
            // The date follows the label in year-month-day form.
            Assert.Equal("Production date: 2026-01-31", productInfo.ProductionDateNodeText);

            productInfo = new ProductInfo();
            productInfo.SaveLeft2DData(LEFT);
            // Left data alone does not set a production date, so nothing follows the label.
            Assert.Equal("Production date: ", productInfo.ProductionDateNodeText);
        }
    }
}
