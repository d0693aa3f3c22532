/*
 * Wraps the Eyeshot Circle so it can carry a VisualOrder value; every constructor forwards
 * unchanged to the base class, and drawing and geometry are left as they are.
 */
using System.Runtime.Serialization;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class CustomCircleEntity : Circle, IVisuallyOrderedEntity
    {
        public CustomCircleEntity(double x, double y, double z, double radius)
            : base(x, y, z, radius)
        {
        }

        public CustomCircleEntity(Point3D center, double radius)
            : base(center, radius)
        {
        }

        public CustomCircleEntity(Plane plane, Point3D center, double radius)
            : base(plane, center, radius)
        {
        }

        public CustomCircleEntity(Plane plane, double radius)
            : base(plane, radius)
        {
        }

        public CustomCircleEntity(Plane plane, Point2D center, double radius)
            : base(plane, center, radius)
        {
        }

        public CustomCircleEntity(Plane plane, Point2D first, Point2D second, Point2D third)
            : base(plane, first, second, third)
        {
        }

        public CustomCircleEntity(Point3D first, Point3D second, Point3D third)
            : base(first, second, third)
        {
        }

        /// <summary>
        /// Protected in a sealed class, so only code inside this class can call it; the geometry
        /// comes from the circle passed in.
        /// </summary>
        protected CustomCircleEntity(Circle another)
            : base(another)
        {
        }

        /// <summary>
        /// Used when a saved circle is read back; the body is empty, so VisualOrder is not restored
        /// here.
        /// </summary>
        public CustomCircleEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Starts at 0 until a caller sets it.
        /// </summary>
        public double VisualOrder { get; set; }
    }
}
