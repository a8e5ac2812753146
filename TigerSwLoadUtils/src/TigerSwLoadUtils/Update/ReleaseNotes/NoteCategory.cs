namespace TigerSwLoadUtils.Update.ReleaseNotes
{
    /// <summary>
    /// Categorization of a release note
    /// </summary>
    public enum NoteCategory
    {
        /// <summary>
        /// Release note regarding a feature
        /// </summary>
        Features,
        /// <summary>
        /// Release note regarding a fix
        /// </summary>
        Fixes
    }
}
