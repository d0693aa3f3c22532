using System;

namespace Serialization
{
    /// <summary>
    /// A record read from a legacy archive: it loads its own fields from the reader's current
    /// position.
    /// </summary>
    [CLSCompliant(false)]
    internal interface IArchiveObject
    {
        void Load(ArchiveReader archive);
    }
}
