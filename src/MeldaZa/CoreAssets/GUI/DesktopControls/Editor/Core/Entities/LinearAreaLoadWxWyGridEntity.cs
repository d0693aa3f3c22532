/*
 * Draws a grid of in-plane load arrows over a solid's footprint: at each grid point, a horizontal
 * arrow for the Wx component and a vertical arrow for Wy, each sized by its magnitude. Draw sets
 * up the render state and scales the model view by the screen-to-world ratio, so arrows keep the
 * same screen size at any zoom. DoDraw then lays out a centred grid, with at most five points per
 * axis, in those scaled units. At each grid point the load is evaluated from the world Y
 * coordinate, and arrows whose origin falls outside the shape predicate are dropped. The surrogate
 * class holds the same state for serialization and rebuilds the entity from it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
	/// <summary>
	/// This entity is an entity that draws the distributed loads grid in Wx and Wy components for entire solid.
	/// </summary>
	public sealed class LinearAreaLoadWxWyGridEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
	{
		#region Static and Constant Fields

		/// <summary>
		/// Bounds of the arrow length factor, so even the smallest non-zero load gets an arrow a
		/// tenth of full length.
		/// </summary>
		private const double MinimumArrowFactor = 0.1;
		private const double MaximumArrowFactor = 1.0;
		/// <summary>
		/// Shared by every instance; supplies the arrow dimensions used for offsets and builds the
		/// grid geometry.
		/// </summary>
		private static readonly LoadsArrowGeometryFactory geometryFactory = new LoadsArrowGeometryFactory();
		private static readonly LinearAreaLoadCalculator linearAreaLoadCalculator = new LinearAreaLoadCalculator();

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for a new entity of this type.
		/// </summary>
		/// <param name="boundingBox">A bounding box of the drawn solid</param>
		/// <param name="isInsideShape">Defines if the arrows point is inside the shape</param>
		public LinearAreaLoadWxWyGridEntity(BoundingBoxData boundingBox, System.Predicate<Point3D> isInsideShape,
			EyeshotEditor editor)
			: base(Color.Black, entityNatureType.LineStrip)
		{
			this.BoundingBox = boundingBox;
			this.IsInsideShape = isInsideShape;
			Editor = editor;
		}

		/// <summary>
		/// Explicit clone constructor used only by the Clone() method.
		/// </summary>
		public LinearAreaLoadWxWyGridEntity(Entity another)
			: base(another)
		{
			// Fields are copied only when the source is this type; any other Entity gives just the
			// base data plus this class's defaults.
			if (another is LinearAreaLoadWxWyGridEntity entity)
			{
				BoundingBox = entity.BoundingBox;
				IsInsideShape = entity.IsInsideShape;
				Editor = entity.Editor;
				VisualOrder = entity.VisualOrder;
				ArrowColor = entity.ArrowColor;
				ArrowScale = entity.ArrowScale;
				MaxAbsWxLoadValue = entity.MaxAbsWxLoadValue;
				MaxAbsWyLoadValue = entity.MaxAbsWyLoadValue;
				LinearAreaLoad = entity.LinearAreaLoad;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the arrow's color.
		/// </summary>
		public Color ArrowColor { get; set; } = Color.Black;

		/// <summary>
		/// A bounding box of the drawn solid
		/// </summary>
		public BoundingBoxData BoundingBox { get; set; }

		/// <summary>
		/// Gets or sets the scale factor for the arrow. The default value is 1.0.
		/// </summary>
		public double ArrowScale { get; set; } = 1.0d;

		/// <summary>
		/// Defines if the arrows point is inside the shape
		/// </summary>
		public System.Predicate<Point3D> IsInsideShape { get; set; }

		public EyeshotEditor Editor { get; set; }

		public LinearAreaLoadData LinearAreaLoad { get; set; }
		public double VisualOrder { get; set; }
		/// <summary>
		/// When true, the grid origin moves by one arrow side width, right in X and down in Y.
		/// </summary>
		public bool ShouldShiftArrow { get; set; }
		/// <summary>
		/// Reference magnitudes for normalizing arrow length; a load at or above the value draws a
		/// full-length arrow.
		/// </summary>
		public double MaxAbsWxLoadValue { get; set; }
		public double MaxAbsWyLoadValue { get; set; }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Draws the entity's arrow in the Eyeshot editor view.
		/// </summary>
		protected override void Draw(DrawParams data)
		{
			var context = data.RenderContext;
			// The world length of one screen unit at this entity; scaling by it here and dividing
			// world lengths by it in DoDraw keeps the arrow size fixed on screen.
			double screenToWorld = Editor.ComputePreciseScreenToWorld(this);
			const double factor = 1.0;

			context.PushModelView();
			context.ScaleMatrixModelView(screenToWorld, screenToWorld, screenToWorld);
			context.EnableXOR(true);

			context.PushBlendState();
			context.SetState(blendStateType.Blend);
			context.SetLineSize(1.0f, true, false);
			context.SetColorWireframe(ArrowColor, true);

			// Example: a screenToWorld of 0.02 gives scaleFactor 50, so a bounding box 4 units
			// wide spans 200 in the scaled space.
			double scaleFactor = factor / screenToWorld;
			DoDraw(scaleFactor, context);
			
			// States are popped in reverse order of the pushes; a mismatch would leave this state
			// active for later entities.
			context.PopBlendState();
			context.EnableXOR(false);

			data.RenderContext.PopModelView();
		}

		#endregion

		#region Overridden Methods

		public override void Regen(RegenParams data)
		{
			base.Regen(data);

			// Vertices hold only the two bounding corners at Z = 0; the arrows are generated on
			// every Draw and never stored.
			Vertices = new[]
			{
				BoundingBox.BottomLeft.ConvertD3D(0),
				BoundingBox.TopRight.ConvertD3D(0)
			};
		}

		protected override bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
		{
			// The box is flat at Z = 0 and does not include the VisualOrder lift or the arrow
			// heights.
			boxMin = BoundingBox.BottomLeft.ConvertD3D(0);
			boxMax = BoundingBox.TopRight.ConvertD3D(0);

			return true;
		}

		/// <summary>
		/// Uses the other diagonal, which at Z = 0 spans the same rectangle as ComputeBoundingBox.
		/// </summary>
		public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
		{
			return new[]
			{
				BoundingBox.TopLeft.ConvertD3D(0),
				BoundingBox.BottomRight.ConvertD3D(0)
			};
		}

		public override EntitySurrogate ConvertToSurrogate()
		{
			return new LinearAreaLoadWxWyGridEntitySurrogate(this);
		}

		public override object Clone()
		{
			return new LinearAreaLoadWxWyGridEntity(this);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Linear interpolation: t = 0 gives from, t = 1 gives to, and t = 0.5 gives the midpoint.
		/// </summary>
		private static double InterpolateBetweenValues(double from, double to, double t)
		{
			return (1 - t) * from + t * to;
		}

		#endregion

		#region Private Methods

		private void DoDraw(double factor, RenderContextBase context)
		{
			double sideOffset = ShouldShiftArrow ? geometryFactory.ArrowSide * ArrowScale : 0.0;
			// Moves the grid start inward from the box's minimum corner by half a tail plus a
			// head, scaled, equally along both axes.
			double gridOffset = (geometryFactory.TailLength * 0.5 + geometryFactory.HeadLength) * ArrowScale;

			// All lengths and offsets here are in the scaled space, so world values from
			// BoundingBox are multiplied by factor.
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
				OffsetX = BoundingBox.MinX * factor + gridOffset + sideOffset,
				OffsetY = BoundingBox.MinY * factor + gridOffset - sideOffset
			};

			// Grid origins come back in the scaled space; dividing by factor gives world points
			// for the shape predicate, so the grid spans the whole box but only arrows inside the
			// outline remain.
			var geometries = geometryFactory
				.GetArrowsGridGeometry(arrowsGridParameters, point => GetArrowDefinitionsAtPoint(point, factor), null)
				.Where(arrow => IsInsideShape(arrow.Origin / factor))
				.ToList();

			foreach (var arrow in geometries)
			{
				foreach (var geometryMeshPoints in arrow.Geometry)
				{
					// Each arrow is a set of polylines, lifted by VisualOrder in world units
					// (times factor in this space) to the entity's stacking height.
					var convertedPoints = geometryMeshPoints.Select(point => point + new Point3D(0, 0, VisualOrder * factor)).ToArray();
					context.DrawLineStrip(convertedPoints);
				}
			}
		}

		private List<ArrowParameters> GetArrowDefinitionsAtPoint(Point3D point, double factor)
		{
			// Only Y goes to the calculator, so every arrow on one grid row has the same Wx and
			// Wy.
			var y = point.Y / factor;
			var loadAtPoint = linearAreaLoadCalculator.Calculate(LinearAreaLoad, y);

			var arrowDefinitions = new List<ArrowParameters>();

			// A point gets zero, one or two arrows; if both components are near zero, the point
			// draws nothing.
			AddWxForceArrow(arrowDefinitions, loadAtPoint.Wx);
			AddWyForceArrow(arrowDefinitions, loadAtPoint.Wy);

			return arrowDefinitions;
		}

		private void AddWxForceArrow(List<ArrowParameters> arrowDefinitions, double loadValue)
		{
			// A near-zero load draws no arrow; this also keeps loadValue non-zero for the division
			// in GetArrowFactorValue.
			if (PointsConverter.IsNear(loadValue, 0d)) return;

			double factor = GetArrowFactorValue(loadValue, MaxAbsWxLoadValue);
			// The sign picks the direction, and only the magnitude goes into the factor.
			var direction = loadValue > 0.0 ? ArrowDirection.Positive : ArrowDirection.Negative;

			var parameters = geometryFactory.DefaultHorizontalParameters;
			parameters.Factor = factor;
			parameters.Direction = direction;

			arrowDefinitions.Add(parameters);
		}

		private void AddWyForceArrow(List<ArrowParameters> arrowDefinitions, double loadValue)
		{
			if (PointsConverter.IsNear(loadValue, 0d)) return;

			double factor = GetArrowFactorValue(loadValue, MaxAbsWyLoadValue);
			var direction = loadValue > 0.0 ? ArrowDirection.Positive : ArrowDirection.Negative;

			// Same steps as for Wx, but with the vertical defaults and MaxAbsWyLoadValue as the
			// reference.
			var parameters = geometryFactory.DefaultVerticalParameters;
			parameters.Factor = factor;
			parameters.Direction = direction;

			arrowDefinitions.Add(parameters);
		}

		private double GetArrowFactorValue(double loadValue, double maxValue)
		{
			// Example: a load of -5 with maximum 20 gives 0.25, and a factor of 0.1 + 0.25 × 0.9 =
			// 0.325; a load of 30 clamps to 1 and gives 1.0. A zero maximum makes the ratio
			// infinite for a non-zero load, which also clamps to 1.
			double clampedPropertyValue = System.Math.Min(System.Math.Abs(loadValue) / maxValue, MaximumArrowFactor);
			return InterpolateBetweenValues(MinimumArrowFactor, MaximumArrowFactor, clampedPropertyValue);
		}

		#endregion
	}

	/// <summary>
	/// Custom serializable surrogate class
	/// </summary>
	public sealed class LinearAreaLoadWxWyGridEntitySurrogate : EntitySurrogate
	{
		#region Constructors

		/// <summary>
		/// Constructor for a new surrogate.
		/// </summary>
		/// <param name="entity">Entity of the item we want to serialize.</param>
		public LinearAreaLoadWxWyGridEntitySurrogate(Entity entity) : base(entity)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Mirrors the entity's state for serialization; LinearLoad holds the entity's
		/// LinearAreaLoad under another name.
		/// </summary>
		public BoundingBoxData BoundingBox { get; private set; }
		public System.Predicate<Point3D> IsInsideShape { get; private set; }
		public EyeshotEditor Editor { get; private set; }
		public LinearAreaLoadData LinearLoad { get; set; }
		public double VisualOrder { get; private set; }
		public Color ArrowColor { get; private set; }
		public double ArrowScale { get; set; } = 1.0d;
		public double MaxAbsWxLoadValue { get; set; }
		public double MaxAbsWyLoadValue { get; set; }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Converts the surrogate into an entity.
		/// </summary>
		protected override Entity ConvertToObject()
		{
			// The constructor sets the bounds, predicate and editor, and the initializer sets the
			// rest; CopyDataToObject then applies the base entity data.
			var entity =
				new LinearAreaLoadWxWyGridEntity(BoundingBox, IsInsideShape, Editor)
				{
					ArrowColor = ArrowColor,
					ArrowScale = ArrowScale,
					MaxAbsWxLoadValue = MaxAbsWxLoadValue,
					MaxAbsWyLoadValue = MaxAbsWyLoadValue,
					LinearAreaLoad = LinearLoad,
					VisualOrder = VisualOrder
				};
			CopyDataToObject(entity);

			return entity;
		}

		/// <summary>
		/// Copies data of the entity to the serializable entity
		/// </summary>
		protected override void CopyDataFromObject(Entity entity)
		{
			// Only fields of this entity type are captured here; the base call copies the common
			// entity data in every case.
			if (entity is LinearAreaLoadWxWyGridEntity e)
			{
				BoundingBox = e.BoundingBox;
				IsInsideShape = e.IsInsideShape;
				Editor = e.Editor;
				VisualOrder = e.VisualOrder;
				ArrowColor = e.ArrowColor;
				ArrowScale = e.ArrowScale;
				MaxAbsWxLoadValue = e.MaxAbsWxLoadValue;
				MaxAbsWyLoadValue = e.MaxAbsWyLoadValue;
				LinearLoad = e.LinearAreaLoad;
			}
			base.CopyDataFromObject(entity);
		}

		#endregion
	}
}
