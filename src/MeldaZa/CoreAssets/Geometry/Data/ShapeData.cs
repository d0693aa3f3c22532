using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Geometry.Helpers;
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

        /// <summary>
        /// Puts the polygon in as the shape's outline: it takes the place of the first polygon (as
        /// when a circle is rebuilt with another number of segments), or becomes the first one.
        /// </summary>
        public void AddPolygon(PolygonData polygon)
        {
            if (polygon == null)
                throw new ArgumentNullException(nameof(polygon));
            if (polygons.Count > 0)
                polygons.RemoveAt(0);
            polygons.Insert(0, polygon);
            determineRelationships?.Invoke(this);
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

        /// <summary>
        /// The first polygon (the outline); setting it replaces all polygons.
        /// </summary>
        public PolygonData Polygon
        {
            get => polygons.FirstOrDefault();
            set => SetPolygons(value);
        }

        public void SetPolygons(params PolygonData[] newPolygons) => SetPolygons((IEnumerable<PolygonData>)newPolygons);

        public void SetPolygons(IEnumerable<PolygonData> newPolygons)
        {
            var list = newPolygons.ToList();
            polygons.Clear();
            AddRange(list, true);
        }

        /// <summary>
        /// Whether the point lies in the outline and outside every opening.
        /// </summary>
        public bool ContainsPoint(Point point) => GeometryHelper.ContainsPoint(this, point);

        /// <summary>
        /// The points of every polygon.
        /// </summary>
        public IEnumerable<Point> CollectPoints() => polygons.SelectMany(p => p.Points2D);

        /// <summary>
        /// The points of the outline (the first polygon), closing point included.
        /// </summary>
        public List<Point> GetPoints() => polygons.Count == 0 ? new List<Point>() : polygons[0].Points2D.ToList();

        /// <summary>
        /// The centroid of the outline, or null for a shape without polygons.
        /// </summary>
        public Point? GetShapeCentroidPoint() => polygons.Count == 0 ? (Point?)null : GeometryHelper.GetCentroid(polygons[0]);

        public Point? GetShapeCenter() => GetShapeCentroidPoint();

        /// <summary>
        /// Whether the point lies inside the shape (outline less openings).
        /// </summary>
        public bool IsNotPlaneShapeAndPointInsideShape(Point point) => ContainsPoint(point);

        /// <summary>
        /// The middle point of every edge of every polygon.
        /// </summary>
        public IEnumerable<Point> GetCentralPointsInContour() => polygons.SelectMany(p => p.Segments).Select(s => s.GetIntersectionPoint());

        public void Clear() => polygons.Clear();

        /// <summary>
        /// The vertices of every polygon, which the mesh lines must pass through.
        /// </summary>
        public IEnumerable<Point> GetMeshNodes() => polygons.SelectMany(p => p.Points2D);
    }
}
