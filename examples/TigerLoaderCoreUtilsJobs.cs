/*
 * Two jobs run the loader core utilities on files named on the command line. Script parses a
 * script and prints its priority and its commands, registering each command name with InfoManager.
 * It passes the parsed plus-code and product-configuration rule lines to their static managers,
 * prints what those managers hold, and with a second argument saves the commands through the
 * parser. ProdInfo parses a product info file and validates the values it has just read.
 */
using System;
using TigerLoaderCoreUtils;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// Script FILE [OUT]: parses a script into its commands, rules and priority; with OUT, saves
        /// the selected commands there.
        /// </summary>
        static int Script(string[] args)
        {
            // The managers below work on the lists this parse fills, so it has to run first.
            ScriptParser parser = new ScriptParser();
            parser.ParseScriptFile(args[0]);
            CommandManager manager = new CommandManager(parser.Commands);

            Console.WriteLine("Priority: " + parser.Priority);
            foreach (Command command in manager.Commands)
            {
                Console.WriteLine("Command: " + command.CommandName + " [" + string.Join("] [", command.Arguments) + "]");
                // Adds the name to InfoManager's static set of supported commands.
                InfoManager.AddSupportedCommand(command.CommandName);
            }

            PlusCodeRuleManager.ParsePlusCodeRules(parser.PlusCodeRules);
            foreach (PlusCodeRule rule in PlusCodeRuleManager.PlusCodeRules)
            {
                Console.WriteLine("Plus code rule: " + rule.PlusCodeRuleLine);
            }

            ProductConfigurationRuleManager.ParseProductConfigurationRules(parser.ProductConfigurationRules);
            foreach (ProductConfigurationRule rule in ProductConfigurationRuleManager.ProductConfigurationRules)
            {
                Console.WriteLine("Product configuration rule: " + rule.ProductConfigurationRuleLine);
            }

            if (args.Length > 1)
            {
                parser.SaveScriptFile(manager.Commands, args[1]);
                Console.WriteLine("Saved " + args[1]);
            }
            return 0;
        }

        /// <summary>
        /// ProdInfo FILE: reads a product info file and validates its values.
        /// </summary>
        static int ProdInfo(string[] args)
        {
            ProdInfoManager info = new ProdInfoManager();
            info.ParseProdInfo(args[0]);
            Console.WriteLine("Plus code " + info.PlusCode + ", order number " + info.OrderNumber + ", MAC1 " + info.MAC1);
            // Passes the values read from the file back to the same manager for validation.
            info.ValidateValues(info.MAC1, info.MAC2, info.IEDHwRevision, info.IEDSerialNumber, info.IEDProductionDate);
            Console.WriteLine("Values valid.");
            return 0;
        }
    }
}
