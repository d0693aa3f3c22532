/*
 * Stores one polygon as an ordered point list with an opening flag and a polygon type, serialized
 * as a data contract. It can be built from points, copied from another PolygonGeometry, or made
 * from a PolygonData. ToGeometry turns it into a NetTopologySuite polygon for geometric work.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using NetTopologySuite.Geometries;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
    [DataContract(Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/", Name = "PolygonGeometry")]
    public sealed class PolygonGeometry
    {
        public PolygonGeometry()
        {
            Points = new List<Point>();
            IsOpening = false;
            PolygonType = PolygonType.Polygon;
        }

        public PolygonGeometry(IEnumerable<Point> points, bool isOpening) : this()
        {
            Points.AddRange(points);
            IsOpening = isOpening;
            PolygonType = PolygonType.Polygon;
        }

        public PolygonGeometry(IEnumerable<Point> points, bool isOpening, PolygonType polygonType) : this()
        {
            Points.AddRange(points);
            IsOpening = isOpening;
            PolygonType = polygonType;
        }

        public PolygonGeometry(PolygonGeometry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // The new list holds the same points in the same order; adding or removing points in
            // either object does not change the other's list.
            Points = other.Points.ToList();
            IsOpening = other.IsOpening;
            PolygonType = other.PolygonType;
        }

        public PolygonGeometry(PolygonData other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            Points = new List<Point>(other.Points2D);
            IsOpening = other.IsOpening;
            // The type is not taken from the source; the result is always PolygonType.Polygon.
            PolygonType = PolygonType.Polygon;
        }

        [DataMember(Name = "IsOpening", Order = 0)]
        public bool IsOpening { get; set; }

        [DataMember(Name = "PolygonType", Order = 10)]
        public PolygonType PolygonType { get; set; }

        [DataMember(Name = "Points", Order = 20)]
        public List<Point> Points { get; set; }

        public bool Equals(PolygonGeometry otherPolygon)
        {
            // Openings never compare equal, on either side, and PolygonType is not compared.
            // Points must match at each index, so [(0,0),(1,0),(1,1)] against [(1,0),(1,1),(0,0)]
            // is false even though both trace the same triangle.
            if (otherPolygon == null || otherPolygon.Points.Count != Points.Count || IsOpening || otherPolygon.IsOpening)
            {
                return false;
            }

            for (int i = 0; i < Points.Count; i++)
            {
                var p1 = Points[i];
                var p2 = otherPolygon.Points[i];
                if (!p1.Equals(p2))
                {
                    return false;
                }
            }

            return true;
        }

        public NetTopologySuite.Geometries.Geometry ToGeometry()
        {
            // Only X and Y are used; the opening flag and the type are dropped. NetTopologySuite's
            // LinearRing needs a closed ring of at least four coordinates unless empty, so a
            // triangle must list its first point again at the end, or an ArgumentException is
            // thrown.
            return new Polygon(new LinearRing(Points.Select(item => new Coordinate(item.X, item.Y)).ToArray()));
        }
    }
}
