/*
 * Tests the TigerLoaderCoreUtils helpers directly, with no connection involved. Scripts are parsed
 * into commands and plus-code rules, rule sets are matched against codes, and info and product
 * info files are written and read back. InfoManager, PlusCodeRuleManager and
 * ProductConfigurationRuleManager keep static state, so both the constructor and Dispose reset all
 * three. Write fills each test's own temp folder with the lines a test needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TigerLoaderCoreUtils;
using Xunit;

namespace Tests.TigerLoaderCoreUtils
{
    public class TigerLoaderCoreUtilsTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "tlcu_" + Guid.NewGuid().ToString("N"));

        public TigerLoaderCoreUtilsTests()
        {
            Directory.CreateDirectory(m_folder);
            InfoManager.Reset();
            PlusCodeRuleManager.Reset();
            ProductConfigurationRuleManager.Reset();
        }

        public void Dispose()
        {
            InfoManager.Reset();
            PlusCodeRuleManager.Reset();
            ProductConfigurationRuleManager.Reset();
            Directory.Delete(m_folder, true);
        }

        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// ParseScriptFile throws on a bad file, so the error tests wrap Parse in Assert.Throws.
        /// </summary>
        private static ScriptParser Parse(string path)
        {
            ScriptParser parser = new ScriptParser();
            parser.ParseScriptFile(path);
            return parser;
        }

        [Fact]
        public void ScriptParsesIntoCommandsAndRulesAndSavesOnlySelectedCommands()
        {
            // The comment, the blank line and the section headers yield no commands. A quoted
            // argument keeps its spaces and loses its quotes, while an unquoted one ends at a
            // space. Rule lines go to PlusCodeRules rather than to Commands.
            string script = Write("script.txt",
                "# a comment",
                "[swload]",
                "Priority 3",
                "Logfile \"C:\\my logs\\log.txt\"",
                "OpenFTP ftp_connection {DEFAULT} {DEFAULT}",
                "",
                "Put local.bin \"/remote dir/file.bin\"",
                "[pluscoderules]",
                "4??=\"2;5\"=\"Four hundreds\"",
                "*7=\"9\"=\"Ends with seven\"");

            ScriptParser parser = Parse(script);
            Assert.Equal(3, parser.Priority);

            CommandManager manager = new CommandManager(parser.Commands);
            Assert.Equal(new[] { "Priority", "Logfile", "OpenFTP", "Put" }, CommandNames(manager));
            Assert.Equal(new List<string> { "C:\\my logs\\log.txt" }, manager.Commands[1].Arguments);
            Assert.Equal(new List<string> { "local.bin", "/remote dir/file.bin" }, manager.Commands[3].Arguments);

            PlusCodeRuleManager.ParsePlusCodeRules(parser.PlusCodeRules);
            // 4?? takes any three-character code that starts with 4, so 412 yields 2 and 5, split
            // at ';'. *7 matches 1237 by its last character, and 512 matches neither rule.
            Assert.Equal(new List<string> { "2", "5" }, PlusCodeRuleManager.GetPlusCodeRuleValues("412"));
            Assert.Equal(new List<string> { "9" }, PlusCodeRuleManager.GetPlusCodeRuleValues("1237"));
            Assert.Empty(PlusCodeRuleManager.GetPlusCodeRuleValues("512"));

            // Engine rewrites the Logfile argument, then saves: the line must carry the new value.
            foreach (string name in new[] { "Logfile", "OpenFTP", "Priority", "Put" })
            {
                // With all four names registered, Priority disappears from the saved file only
                // because its Selected is cleared.
                InfoManager.AddSupportedCommand(name);
            }
            manager.Commands[0].Selected = false;
            // Arguments is changed in place on the Command. The saved line and
            // parser.LogfileLocation both pick up the new value.
            manager.Commands[1].Arguments[0] = "/tmp/new log.txt";
            string saved = Path.Combine(m_folder, "saved.txt");
            parser.SaveScriptFile(manager.Commands, saved);

            // The saved file keeps [swload] but neither the comment line nor the [pluscoderules]
            // section.
            Assert.Equal(new[] { "[swload]", "Logfile \"/tmp/new log.txt\"", "OpenFTP ftp_connection {DEFAULT} {DEFAULT}",
                "Put local.bin \"/remote dir/file.bin\"" }, File.ReadAllLines(saved));
            Assert.Equal("/tmp/new log.txt", parser.LogfileLocation);
            // Reparsing yields three commands, since Priority was not written.
            Assert.Equal(3, new CommandManager(Parse(saved).Commands).Commands.Count);
        }

        private static List<string> CommandNames(CommandManager manager)
        {
            List<string> names = new List<string>();
            foreach (Command command in manager.Commands)
            {
                names.Add(command.CommandName);
            }
            return names;
        }

        [Fact]
        public void ScriptErrorsNameTheirCause()
        {
            // The message gives the 1-based line of the unsupported header; [other] is the third
            // line.
            Exception unknown = Assert.Throws<Exception>(() => Parse(Write("a.txt", "[swload]", "Close c", "[other]")));
            Assert.Contains("Line 3. Section other not supported.", unknown.Message);

            // A script may hold product configuration rules or plus code rules, but not both.
            Exception both = Assert.Throws<Exception>(() => Parse(Write("b.txt", "[productconfigurationrules]", "A*=\"1\"=\"g\"", "[pluscoderules]")));
            Assert.Contains("cannot exist at the same time", both.Message);

            Exception priority = Assert.Throws<Exception>(() => Parse(Write("c.txt", "[swload]", "Priority high")));
            Assert.Contains("high is not valid priority value", priority.Message);

            Assert.Contains("not found", Assert.Throws<Exception>(() => Parse(Path.Combine(m_folder, "none.txt"))).Message);
            // Command parses a single line itself. A quote opened and never closed throws there.
            Assert.Contains("Closing quotation mark missing", Assert.Throws<Exception>(() => new Command("Put \"a b")).Message);
        }

        [Fact]
        public void InfoFileRoundTripsTheSupportedCommandsSorted()
        {
            // The names are added out of order; after the round trip they come back sorted, Close
            // first.
            InfoManager.AddSupportedCommand("Put");
            InfoManager.AddSupportedCommand("Close");
            string info = Path.Combine(m_folder, "info.txt");
            InfoManager.SaveInfo(info);

            InfoManager.Reset();
            InfoManager.ParseInfo(info);

            Assert.Equal(2, InfoManager.SupportedCommands.Count);
            Assert.Equal("Close", InfoManager.SupportedCommands[0].SupportedCommandName);
            Assert.Equal("Put", InfoManager.GetSupportedCommand("Put").SupportedCommandName);
            // Lookup is case sensitive, so put is not found and throws.
            Assert.Throws<Exception>(() => InfoManager.GetSupportedCommand("put"));
            // An unknown section header in the info file throws.
            Assert.Throws<Exception>(() => InfoManager.ParseInfo(Write("bad.txt", "[Other]", "Put")));
        }

        [Fact]
        public void ProductConfigurationRulesMatchWildcardsAndOrderCodes()
        {
            ProductConfigurationRuleManager.ParseProductConfigurationRules(new List<string>
            {
                "*A?=\"V1\"=\"leading asterisk\"",
                "DT1*=\"V2;V3\"=\"trailing asterisk\"",
                "D?1=\"V4\"=\"question mark\"",
                "*B1=\"V5\"=\"leading asterisk only\"",
            });

            // *A? fixes the last two places, A and any character, so XAB matches. DT12 matches
            // DT1* by prefix, and DX1 matches D?1.
            Assert.Equal(new List<string> { "V1" }, ProductConfigurationRuleManager.GetProductConfigurationRuleValues("XAB", false));
            Assert.Equal(new List<string> { "V2", "V3" }, ProductConfigurationRuleManager.GetProductConfigurationRuleValues("DT12", false));
            Assert.Equal(new List<string> { "V4" }, ProductConfigurationRuleManager.GetProductConfigurationRuleValues("DX1", false));
            // XBB fails *A? because its middle character is B, and fails *B1 because it does not
            // end in 1.
            Assert.Empty(ProductConfigurationRuleManager.GetProductConfigurationRuleValues("XBB", false));
            // A code shorter than a rule's fixed part does not match it.
            Assert.Empty(ProductConfigurationRuleManager.GetProductConfigurationRuleValues("1", false));

            // An order code is compared character by character, '*' standing for any one character.
            Assert.True(ProductConfigurationRuleManager.MatchingProductConfigurationRuleExists("V2;V3", "DT1X"));
            // DT1XY is one character longer than DT1*, so it fails even though its start matches.
            Assert.False(ProductConfigurationRuleManager.MatchingProductConfigurationRuleExists("V2;V3", "DT1XY"));
        }

        [Fact]
        public void PlusCodeAsteriskRulesNeedTheirWholeFixedPart()
        {
            // A code shorter than the rule's part beside the '*' does not match.
            foreach (string code in new[] { "*123", "*?23", "123*", "?23*" })
            {
                // Each form's fixed part is three places long, a '?' counting as one place. 123
                // fills them; 23 and 1 are too short.
                PlusCodeRule rule = new PlusCodeRule(code + "=\"A\"=\"rule\"");
                Assert.True(rule.IsMatch("123"), code);
                Assert.False(rule.IsMatch("23"), code);
                Assert.False(rule.IsMatch("1"), code);
            }
        }

        [Fact]
        public void ProductInfoRoundTripsAndDefaultValuesAreRefused()
        {
            string path = Path.Combine(m_folder, "prodinfo.txt");
            // The fourth argument is the value read back as MAC2.
            new ProdInfoManager().SaveProdInfo(path, "+A1", "ORD1", "00-02-FF-40-55-00", "00-02-FF-40-55-01", "B", "1234", "2026-12-14");

            ProdInfoManager info = new ProdInfoManager();
            info.ParseProdInfo(path);
            Assert.Equal("00-02-FF-40-55-01", info.MAC2);
            // Spaces around '=' are trimmed. Parsing again on the same instance replaces MAC1.
            info.ParseProdInfo(Write("spaced.txt", "MAC1 = 00-02-FF-40-55-02"));
            Assert.Equal("00-02-FF-40-55-02", info.MAC1);
            // No exception means the parsed values pass validation.
            info.ValidateValues(info.MAC1, info.MAC2, info.IEDHwRevision, info.IEDSerialNumber, info.IEDProductionDate);

            Exception mac = Assert.Throws<Exception>(() => info.ValidateValues(CPUEepromDefaultValues.DefautlMACAddress,
                info.MAC2, info.IEDHwRevision, info.IEDSerialNumber, info.IEDProductionDate));
            Assert.Equal("MAC1 value not valid.", mac.Message);

            Exception bad = Assert.Throws<Exception>(() => new ProdInfoManager().ParseProdInfo(Write("bad.txt", "# c", "MAC1 00")));
            Assert.Contains("Line 2. ", bad.Message);
        }
    }
}
