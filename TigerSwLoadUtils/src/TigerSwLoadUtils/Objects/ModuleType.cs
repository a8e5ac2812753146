using System;

namespace TigerSwLoadUtils.Objects
{
    /// <summary>
    /// The categorization of the type of module.  This is read from the testing matrix file and based on
    /// the type, changes how the module is loaded.
    /// </summary>
    [Serializable]
    public enum ModuleType
    {
        /// <summary>
        /// This is the default category.  At this point in time, this is sans the most complicated
        /// modules that require additional setup.  All this means is that this code base does not know how
        /// to setup these special modules.
        /// </summary>
        Tested = 0,
        /// <summary>
        /// This indicates the category that is used for more complex functional modules that we know how to 
        /// setup and how to test.
        /// </summary> 
        Untested,
        /// <summary>
        /// This indicates the category that is used for extra debugging functionality that is not required for
        /// SW core loading.  These could be used to get the SW working on an emulator say.
        /// </summary>
        Extra
    }
}
