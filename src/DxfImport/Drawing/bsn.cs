using System.Collections.Generic;
using Geometry;

namespace DxfImport.Drawing
{
    /// <summary>
    /// A polyline of a drawing.
    /// </summary>
    internal sealed class bsn
    {
        public bsn(List<ArcVertex> vertices, bool isClosed, bsh layer)
        {
            Vertices = vertices;
            IsClosed = isClosed;
            Layer = layer;
        }

        public List<ArcVertex> Vertices { get; }

        public bool IsClosed { get; }

        public bsh Layer { get; }
    }
}
