/*
 * Holds one polyline's arc vertices, closed flag and layer, all fixed at construction; the vertex
 * list is stored by reference, not copied.
 */
using System.Collections.Generic;
using Geometry;

namespace DxfImport.Drawing
{
    /// <summary>
    /// A polyline of a drawing.
    /// </summary>
    internal sealed class DrawingPolyline
    {
        public DrawingPolyline(List<ArcVertex> vertices, bool isClosed, DrawingLayer layer)
        {
            Vertices = vertices;
            IsClosed = isClosed;
            Layer = layer;
        }

        public List<ArcVertex> Vertices { get; }

        public bool IsClosed { get; }

        public DrawingLayer Layer { get; }
    }
}
