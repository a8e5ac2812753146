using System;

namespace MMSUtils
{
    /// <summary>
    /// MMS object classes, as VMD_GetNameList takes them.
    /// </summary>
    public enum CMMSClass
    {
        /// <summary>
        /// Domains.
        /// </summary>
        DOM = 9
    }

    /// <summary>
    /// MMS object scopes, as VMD_GetNameList takes them.
    /// </summary>
    public enum CMMSObjectScope
    {
        /// <summary>
        /// Objects of the whole VMD.
        /// </summary>
        VMD_specific = 0
    }
}
