/*
 * Exercises TigerObject.CreateLDFile. It reads setting groups and fault records from an IED, built
 * here from a Device, a PCMKernel and a ParameterDataServer, and saves them into a copy of an XML
 * template under the kernel's data location. Create seeds six setting groups and two fault
 * records. The tests then read the saved file by XPath and check the values left in
 * Device.Parameters. The order code decides which record layout is used: DA names nine values per
 * record, FourValues twelve.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using Xunit;

namespace Tests
{
    public class TigerObjectTests : IDisposable
    {
        /// <summary>
        /// The folder is only named here, not created, so its absence after a failure shows nothing
        /// was saved.
        /// </summary>
        private readonly string m_data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// The template is read from beside the test binaries.
        /// </summary>
        private readonly string m_template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TigerObject", "TigerObjectTarget.xml");
        private readonly Device m_device = new Device();
        private readonly List<string> m_progress = new List<string>();
        /// <summary>
        /// Three values per phase, for phases 1 to 3. FourValues below has four per phase, A to C.
        /// </summary>
        private static readonly string[] DA = { "MaxDifA1", "MaxRstA1", "MinRstA1", "MaxDifA2", "MaxRstA2", "MinRstA2", "MaxDifA3", "MaxRstA3", "MinRstA3" };
        private static readonly string[] FourValues = { "MxDifAClcA", "MxRstAClcA", "DifAmpsA", "RstAmpsA", "MxDifAClcB", "MxRstAClcB", "DifAmpsB", "RstAmpsB", "MxDifAClcC", "MxRstAClcC", "DifAmpsC", "RstAmpsC" };

        public TigerObjectTests()
        {
            // Create's fault records are read against these counts. Removing SelRow.maxVal makes
            // that read throw.
            m_device.Parameters["LD0.FLTMSTA1.OpCnt.stVal"] = 5;
            m_device.Parameters["LD0.FLTMSTA1.SelRow.maxVal"] = 2;
        }

        public void Dispose()
        {
            if (Directory.Exists(m_data)) Directory.Delete(m_data, true);
        }

        /// <summary>
        /// Has the host create the LD file for an IED with the order code, setting group values
        /// g, 10 + g, 20 + g and 30 + g, and two fault records of the data names: value j of record
        /// r is r + j / 100.
        /// </summary>
        private string Create(string orderCode, string template, string[] data)
        {
            PCMKernel kernel = new PCMKernel { PCMDataLocation = m_data };
            ParameterDataServer pds = new ParameterDataServer();
            kernel.ServiceTools["ParameterDataServer"] = pds;
            NavigatorStructureObject ied = new NavigatorStructureObject(kernel, m_device);
            ied.Dso.Properties["OrderCode"] = orderCode;
            for (int g = 1; g <= 6; g++)
            {
                pds.SetValue(ied, "LD0.TR2PDIF1.HiSet.setVal_SG_" + g, g);
                pds.SetValue(ied, "LD0.TR2PDIF1.LoSet.setVal_SG_" + g, 10 + g);
                pds.SetValue(ied, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_" + g, 20 + g);
                pds.SetValue(ied, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_" + g, 30 + g);
            }
            for (int r = 1; r <= 2; r++)
            {
                Dictionary<string, object> record = new Dictionary<string, object> { { "OpCnt.t", "0" + r + ".02.2026 08:15:3" + r + ".0000" } };
                // With a 1-based j, record 1's first value is 1 + 1/100 = 1.01. The invariant
                // culture keeps '.' as the decimal separator.
                for (int j = 0; j < data.Length; j++) record[data[j] + ".mag.f"] = (r + (j + 1) / 100.0).ToString(CultureInfo.InvariantCulture);
                m_device.FaultRecords.Add(record);
            }
            TigerObject tigerObject = new TigerObject();
            tigerObject.OnProgressMessage += (sender, message, percent) => m_progress.Add(percent + " " + message);
            return tigerObject.CreateLDFile(template ?? m_template, ied);
        }

        private static string Value(XmlDocument doc, string path)
        {
            return doc.SelectSingleNode("/RED615Tool/" + path).InnerText;
        }

        [Fact]
        public void VariantDRevisionA_SavesSettingGroupsAndFaultRecordsPerInstance()
        {
            string saved = Create("XXDXXXXXXXXXXXXXXA", null, DA);

            // The output is named after the template with an _LD suffix, in a "Differential
            // Characteristics Tool" folder under the data location.
            Assert.Equal(Path.Combine(m_data, "Differential Characteristics Tool", "TigerObjectTarget_LD.xml"), saved);
            XmlDocument doc = new XmlDocument();
            doc.Load(saved);
            // HighOperateValue of group 1 is HiSet 1. SlopeSection2 of group 6 is 20 + 6 = 26, and
            // EndSection2 of group 3 is 30 + 3 = 33.
            Assert.Equal("1", Value(doc, "SettingGroups/SettingGroup[1]/HighOperateValue"));
            Assert.Equal("26", Value(doc, "SettingGroups/SettingGroup[6]/SlopeSection2"));
            Assert.Equal("33", Value(doc, "SettingGroups/SettingGroup[3]/EndSection2"));
            Assert.Equal(2, doc.SelectNodes("/RED615Tool/FaultRecords/FaultRecord").Count);
            // The day-first source time stamp is rewritten in year-first ISO form with a zero
            // offset.
            Assert.Equal("2026-02-01T08:15:31-00:00", Value(doc, "FaultRecords/FaultRecord[1]/Time"));
            // Saved currents are the record values times 100. MaxDifA1 of record 1 is 1.01, giving
            // 101; MinRstA3, the ninth value of record 2, is 2.09, giving 209.
            Assert.Equal("101", Value(doc, "FaultRecords/FaultRecord[1]/PhaseA/MaxDiffCurrent"));
            Assert.Equal("209", Value(doc, "FaultRecords/FaultRecord[2]/PhaseC/MinBiasCurrent"));
            // DiffCurrent stays empty in this layout, which has no value for it.
            Assert.Equal("", Value(doc, "FaultRecords/FaultRecord[2]/PhaseC/DiffCurrent"));
            Assert.Equal(1, m_device.Parameters["LD0.FLTMSTA1.SelRow.Oper.ctlVal"]);
            Assert.Equal(0, m_device.Parameters["LD0.LLN0.SGCB.CnfEdit"]);
            Assert.Equal("100 Ready", m_progress[m_progress.Count - 1]);
        }

        [Fact]
        public void FourValueLayout_SelectsEachRecordRowAndSavesItsValues()
        {
            string saved = Create("XXTXXXXXXXXXXXXXXA", null, FourValues);

            XmlDocument doc = new XmlDocument();
            doc.Load(saved);
            Assert.Equal(2, doc.SelectNodes("/RED615Tool/FaultRecords/FaultRecord").Count);
            // RstAmpsA is the fourth value, 1.04 in record 1, giving 104. RstAmpsC, the twelfth
            // value of record 2, is 2.12, giving 212.
            Assert.Equal("104", Value(doc, "FaultRecords/FaultRecord[1]/PhaseA/BiasCurrent"));
            Assert.Equal("201", Value(doc, "FaultRecords/FaultRecord[2]/PhaseA/MaxDiffCurrent"));
            Assert.Equal("212", Value(doc, "FaultRecords/FaultRecord[2]/PhaseC/BiasCurrent"));
            Assert.Equal("2026-02-02T08:15:32-00:00", Value(doc, "FaultRecords/FaultRecord[2]/Time"));
            Assert.Equal(1, m_device.Parameters["LD0.FLTMSTA1.SelRow.Oper.ctlVal"]);
        }

        [Fact]
        public void ShortOrderCode_ThrowsBeforeAnythingIsSaved()
        {
            // The order code here is one character shorter than in the other tests. It throws
            // before the data folder is ever created.
            Assert.Throws<ArgumentOutOfRangeException>(() => Create("XXDXXXXXXXXXXXXXX", null, DA));
            Assert.False(Directory.Exists(m_data));
        }

        [Fact]
        public void UnknownSettingGroupChild_KeepsItsValueAndTheFileIsSaved()
        {
            XmlDocument template = new XmlDocument();
            template.Load(m_template);
            XmlElement unknown = template.CreateElement("Unknown");
            unknown.InnerText = "kept";
            // Group 2 gets an element the tool does not know. It survives, and its known sibling
            // EndSection2 is still filled with 30 + 2 = 32.
            template.SelectSingleNode("/RED615Tool/SettingGroups/SettingGroup[2]").AppendChild(unknown);
            Directory.CreateDirectory(m_data);
            string path = Path.Combine(m_data, "Relay.xml");
            template.Save(path);

            string saved = Create("XXDXXXXXXXXXXXXXXA", path, DA);

            XmlDocument doc = new XmlDocument();
            doc.Load(saved);
            Assert.Equal("kept", Value(doc, "SettingGroups/SettingGroup[2]/Unknown"));
            Assert.Equal("32", Value(doc, "SettingGroups/SettingGroup[2]/EndSection2"));
        }

        [Fact]
        public void FailingFaultCountRead_ThrowsEndsTheSessionAndSavesNothing()
        {
            m_device.Parameters.Remove("LD0.FLTMSTA1.SelRow.maxVal");

            // Without maxVal the read throws KeyNotFoundException. The device session is closed
            // again, and no output folder is made.
            Assert.Throws<KeyNotFoundException>(() => Create("XXTXXXXXXXXXXXXXXA", null, FourValues));
            Assert.False(Directory.Exists(Path.Combine(m_data, "Differential Characteristics Tool")));
            Assert.False(m_device.SessionOpen);
        }
    }
}
