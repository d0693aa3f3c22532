/*
 * Extends the Eyeshot PointCloud with a VisualOrder value. It draws the points in the entity's own
 * Color inside a render scope that EntityRenderHelper opens, and the scope is closed when the
 * using block ends.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class CustomPointCloud : PointCloud, IVisuallyOrderedEntity
    {
        public CustomPointCloud(IList<Point3D> points)
            : base(points)
        {
        }

        public CustomPointCloud(IList<Point3D> points, float pointSize)
            : base(points, pointSize)
        {
        }

        public CustomPointCloud(int numPoints, float pointSize, devDept.Geometry.Entities.GPointCloud.natureType nature)
            : base(numPoints, pointSize, nature)
        {
        }

        protected CustomPointCloud(PointCloud another)
            : base(another)
        {
        }

        public CustomPointCloud(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public double VisualOrder { get; set; }

        protected override void Draw(DrawParams data)
        {
            // Because of the using block, the scope is closed even if base.Draw throws.
            using (EntityRenderHelper.BeginDrawCustomEntity(data.RenderContext))
            {
                // Sets the wireframe color from Color before the base draw emits the points.
                data.RenderContext.SetColorWireframe(Color);

                base.Draw(data);
            }
        }
    }
}
