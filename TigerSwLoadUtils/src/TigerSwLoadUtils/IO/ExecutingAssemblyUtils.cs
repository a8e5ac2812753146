/*
 * Finds the folder of the entry assembly from its CodeBase URI and returns it as a local file path
 * ending in a backslash.
 */
using System;
using System.IO;
using System.Reflection;

namespace TigerSwLoadUtils.IO
{
    public static class ExecutingAssemblyUtils
    {
        public static string GetExecutingPath()
        {
            string CodeBase = Path.GetDirectoryName(Assembly.GetEntryAssembly().GetName().CodeBase);
            if (!CodeBase[CodeBase.Length - 1].Equals('\\'))
            {
                CodeBase += "\\";
            }
            Uri UriCodeBase = new Uri(CodeBase);
            return UriCodeBase.LocalPath;
        }
    }
}
