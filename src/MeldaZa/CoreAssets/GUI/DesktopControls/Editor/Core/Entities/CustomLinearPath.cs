/*
 * Extends the Eyeshot LinearPath with a VisualOrder value and an optional line pattern. The
 * constructors only forward to the base class. Draw wraps the base drawing in a color shader with
 * RGBA blending, turns line stippling on only around the base call when Stipple is non-zero, and
 * then restores the shader and blend state it pushed.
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
    public sealed class CustomLinearPath : LinearPath, IVisuallyOrderedEntity
    {
        public CustomLinearPath(ICollection<Point3D> points)
            : base(points)
        {
        }

        public CustomLinearPath(params Point3D[] points)
            : base(points)
        {
        }

        public CustomLinearPath(Plane sketchPlane, params Point2D[] points)
            : base(sketchPlane, points)
        {
        }

        public CustomLinearPath(double width, double height)
            : base(width, height)
        {
        }

        public CustomLinearPath(double x, double y, double width, double height)
            : base(x, y, width, height)
        {
        }

        protected CustomLinearPath(LinearPath another)
            : base(another)
        {
        }

        public CustomLinearPath(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        public double VisualOrder { get; set; }
        /// <summary>
        /// A value of 0 means a solid line; any other value turns stippling on in Draw.
        /// </summary>
        public ushort Stipple { get; set; }

        protected override void Draw(DrawParams data)
        {
            // Line width comes from LineWeight and is set outside the pushed state, so the pops at
            // the end do not restore it.
            data.RenderContext.SetLineSize(LineWeight, true, false);

            var isStipple = Stipple != 0;
            data.RenderContext.PushShader();
            data.RenderContext.SetShader(shaderType.Color, null);

            data.RenderContext.PushBlendState();
            data.RenderContext.SetState(blendStateType.RGBA);

            if (isStipple)
            {
                // Factor 2 is passed with the pattern and camera. Stippling is switched off again
                // right after the base draw, so entities drawn later are not dashed by it.
                data.RenderContext.SetLineStipple(2, Stipple, data.Viewport.Camera);
                data.RenderContext.EnableLineStipple(true);
            }

            base.Draw(data);

            if (isStipple)
            {
                data.RenderContext.EnableLineStipple(false);
            }

            // The pops run in reverse order of the pushes, so the caller gets back the shader and
            // blend state it had.
            data.RenderContext.PopBlendState();
            data.RenderContext.PopShader();
        }
    }
}
