namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// The members of System.IO.Path that the FTP providers use on the device's paths, taking them
    /// apart as System.IO.Path does on Windows: '\' and '/' both separate, a drive path such as
    /// "c:\jobs\a.txt" is rooted, and a folder comes back with '\'. Under Mono System.IO.Path
    /// separates at '/' alone, so "c:\jobs\sub\*.*" would be one file name in no folder. The FTP
    /// providers take it for Path by an alias; on Windows it only hands on to System.IO.Path.
    /// </summary>
    internal static class DevicePath
    {
        private static readonly char Separator = System.IO.Path.DirectorySeparatorChar;

        public static string GetDirectoryName(string path)
        {
            return ToDevice(System.IO.Path.GetDirectoryName(ToLocal(path)));
        }

        public static string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(ToLocal(path));
        }

        public static string GetExtension(string path)
        {
            return System.IO.Path.GetExtension(ToLocal(path));
        }

        public static string Combine(string path1, string path2)
        {
            // The listings' entries are full drive paths, which Windows takes whole.
            return path2.Length > 1 && path2[1] == ':' ? path2 : ToDevice(System.IO.Path.Combine(ToLocal(path1), ToLocal(path2)));
        }

        private static string ToLocal(string path)
        {
            return path?.Replace('\\', Separator);
        }

        private static string ToDevice(string path)
        {
            return path?.Replace(Separator, '\\');
        }
    }
}
