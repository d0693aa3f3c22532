using System.Collections.Generic;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A text entity; only its insertion point and layer are read.
    /// </summary>
    internal sealed class Text2 : DxfEntity
    {
        public Text2(List<GroupPair> info)
            : base(info)
        {
        }
    }
}
