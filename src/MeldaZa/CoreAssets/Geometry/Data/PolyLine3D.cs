/*
 * Holds an ordered list of 3D points forming a polyline.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Geometry.Data
{
    public sealed class PolyLine3D
    {
        public PolyLine3D(IEnumerable<Point3D> points)
        {
            this.Points = points.ToList();
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public PolyLine3D(List<Point3D> points)
        {
            // The list is kept without copying, unlike the other constructor, so later edits to
            // the caller's list show through Points.
            this.Points = points;
        }

        public IReadOnlyList<Point3D> Points { get; private set; }
    }
}
