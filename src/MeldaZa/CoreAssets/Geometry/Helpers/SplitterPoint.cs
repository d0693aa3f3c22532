/*
 * A mutable 2D point whose Marked flag lets the splitter tell cut crossings apart from ordinary
 * ring vertices. The class does not override Equals, so list lookups such as IndexOf match by
 * reference, while IsSamePoint compares coordinates with PointsConverter.IsNear. Two objects at
 * the same place therefore stay distinct in a list yet count as the same point geometrically. The
 * copy constructor copies coordinates and Marked.
 */
using System.Diagnostics;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    [DebuggerDisplay("X = {X}, Y = {Y}, Marked = {Marked}")]
    public sealed class SplitterPoint
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "y")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "x")]
        public SplitterPoint(double x, double y)
        {
            X = x;
            Y = y;
            Marked = false;
        }

        /// <summary>
        /// Leaves X and Y at 0 and Marked false.
        /// </summary>
        public SplitterPoint()
        {
        }

        public SplitterPoint(SplitterPoint splitterPoint)
        {
            Guard.RequireNotNull(splitterPoint, nameof(splitterPoint), Component.Geometry, "{C2D9D1EB-AC16-47BE-B57B-487D752F1F24}");
            X = splitterPoint.X;
            Y = splitterPoint.Y;
            Marked = splitterPoint.Marked;
        }

        #region Properties

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "X")]
        public double X { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Y")]
        public double Y { get; set; }

        public bool Marked { get; set; }

        #endregion

        #region Methods

        public bool IsSamePoint(SplitterPoint other)
        {
            // A null argument gives false. Both coordinates must be near for a match.
            return other != null && PointsConverter.IsNear(X, other.X) && PointsConverter.IsNear(Y, other.Y);
        }

        #endregion
    }
}
