using System;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Interfaces
{
    /// <summary>
    /// One entry of a server's directory listing.
    /// </summary>
    public interface IListItem
    {
        string Name { get; }

        bool IsDirectory { get; }

        long Size { get; }

        DateTime Modified { get; }
    }
}
