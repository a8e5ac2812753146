/*
 * Checks how ProductInfo classifies scanned 2D barcode strings and stores them: left data first,
 * then right data, then module barcodes that are matched to the modules listed in the right data.
 * Also checks that malformed strings throw, and that MenuManager's document lists the EEPROM data
 * points.
 */
using System;
using System.Linq;
using System.Xml;
using TigerSwLoadUtils.IEDInformation;
using TigerSwLoadUtils.Objects;
using TigerSwLoadUtils.Objects.Barcode;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    public class ProductInfoTests
    {
        private const string Left = "HBFA0000000000000A|3602|00-02-FF-40-55-00|00-02-FF-40-55-01|P1|P2";
        private const string Right = "1VHR12345678|T:4107046P50-B X130|U:4107050P10-A X120|E:4107099P10-A X100|S:2RCA012345;Application;1|S:2RCA012346;Language;";

        /// <summary>
        /// Asserts the classification before each save. The left data is saved before the right
        /// data because saving right data first throws, as MalformedBarcodesAreRejected shows.
        /// </summary>
        private static ProductInfo Scan()
        {
            ProductInfo info = new ProductInfo();
            Assert.Equal(ProductInfo.DataType.Left2DData, info.Get2DDataType(Left));
            info.SaveLeft2DData(Left);
            Assert.Equal(ProductInfo.DataType.Right2DData, info.Get2DDataType(Right));
            info.SaveRight2DData(Right);
            return info;
        }

        [Fact]
        public void ScannedBarcodesGiveTheProductsModulesAndSoftware()
        {
            ProductInfo info = Scan();

            Assert.Equal("A", info.HwRevision);
            Assert.Equal(new[] { "P1", "P2" }, info.Left2DData.Pluscodes);
            Assert.Equal("00-02-FF-40-55-01", info.Left2DData.MAC2);
            Assert.Equal("1VHR12345678", info.Right2DData.SerialNumber);
            // The T: and U: entries become modules in their barcode order, while the E: entry goes
            // to ExtraTests instead.
            Assert.Equal("Tested Untested", string.Join(" ", info.Right2DData.Modules.Select(m => m.Type)));
            Assert.Equal("X100", info.Right2DData.ExtraTests.Single().Connection);
            // The third ';' field of an S: entry becomes Priority. An empty third field gives
            // null.
            Assert.Equal(new int?[] { 1, null }, info.Right2DData.SoftwarePackages.Select(s => s.Priority));
            Assert.Equal("Language", info.Right2DData.SoftwarePackages[1].Description);
        }

        [Fact]
        public void ModuleBarcodeMatchesAModuleAtOrAboveItsMinimumRevision()
        {
            ProductInfo info = Scan();
            Module module = null;
            Module2DData older = new Module2DData("4107046P50-A 1VHR00000001 T01");
            Module2DData newer = new Module2DData("4107046P50-C 1VHR00000002 T01");
            Assert.Equal(ProductInfo.DataType.Module2DData, info.Get2DDataType("4107046P50-C 1VHR00000002 T01"));

            // Revision A is below the module's revision B, so the bool overload returns false.
            Assert.False(info.GetModule(older, ref module));
            // The overload that takes a connection returns a nullable bool: true when the part is
            // at that connection, and null when X120 holds another part, which also sets module to
            // null.
            Assert.True(info.GetModule(newer, "X130", ref module));
            Assert.Null(info.GetModule(newer, "X120", ref module));
            Assert.Null(module);

            info.GetModule(newer, ref module);
            module.Module2DData = newer;
            Assert.Equal("C", module.CurrentRevision);
            Assert.Equal("1VHR00000002", module.SerialNumber);
            // Ready only once every module has Module2DData; the second module is still empty at
            // this point.
            Assert.False(info.Module2DDataReady);
            info.Right2DData.Modules[1].Module2DData = new Module2DData("4107050P10-A 1VHR00000003 T01");
            Assert.True(info.Module2DDataReady);
        }

        [Fact]
        public void MalformedBarcodesAreRejected()
        {
            ProductInfo info = new ProductInfo();

            // Right data is rejected while no left data has been saved.
            Assert.Throws<Exception>(() => info.SaveRight2DData(Right));
            Assert.Throws<Exception>(() => info.Get2DDataType("HBFA|3602"));
            info.SaveLeft2DData(Left);
            // X: is not one of the known entry prefixes.
            Assert.Throws<Exception>(() => info.SaveRight2DData("1VHR12345678|X:4107046P50-B X130"));
            Assert.Throws<Exception>(() => new Module2DData("4107046P50-C"));
        }

        [Fact]
        public void EepromDataPointsCoverTheProductInfoValues()
        {
            XmlDocument document = new MenuManager().Document;

            // Assert.Equal on sequences checks order as well as content.
            Assert.Equal(new[] { "EEPROM.MAC1", "EEPROM.MAC2", "EEPROM.IEDHWREVISION", "EEPROM.IEDSERIALNUM", "EEPROM.IEDPRODDATE" },
                document.SelectNodes("/DataPoints/DataPoint").Cast<XmlNode>().Select(n => n.InnerText));
        }
    }
}
