namespace FTPSUtils.Utils
{
    /// <summary>
    /// Style of a directory listing line, as guessed by FileDetailParser.
    /// </summary>
    internal enum FileListStyle
    {
        Unknown,
        Unix,
        Windows,
        IED
    }
}
