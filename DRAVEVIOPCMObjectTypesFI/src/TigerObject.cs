/*
 * Fills an XML target file with values from one device and saves the result as a new file.
 * Setting-group elements take their values from the parameter data server's edited parameters.
 * Fault-record elements are filled from live reads over a communication session. The first
 * FaultRecord element serves as a template: it is filled once per record, cloned and appended back
 * under its emptied parent. The session is opened once; a row-selection and edit-mode write pair
 * brackets the fault reads; and failures after the edit-mode write end the session and return null
 * instead of a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMInterfaces;
using System.Xml;
using System.Globalization;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Communication;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    /// <summary>
    /// Globalized object.
    /// </summary>
    public partial class TigerObject
    {

        /// <summary>
        /// Creates LD file based on the target file sent by LCT.	
        /// </summary>
        /// <param name="fileLocation">Location of the file.</param>
        /// <param name="iednso">IED Navigator Structure Object.</param>
        /// <returns>Path to the LD file.</returns>
        private string CreateLDToolFile(string fileLocation, IPCMNavigatorStructureObject iednso)
        {
            List<IEditedParameter> editedParameters = new List<IEditedParameter>();
            XmlDocument doc = new XmlDocument();
            XmlNodeList nodelist = null;
            // Both parsing the device's fault values and formatting them back into the XML use
            // this provider, so the decimal separator is "." whatever the current culture is.
            NumberFormatInfo setProvider = new NumberFormatInfo();
            setProvider.NumberDecimalSeparator = ".";
            setProvider.NumberGroupSeparator = ",";
            setProvider.NumberDecimalDigits = 3;
            // Scratch value reused by every phase-current conversion below; it carries nothing
            // from one element to the next.
            double diff_bias_value = 0;
            // Zero-based characters 17 and 2 of the order code pick the fault-record layout and
            // the way the record count is found. An order code shorter than 18 characters makes
            // Substring throw before the file is even loaded.
            string revision_character = ((string)iednso.Dso.GetPropertyValue("OrderCode")).Substring(17, 1);
            string rtu_variation = ((string)iednso.Dso.GetPropertyValue("OrderCode")).Substring(2, 1);
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("LoadingTargetFile_message"), 1);
            // Load throws on a missing file or malformed XML, and nothing here catches it, so the
            // exception reaches the caller before any session is opened.
            doc.Load(fileLocation);
            // The parameter data server is looked up on the kernel by service name; the cast fails
            // with InvalidCastException if the service has another type.
            IParameterDataServer pds = (IParameterDataServer)iednso.Kernel.GetServiceTool("ParameterDataServer");
            // Only SettingGroup elements under this exact path are visited; if there are none, the
            // loop is skipped and the file's setting values stay as loaded.
            nodelist = doc.SelectNodes("/RED615Tool/SettingGroups/SettingGroup");
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroups_message"), 2);
            foreach (XmlNode node in nodelist)
            {
                // Group names are compared case-insensitively, so "SETTING GROUP 1" matches too.
                // Each SettingGroup element must carry a Name attribute, because the indexer
                // returns null for a missing one and reading Value then throws. Groups named
                // anything other than groups 1 to 6 are left unchanged.
                if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 1", true) == 0)
                {
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_1_message"), 10);
                    // Each child element's text is replaced with the edited value of the matching
                    // group-1 parameter, the "_SG_1" suffix picking the group. EndSection1 and
                    // SlopeSection3 keep the text already in the file. Any other element name only
                    // raises a logged message and the loop goes on.
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_1", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_1", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_1", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_1", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                // Building this message is the only reaction to an unknown
                                // element; nothing is thrown, and the element keeps its text.
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }
                else if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 2", true) == 0)
                {
                    // Same filling as group 1, but with the "_SG_2" parameters; the progress
                    // percentage rises by 10 per group.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_2_message"), 20);
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_2", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_2", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_2", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_2", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }
                else if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 3", true) == 0)
                {
                    // Group 3 is filled from the "_SG_3" parameters, with the same elements
                    // skipped and the same handling of unknown names.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_3_message"), 30);
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_3", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_3", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_3", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_3", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }
                else if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 4", true) == 0)
                {
                    // Group 4 is filled from the "_SG_4" parameters in the same way as the groups
                    // above.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_4_message"), 40);
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_4", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_4", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_4", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_4", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }
                else if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 5", true) == 0)
                {
                    // Group 5 is filled from the "_SG_5" parameters in the same way as the groups
                    // above.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_5_message"), 50);
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_5", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_5", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_5", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_5", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }
                else if (node.Attributes != null && String.Compare(node.Attributes["Name"].Value, "Setting group 6", true) == 0)
                {
                    // Group 6 is filled from the "_SG_6" parameters; group numbers above 6 fall
                    // through every branch and are not touched.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_6_message"), 60);
                    foreach (XmlNode parameter in node.ChildNodes)
                    {
                        switch (parameter.Name)
                        {
                            case "HighOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.HiSet.setVal_SG_6", true).GetValue().ToString();
                                break;
                            case "LowOperateValue":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.LoSet.setVal_SG_6", true).GetValue().ToString();
                                break;
                            case "EndSection1":
                                break;
                            case "SlopeSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.SpeScn2.setMag.f_SG_6", true).GetValue().ToString();
                                break;
                            case "EndSection2":
                                parameter.InnerXml = pds.GetEditedParameter(iednso, "LD0.TR2PDIF1.EndScn2.setMag.f_SG_6", true).GetValue().ToString();
                                break;
                            case "SlopeSection3":
                                break;
                            default:
                                new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                break;
                        }
                    }
                }

            }

            //Fault record related
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingFaultRecord_message"), 49);
            // At least one FaultRecord element must exist, since the first one is taken as the
            // template and its parent as the container. An empty list makes nodelist[0] null and
            // the next line throws.
            nodelist = doc.SelectNodes("/RED615Tool/FaultRecords/FaultRecord");
            XmlNode FaultRecordNode = nodelist[0].ParentNode;
            XmlNode tempNode = nodelist[0];
            // RemoveAll empties the container, detaching the template too. The template is still
            // held in tempNode, so it can be filled and cloned once per record and then appended
            // back.
            FaultRecordNode.RemoveAll();

            //Read the latest fault count
            int instCount = 32;
            int opCount = 0;
            CommunicationHelper helper = new CommunicationHelper();
            // Every read and write below goes through this one session. The catch blocks around
            // those calls end it before leaving.
            helper.BeginSession(iednso);
            try
            {
                // Except for variation "T" with revision "C" or "B", both counts are read from the
                // device: the operation counter and the row selector's maximum. The operation
                // counter is then capped at that maximum, so OpCnt 40 with maxVal 32 gives opCount
                // 32. For the excepted variants both counts are fixed at 4 and nothing is read.
                if (!(rtu_variation.Equals("T") && (revision_character.Equals("C") || revision_character.Equals("B"))))
                {
                    List<string> readParams = new List<string>();
                    readParams.Add("LD0.FLTMSTA1.OpCnt.stVal");
                    readParams.Add("LD0.FLTMSTA1.SelRow.maxVal");
                    PCMParameterDescription[] readValues = helper.ReadParameter(iednso, readParams, 5);
                    opCount = Convert.ToInt32(readValues[0].Value);
                    instCount = Convert.ToInt32(readValues[1].Value);
                    if (opCount > instCount)
                    {
                        opCount = instCount;
                    }
                }
                else
                {
                    instCount = 4;
                    opCount = 4;
                }
            }
            catch (Exception e)
            {
                // The failure is logged, the session opened above is ended, and the exception is
                // raised again to the caller.
                new PCMToolMessage("Failed to get number of fault records! " + e.Message + " " + e.StackTrace, DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                helper.EndSession();
                throw e;
            }

            // After the cap above, faultCount equals opCount and never exceeds instCount. A zero
            // or negative count leaves the loop below unentered, which saves an empty fault-record
            // container.
            int faultCount = opCount;
            if (faultCount > instCount)
            {
                faultCount = instCount;
            }
            List<string> names = new List<string>();
            PCMParameterDescription param = null;
            List<PCMParameterDescription> writeParams = null;
            bool result = false;
            //Set edit mode on
            try
            {
                // Edit mode is switched on by writing 1 to EditSG before any fault record is read;
                // the matching CnfEdit write of 0 comes at the end.
                names = new List<string>();
                names.Add("LD0.LLN0.SGCB.EditSG");
                param = new PCMParameterDescription("LD0.LLN0.SGCB.EditSG", 1);
                writeParams = new List<PCMParameterDescription>();
                writeParams.Add(param);
                result = helper.WriteParameter(iednso, writeParams, 5);
                writeParams.Clear();
            }
            catch (Exception exc)
            {
                // A failure here ends the session, shows the error and returns null. The
                // setting-group values filled above are lost, because the document is never saved.
                helper.EndSession();
                helper = null;
                MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            //get other values normally
            names = new List<string>();
            // This list matters only for variants outside "D" with "A", "B" or "C". The loop
            // rebuilds names for those two "D" cases and leaves it untouched otherwise, so other
            // variants read these instance-1 names for every record. Index 0 is always the time;
            // the "D"/"A" layout adds three values per phase (10 in all), the other adds four per
            // phase (13 in all).
            names.Add("LD0.FLTMSTA1.OpCnt.t");
            if (rtu_variation.Equals("D") && revision_character.Equals("A"))
            {
                names.Add("LD0.FLTMSTA1.MaxDifA1.mag.f");
                names.Add("LD0.FLTMSTA1.MaxRstA1.mag.f");
                names.Add("LD0.FLTMSTA1.MinRstA1.mag.f");
                names.Add("LD0.FLTMSTA1.MaxDifA2.mag.f");
                names.Add("LD0.FLTMSTA1.MaxRstA2.mag.f");
                names.Add("LD0.FLTMSTA1.MinRstA2.mag.f");
                names.Add("LD0.FLTMSTA1.MaxDifA3.mag.f");
                names.Add("LD0.FLTMSTA1.MaxRstA3.mag.f");
                names.Add("LD0.FLTMSTA1.MinRstA3.mag.f");
            }
            else
            {
                names.Add("LD0.FLTMSTA1.MxDifAClcA.mag.f");
                names.Add("LD0.FLTMSTA1.MxRstAClcA.mag.f");
                names.Add("LD0.FLTMSTA1.DifAmpsA.mag.f");
                names.Add("LD0.FLTMSTA1.RstAmpsA.mag.f");

                names.Add("LD0.FLTMSTA1.MxDifAClcB.mag.f");
                names.Add("LD0.FLTMSTA1.MxRstAClcB.mag.f");
                names.Add("LD0.FLTMSTA1.DifAmpsB.mag.f");
                names.Add("LD0.FLTMSTA1.RstAmpsB.mag.f");

                names.Add("LD0.FLTMSTA1.MxDifAClcC.mag.f");
                names.Add("LD0.FLTMSTA1.MxRstAClcC.mag.f");
                names.Add("LD0.FLTMSTA1.DifAmpsC.mag.f");
                names.Add("LD0.FLTMSTA1.RstAmpsC.mag.f");
            }
            //if RTU is D,A variation it has got more fault record specific values
            //otherwise less fault record specific values.

            for (int i = 1; i < faultCount + 1; i++)
            {
                try
                {
                    // For "D" with "A", each record is read from its own numbered instance: with i
                    // = 3 the first name is "LD0.FLTMSTA3.OpCnt.t", followed by three magnitudes
                    // per phase.
                    if (rtu_variation.Equals("D") && revision_character.Equals("A"))
                    {
                        names.Clear();
                        names.Add("LD0.FLTMSTA" + i + ".OpCnt.t");
                        names.Add("LD0.FLTMSTA" + i + ".MaxDifA1.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MaxRstA1.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MinRstA1.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MaxDifA2.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MaxRstA2.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MinRstA2.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MaxDifA3.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MaxRstA3.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MinRstA3.mag.f");
                    }
                    else if (rtu_variation.Equals("D") && (revision_character.Equals("C") || revision_character.Equals("B")))
                    {
                        names.Clear();
                        names.Add("LD0.FLTMSTA" + i + ".OpCnt.t");
                        names.Add("LD0.FLTMSTA" + i + ".MxDifAClcA.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MxRstAClcA.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".DifAmpsA.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".RstAmpsA.mag.f");

                        names.Add("LD0.FLTMSTA" + i + ".MxDifAClcB.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MxRstAClcB.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".DifAmpsB.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".RstAmpsB.mag.f");

                        names.Add("LD0.FLTMSTA" + i + ".MxDifAClcC.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".MxRstAClcC.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".DifAmpsC.mag.f");
                        names.Add("LD0.FLTMSTA" + i + ".RstAmpsC.mag.f");
                    }
                    else
                    {
                        //write fault number
                        param = new PCMParameterDescription("LD0.FLTMSTA1.SelRow.Oper.ctlVal", i.ToString());
                        // For all other variants, the record number i goes to the row selector as
                        // a string, and the unchanged instance-1 name list is read afterwards. The
                        // write must come before the read for each record.
                        writeParams = new List<PCMParameterDescription>();
                        writeParams.Add(param);
                        result = helper.WriteParameter(iednso, writeParams, 5);
                        writeParams.Clear();
                    }

                }
                catch (Exception exc)
                {
                    //In case of failure change back faultrecord number to 1, 
                    //because last fault was too large to save -> gives error msg on local hmi also
                    SetParameterAccess(helper, iednso);
                    // A write failure shows the error, ends the session and returns null. The
                    // records gathered so far are not saved. SetParameterAccess is called while
                    // the session is still open.
                    MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    helper.EndSession();
                    helper = null;
                    return null;
                }
                PCMParameterDescription[] values = null;
                try
                {
                    // The returned array is indexed by position, matching the order in which names
                    // were added.
                    values = helper.ReadParameter(iednso, names, 5);
                }
                catch (Exception exc)
                {
                    //In case of failure change back faultrecord number to 1
                    //because last fault was too large to save
                    SetParameterAccess(helper, iednso);
                    // A failed read is handled in the same way as a failed write:
                    // SetParameterAccess runs first, then the error is shown, the session is ended
                    // and null is returned.
                    MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    helper.EndSession();
                    helper = null;
                    return null;
                }
                // Integer division spreads records over roughly 50 percent above a base of 40.
                // With instCount 4, the step is 12, so record 3 shows 76; with instCount 32, the
                // step is 1, so record 5 shows 45. instCount cannot be zero here, because the loop
                // runs only when 1 ≤ faultCount ≤ instCount.
                int progressvalue = 50 / instCount;
                progressvalue = (progressvalue * i) + 40;
                RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingFaultRecord_message") + " " + i, progressvalue);
                // The same template node is overwritten for every record. Only the clone appended
                // at the end of the iteration keeps that record's values.
                foreach (XmlNode parameter in tempNode.ChildNodes)
                {
                    switch (parameter.Name)
                    {
                        case "Time":
                            // values[0] is split at the space into a date part and a time part.
                            // For "24.05.2011 10.3015", the date part "24.05.2011" becomes
                            // "2011-05-24T". The time part "10.3015" then splits at the dot into
                            // "10" and "3015", adding "10-30:15", for "2011-05-24T10-30:15" in
                            // all.
                            string time = values[0].Value.ToString();
                            String[] timeTable = null;
                            String xmlTime = "";
                            try
                            {
                                //get year month and day to timeTable
                                timeTable = time.Split(' ')[0].Split('.');
                                xmlTime = timeTable[2] + "-" + timeTable[1] + "-" + timeTable[0] + 'T';
                                //collect hours mins and seconds to timeTable
                                timeTable = time.Split(' ')[1].Split('.');
                                xmlTime = xmlTime + timeTable[0] + "-" + timeTable[1].Substring(0, 2) + ":" + timeTable[1].Substring(2);
                            }
                            catch (Exception e)
                            {
                                // A missing space, too few dot-separated fields or a time field
                                // shorter than two characters ends up here. The message is logged
                                // and the fixed fallback text is written, so one bad timestamp
                                // never stops the export.
                                new PCMToolMessage("IED had invalid datetime format in fault record. " + e.Message, DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                //just give some date if the original was no good
                                xmlTime = "2008-1-1T00:00:00-00:00";
                            }
                            parameter.InnerXml = xmlTime;
                            break;
                        // The continue moves on to the next child element, so Duration keeps the
                        // text it has in the template.
                        case "Duration":
                            //Now ignore because it will be calculated at target tool
                            continue;
                        // Each phase reads its own slice of values. In the "D"/"A" layout, A uses
                        // 1 to 3, B uses 4 to 6 and C uses 7 to 9; in the other layout, A uses 1
                        // to 4, B uses 5 to 8 and C uses 9 to 12. Reordering the name lists above
                        // shifts these indices.
                        case "PhaseA":
                            foreach (XmlNode child in parameter.ChildNodes)
                            {
                                if (rtu_variation.Equals("D") && revision_character.Equals("A"))
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Each device value is parsed with "." as the decimal
                                            // separator, scaled by 100 and written with at most
                                            // three decimals. For example, 0.0123456 becomes
                                            // "1.235", and 0.25 becomes "25".
                                            diff_bias_value = Convert.ToDouble(values[1].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[2].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MinBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[3].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        // In this layout, DiffCurrent and BiasCurrent elements
                                        // have no values and end up here, so they keep their
                                        // template text. The other layout treats MinBiasCurrent
                                        // the same way.
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            diff_bias_value = Convert.ToDouble(values[1].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[2].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "DiffCurrent":
                                            diff_bias_value = Convert.ToDouble(values[3].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "BiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[4].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }

                            }
                            break;
                        case "PhaseB":
                            foreach (XmlNode child in parameter.ChildNodes)
                            {
                                if (rtu_variation.Equals("D") && revision_character.Equals("A"))
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase B in the "D"/"A" layout continues where phase
                                            // A stopped, at index 4.
                                            diff_bias_value = Convert.ToDouble(values[4].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[5].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MinBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[6].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase B in the four-value layout starts at index 5,
                                            // after phase A's four values.
                                            diff_bias_value = Convert.ToDouble(values[5].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[6].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "DiffCurrent":
                                            diff_bias_value = Convert.ToDouble(values[7].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "BiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[8].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }
                            }
                            break;
                        case "PhaseC":
                            foreach (XmlNode child in parameter.ChildNodes)
                            {
                                if (rtu_variation.Equals("D") && revision_character.Equals("A"))
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase C in the "D"/"A" layout uses the last three
                                            // values, ending at index 9 of the 10-entry array.
                                            diff_bias_value = Convert.ToDouble(values[7].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[8].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MinBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[9].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (child.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase C in the four-value layout ends at index 12,
                                            // the last of the 13 names read for each record.
                                            diff_bias_value = Convert.ToDouble(values[9].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "MaxBiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[10].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "DiffCurrent":
                                            diff_bias_value = Convert.ToDouble(values[11].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        case "BiasCurrent":
                                            diff_bias_value = Convert.ToDouble(values[12].Value, setProvider);
                                            child.InnerXml = String.Format(setProvider, "{0:0.###}", diff_bias_value * 100);
                                            break;
                                        default:
                                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                                            break;
                                    }
                                }
                            }
                            break;
                        default:
                            // A record child other than Time, Duration or PhaseA to PhaseC is only
                            // logged and keeps its template text.
                            new PCMToolMessage("Invalid XML format in setting groups in LD file!", DRAVEVIO.PCM.Utility.Logging.Category.Exception);
                            break;
                    }
                }
                //clone the fault record to tree root level...
                FaultRecordNode.AppendChild(tempNode.Clone());
            }

            //now do the ending writes
            try
            {
                //write fault number 1
                param = new PCMParameterDescription("LD0.FLTMSTA1.SelRow.Oper.ctlVal", 1);
                writeParams = new List<PCMParameterDescription>();
                writeParams.Add(param);
                result = helper.WriteParameter(iednso, writeParams, 5);
                writeParams.Clear();
                //Set edit mode off
                param = new PCMParameterDescription("LD0.LLN0.SGCB.CnfEdit", 0);
                writeParams.Add(param);
                result = helper.WriteParameter(iednso, writeParams, 5);
                writeParams.Clear();
            }
            catch (Exception exc)
            {
                // A failure in the ending writes also returns null without saving the file. The
                // fault data already read is discarded.
                helper.EndSession();
                helper = null;
                MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;

            }
            // The session is closed before any file work, so a failure to save the file below does
            // not leave the session open.
            helper.EndSession();
            helper = null;
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("SavingLDFile_message"), 95);
            // The output goes into a "Differential Characteristics Tool" folder under the kernel's
            // data location. Its name is the input name without its extension plus "_LD.xml", so
            // "target.xml" gives "target_LD.xml". The input file itself is never written.
            string newfile = Path.Combine(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"), Path.GetFileNameWithoutExtension(fileLocation) + "_LD.xml");
            if (!Directory.Exists(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"))) Directory.CreateDirectory(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"));
            // Any earlier output with the same name is deleted before the filled document is
            // saved.
            if (File.Exists(newfile)) File.Delete(newfile);
            doc.Save(newfile);
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("Ready_message"), 100);
            return newfile;
        }
    }
}
