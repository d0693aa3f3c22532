/*
 * Draws a grid of in-plane arrows for a uniform area load with Wx and Wy components over a
 * rectangular region, keeping only arrows whose origin passes IsInsideShape. Draw opens a
 * wireframe render scope and scales the model view by the screen-to-world factor, so arrow
 * geometry built in screen units appears at a fixed on-screen size. DoDraw converts the box into
 * those units, asks the geometry factory for a grid of at most 5 by 5 positions, and draws each
 * kept arrow as line strips lifted by VisualOrder. Extents come from BoundingBoxData at Z 0. Clone
 * and UniformAreaLoadWxWyGridEntitySurrogate carry the state across copies.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class UniformAreaLoadWxWyGridEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
    {
        /// <summary>
        /// This instance supplies the grid geometry and arrow dimensions, while the default arrow
        /// parameters come from LoadsArrowGeometryFactory.Instance.
        /// </summary>
        private readonly LoadsArrowGeometryFactory geometryFactory = new();

        public Color ArrowColor { get; set; } = Color.Black;
        public double ArrowScale { get; set; } = 1.0;

        public UniformAreaLoadWxWyGridEntity(BoundingBoxData boundingBox, Predicate<Point3D> isInsideShape,
            EyeshotEditor editor, double wxLoadValue, double wyLoadValue) : base(Color.Black,
            entityNatureType.Curve)
        {
            BoundingBox = boundingBox;
            IsInsideShape = isInsideShape;
            WyLoadValue = wyLoadValue;
            WxLoadValue = wxLoadValue;
            Editor = editor;
        }

        /// <summary>
        /// Copy constructor used by Clone; when the source is another entity type, only the base
        /// data is copied.
        /// </summary>
        public UniformAreaLoadWxWyGridEntity(Entity another) : base(another)
        {
            if (another is UniformAreaLoadWxWyGridEntity entity)
            {
                BoundingBox = entity.BoundingBox;
                // The clone holds the same predicate delegate as the source, so both test against
                // one shape.
                IsInsideShape = entity.IsInsideShape;
                Editor = entity.Editor;
                WxLoadValue = entity.WxLoadValue;
                WyLoadValue = entity.WyLoadValue;
                VisualOrder = entity.VisualOrder;
                ArrowColor = entity.ArrowColor;
                ArrowScale = entity.ArrowScale;
            }
        }

        public BoundingBoxData BoundingBox { get; set; }
        public Predicate<Point3D> IsInsideShape { get; set; }
        public EyeshotEditor Editor { get; set; }
        public double WxLoadValue { get; set; }
        public double WyLoadValue { get; set; }
        public double VisualOrder { get; set; }

        /// <summary>
        /// When set, shifts the grid by ArrowSide times ArrowScale, left in X and up in Y, so these
        /// arrows stand off from others drawn in the same area.
        /// </summary>
        public bool ShouldShiftArrow { get; set; }

        protected override void Draw(DrawParams data)
        {
            var context = data.RenderContext;
            using (EntityRenderHelper.BeginRenderScope(context, shaderType.ShaderWireframe, blendStateType.ColorWhiteAlpha, EntityRenderHelper.RasterizerStateType))
            {
                var screenToWorld = Editor.ComputePreciseScreenToWorld(this);
                context.PushModelView();
                // From here on one model unit equals one screen unit, so arrow sizes do not change
                // with zoom.
                context.ScaleMatrixModelView(screenToWorld, screenToWorld, screenToWorld);
                context.EnableXOR(true);
                context.PushBlendState();
                context.SetState(blendStateType.ColorWhiteAlpha);
                context.SetLineSize(1f, true);
                context.SetColorWireframe(ArrowColor, true);
                // Converts world lengths into the scaled units. For example, a screenToWorld of
                // 0.02 gives factor 50, so a box 10 world units wide becomes 500 units of arrow
                // space.
                var factor = 1 / screenToWorld;
                DoDraw(factor, context);
                context.PopBlendState();
                context.EnableXOR(false);
                // Pops the model view pushed above so the scaling does not leak to entities drawn
                // afterwards.
                data.RenderContext.PopModelView();
            }
        }

        public override void Regen(RegenParams data)
        {
            base.Regen(data);

            // The two box corners at Z 0 serve as the entity's vertices, so it has a flat extent
            // matching the load region.
            Vertices = new[]
            {
                MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.BottomLeft, 0),
                MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.TopRight, 0)
            };
        }

        /// <summary>
        /// The box always comes from BoundingBoxData and never from the drawn arrows, so the entity
        /// can always report a box.
        /// </summary>
        protected override bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
        {
            boxMin = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.BottomLeft, 0);
            boxMax = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.TopRight, 0);

            return true;
        }

        /// <summary>
        /// Returns the opposite diagonal corners, which still span the same rectangle.
        /// </summary>
        public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
        {
            return
            [
                MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.TopLeft, 0),
                MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(BoundingBox.BottomRight, 0)
            ];
        }

        public override EntitySurrogate ConvertToSurrogate()
        {
            return new UniformAreaLoadWxWyGridEntitySurrogate(this);
        }

        public override object Clone()
        {
            return new UniformAreaLoadWxWyGridEntity(this);
        }

        private void DoDraw(double factor, RenderContextBase context)
        {
            var yOffset = ShouldShiftArrow ? geometryFactory.ArrowSide * ArrowScale : 0;
            // Half the tail plus the head indents the grid from the minimum corner on both axes,
            // so arrows centred on grid points stay clear of the box edge.
            var xOffset = (geometryFactory.TailLength * 0.5 + geometryFactory.HeadLength) * ArrowScale;
            // Grid lengths and offsets are in screen units via factor, matching the scaled model
            // view.
            var arrowsGridParameters = new ArrowsGridParameters
            {
                ArrowsAlignmentX = ArrowsAlignment.Centered,
                ArrowsAlignmentY = ArrowsAlignment.Centered,
                AvailableLengthX = BoundingBox.Width * factor,
                AvailableLengthY = BoundingBox.Height * factor,
                MaxArrowsCountX = 5,
                MaxArrowsCountY = 5,
                Scale = ArrowScale,
                SpacingFactorX = 1.0,
                SpacingFactorY = 1.0,
                SpacingTypeX = SpacingType.ByLength,
                SpacingTypeY = SpacingType.ByLength,
                OffsetX = BoundingBox.MinX * factor + xOffset - yOffset,
                OffsetY = BoundingBox.MinY * factor + xOffset + yOffset
            };

            List<ArrowParameters> arrowsParameters = [];
            // A zero component adds no arrow set for that direction; when both are zero nothing is
            // drawn.
            if (Math.Abs(WxLoadValue) > 0)
            {
                // Arrow direction follows the sign of the load value, while the magnitude does not
                // affect the arrow size.
                var horizontalParameters = LoadsArrowGeometryFactory.Instance.DefaultHorizontalParameters;
                horizontalParameters.Direction = WxLoadValue > 0
                    ? ArrowDirection.Positive
                    : ArrowDirection.Negative;
                arrowsParameters.Add(horizontalParameters);
            }

            if (Math.Abs(WyLoadValue) > 0)
            {
                var verticalParameters = LoadsArrowGeometryFactory.Instance.DefaultVerticalParameters;
                verticalParameters.Direction = WyLoadValue > 0
                    ? ArrowDirection.Positive
                    : ArrowDirection.Negative;
                arrowsParameters.Add(verticalParameters);
            }

            if (!arrowsParameters.Any()) return;

            // Arrow origins are in screen units, so dividing by factor brings them back to world
            // coordinates before the shape test.
            var arrowsGridGeometry = geometryFactory
                    .GetArrowsGridGeometry(arrowsGridParameters, arrowsParameters)
                    .Where(arrow => IsInsideShape(arrow.Origin / factor));

            foreach (var arrow in arrowsGridGeometry.ToList())
            foreach (var geometry in arrow.Geometry)
            {
                // VisualOrder times factor becomes VisualOrder world units after the model-view
                // scale, lifting these arrows above others in the same plane.
                var transformed = geometry.Select(point => point + new Point3D(0, 0, VisualOrder * factor)).ToArray();
                context.DrawLineStrip(transformed);
            }
        }
    }
}
