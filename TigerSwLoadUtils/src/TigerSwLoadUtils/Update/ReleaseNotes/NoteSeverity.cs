namespace TigerSwLoadUtils.Update.ReleaseNotes
{
    /// <summary>
    /// Categorization of a release note
    /// </summary>
    public enum NoteSeverity
    {
        /// <summary>
        /// Release note regarding a minor change to the code
        /// </summary>
        Minor,      
        /// <summary>
        /// Release note regarding a major change to the code
        /// </summary>
        Major       
    }
}
