/*
 * Draws a load over a plate as vertical lines and arrows whose size follows the screen-to-world
 * factor. Draw asks the editor for that factor and raises a line along Z from every PlateMesh
 * vertex. The line height is scaled by |WzLoadValue| relative to MaxAbsWzLoadValue. Draw then
 * scales the model-view by the same factor and draws arrows along each mesh edge through the
 * shared static LoadsArrowGeometryFactory. BoundingBox feeds only Regen and the bounds methods.
 * Persistence goes through UniformAreaLoadWzArrowsEntitySurrogate.
 */
using FluentValidation;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class UniformAreaLoadWzArrowsEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
    {
        /// <summary>
        /// Shared by all instances; its tail and head lengths add up to the full arrow length used
        /// in both height calculations.
        /// </summary>
        private static readonly LoadsArrowGeometryFactory geometryFactory = new LoadsArrowGeometryFactory();

        /// <summary>
        /// Allows at most five arrows per edge. DrawArrowsOnEdge overwrites StartPoint, EndPoint,
        /// ScreenToWorld and Scale for every edge.
        /// </summary>
        private readonly ArrowsLineParameters arrowsLineParameters = new ArrowsLineParameters
        {
            MaxArrowsCount = 5,
            Scale = 1,
            SpacingFactor = 1
        };

        /// <summary>
        /// Sets what Draw reads from the editor and the mesh, but ArrowsColor, CustomScale and the
        /// load values keep their defaults. If CustomScale stays at 0, the lines have zero height.
        /// </summary>
        public UniformAreaLoadWzArrowsEntity(BoundingBoxData boundingBox, EyeshotEditor editor, Mesh plateMesh)
            : base(Color.Black, entityNatureType.Mesh)
        {
            BoundingBox = boundingBox;
            Editor = editor;
            PlateMesh = plateMesh;
        }

        public UniformAreaLoadWzArrowsEntity(Color color, entityNatureType nature)
            : base(color, nature)
        {
        }

        public UniformAreaLoadWzArrowsEntity(entityNatureType nature)
            : base(nature)
        {
        }

        /// <summary>
        /// Used by Clone. The clone holds the same PlateMesh reference, and the extra properties
        /// are copied only when the source is this same type.
        /// </summary>
        public UniformAreaLoadWzArrowsEntity(Entity another)
            : base(another)
        {
            var source = another as UniformAreaLoadWzArrowsEntity;
            if (source != null)
            {
                BoundingBox = source.BoundingBox;
                Editor = source.Editor;
                PlateMesh = source.PlateMesh;
                ArrowsColor = source.ArrowsColor;
                VisualOrder = source.VisualOrder;
                CustomScale = source.CustomScale;
                WzLoadValue = source.WzLoadValue;
                MaxAbsWzLoadValue = source.MaxAbsWzLoadValue;
                LayerOffset = source.LayerOffset;
            }
        }

        public UniformAreaLoadWzArrowsEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public BoundingBoxData BoundingBox { get; set; }
        public EyeshotEditor Editor { get; set; }
        public Mesh PlateMesh { get; set; }
        public Color ArrowsColor { get; set; }
        public double VisualOrder { get; set; }
        public double CustomScale { get; set; }
        public double WzLoadValue { get; set; }
        public double MaxAbsWzLoadValue { get; set; }
        public double LayerOffset { get; set; }

        protected override void Draw(DrawParams data)
        {
            var context = data.RenderContext;

            context.PushBlendState();
            context.PushDepthStencilState();
            context.PushRasterizerState();
            context.PushModelView();

            context.SetState(blendStateType.RGBA);
            context.SetState(depthStencilStateType.Normal);
            context.SetState(rasterizerStateType.CCW_DepthOffset);

            // Gives world units per screen unit for this entity; both the line height and the
            // model-view scaling below depend on it.
            double screenToWorld = Editor.ComputePreciseScreenToWorld(this);
            var distance = CalculateDistance(screenToWorld) + LayerOffset;

            context.SetColorWireframe(ArrowsColor);

            DrawLines(context, distance);

            // From here on, coordinates are multiplied by screenToWorld, which is why DrawArrows
            // divides vertex positions by it.
            context.ScaleMatrixModelView(screenToWorld, screenToWorld, screenToWorld);

            DrawArrows(context, screenToWorld);

            context.PopModelView();
            context.PopRasterizerState();
            context.PopDepthStencilState();
            context.PopBlendState();

            // The base draw runs after all pops, with the caller's state already restored.
            base.Draw(data);
        }

        public override EntitySurrogate ConvertToSurrogate()
        {
            return new UniformAreaLoadWzArrowsEntitySurrogate(this);
        }

        public override void Regen(RegenParams data)
        {
            base.Regen(data);
            Vertices = new[]
            {
                Converter.ConvertD3D(BoundingBox.BottomLeft, 0),
                Converter.ConvertD3D(BoundingBox.TopRight, 0)
            };
        }

        /// <summary>
        /// Returns the TopLeft and BottomRight corners at 0, which is the opposite diagonal from
        /// the pair used by Regen and ComputeBoundingBox.
        /// </summary>
        public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
        {
            return new[]
            {
                Converter.ConvertD3D(BoundingBox.TopLeft, 0),
                Converter.ConvertD3D(BoundingBox.BottomRight, 0)
            };
        }

        protected override bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
        {
            boxMin = Converter.ConvertD3D(BoundingBox.BottomLeft, 0);
            boxMax = Converter.ConvertD3D(BoundingBox.TopRight, 0);

            return true;
        }

        public override object Clone()
        {
            return new UniformAreaLoadWzArrowsEntity(this);
        }

        /// <summary>
        /// Only the load's magnitude counts here, and a zero MaxAbsWzLoadValue uses factor 1.
        /// Example: Wz -5, max 10, screenToWorld 0.02, arrow length 40 and scale 1 give 0.02 x 40 x
        /// 0.5 = 0.4. Draw then adds LayerOffset to this.
        /// </summary>
        private double CalculateDistance(double screenToWorld)
        {
            double factorTopValue = MaxAbsWzLoadValue != 0 ? Math.Abs(WzLoadValue) / MaxAbsWzLoadValue : 1.0;

            return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) *
                   factorTopValue * CustomScale;
        }

        private void DrawLines(RenderContextBase context, double distance)
        {
            foreach (var vertex in PlateMesh.Vertices)
            {
                context.DrawLine(vertex, new Point3D(vertex.X, vertex.Y, vertex.Z + distance));
            }
        }

        private void DrawArrows(RenderContextBase context, double screenToWorld)
        {
            if (PlateMesh.Edges == null)
                PlateMesh.ComputeEdges();

            foreach (var edge in PlateMesh.Edges)
            {
                var start = PlateMesh.Vertices[edge.V1];
                var end = PlateMesh.Vertices[edge.V2];

                // The model-view is already scaled by screenToWorld, so dividing by it lands the
                // translation on the world start vertex. For example, X 10 with a factor of 0.02
                // translates by 500, and the scale turns that back into 10.
                double startX = start.X / screenToWorld;
                double startY = start.Y / screenToWorld;
                double startZ = start.Z / screenToWorld;

                context.TranslateMatrixModelView(startX, startY, startZ);

                DrawArrowsOnEdge(context, screenToWorld, start, end);

                context.TranslateMatrixModelView(-startX, -startY, -startZ);
            }
        }

        /// <summary>
        /// Gives the arrow height as a multiple of the full arrow length, which matches the line
        /// height in Draw. With the numbers above and LayerOffset 0.2, the length is 0.8 and the
        /// factor is 0.5 + 0.25 = 0.75; 0.75 x 0.8 = 0.6 = 0.4 + 0.2. A zero CustomScale makes the
        /// division infinite or NaN.
        /// </summary>
        private double GetArrowFactorValue(double screenToWorld)
        {
            double factorTopValue = MaxAbsWzLoadValue != 0 ? Math.Abs(WzLoadValue) / MaxAbsWzLoadValue : 1.0;
            double distance = screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * CustomScale;
            return factorTopValue + LayerOffset / distance;
        }

        /// <summary>
        /// Passes one depth parameter to the factory, with arrows pointing the negative way for
        /// negative loads and the positive way otherwise. The first and last items the factory
        /// returns are dropped before the rest are drawn as line strips.
        /// </summary>
        private void DrawArrowsOnEdge(RenderContextBase context, double screenToWorld, Point3D start, Point3D end)
        {
            arrowsLineParameters.StartPoint = start;
            arrowsLineParameters.EndPoint = end;
            arrowsLineParameters.ScreenToWorld = screenToWorld;
            arrowsLineParameters.Scale = CustomScale;

            var parameter = geometryFactory.DefaultDepthParameters;
            parameter.Factor = GetArrowFactorValue(screenToWorld);
            parameter.HeadType = HeadType.Simple;
            parameter.Direction = WzLoadValue < 0 ? ArrowDirection.Negative : ArrowDirection.Positive;
            var arrowsGeometry = geometryFactory.GetArrowsLine(arrowsLineParameters, new List<ArrowParameters> { parameter }).ToList();

            if (arrowsGeometry.Count >= 1)
            {
                arrowsGeometry.RemoveAt(0);
                arrowsGeometry.RemoveLast();
            }

            foreach (var triangle in arrowsGeometry)
            {
                triangle.Geometry.ForEachFrom(0, points => context.DrawLineStrip(points));
            }
        }
    }
}
