namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// The values a CPU eeprom holds before production writes the real ones.
    /// </summary>
    public static class CPUEepromDefaultValues
    {
        public const string DefautlMACAddress = "00-00-00-00-00-00";
        public const string DefaultHwRevision = "0";
        public const string DefaultSerialNumber = "0";
        public const string DefaultProductionDate = "0";
    }
}
