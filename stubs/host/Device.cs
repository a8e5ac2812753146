// Stand-in for the IED behind the host's communication: it keeps its parameters and fault
// records in memory. Fault record data is read as LD0.FLTMSTA<n>.<data>; instance n shows the
// record n rows after the one that LD0.FLTMSTA1.SelRow.Oper.ctlVal selects (1 at start).
using System;
using System.Collections.Generic;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    /// <summary>
    /// An IED's parameters and fault records.
    /// </summary>
    public class Device
    {
        private const string FaultRecordPrefix = "LD0.FLTMSTA";
        private const string SelectedRow = "LD0.FLTMSTA1.SelRow.Oper.ctlVal";

        /// <summary>Parameters by name, e.g. "LD0.FLTMSTA1.OpCnt.stVal".</summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        /// <summary>Fault records, the latest first: values by data name, e.g. "OpCnt.t".</summary>
        public List<Dictionary<string, object>> FaultRecords = new List<Dictionary<string, object>>();

        /// <summary>Whether a session of the host's communication is open on the IED.</summary>
        public bool SessionOpen;

        public object Read(string name)
        {
            if (Parameters.ContainsKey(name))
            {
                return Parameters[name];
            }
            if (name.StartsWith(FaultRecordPrefix))
            {
                int dot = name.IndexOf('.', FaultRecordPrefix.Length);
                int instance = Convert.ToInt32(name.Substring(FaultRecordPrefix.Length, dot - FaultRecordPrefix.Length));
                int row = Parameters.ContainsKey(SelectedRow) ? Convert.ToInt32(Parameters[SelectedRow]) : 1;
                int index = row + instance - 2;
                string data = name.Substring(dot + 1);
                if (index < FaultRecords.Count && FaultRecords[index].ContainsKey(data))
                {
                    return FaultRecords[index][data];
                }
            }
            throw new KeyNotFoundException("The device has no parameter " + name + ".");
        }

        public void Write(string name, object value)
        {
            Parameters[name] = value;
        }
    }
}
