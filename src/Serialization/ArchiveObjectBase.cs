/*
 * Gives archive objects a Load that reads nothing, for subclasses to override.
 */
using System;

namespace Serialization
{
    [CLSCompliant(false)]
    internal class ArchiveObjectBase : IArchiveObject
    {
        public virtual void Load(ArchiveReader archive)
        {
        }
    }
}
