/*
 * Collects the name and version of every assembly loaded into the current application domain when
 * an AssemblyUtils is built, sorts them by name, and offers them as a list or as one block of
 * text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace TigerSwLoadUtils.IO
{
    /// <summary>
    /// Name and version of one loaded assembly.
    /// </summary>
    public class VersionInfo
    {
        public VersionInfo(string assemblyName, string assemblyVersionStringPresentation)
        {
            this.AssemblyName = assemblyName;
            this.AssemblyVersionStringPresentation = assemblyVersionStringPresentation;
        }

        public string AssemblyName { get; private set; }
        public string AssemblyVersionStringPresentation { get; private set; }
    }

    /// <summary>
    /// The versions of the assemblies loaded in the application domain, sorted by name.
    /// </summary>
    public class AssemblyUtils
    {
        public AssemblyUtils()
        {
            this.VersionInfos = new List<VersionInfo>();

            // This is a snapshot: assemblies loaded after the constructor runs are not in the
            // list.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName name = assembly.GetName();
                this.VersionInfos.Add(new VersionInfo(name.Name, name.Version.ToString()));
            }

            // Ordinal compare that ignores case, so "mscorlib" sorts before "System" even though
            // lowercase letters come after uppercase ones in plain ordinal order.
            this.VersionInfos.Sort(delegate(VersionInfo x, VersionInfo y) { return string.Compare(x.AssemblyName, y.AssemblyName, StringComparison.OrdinalIgnoreCase); });
        }

        public List<VersionInfo> VersionInfos { get; private set; }

        /// <summary>
        /// One line per assembly: version, tab, name.
        /// </summary>
        public string VersionInfosAsString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (VersionInfo vi in this.VersionInfos)
                {
                    sb.AppendLine(vi.AssemblyVersionStringPresentation + "\t" + vi.AssemblyName);
                }
                return sb.ToString();
            }
        }
    }
}
