namespace TigerSwLoadUtils.Engine
{
    /// <summary>
    /// The jobs Engine runs through TigerSwLoader.exe.
    /// </summary>
    public enum TaskType
    {
        GetEepromData,
        GetDirListFromLanguageFolder,
        LoadSwPackages
    }
}
