using System;
using System.Drawing;
using System.Runtime.Serialization;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    #region Definition

    /// <summary>
    /// Represents a linear load entity, used for visualizing line loads in the Eyeshot editor.
    /// </summary>
    public sealed class LinearLoadEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
    {
        #region Static Properties

        /// <summary>
        /// The geometry factory for line loads.
        /// </summary>
        private static readonly LineLoadGeometryFactory GeometryFactory = LineLoadGeometryFactory.Instance;

        #endregion

        #region Fields
        private Point3D startPoint;
        private Point3D endPoint;
        private System.Drawing.Color color;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the custom scale for the load graphics.
        /// </summary>
        public double CustomScale { get; set; } = 1.0;

        public double EntityMarginInPx { get; set; } = 10.0;
        #endregion

        #region Constructors

        /// <summary>
        /// This constructor and the copy constructor assign Editor, which Draw and Regen use to
        /// convert between screen pixels and world units.
        /// </summary>
        public LinearLoadEntity(EyeshotEditor editor) : base(System.Drawing.Color.Black, entityNatureType.Other)
        {
            this.Editor = editor;
        }

        public LinearLoadEntity(System.Drawing.Color color, entityNatureType nature) : base(color, nature)
        {
        }

        public LinearLoadEntity(entityNatureType nature) : base(nature)
        {
        }

        /// <summary>
        /// Points, color, vertices, editor and render data are copied only when the source is a
        /// LinearLoadEntity; the scale, margin and visual order keep their defaults.
        /// </summary>
        public LinearLoadEntity(Entity another) : base(another)
        {
            if (another is LinearLoadEntity linearLoadEntity)
            {
                this.StartPoint = linearLoadEntity.StartPoint;
                this.EndPoint = linearLoadEntity.EndPoint;
                this.Color = linearLoadEntity.Color;
                this.Vertices = another.Vertices;
                this.Editor = linearLoadEntity.Editor;
                this.RenderData = linearLoadEntity.RenderData;
                this.SharedRenderData = linearLoadEntity.SharedRenderData;
            }
        }

        public LinearLoadEntity(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Indicates whether the linear load is vertical.
        /// </summary>
        private bool IsVertical => Math.Abs(this.endPoint.X - this.startPoint.X) < 0.001;

        /// <summary>
        /// Indicates whether the linear load is horizontal.
        /// </summary>
        private bool IsHorizontal => Math.Abs(this.endPoint.Y - this.startPoint.Y) < 0.001;
        #endregion

        #region Public Properties

        public Point3D StartPoint
        {
            get => this.startPoint;
            set
            {
                this.startPoint = value;
                // Moving an end point only marks the entity for a render-only refresh; the widened
                // Vertices are recomputed by Regen.
                this.RegenMode = regenType.RenderOnly;
            }
        }

        public Point3D EndPoint
        {
            get => this.endPoint;
            set
            {
                this.endPoint = value;
                this.RegenMode = regenType.RenderOnly;
            }
        }

        public override System.Drawing.Color Color
        {
            get => this.color;
            set
            {
                // The field and the base color are set together so the getter and the base drawing
                // agree.
                this.color = value;
                base.Color = this.color;
                this.RegenMode = regenType.RenderOnly;
            }
        }

        public EyeshotEditor Editor { get; }

        public double VisualOrder { get; set; }

        /// <summary>
        /// Gets or sets the render data for this individual load.
        /// </summary>
        public LineLoadRenderData RenderData { get; set; }

        /// <summary>
        /// Gets or sets the shared render data for load type grouping.
        /// </summary>
        public LineLoadSharedRenderData SharedRenderData { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Draws the LinearLoadEntity.
        /// </summary>
        /// <param name="data">The draw parameters.</param>
        protected override void Draw(DrawParams data)
        {
            RenderContextBase context = data.RenderContext;
            bool isCameraInDefaultPosition = Editor.IsCameraInDefaultPosition();

            using (EntityRenderHelper.BeginRenderScope(
                       context,
                       shaderType.Transparent,
                       blendStateType.AlphaBlendPreMultiplied,
                       isCameraInDefaultPosition ? EntityRenderHelper.RasterizerStateType : (rasterizerStateType?)null,
                       isCameraInDefaultPosition ? (depthStencilStateType)458752 : (depthStencilStateType?)null))
            {
                context.PushModelView();

                // Because the screen resolution is preserved during zooming, there is an inverse scale that applies to the "Wireframe color" and "Selection color" when the Antialias option is On. For example, if the screen resolution is 100%, that means every shape is drawn 1:1 with the same number of pixels across the screen surface. That means that even if I zoom in everything will have the same size. In order to avoid this inverse scaling I need to reset the scaling:
                double factor = Editor.ComputePreciseScreenToWorld(this);
                context.ScaleMatrixModelView(factor, factor, factor);

                context.EnableXOR(false);

                // The geometry below is built in pixels. Positions and lengths are multiplied by
                // inverseScale so that, after the factor scale above, they land back in world
                // units. Example: at 0.02 world units per pixel, a 3-unit load becomes 150 px and
                // is drawn as 150 × 0.02 = 3 units.
                double inverseScale = 1 / factor;


                // Every push here must be matched by a pop before the using block ends, or later
                // entities inherit this shader and these states.
                context.PushDepthStencilState();
                context.PushBlendState();
                context.PushRasterizerState();
                context.PushShader();

                context.SetState(blendStateType.AlphaBlendPreMultiplied);
                context.SetLineSize(1f, true);
                context.SetColorWireframe(SharedRenderData.ForceColor);

                // A zero-length load counts as vertical because that test runs first, within 0.001
                // world units. A sloped load draws no arrows, only the base entity.
                if (IsVertical)
                {
                   DrawVerticalLinearLoad(context, inverseScale);
                }
                else if (IsHorizontal)
                {
                    DrawHorizontalLinearLoad(context, inverseScale);
                }

                context.PopRasterizerState();
                context.PopBlendState();
                context.PopDepthStencilState();
                context.PopShader();
                context.PopModelView();

                // base.Draw runs after the model view is restored, so it draws in plain world
                // coordinates.
                base.Draw(data);
            }
        }

        /// <summary>
        /// Handles the regeneration of the entity.
        /// </summary>
        /// <param name="data">The regeneration parameters.</param>
        public override void Regen(RegenParams data)
        {
            base.Regen(data);

            // The vertices are widened beyond the load line to span the drawn arrows and margin.
            // Because they use the current screen scale, they match only the zoom at regen time.
            var points = CalculateBoundingVertices();
            this.Vertices = new Point3D[] {points.Item1, points.Item2};
        }

        /// <summary>
        /// Computes the bounding box of the LinearLoadEntity.
        /// </summary>
        /// <param name="data">The traversal parameters.</param>
        /// <param name="boxMin">The minimum point of the bounding box.</param>
        /// <param name="boxMax">The maximum point of the bounding box.</param>
        /// <returns>True if the bounding box is computed successfully, false otherwise.</returns>
        protected override bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
        {
            // The box is the bare load line and, unlike Vertices, leaves out the arrows.
            boxMin = this.StartPoint;
            boxMax = this.EndPoint;

            return true;
        }

        /// <summary>
        /// Estimates the bounding box of the LinearLoadEntity.
        /// </summary>
        /// <param name="blocks">The block keyed collection.</param>
        /// <param name="layers">The layer keyed collection.</param>
        /// <returns>An array of points representing the estimated bounding box.</returns>
        public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
        {
            return new Point3D[]
            {
                this.StartPoint,
                this.EndPoint
            };
        }

        /// <summary>
        /// Converts the entity to a surrogate object for serialization.
        /// </summary>
        /// <returns>The surrogate object.</returns>
        public override devDept.Serialization.EntitySurrogate ConvertToSurrogate()
        {
            return new devDept.Serialization.EntitySurrogate(this);
        }

        /// <summary>
        /// Clones the LinearLoadEntity.
        /// </summary>
        /// <returns>A new instance of the LinearLoadEntity.</returns>
        public override object Clone()
        {
            return new LinearLoadEntity(this);
        }

        /// <summary>
        /// Calculates the bounding vertices of the LinearLoadEntity.
        /// The Calculation can be completely screen resolution independent by computing the resolution scaling and applying it to the calculation.
        /// </summary>
        /// <returns>A tuple containing the bounding vertices.</returns>
        private Tuple<Point3D, Point3D> CalculateBoundingVertices()
        {
            var screenScale = this.Editor.ComputePreciseScreenToWorld(this);
            var tailLength = GeometryFactory.ArrowTailLength * CustomScale;
            var headLenght = GeometryFactory.ArrowHeadLength * CustomScale;

            // The arrow length in pixels scales with this load's share of the largest force in the
            // group and is then converted to world units. MaxAbsForceValue is expected to be
            // non-zero whenever Wy or Wx is. Example: tail 40, head 10, margin 10, CustomScale 1,
            // Wy 5 of a maximum of 10, screen scale 0.02 gives (40 × 0.5 + 10 + 10) × 0.02 = 0.8
            // units above EndPoint.
            if (this.RenderData.Wy != 0.0)
            {
                // we need to handle vertical things like the load and the hatching
                double scale = (tailLength * Math.Abs(this.RenderData.Wy / this.SharedRenderData.MaxAbsForceValue) + headLenght + EntityMarginInPx) * screenScale;

                return new Tuple<Point3D, Point3D>(this.StartPoint,
                                                   new Point3D(this.endPoint.X, this.endPoint.Y + scale));
            }
            // This branch is reached only when Wy is zero. Horizontal loads reach to the left of
            // StartPoint, hence the negative offset.
            if (this.RenderData.Wx != 0.0)
            {
                // we need to handle horizontal things like the load and the hatching
                double scale = -(tailLength * Math.Abs(this.RenderData.Wx / this.SharedRenderData.MaxAbsForceValue) + headLenght + EntityMarginInPx) * screenScale;
                return new Tuple<Point3D, Point3D>(new Point3D(this.StartPoint.X + scale, this.StartPoint.Y),
                                                   this.EndPoint);
            }
            else
            {
                // With no force component, the vertices are just the two end points.
                return new Tuple<Point3D, Point3D>(this.StartPoint, this.EndPoint);
            }
        }

        /// <summary>
        /// Draws a vertical linear load.
        /// The points of the line load are ordered from the bottom to the top before drawing.
        /// It can be that the start point is higher than the end point.
        /// </summary>
        /// <param name="context">The render context.</param>
        /// <param name="factor">The factor to scale the load.</param>
        private void DrawVerticalLinearLoad(RenderContextBase context, double factor)
        {
            var localEndPoint = this.endPoint;
            var localStartPoint = this.startPoint;

            // Only the local copies are swapped, so StartPoint and EndPoint stay as they were set.
            if (localStartPoint.Y > localEndPoint.Y)
            {
                var temp = localEndPoint;
                localEndPoint = localStartPoint;
                localStartPoint = temp;
            }

            // This length is in pixels, because factor here is the inverse screen scale.
            var sizeY = (localEndPoint.Y - localStartPoint.Y) * factor;

            var translationValueX = localStartPoint.X * factor;
            var translationValueY = localStartPoint.Y * factor;
            // VisualOrder is used as the Z offset that layers loads over one another.
            var translationValueZ = this.VisualOrder * factor;

            context.TranslateMatrixModelView(translationValueX, translationValueY, translationValueZ);
            var geometries = GeometryFactory.GetVerticalGeometries(this.SharedRenderData, this.RenderData, sizeY);
            foreach (var data in geometries)
            {
                context.DrawLineStrip(data);
            }
            // The translation is undone by hand rather than by popping the model view, so both
            // calls must use the same values.
            context.TranslateMatrixModelView(-translationValueX, -translationValueY, -translationValueZ);
        }

        /// <summary>
        /// Draws a horizontal linear load.
        /// The post points of the line load are expected to be in order from the left to the right.
        /// It can be that the start point is on the right of the end point.
        /// </summary>
        /// <param name="context">The render context.</param>
        /// <param name="factor">The factor to scale the load.</param>
        private void DrawHorizontalLinearLoad(RenderContextBase context, double factor)
        {
            var localEndPoint = this.endPoint;
            var localStartPoint = this.startPoint;

            // Only the local copies are swapped, so StartPoint and EndPoint stay as they were set.
            if (localStartPoint.X > localEndPoint.X)
            {
                var temp = localEndPoint;
                localEndPoint = localStartPoint;
                localStartPoint = temp;
            }
            // This length is in pixels, because factor here is the inverse screen scale.
            var localSizeX = (localEndPoint.X - localStartPoint.X) * factor;

            var translateValueX = localStartPoint.X * factor;
            var translateValueY = localStartPoint.Y * factor;
            var translateValueZ = this.VisualOrder * factor;

            context.TranslateMatrixModelView(translateValueX, translateValueY, translateValueZ);
            var geometries = GeometryFactory.GetHorizontalGeometries(this.SharedRenderData, this.RenderData, localSizeX);
            foreach (var data in geometries)
            {
                context.DrawLineStrip(data);
            }
            // The translation is undone by hand rather than by popping the model view, so both
            // calls must use the same values.
            context.TranslateMatrixModelView(-translateValueX, -translateValueY, -translateValueZ);
        }
        #endregion
    }

    /// <summary>
    /// Represents a line entity that can be drawn with a stipple pattern.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class CustomLineEntity : Line, IVisuallyOrderedEntity
    {
        #region Fields
        private ushort stipple;
        #endregion

        #region Constructors

        public CustomLineEntity(double x1, double y1, double x2, double y2, ushort stipple) : base(x1, y1, x2, y2)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(Plane sketchPlane, double x1, double y1, double x2, double y2, ushort stipple) : base(sketchPlane, x1, y1, x2, y2)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(Plane sketchPlane, Point2D startPoint, Point2D endPoint, ushort stipple) : base(sketchPlane, startPoint, endPoint)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(double x1, double y1, double z1, double x2, double y2, double z2, ushort stipple) : base(x1, y1, z1, x2, y2, z2)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(Point3D start, Point3D end, ushort stipple) : base(start, end)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(Point3D start, Point3D end) : base(start, end)
        {
            // Without a pattern, the line is drawn solid.
            this.Stipple = 0;
        }

        public CustomLineEntity(Segment2D seg, ushort stipple) : base(seg)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(Segment3D seg, ushort stipple) : base(seg)
        {
            this.Stipple = stipple;
        }

        private CustomLineEntity(Line another, ushort stipple) : base(another)
        {
            this.Stipple = stipple;
        }

        public CustomLineEntity(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the stipple pattern; zero draws a solid line.
        /// </summary>
        public ushort Stipple
        {
            get => this.stipple;
            set
            {
                // Only a real change triggers a refresh.
                if (this.stipple != value)
                {
                    this.stipple = value;
                    this.RegenMode = regenType.RenderOnly;
                }
            }
        }

        public double VisualOrder { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Draws the line, applying the stipple pattern when one is set.
        /// </summary>
        /// <param name="data">The draw parameters.</param>
        protected override void Draw(DrawParams data)
        {
            RenderContextBase context = data.RenderContext;
            bool hasStipple = this.Stipple != 0;

            if (hasStipple)
            {
                // Buffered lines are flushed before the stipple is switched on, so lines queued by
                // earlier entities stay solid.
                context.EndDrawBufferedLines();
                context.SetLineStipple(2, this.Stipple, data.Viewport.Camera);
                context.EnableLineStipple(true);
            }

            // The blend state is pushed here and popped at the end, whether or not a stipple is
            // used.
            context.PushBlendState();
            context.SetState(blendStateType.AlphaBlendPreMultiplied);

            base.Draw(data);

            if (hasStipple)
            {
                // Flushing again draws this line while the stipple is still active, before it is
                // turned off for the entities that follow.
                context.EndDrawBufferedLines();
                context.EnableLineStipple(false);
            }

            context.PopBlendState();
        }
        #endregion
    }

    #endregion
}
