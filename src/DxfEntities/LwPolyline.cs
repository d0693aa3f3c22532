/*
 * Turns the group pairs of a lightweight polyline into a list of Vertex entities, giving each
 * vertex the polyline's layer, its elevation and its own x and y pairs. Bounds are reset after the
 * base constructor and then widened by each vertex in AddVertex.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A lightweight polyline: each code 10 starts a vertex whose y is the next code 20; bit 1 of
    /// code 70 closes it and code 38 is the elevation of every vertex.
    /// </summary>
    internal sealed class LwPolyline : DxfEntity
    {
        public LwPolyline(List<GroupPair> info)
            : base(info)
        {
            ResetBounds();
            // The first code 38 wins, and with none the vertices get an elevation of "0".
            var elevation = info.Where(pair => pair.GroupCode == 38).Select(pair => pair.GetValueText()).FirstOrDefault() ?? "0";
            Points = new List<DxfEntity>();
            List<GroupPair> vertex = null;
            foreach (GroupPair pair in info)
            {
                switch (pair.GroupCode)
                {
                    case 70:
                        IsClosed = (DxfHelper.ParseInt(pair.GetValueText()) & 1) == 1;
                        break;
                    case 10:
                        // A new code 10 closes the previous vertex; on the first code 10 that
                        // vertex is still null and is skipped.
                        AddVertex(vertex);
                        vertex = new List<GroupPair> { new GroupPair(8, Layer), new GroupPair(30, elevation), pair };
                        break;
                    case 20:
                        // A code 20 before any code 10 has no vertex to join and is dropped.
                        vertex?.Add(pair);
                        break;
                }
            }

            // The last vertex has no following code 10 to close it, so it is added here.
            AddVertex(vertex);
        }

        public List<DxfEntity> Points { get; }

        public bool IsClosed { get; }

        private void AddVertex(List<GroupPair> vertex)
        {
            if (vertex == null)
            {
                return;
            }

            var point = new Vertex(vertex);
            Points.Add(point);
            ExpandBounds(point.X, point.Y);
        }
    }
}
