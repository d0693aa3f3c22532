namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools
{
    using System;
    using devDept.Geometry;

    /// <summary>
    /// Ortho mode: while active, positions are held on the horizontal or vertical axis through
    /// the base point, whichever is nearer.
    /// </summary>
    public sealed class OrthoController
    {
        public bool IsOrthoActive { get; set; }

        /// <summary>
        /// The point the ortho axes go through, normally the tool's last picked point.
        /// </summary>
        public Point3D BasePoint { get; set; }

        /// <summary>
        /// Moves the position onto the nearer ortho axis, in place. Does nothing when ortho is off
        /// or there is no base point.
        /// </summary>
        public void ApplyConstraintsOnPosition(Point3D position)
        {
            if (!this.IsOrthoActive || this.BasePoint == null || position == null)
            {
                return;
            }

            if (IsHorizontalNearer(position))
            {
                position.Y = this.BasePoint.Y;
            }
            else
            {
                position.X = this.BasePoint.X;
            }
        }

        /// <summary>
        /// A unit segment from the base point along the nearer ortho axis (the X axis through the
        /// origin when there is no base point).
        /// </summary>
        public Segment3D GetNearestAxis(Point3D position)
        {
            Point3D origin = this.BasePoint ?? new Point3D(0d, 0d);
            return IsHorizontalNearer(position)
                ? new Segment3D(origin, new Point3D(origin.X + 1d, origin.Y, origin.Z))
                : new Segment3D(origin, new Point3D(origin.X, origin.Y + 1d, origin.Z));
        }

        private bool IsHorizontalNearer(Point3D position)
        {
            Point3D origin = this.BasePoint ?? new Point3D(0d, 0d);
            return Math.Abs(position.X - origin.X) >= Math.Abs(position.Y - origin.Y);
        }
    }

    public static class SegmentProjectionExtensions
    {
        /// <summary>
        /// Foot of the perpendicular from the point onto the unbounded line through the segment.
        /// </summary>
        public static Point3D ProjectTo(this Point3D point, Segment3D line)
        {
            double dx = line.P1.X - line.P0.X;
            double dy = line.P1.Y - line.P0.Y;
            double dz = line.P1.Z - line.P0.Z;
            double lengthSquared = (dx * dx) + (dy * dy) + (dz * dz);
            if (lengthSquared == 0d)
            {
                return new Point3D(line.P0.X, line.P0.Y, line.P0.Z);
            }

            double t = (((point.X - line.P0.X) * dx) + ((point.Y - line.P0.Y) * dy) + ((point.Z - line.P0.Z) * dz)) / lengthSquared;
            return line.PointAt(t);
        }
    }
}
