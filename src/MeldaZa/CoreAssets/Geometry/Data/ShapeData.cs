using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// A plate outline: its polygons, the first one the solid outline and the others openings or
    /// further regions.
    /// </summary>
    public sealed class ShapeData
    {
        private readonly List<PolygonData> polygons = new List<PolygonData>();

        public ShapeData()
        {
        }

        public ShapeData(IEnumerable<PolygonData> polygons)
        {
            if (polygons == null)
                throw new ArgumentNullException(nameof(polygons));
            this.polygons.AddRange(polygons);
        }

        public IList<PolygonData> Polygons => polygons;

        public int PolygonsCount => polygons.Count;

        public static ShapeData FromPolygons(IEnumerable<PolygonData> polygons) => new ShapeData(polygons);

        public static ShapeData Create(IEnumerable<PolygonData> polygons) => new ShapeData(polygons);

        public PolygonData GetPolygon(int index) => polygons[index];

        public PolygonData GetRegion(int index) => polygons[index];

        public void AddPolygon(PolygonData polygon)
        {
            if (polygon == null)
                throw new ArgumentNullException(nameof(polygon));
            polygons.Add(polygon);
        }

        public void SetPolygons(params PolygonData[] newPolygons)
        {
            polygons.Clear();
            polygons.AddRange(newPolygons);
        }

        /// <summary>
        /// The vertices of every polygon, which the mesh lines must pass through.
        /// </summary>
        public IEnumerable<Point> GetMeshNodes() => polygons.SelectMany(p => p.Points2D);
    }
}
