using System.Collections.Generic;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A polyline vertex: its codes 10, 20, 30 and 8 are read by the base class.
    /// </summary>
    internal sealed class Vertex : DxfEntity
    {
        public Vertex(List<GroupPair> info)
            : base(info)
        {
        }
    }
}
