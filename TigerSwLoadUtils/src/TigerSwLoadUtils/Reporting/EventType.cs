namespace TigerSwLoadUtils.Reporting
{
    /// <summary>
    /// Categorization of a status log event
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Indicates an effectively debug level log event
        /// </summary>
        Message,
        /// <summary>
        /// Indicates a warning or that potentially something bad provided it is required
        /// </summary>
        Warning,
        /// <summary>
        /// Indicates an error of some nature
        /// </summary>
        Error
    }
}
