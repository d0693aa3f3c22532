using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;
using PolygonType = MeldaZa.CoreAssets.Infrastructure.PolygonType;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// One closed polygon of a shape (solid outline or opening), kept as 3-D points with its 2-D
    /// view and bounding box.
    /// </summary>
    public sealed class PolygonData
    {
        private readonly List<Point3D> points;
        private BoundingBoxData boundingBoxData;

        public PolygonData(IEnumerable<Point3D> points) : this(points, PolygonType.Undefined)
        {
        }

        public PolygonData(IEnumerable<Point3D> points, PolygonType polygonType) : this(points, polygonType, false)
        {
        }

        public PolygonData(IEnumerable<Point3D> points, PolygonType polygonType, bool isOpening)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            this.points = points.ToList();
            PolygonType = polygonType;
            IsOpening = isOpening;
        }

        public PolygonType PolygonType { get; set; }

        public bool IsOpening { get; set; }

        public IList<Point3D> Points3D => points;

        public IEnumerable<Point> Points2D => points.Select(p => new Point(p.X, p.Y));

        public BoundingBoxData BoundingBoxData => boundingBoxData ??= BoundingBoxData.FromPoints(points.Select(p => new Point(p.X, p.Y)));
    }
}
