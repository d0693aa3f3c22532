using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// Works out which polygons of a shape lie inside others (openings) and orders them.
    /// </summary>
    public delegate void PolygonRelationshipResolver(ShapeData shape);

    /// <summary>
    /// A plate outline: its polygons, the first one the outer boundary and the others openings.
    /// When a relationship resolver is given, it runs each time polygons are added.
    /// </summary>
    public class ShapeData
    {
        private readonly List<PolygonData> polygons = new List<PolygonData>();
        private readonly PolygonRelationshipResolver determineRelationships;

        public ShapeData()
        {
        }

        public ShapeData(PolygonRelationshipResolver determineRelationships)
        {
            this.determineRelationships = determineRelationships;
        }

        public ShapeData(PolygonData polygon) : this(polygon, null)
        {
        }

        public ShapeData(PolygonData polygon, PolygonRelationshipResolver determineRelationships) : this(determineRelationships)
        {
            if (polygon == null)
                throw new ArgumentNullException(nameof(polygon));
            AddRange(new[] { polygon }, true);
        }

        public ShapeData(IEnumerable<PolygonData> polygons) : this(polygons, null)
        {
        }

        public ShapeData(IEnumerable<PolygonData> polygons, PolygonRelationshipResolver determineRelationships) : this(determineRelationships)
        {
            if (polygons == null)
                throw new ArgumentNullException(nameof(polygons));
            AddRange(polygons, true);
        }

        public ShapeData(ShapeData shape) : this(shape, null)
        {
        }

        public ShapeData(ShapeData shape, PolygonRelationshipResolver determineRelationships) : this(determineRelationships)
        {
            if (shape == null)
                throw new ArgumentNullException(nameof(shape));
            AddRange(shape.Polygons, true);
        }

        public IList<PolygonData> Polygons => polygons;

        public int PolygonsCount => polygons.Count;

        public PolygonData this[int index] => polygons[index];

        public static ShapeData FromPolygons(IEnumerable<PolygonData> polygons) => new ShapeData(polygons);

        public static ShapeData Create(IEnumerable<PolygonData> polygons) => new ShapeData(polygons);

        public PolygonData GetPolygon(int index) => polygons[index];

        public PolygonData GetRegion(int index) => polygons[index];

        public void AddPolygon(PolygonData polygon)
        {
            if (polygon == null)
                throw new ArgumentNullException(nameof(polygon));
            AddRange(new[] { polygon }, true);
        }

        public void Add(IEnumerable<PolygonData> newPolygons) => AddRange(newPolygons, true);

        /// <summary>
        /// Adds polygons; with resolveRelationships the resolver (if any) orders them afterwards.
        /// </summary>
        public void AddRange(IEnumerable<PolygonData> newPolygons, bool resolveRelationships = true)
        {
            if (newPolygons == null)
                throw new ArgumentNullException(nameof(newPolygons));
            polygons.AddRange(newPolygons);
            if (resolveRelationships)
                determineRelationships?.Invoke(this);
        }

        public void SetPolygons(params PolygonData[] newPolygons)
        {
            polygons.Clear();
            AddRange(newPolygons, true);
        }

        public void Clear() => polygons.Clear();

        /// <summary>
        /// The vertices of every polygon, which the mesh lines must pass through.
        /// </summary>
        public IEnumerable<Point> GetMeshNodes() => polygons.SelectMany(p => p.Points2D);
    }
}
