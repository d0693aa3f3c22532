/*
 * Defines a line segment between two Clipper integer points, with exact tests for containment and
 * shared endpoints. ClipperHelper uses these tests to match intersection edges to path edges and
 * to find corners between neighbouring edges.
 */
namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    using System;
    using ClipperLib;
    using MeldaZa.CoreAssets.Infrastructure.Data;

    internal struct ClipperLine
    {
        public IntPoint PointA { get; set; }

        public IntPoint PointB { get; set; }

        /// <summary>
        /// Both endpoints of the other line must lie on this line, which means the whole other
        /// segment does, since a segment is convex.
        /// </summary>
        public bool ContainsSegment(ClipperLine other, bool skipEndpoints = false)
        {
            return this.ContainsPoint(other.PointA, skipEndpoints) && this.ContainsPoint(other.PointB, skipEndpoints);
        }

        /// <summary>
        /// With skipEndpoints set, a point equal to either endpoint counts as not contained.
        /// </summary>
        public bool ContainsPoint(IntPoint other, bool skipEndpoints = false)
        {
            if (skipEndpoints)
            {
                // If overlapping on an endpoint then not real overlap.
                if (other == this.PointA)
                {
                    return false;
                }

                if (other == this.PointB)
                {
                    return false;
                }
            }

            // A non-zero cross product means the point is off the infinite line through PointA and
            // PointB.
            var check = ClipperHelper.CrossProduct(this.PointA, this.PointB, other);
            if (check != 0)
            {
                return false;
            }

            // Once the point is collinear, the bounding-box test confirms it lies between the
            // endpoints, ends included. For example, (5,0) is on (0,0)-(10,0), while (12,0) is
            // outside it.
            if (Math.Min(this.PointA.X, this.PointB.X) <= other.X && other.X <= Math.Max(this.PointA.X, this.PointB.X))
            {
                if (Math.Min(this.PointA.Y, this.PointB.Y) <= other.Y && other.Y <= Math.Max(this.PointA.Y, this.PointB.Y))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the pairs in a fixed order and returns the first match. Identical lines therefore
        /// return PointA, and lines that share no point return null.
        /// </summary>
        public IntPoint? GetSharedPoint(ClipperLine other)
        {
            if (this.PointA == other.PointA)
            {
                return this.PointA;
            }

            if (this.PointB == other.PointA)
            {
                return this.PointB;
            }

            if (this.PointA == other.PointB)
            {
                return this.PointA;
            }

            if (this.PointB == other.PointB)
            {
                return this.PointB;
            }

            return null;
        }

        /// <summary>
        /// Returns the opposite endpoint, or null for a null input or a point that is not an
        /// endpoint. On a zero-length line, either match returns the same point.
        /// </summary>
        public IntPoint? GetOtherPoint(IntPoint? point)
        {
            if (!point.HasValue)
            {
                return null;
            }

            if (this.PointA == point.Value)
            {
                return this.PointB;
            }

            if (this.PointB == point.Value)
            {
                return this.PointA;
            }

            return null;
        }
    }
}
