using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;
using Entity = devDept.Eyeshot.Entities.Entity;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
	/// <summary>
	/// This entity is an entity that draws the distributed loads Wz arrows entirely at once.
	///
	/// The purpose of this class is to improve the performance of <see cref="LinearAreaLoadWzEntity"/> entity drawing - instead of drawing
	/// tens of entities, this class allows drawing all wz arrows at once.
	/// </summary>
	public sealed class LinearAreaLoadWzArrowsEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
	{
		#region Private Fields

		/// <summary>
		/// A single instance is reused and mutated for every edge in DrawArrowsOnEdge, so drawing
		/// must not run concurrently on one entity.
		/// </summary>
		private readonly ArrowsLineParameters arrowsLineParameters = new ArrowsLineParameters
		{
			MaxArrowsCount = 5,
			Scale = 1,
			SpacingFactor = 1,
		};

		#endregion

		#region Static and Constant Fields

		private static readonly LoadsArrowGeometryFactory geometryFactory = new LoadsArrowGeometryFactory();
		private static readonly LinearAreaLoadCalculator linearAreaLoadCalculator = new LinearAreaLoadCalculator();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for a new entity of this type.
		/// </summary>
		/// <param name="plateMesh">The plate mesh. Z axis should be set to zero</param>
		/// <param name="fullPlateMesh">The full plate mesh. Z axis should be set to zero</param>
		public LinearAreaLoadWzArrowsEntity(
			EyeshotEditor editor,
			Mesh plateMesh,
			Mesh fullPlateMesh,
			BoundingBoxData boundingBox)
			: base(Color.Black, entityNatureType.LineStrip)
		{
			Editor = editor;
			PlateMesh = plateMesh;
			FullPlateMesh = fullPlateMesh;
			BoundingBox = boundingBox;
		}

		/// <summary>
		/// Constructor for a new entity of this type.
		/// </summary>
		public LinearAreaLoadWzArrowsEntity(Color color, entityNatureType nature) : base(color, nature)
		{
		}

		/// <summary>
		/// Constructor for a new entity of this type.
		/// </summary>
		public LinearAreaLoadWzArrowsEntity(entityNatureType nature) : base(nature)
		{
		}

		/// <summary>
		/// Explicit clone constructor used only by the Clone() method.
		/// </summary>
		public LinearAreaLoadWzArrowsEntity(Entity another) : base(another)
		{
		}

		/// <summary>
		/// Constructor for a new entity of this type.
		/// </summary>
		public LinearAreaLoadWzArrowsEntity(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion

		#region Public Properties

		public BoundingBoxData BoundingBox { get; set; }

		/// <summary>
		/// Current rendering editor.
		/// </summary>
		public EyeshotEditor Editor { get; set; }

		/// <summary>
		/// The plate mesh. Z axis should be set to zero.
		/// </summary>
		public Mesh PlateMesh { get; set; }
		public Mesh FullPlateMesh { get; set; }
		public Color ArrowsColor { get; set; }
		public double VisualOrder { get; set; }
		public double CustomScale { get; set; }
		public double UniformAreaLoadWzValue { get; set; }
		public LinearAreaLoadData LinearAreaLoad { get; set; }
		public double MaxAbsWzLoadValue { get; set; }
		public double YLocationOfZeroWz { get; set; }
		public double UniformAreaLoadLayerOffset { get; set; }
		public double LinearAreaLoadLayerOffset { get; set; }

		#endregion

		#region Overridden Methods

		public override EntitySurrogate ConvertToSurrogate()
		{
			// This returns the Wz entity surrogate type, not one specific to this class.
			return new LinearAreaLoadWzEntitySurrogate(this);
		}

		public override object Clone()
		{
			// The clone constructor copies only base Entity data, so the properties, including
			// Editor, meshes and load data, are copied here.
			return new LinearAreaLoadWzArrowsEntity(this)
			{
				BoundingBox = BoundingBox,
				Editor = Editor,
				PlateMesh = PlateMesh,
				FullPlateMesh = FullPlateMesh,
				ArrowsColor = ArrowsColor,
				VisualOrder = VisualOrder,
				CustomScale = CustomScale,
				UniformAreaLoadWzValue = UniformAreaLoadWzValue,
				LinearAreaLoad = LinearAreaLoad,
				MaxAbsWzLoadValue = MaxAbsWzLoadValue,
				YLocationOfZeroWz = YLocationOfZeroWz,
				UniformAreaLoadLayerOffset = UniformAreaLoadLayerOffset,
				LinearAreaLoadLayerOffset = LinearAreaLoadLayerOffset,
			};
		}

		public override void Regen(RegenParams data)
		{
			base.Regen(data);

			Vertices = new[]
			{
				BoundingBox.BottomLeft.ConvertD3D(0),
				BoundingBox.TopRight.ConvertD3D(0)
			};
		}

		public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
		{
			return new[]
			{
				BoundingBox.TopLeft.ConvertD3D(0),
				BoundingBox.BottomRight.ConvertD3D(0)
			};
		}

		protected override bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
		{
			boxMin = BoundingBox.BottomLeft.ConvertD3D(0);
			boxMax = BoundingBox.TopRight.ConvertD3D(0);

			return true;
		}

		/// <summary>
		/// Draws the entity's arrow in the Eyeshot editor view.
		/// </summary>
		protected override void Draw(DrawParams data)
		{
			var context = data.RenderContext;
			// The scale is computed from the full plate mesh, so all arrows share one screen size
			// wherever they lie on the plate.
			double screenToWorld = Editor.ComputePreciseScreenToWorld(FullPlateMesh);

			context.PushBlendState();
			context.PushDepthStencilState();
			context.PushRasterizerState();
			context.SetState(blendStateType.Blend);
			context.SetState(depthStencilStateType.DepthTestLess);
			context.SetState(rasterizerStateType.CCW_PolygonFill_NoCullFace_NoPolygonOffset);

			// All Wz lines and arrows are lifted by the height of any uniform load stack, so they
			// appear above it.
			var uniformAreaLoadOffset = CalculateUniformAreaLoadOffset(screenToWorld);
			context.SetColorWireframe(ArrowsColor, false);
			
			context.PushModelView();
			// Lines are drawn in world units inside this translation only; the arrows need the
			// extra screen scale pushed next.
			context.TranslateMatrixModelView(0, 0, uniformAreaLoadOffset);

			DrawLines(context, screenToWorld);

			context.PushModelView();
			context.ScaleMatrixModelView(screenToWorld, screenToWorld, screenToWorld);

			DrawArrows(context, screenToWorld);

			context.PopModelView();

			context.PopModelView();
			
			context.PopRasterizerState();
			context.PopDepthStencilState();
			context.PopBlendState();

			base.Draw(data);
		}

		#endregion

		#region Private Methods

		private void DrawLines(RenderContextBase context, double screenToWorld)
		{
			foreach (var vertex in PlateMesh.Vertices)
			{
				// Each vertex gets a stroke along Z whose length matches the normalized load there
				// plus the layer offset, tracing the load profile.
				context.DrawLine(vertex, new Point3D(vertex.X, vertex.Y, vertex.Z + CalculateDistanceAtPoint(vertex, screenToWorld)));
			}
		}

		private void DrawArrows(RenderContextBase context, double screenToWorld)
		{
			if (PlateMesh.Edges is null)
			{
				// Edges are computed once and then reused for every later draw.
				PlateMesh.ComputeEdges();
			}
			foreach (var edge in PlateMesh.Edges)
			{
				var start = PlateMesh.Vertices[edge.V1];
				var end = PlateMesh.Vertices[edge.V2];

				// The model view is scaled by screenToWorld, so world positions are divided by it
				// to translate to the edge start, and the translation is undone after each edge.
				double translationX = start.X / screenToWorld;
				double translationY = start.Y / screenToWorld;
				double translationZ = start.Z / screenToWorld;

				context.TranslateMatrixModelView(translationX, translationY, translationZ);

				DrawArrowsOnEdge(context, screenToWorld, start, end);

				context.TranslateMatrixModelView(-translationX, -translationY, -translationZ);
			}
		}

		private void DrawArrowsOnEdge(RenderContextBase context, double screenToWorld, Point3D start, Point3D end)
		{
			arrowsLineParameters.StartPoint = start;
			arrowsLineParameters.EndPoint = end;
			arrowsLineParameters.ScreenToWorld = screenToWorld;
			arrowsLineParameters.Scale = CustomScale;

			var geometries = geometryFactory.GetArrowsLine(
				arrowsLineParameters,
				point => GetArrowDefinitionsAtPoint(point, screenToWorld)).ToList();

			// The first and last arrows on an edge are removed, so arrows are not drawn twice at
			// vertices shared by neighbouring edges.
			if (geometries.Count >= 1)
			{
				geometries.RemoveAt(0);
				ListExtensions.RemoveLast(geometries);
			}
			
			// No arrow is drawn where Wz crosses zero, within 0.0001 in Y, because its length
			// would be zero.
			foreach (var geometry in geometries.Where(g => System.Math.Abs(g.Origin.Y - YLocationOfZeroWz) > 0.0001))
			{
				ListExtensions.ForEachFrom(geometry.Geometry, 0, x => context.DrawLineStrip(x));
			}
		}

		private List<ArrowParameters> GetArrowDefinitionsAtPoint(Point3D point, double screenToWorld)
		{
			// Points come from the scaled space, so Y is multiplied by screenToWorld to get back
			// to world units for the load calculation.
			var y = point.Y * screenToWorld;
			var loadAtPoint = linearAreaLoadCalculator.Calculate(LinearAreaLoad, y);

			var arrowDefinitions = new List<ArrowParameters>();

			AddWzForceArrow(arrowDefinitions, loadAtPoint.Wz, screenToWorld);

			return arrowDefinitions;
		}

		private void AddWzForceArrow(List<ArrowParameters> arrowDefinitions, double loadValue, double screenToWorld)
		{
			// Zero or negative loads point in the negative direction, and unlike Wx and Wy no
			// arrow is skipped for a zero load.
			var direction = loadValue > 0.0 ? ArrowDirection.Positive : ArrowDirection.Negative;

			var parameters = geometryFactory.DefaultDepthParameters;
			parameters.Factor = GetArrowFactorValue(loadValue, screenToWorld);
			parameters.Direction = direction;
			parameters.HeadType = HeadType.Simple;

			arrowDefinitions.Add(parameters);
		}

		private double GetArrowFactorValue(double loadValue, double screenToWorld)
		{
			// With a zero maximum every arrow is drawn at full length instead of dividing by zero.
			var normalizedLoadValue = MaxAbsWzLoadValue != 0.0 ? System.Math.Abs(loadValue) / MaxAbsWzLoadValue : 1.0;
			var localSpaceScale = screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * CustomScale;

			// The layer offset is converted into arrow-length units so the arrow tip reaches the
			// same height as the stroke drawn in DrawLines.
			return normalizedLoadValue + LinearAreaLoadLayerOffset / localSpaceScale;
		}

		/// <summary>
		/// Calculates the offset from the plate surface needed for the load to be stacked up from the plate surface.
		///
		/// This has to been counted since <see cref="FullPlateMesh"/> is translated for display purpose.
		/// So the arrows cannot be calculated on the plate surface itself.
		/// </summary>
		/// <remarks>
		/// The offset equals to the length of the generic (not normalized) load stroke.
		/// The height of the load is specified by <see cref="LinearAreaLoadLayerOffset"/> property - it is added to the offset.
		/// </remarks>
		private double CalculateDistanceAtPoint(Point3D point, double screenToWorld)
		{
			var loadAtPoint = linearAreaLoadCalculator.Calculate(LinearAreaLoad, point.Y);
			var normalizedLoadValue = MaxAbsWzLoadValue != 0.0 ? System.Math.Abs(loadAtPoint.Wz) / MaxAbsWzLoadValue : 1.0;

			return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * normalizedLoadValue * CustomScale + LinearAreaLoadLayerOffset;
		}

		/// <summary>
		/// Calculates the offset from the plate surface needed for the load to be stacked up from the plate surface.
		///
		/// This has to been counted since <see cref="FullPlateMesh"/> is translated for display purpose.
		/// So the arrows cannot be calculated on the plate surface itself.
		/// </summary>
		/// <remarks>
		/// The offset equals to the length of the generic (not normalized) load stroke.
		/// The height of the load is specified by <see cref="UniformAreaLoadLayerOffset"/> property - it is added to the offset.
		/// </remarks>
		private double CalculateUniformAreaLoadOffset(double screenToWorld)
		{
			// A uniform Wz of exactly zero means no lift, and the layer offset is ignored.
			if (UniformAreaLoadWzValue == 0.0) return 0;
			
			var normalizedLoadValue = MaxAbsWzLoadValue != 0.0 ? System.Math.Abs(UniformAreaLoadWzValue) / MaxAbsWzLoadValue : 1.0;

			return screenToWorld * (geometryFactory.ArrowTailLength + geometryFactory.ArrowHeadLength) * normalizedLoadValue * CustomScale + UniformAreaLoadLayerOffset;
		}

		#endregion
	}
}
