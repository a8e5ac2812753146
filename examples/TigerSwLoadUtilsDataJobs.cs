using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TigerSwLoadUtils.Engine;
using TigerSwLoadUtils.Objects;
using TigerSwLoadUtils.Objects.Barcode;
using TigerSwLoadUtils.Rules;
using TigerSwLoadUtils.Rules.Classes;
using TigerSwLoadUtils.Rules.Helpers;
using TigerSwLoadUtils.Variants;
using TigerSwLoadUtils.Variants.Objects;
using TigerSwLoadUtils.XML;
using EngineTask = TigerSwLoadUtils.Engine.Task;
using ProductModule = TigerSwLoadUtils.Objects.Module;
using VariantModule = TigerSwLoadUtils.Variants.Objects.Module;

namespace Examples
{
    /// <summary>
    /// Jobs of TigerSwLoadUtils' data (variant catalogues, order-code rules, product info) and of
    /// Engine, which runs TigerSwLoader.exe. The engine jobs do the window program's part: they
    /// create Engine off the UI thread and answer its message boxes.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Catalogue Variant|Configuration|HW BOM, Module SERIES BOM ID CONNECTION, Slot INDEX
        /// CONNECTION, SeriesSlots SERIES, SeriesConfiguration CONFIGURATION: looks the entry up
        /// in the embedded catalogue. Catalogue Save DIR writes the variants, configurations and
        /// hardware back to XML files in DIR.
        /// </summary>
        static int Catalogue(string[] args)
        {
            object found = null;
            string text = null;

            switch (args[0].ToLower())
            {
                case "variant":
                    Variant variant = (Variant)VariantManager.Variants[args[1]];
                    found = variant;
                    text = variant == null ? null : variant + ", material code " + variant.MaterialCode;
                    break;
                case "configuration":
                    Configuration configuration = (Configuration)TigerSwLoadUtils.Variants.ConfigurationManager.Configurations[args[1]];
                    found = configuration;
                    text = configuration == null ? null : configuration.DisplayText + " (" + configuration.Type + ", " + configuration.MaterialCode + "): " + configuration.ToString().Trim();
                    break;
                case "hw":
                    HW hw = (HW)HWManager.HWs[args[1]];
                    found = hw;
                    text = hw == null ? null : hw.MaterialCodeReferences[0].MaterialCode + " " + hw.MaterialCodeReferences[0].SelecticaIDs[0].Value;
                    break;
                case "module":
                    VariantModule module = ModuleManager.GetModule(args[1], args[2], args[3], args[4]);
                    found = module;
                    text = module == null ? null : module.Description + ", interface " + module.InterfaceID + ", slot " + module.Slot + ", " + module.LN;
                    break;
                case "slot":
                    Slot slot = SlotManager.GetSlot(args[1], args[2]);
                    found = slot;
                    text = slot == null ? null : slot.Description + " of " + slot.Slots;
                    break;
                case "seriesslots":
                    ProductSeriesSlots seriesSlots = (ProductSeriesSlots)ProductSeriesSlotsManager.ProductSeriesSlotsHashtable[args[1]];
                    found = seriesSlots;
                    text = seriesSlots == null ? null : "slots " + seriesSlots.Slots;
                    break;
                case "seriesconfiguration":
                    ProductSeriesConfigurations seriesConfigurations = ProductSeriesConfigurationsManager.GetproductSeriesConfigurations(args[1]);
                    found = seriesConfigurations;
                    text = seriesConfigurations == null ? null : "product series " + seriesConfigurations.ProductSeries;
                    break;
                case "save":
                    Directory.CreateDirectory(args[1]);
                    // SerializeToXML writes what was read, so each catalogue is read first.
                    Console.WriteLine(VariantManager.Variants.Count + " variants, " + TigerSwLoadUtils.Variants.ConfigurationManager.Configurations.Count + " configurations, " + HWManager.HWs.Count + " hardware");
                    VariantManager.SerializeToXML(Path.Combine(args[1], "VariantList.xml"));
                    TigerSwLoadUtils.Variants.ConfigurationManager.SerializeToXML(Path.Combine(args[1], "ConfigurationList.xml"));
                    HWManager.SerializeToXML(Path.Combine(args[1], "HWList.xml"));
                    Console.WriteLine("Saved VariantList.xml, ConfigurationList.xml and HWList.xml to " + args[1]);
                    return 0;
                default:
                    Console.WriteLine("Unknown catalogue " + args[0]);
                    return 2;
            }

            Console.WriteLine(args[0] + " " + string.Join(" ", args, 1, args.Length - 1) + ": " + (found == null ? "not found" : text));
            return found == null ? 1 : 0;
        }

        /// <summary>
        /// OrderCode CODE...: validates each order code with the embedded rules and prints its
        /// validity, the validation report, the plus codes and the material code.
        /// </summary>
        static int OrderCode(string[] args)
        {
            RuleManager ruleManager = new RuleManager();
            int result = 0;

            foreach (string code in args)
            {
                TigerSwLoadUtils.Rules.Helpers.OrderCode orderCode = ruleManager.ProcessOrderCode(code);

                if (orderCode == null)
                {
                    Console.WriteLine(code + ": no rule for this order code");
                    result = 1;
                    continue;
                }

                MaterialCodeDescription description = ruleManager.GetMaterialCodeDescription(orderCode.MaterialCode);
                Console.WriteLine(code + ": " + (orderCode.Valid ? "valid" : "invalid") + ", material code " + orderCode.MaterialCode +
                    (description == null ? "" : " (" + description.Description + ")") + ", plus codes " + string.Join(",", orderCode.PlusCodes));

                if (!orderCode.Valid)
                {
                    Console.WriteLine(orderCode.ValidationReport);
                    result = 1;
                }
            }

            return result;
        }

        /// <summary>
        /// ProductInfo OUT.xml CODE...: reads the left, right and module 2D codes in that order
        /// into a product info, takes series, model and versions from the variant of its material
        /// code, and writes the product info XML.
        /// </summary>
        static int ProductInfo(string[] args)
        {
            ProductInfo productInfo = new ProductInfo();

            for (int i = 1; i < args.Length; i++)
            {
                switch (productInfo.Get2DDataType(args[i]))
                {
                    case TigerSwLoadUtils.Objects.ProductInfo.DataType.Left2DData:
                        productInfo.SaveLeft2DData(args[i]);
                        Console.WriteLine("Left 2D data: order code " + productInfo.Left2DData.Ordercode + ", series " + productInfo.Left2DData.ProductSeries);
                        break;
                    case TigerSwLoadUtils.Objects.ProductInfo.DataType.Right2DData:
                        productInfo.SaveRight2DData(args[i]);
                        Console.WriteLine("Right 2D data: serial number " + productInfo.Right2DData.SerialNumber + ", " + productInfo.Right2DData.Modules.Count + " modules");
                        break;
                    default:
                        Module2DData module2DData = new Module2DData(args[i]);
                        ProductModule module = null;
                        List<string> connections = productInfo.PossibleConnetions(module2DData);
                        bool? ok = connections.Count > 1
                            ? productInfo.GetModule(module2DData, connections[0], ref module)
                            : productInfo.GetModule(module2DData, ref module);

                        if (ok == true)
                        {
                            module.Module2DData = module2DData;
                            Console.WriteLine("Module 2D data: " + module.GetTreeNodeText(true));
                        }
                        else
                        {
                            Console.WriteLine("Module 2D data " + args[i] + ": " + (ok == null ? "no such module in the product" : "revision older than needed"));
                        }
                        break;
                }
            }

            OrderCode orderCode = new RuleManager().ProcessOrderCode(productInfo.Left2DData.Ordercode);
            foreach (Variant variant in VariantManager.Variants.Values)
            {
                if (orderCode != null && variant.MaterialCode == orderCode.MaterialCode)
                {
                    productInfo.Series = variant.ProductSeries;
                    productInfo.Model = variant.ProductName;
                    productInfo.MarketingArea = variant.MarketingArea;
                    productInfo.SoftwareVersion = variant.SoftwareVersion;
                    productInfo.Configuration = variant.Configuration;
                }
            }
            productInfo.ProductionDate = DateTime.Today;

            Console.WriteLine(productInfo.HwRevisionNodeText + ", " + productInfo.ProductionDateNodeText + ", all modules read: " + productInfo.Module2DDataReady);
            XMLUtils.ConvertToToXML(productInfo).Save(args[0]);
            Console.WriteLine(File.ReadAllText(args[0]));
            return productInfo.Module2DDataReady ? 0 : 1;
        }

        /// <summary>
        /// EepromData IP LOADERDIR: Engine's GetEepromData task (MMS_read of the eeprom data points)
        /// with the TigerSwLoader.exe in LOADERDIR; prints the result file.
        /// </summary>
        static int EepromData(string[] args)
        {
            Engine engine = new Engine(false, args[0], Path.GetFullPath(args[1]));
            bool ok = RunEngineTask(engine, new EngineTask(0, TaskType.GetEepromData, null));
            Console.WriteLine(File.ReadAllText(engine.EepromDataResultFile));
            return ok ? 0 : 1;
        }

        /// <summary>
        /// DirList IP LOADERDIR: Engine's GetDirListFromLanguageFolder task over FTP with the
        /// TigerSwLoader.exe in LOADERDIR; prints the result file.
        /// </summary>
        static int DirList(string[] args)
        {
            Engine engine = new Engine(false, args[0], Path.GetFullPath(args[1]));
            bool ok = RunEngineTask(engine, new EngineTask(0, TaskType.GetDirListFromLanguageFolder, null));
            Console.WriteLine(File.ReadAllText(engine.DirListResultFile));
            return ok ? 0 : 1;
        }

        /// <summary>
        /// LoadPackages IP PRODINFO PACKAGEDIR...: Engine's LoadSwPackages task; each package
        /// folder holds its script.txt and the TigerSwLoader.exe that runs it.
        /// </summary>
        static int LoadPackages(string[] args)
        {
            List<Software> softwares = new List<Software>();
            for (int i = 2; i < args.Length; i++)
            {
                Software software = new Software(Path.GetFileName(Path.GetFullPath(args[i]).TrimEnd('/')), null, null);
                software.Path = Path.GetFullPath(args[i]);
                softwares.Add(software);
            }

            Engine engine = new Engine(false, args[0], null);
            return RunEngineTask(engine, new EngineTask(0, TaskType.LoadSwPackages, new LoadSwPackagesTaskParameters(softwares, Path.GetFullPath(args[1])))) ? 0 : 1;
        }

        /// <summary>
        /// Executes the task on a thread of its own, as a window program does, and waits until
        /// OnTaskReady has come and Engine is done; the message boxes that Engine shows are
        /// printed and closed. True when no error was shown and the task threw nothing.
        /// </summary>
        private static bool RunEngineTask(Engine engine, EngineTask task)
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            engine.OnTaskReady += delegate(EngineTask readyTask)
            {
                readyTask.Ready = true;
                Console.WriteLine("OnTaskReady: " + readyTask.Type);
                ready.Set();
            };

            bool ok = true;
            Thread thread = new Thread(delegate()
            {
                try
                {
                    engine.ExecuteTask(task);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ExecuteTask: " + ex.Message);
                    ok = false;
                }
            });
            thread.Start();

            // GetEepromData and GetDirListFromLanguageFolder return once the loader has started;
            // RunWorkerCompleted comes after OnTaskReady and reports failures in a message box,
            // which LoadSwPackages waits for.
            DateTime timeout = DateTime.Now.AddMinutes(2);
            DateTime until = DateTime.MaxValue;
            while (DateTime.Now < until && DateTime.Now < timeout)
            {
                if (Application.OpenForms.Count > 0)
                {
                    Form box = Application.OpenForms[0];
                    string message = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box) as string;
                    Console.WriteLine("MessageReporter: " + box.Text + ": " + message);
                    ok &= box.Text != "Error";
                    box.Invoke(new MethodInvoker(box.Close));
                }
                if (until == DateTime.MaxValue && !thread.IsAlive && (!ok || ready.WaitOne(0)))
                {
                    until = DateTime.Now.AddSeconds(2);
                }
                Thread.Sleep(100);
            }

            if (until == DateTime.MaxValue)
            {
                Console.WriteLine("The task did not finish");
                return false;
            }

            return ok;
        }
    }
}
