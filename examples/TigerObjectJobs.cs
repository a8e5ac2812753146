using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// Does the host's part for TigerObject: an IED with an order code, its parameter values
        /// in the parameter data server and four fault records in the device behind it, as many as
        /// the plug-in reads of an order code with variant T and revision B or C; then has
        /// TigerObject create the LD file from the target file and prints the saved path.
        /// Arguments: TARGETFILE DATALOCATION [ORDERCODE].
        /// </summary>
        static int LDToolFile(string[] args)
        {
            PCMKernel kernel = new PCMKernel();
            kernel.PCMDataLocation = args[1];
            ParameterDataServer pds = new ParameterDataServer();
            kernel.ServiceTools["ParameterDataServer"] = pds;
            Device device = new Device();
            NavigatorStructureObject ied = new NavigatorStructureObject(kernel, device);
            ied.Dso.Properties["OrderCode"] = args.Length > 2 ? args[2] : "XXTXXXXXXXXXXXXXXA";

            for (int group = 1; group <= 6; group++)
            {
                pds.SetValue(ied, "LD0.TR2PDIF1.HiSet.setVal_SG_" + group, 1000 + group);
                pds.SetValue(ied, "LD0.TR2PDIF1.LoSet.setVal_SG_" + group, 20 + group);
                pds.SetValue(ied, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_" + group, 30 + group);
                pds.SetValue(ied, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_" + group, 200 + group);
            }

            // Both layouts' data, so that any order code finds its values: value j of record r is r.0j.
            string[] data = { "MaxDifA1", "MaxRstA1", "MinRstA1", "MaxDifA2", "MaxRstA2", "MinRstA2", "MaxDifA3", "MaxRstA3", "MinRstA3",
                "MxDifAClcA", "MxRstAClcA", "DifAmpsA", "RstAmpsA", "MxDifAClcB", "MxRstAClcB", "DifAmpsB", "RstAmpsB",
                "MxDifAClcC", "MxRstAClcC", "DifAmpsC", "RstAmpsC" };
            for (int r = 1; r <= 4; r++)
            {
                Dictionary<string, object> record = new Dictionary<string, object>();
                record["OpCnt.t"] = "2" + r + ".11.2026 10:3" + r + ":15.0000";
                for (int j = 0; j < data.Length; j++)
                {
                    record[data[j] + ".mag.f"] = (r + (j < 9 ? j + 1 : j - 8) / 100.0).ToString(CultureInfo.InvariantCulture);
                }
                device.FaultRecords.Add(record);
            }
            device.Parameters["LD0.FLTMSTA1.OpCnt.stVal"] = 4;
            device.Parameters["LD0.FLTMSTA1.SelRow.maxVal"] = 32;

            TigerObject tigerObject = new TigerObject();
            tigerObject.OnProgressMessage += (sender, message, percent) => Console.WriteLine(percent + "% " + message);
            string saved = tigerObject.CreateLDFile(args[0], ied);
            Console.WriteLine("Saved: " + saved);
            return saved == null ? 1 : 0;
        }
    }
}
