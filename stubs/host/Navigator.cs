// Stand-in for the host engineering tool's project tree: the navigator structure object of an
// IED, its data structure object (the IED's properties) and the host kernel (service tools and
// the data location). Only what TigerObject uses, plus the device the communication reaches.
using System.Collections.Generic;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// An object in the host's project tree.
    /// </summary>
    public interface IPCMNavigatorStructureObject
    {
        DataStructureObject Dso { get; }
        PCMKernel Kernel { get; }
    }

    /// <summary>
    /// The navigator structure object of one IED, with the device behind its communication.
    /// </summary>
    public class NavigatorStructureObject : IPCMNavigatorStructureObject
    {
        public NavigatorStructureObject(PCMKernel kernel, Communication.Device device)
        {
            Dso = new DataStructureObject();
            Kernel = kernel;
            Device = device;
        }

        public DataStructureObject Dso { get; private set; }
        public PCMKernel Kernel { get; private set; }
        public Communication.Device Device { get; private set; }
    }

    /// <summary>
    /// The properties of a project tree object, e.g. "OrderCode".
    /// </summary>
    public class DataStructureObject
    {
        public Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object GetPropertyValue(string name)
        {
            return Properties[name];
        }
    }

    /// <summary>
    /// The host kernel: its service tools by name and the folder where its data is kept.
    /// </summary>
    public class PCMKernel
    {
        public Dictionary<string, object> ServiceTools = new Dictionary<string, object>();

        public string PCMDataLocation { get; set; }

        public object GetServiceTool(string name)
        {
            return ServiceTools[name];
        }
    }
}
