using System.Collections.Generic;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A block reference; only its insertion point and layer are read.
    /// </summary>
    internal sealed class Insert2 : DxfEntity
    {
        public Insert2(List<GroupPair> info)
            : base(info)
        {
        }
    }
}
