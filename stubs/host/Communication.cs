// Stand-in for the host engineering tool's online communication with an IED: a session on the
// IED's navigator object that reads and writes parameters of the device behind it.
using System;
using System.Collections.Generic;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    /// <summary>
    /// A parameter name with its value.
    /// </summary>
    public class PCMParameterDescription
    {
        public PCMParameterDescription(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// Reads and writes the parameters of an IED within a session.
    /// </summary>
    public class CommunicationHelper
    {
        private Device m_device;

        public void BeginSession(IPCMNavigatorStructureObject ied)
        {
            m_device = ((NavigatorStructureObject)ied).Device;
            m_device.SessionOpen = true;
        }

        public void EndSession()
        {
            if (m_device != null)
            {
                m_device.SessionOpen = false;
            }
            m_device = null;
        }

        public PCMParameterDescription[] ReadParameter(IPCMNavigatorStructureObject ied, List<string> names, int timeout)
        {
            List<PCMParameterDescription> values = new List<PCMParameterDescription>();
            foreach (string name in names)
            {
                values.Add(new PCMParameterDescription(name, Session().Read(name)));
            }
            return values.ToArray();
        }

        public bool WriteParameter(IPCMNavigatorStructureObject ied, List<PCMParameterDescription> parameters, int timeout)
        {
            foreach (PCMParameterDescription parameter in parameters)
            {
                Session().Write(parameter.Name, parameter.Value);
            }
            return true;
        }

        private Device Session()
        {
            if (m_device == null)
            {
                throw new InvalidOperationException("No session is open.");
            }
            return m_device;
        }
    }
}
