/*
 * Loads error codes from XML into a table keyed by MethodName and checks the size and
 * character-code converters.
 */
using System;
using System.IO;
using System.Text;
using TigerSwLoadUtils.Converters;
using TigerSwLoadUtils.ErrorCodes;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    public class UtilityTests
    {
        private static MemoryStream Xml(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void ErrorCodesAreReadFromXmlByMethodName()
        {
            ErrorCodeManager.DeserializeFromXML(Xml("<ArrayOfErrorCode><ErrorCode MethodName=\"OpenFTP\" ErrorNumber=\"12\" Description=\"Connection refused\" />" +
                "<ErrorCode MethodName=\"Put\" ErrorNumber=\"13\" Description=\"Write failed\" /></ArrayOfErrorCode>"));

            // The indexer returns object, so a cast is needed. ErrorNumber is kept as a string.
            Assert.Equal("13", ((ErrorCode)ErrorCodeManager.ErrorCodes["Put"]).ErrorNumber);
            // Two entries with the same MethodName make loading fail, and the failure is reported
            // with a fixed message.
            Exception ex = Assert.Throws<Exception>(() => ErrorCodeManager.DeserializeFromXML(Xml(
                "<ArrayOfErrorCode><ErrorCode MethodName=\"Put\" /><ErrorCode MethodName=\"Put\" /></ArrayOfErrorCode>")));
            Assert.Equal("Failed to deserialize error codes from XML.", ex.Message);
        }

        [Fact]
        public void ConvertersGiveSizesAndCharacterCodes()
        {
            Assert.Equal("1023 Bytes", FileSizeConverter.ToFileSize(1023));
            // 1572864 is 1.5 × 1048576, so the value is shown in MB. The expected text uses
            // ToString so that it matches the current culture's decimal separator.
            Assert.Equal((1.5).ToString() + " MB", FileSizeConverter.ToFileSize(1572864L));
            // Each character maps to its UTF-16 code, e.g. '€' to 0x20AC, and the reverse call
            // rebuilds the string.
            Assert.Equal(new[] { 65, 0x20AC }, StringConverter.Convert("A\u20AC"));
            Assert.Equal("A\u20AC", StringConverter.Convert(new[] { 65, 0x20AC }));
        }
    }
}
