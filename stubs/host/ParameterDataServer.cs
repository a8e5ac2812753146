// Stand-in for the host engineering tool's parameter data server: it answers the parameter
// values of an IED from the values it is given.
using System.Collections.Generic;

namespace DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer
{
    /// <summary>
    /// Gives the parameter values of the IEDs in the project.
    /// </summary>
    public interface IParameterDataServer
    {
        IEditedParameter GetEditedParameter(IPCMNavigatorStructureObject ied, string name, bool edited);
    }

    /// <summary>
    /// One parameter of an IED.
    /// </summary>
    public interface IEditedParameter
    {
        object GetValue();
    }

    /// <summary>
    /// Keeps one value per IED and parameter name; the edited flag changes nothing here.
    /// </summary>
    public class ParameterDataServer : IParameterDataServer
    {
        private Dictionary<IPCMNavigatorStructureObject, Dictionary<string, object>> m_values =
            new Dictionary<IPCMNavigatorStructureObject, Dictionary<string, object>>();

        public void SetValue(IPCMNavigatorStructureObject ied, string name, object value)
        {
            if (!m_values.ContainsKey(ied))
            {
                m_values[ied] = new Dictionary<string, object>();
            }
            m_values[ied][name] = value;
        }

        public IEditedParameter GetEditedParameter(IPCMNavigatorStructureObject ied, string name, bool edited)
        {
            return new EditedParameter(m_values[ied][name]);
        }

        private class EditedParameter : IEditedParameter
        {
            private object m_value;

            public EditedParameter(object value)
            {
                m_value = value;
            }

            public object GetValue()
            {
                return m_value;
            }
        }
    }
}
