/*
 * Orders 2D and 3D points by X, then by Y, through one shared stateless instance. Z is never read.
 * Two nulls compare equal; when only one is null the result is -1, whichever argument it is.
 */
using System.Collections.Generic;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;

namespace PointComparison
{
    internal sealed class PointComparer : IComparer<Point3D>, IComparer<Point2D>
    {
        private static readonly PointComparer LInstance = new PointComparer();

        public static PointComparer Instance
        {
            get { return LInstance; }
        }

        public int Compare(Point2D p1, Point2D p2)
        {
            if (p1 == null && p2 == null)
            {
                return 0;
            }

            if (p1 != null && p2 != null)
            {
                var d = p1.X.CompareTo(p2.X);
                return d == 0 ? p1.Y.CompareTo(p2.Y) : d;
            }

            return -1;
        }


        /// <summary>
        /// Explicit implementation, reached only through an IComparer&lt;Point3D&gt; reference;
        /// (1,2,5) and (1,2,9) compare as 0.
        /// </summary>
        int IComparer<Point3D>.Compare(Point3D p1, Point3D p2)
        {
            if (p1 == null && p2 == null)
            {
                return 0;
            }

            if (p1 != null && p2 != null)
            {
                var d = p1.X.CompareTo(p2.X);
                return d == 0 ? p1.Y.CompareTo(p2.Y) : d;
            }

            return -1;
        }
    }
}
