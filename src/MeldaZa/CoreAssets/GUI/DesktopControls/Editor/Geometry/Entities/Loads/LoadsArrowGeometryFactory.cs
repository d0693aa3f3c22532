/*
 * Builds polyline point sets for load arrows drawn at a fixed screen size: single arrows, grids of
 * arrows over an area, and rows of arrows along a segment. GetArrowGeometry draws one arrow along
 * +X from the origin as a shaft plus a head from GetArrowHeadGeometry, then rotates, flips and
 * shifts it according to ArrowParameters. The grid and line methods first choose how many arrows
 * fit with GetArrowsCountAndSpacingCentered or GetArrowsCountAndSpacingEdgeToEdge. They then ask a
 * callback for the parameters at each position, and scale and translate each arrow there. All
 * sizes come from the three length properties set at construction.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Geometry;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads
{
	public sealed class LoadsArrowGeometryFactory : EntityGeometryFactory
	{
		/// <summary>
		/// Default arrow lying along +X; the vertical set rotates the same arrow 90 degrees about
		/// Z, and the depth set rotates it about Y so it leaves the XY plane.
		/// </summary>
		private readonly ArrowParameters horizontalArrowParameters = new ArrowParameters
		{
			Factor = 1,
			OffsetX = 0,
			OffsetY = 0,
			OffsetZ = 0,
			RotationAxis = EntityGeometryAxis.AxisZ,
			RotationAngleDeg = 0,
			Direction = ArrowDirection.Positive,
			OriginAlignment = ArrowOriginAlignment.Positive,
			HeadType = HeadType.Complex
		};

		private readonly ArrowParameters verticalArrowParameters = new ArrowParameters
		{
			Factor = 1,
			OffsetX = 0,
			OffsetY = 0,
			OffsetZ = 0,
			RotationAxis = EntityGeometryAxis.AxisZ,
			RotationAngleDeg = 90,
			Direction = ArrowDirection.Positive,
			OriginAlignment = ArrowOriginAlignment.Positive,
			HeadType = HeadType.Complex
		};
		
		private readonly ArrowParameters depthArrowParameters = new ArrowParameters
		{
			Factor = 1,
			OffsetX = 0,
			OffsetY = 0,
			OffsetZ = 0,
			RotationAxis = EntityGeometryAxis.AxisY,
			RotationAngleDeg = -90,
			Direction = ArrowDirection.Positive,
			OriginAlignment = ArrowOriginAlignment.Positive,
			HeadType = HeadType.Complex
		};

		/// <summary>
		/// Unscaled drawing units: with the defaults a single-head arrow is 9 + 30 = 39 long and 2
		/// * 4 = 8 wide.
		/// </summary>
		public int ArrowHeadLength { get; } = 9;
		public int ArrowTailLength { get; } = 30;
		public int ArrowSide { get; } = 4;
		public LoadsArrowGeometryFactory() {}

		public LoadsArrowGeometryFactory(int arrowSide, int headLength, int tailLength)
		{
			ArrowSide = arrowSide;
			ArrowHeadLength = headLength;
			ArrowTailLength = tailLength;
		}

		/// <summary>
		/// Returns a new default-sized factory on every access, not a shared object.
		/// </summary>
		public static LoadsArrowGeometryFactory Instance { get { return new LoadsArrowGeometryFactory(); } }

		/// <summary>
		/// Each getter returns Clone() of the field rather than the field itself, so the factory's
		/// defaults are not handed to callers.
		/// </summary>
		public ArrowParameters DefaultHorizontalParameters { get { return horizontalArrowParameters.Clone(); } }
		public ArrowParameters DefaultVerticalParameters { get { return verticalArrowParameters.Clone(); } }
		public ArrowParameters DefaultDepthParameters { get { return depthArrowParameters.Clone(); } }

		
		public int ArrowLength { get { return ArrowHeadLength + ArrowTailLength; } }
		public int ArrowWidth { get { return ArrowSide * 2; } }
		public int HeadLength { get { return ArrowHeadLength; } }
		public int TailLength { get { return ArrowTailLength; } }
		
		/// <summary>
		/// Get points for geometric polyline representation of arrow head placed at the given length along the X axis.
		/// </summary>
		/// <returns>Array of points to for the arrow head.</returns>
		public IEnumerable<Point3D[]> GetArrowHeadGeometry(HeadType headType, double length, bool headIncludedInLength = false)
		{
			// Without headIncludedInLength the head starts at length, so it extends the given
			// length. headLength is then 0 for single heads and -ArrowHeadLength for double heads,
			// which shifts a double head forward by one head. With it included the tip lands
			// exactly on length. Example with defaults, Simple, length 30: base at x=30, tip at
			// x=39.
			var headLength = headIncludedInLength ? ArrowHeadLength : (ArrowHeadLength - GetArrowHeadLength(headType));
			switch (headType)
			{
				case HeadType.Simple:
					return new List<Point3D[]>
					{
						new[]
						{
							new Point3D(length - headLength, ArrowSide, 0),
							new Point3D(ArrowHeadLength + length - headLength, 0, 0),
							new Point3D(length - headLength, -ArrowSide, 0)
						}
					};

				// Closed outline whose last point repeats the first, with a notch on the axis two
				// thirds of the head length in from the base.
				case HeadType.Complex:
					return new List<Point3D[]>
					{
						new[]
						{
							new Point3D(length - headLength, ArrowSide, 0),
							new Point3D(ArrowHeadLength + length - headLength, 0, 0),
							new Point3D(length - headLength, -ArrowSide, 0),
							new Point3D(ArrowHeadLength * 2d / 3d + length - headLength, 0, 0),
							new Point3D(length - headLength, ArrowSide, 0)
						}
					};
				// The second head sits one head length behind the first, and its tip touches the
				// first head's base.
				case HeadType.DoubleSimple:
					return new List<Point3D[]>
					{
						new[]
						{
							new Point3D(length - headLength, ArrowSide, 0),
							new Point3D(ArrowHeadLength + length - headLength, 0, 0),
							new Point3D(length - headLength, -ArrowSide, 0)
						},
						new[]
						{
							new Point3D(length - ArrowHeadLength - headLength, ArrowSide, 0),
							new Point3D(length - headLength, 0, 0),
							new Point3D(length - ArrowHeadLength - headLength, -ArrowSide, 0)
						}
					};
				case HeadType.DoubleComplex:
					return new List<Point3D[]>
					{
						new[]
						{
							new Point3D(length - headLength, ArrowSide, 0),
							new Point3D(ArrowHeadLength + length - headLength, 0, 0),
							new Point3D(length - headLength, -ArrowSide, 0),
							new Point3D(ArrowHeadLength * 2d / 3d + length - headLength, 0, 0),
							new Point3D(length - headLength, ArrowSide, 0)
						},
						new[]
						{
							new Point3D(length - ArrowHeadLength - headLength, ArrowSide, 0),
							new Point3D(length - headLength, 0, 0),
							new Point3D(length - ArrowHeadLength - headLength, -ArrowSide, 0),
							new Point3D(length - 1d / 3d * ArrowHeadLength - headLength, 0, 0),
							new Point3D(length - ArrowHeadLength - headLength, ArrowSide, 0)
						}
					};
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Scaled total arrow length
		/// </summary>
		public double GetScaledArrowLength(ArrowParameters arrowParameters, bool scaleWholeArrow = false) 
		{
			// Same arithmetic as GetArrowGeometry, so the value equals the shaft end and head tip
			// there. Example: Simple, Factor 2 gives tail (39 - 9) * 2 = 60 and result 69. With
			// scaleWholeArrow it gives 39 * 2 = 78. Only the tail scales in the first case, and
			// both results are clamped to at least 1.
			var arrowHeadLength = GetArrowHeadLength(arrowParameters.HeadType);
			var tailLength = Math.Max((ArrowTailLength + ArrowHeadLength - arrowHeadLength) * arrowParameters.Factor, 1);
			var scaledFullArrowLength = Math.Max((ArrowTailLength + ArrowHeadLength) * arrowParameters.Factor, 1);
			var headOffset = !scaleWholeArrow ? arrowHeadLength + tailLength : scaledFullArrowLength;
			return headOffset;
		}

		/// <summary>
		///  Get geometry lines for an arrow representing a load.
		/// </summary>
		public IEnumerable<Point3D[]> GetArrowGeometry(ArrowParameters arrowParameters, bool scaleWholeArrow = false)
		{
			// A null parameter set yields no geometry instead of throwing.
			if (arrowParameters == null)
				return new List<Point3D[]>();
			var arrowHeadLength = GetArrowHeadLength(arrowParameters.HeadType);
			var tailLength = Math.Max((ArrowTailLength + ArrowHeadLength - arrowHeadLength) * arrowParameters.Factor, 1);
			var scaledFullArrowLength = Math.Max((ArrowTailLength + ArrowHeadLength) * arrowParameters.Factor, 1);
			// For double heads the tail is 21, and 18 + 21 keeps the total at 39 at Factor 1. The
			// head size itself is never multiplied by Factor.
			var headOffset = scaleWholeArrow ? scaledFullArrowLength : (arrowHeadLength + tailLength);
			// Unit +X direction, put through the same rotation as the shaft; its X, Y and Z are
			// then used as the arrow's direction when shifting by headOffset below.
			var  arrow = new Point3D(1, 0, 0);
			List<Point3D[]> result;
			result = new List<Point3D[]> { new[] { new Point3D(0, 0, 0), new Point3D(headOffset, 0, 0) }};
			result.AddRange(scaleWholeArrow
				? GetArrowHeadGeometry(arrowParameters.HeadType, scaledFullArrowLength, headIncludedInLength: true)
				: GetArrowHeadGeometry(arrowParameters.HeadType, tailLength));
			Rotate(result, arrowParameters.RotationAxis, arrowParameters.RotationAngleDeg);
			
			Rotate(new[]{arrow}, arrowParameters.RotationAxis, arrowParameters.RotationAngleDeg);

			// A half turn about the rotation axis reverses the arrow, and shifting by the arrow's
			// length puts its tail at headOffset and its tip at the origin. Example: horizontal
			// Simple, tip at -39 after the turn, back to 0 after the shift.
			if (arrowParameters.Direction == ArrowDirection.Negative)
			{
				Rotate(result, arrowParameters.RotationAxis, 180);
				Translate(result, arrow.X * headOffset, arrow.Y * headOffset, 
					arrow.Z * headOffset);
			}

			Translate(result, arrowParameters.OffsetX, arrowParameters.OffsetY, arrowParameters.OffsetZ);
			// Moves the whole arrow back by its length along its direction, so a positive arrow
			// ends at the offset point instead of starting there.
			if (arrowParameters.OriginAlignment == ArrowOriginAlignment.Negative)
			{
				Translate(result, -arrow.X * headOffset, -arrow.Y * headOffset, -arrow.Z * headOffset);
			}

			return result;
		}

		public InvariantScreenSizeGeometry GetArrow(ArrowParameters parameters, bool scaleWholeArrow = false)
		{
			return new InvariantScreenSizeGeometry(new Point3D(0,0,0), GetArrowGeometry(parameters, scaleWholeArrow));

		}

		/// <summary>
		/// Uses the same parameter list for every grid cell.
		/// </summary>
		public IEnumerable<InvariantScreenSizeGeometry> GetArrowsGridGeometry(
			ArrowsGridParameters parameters, IEnumerable<ArrowParameters> arrowParameters,
			IEnumerable<Point3D[]> additionalGeometry = null)
		{ 
			return GetArrowsGridGeometry(parameters, point => arrowParameters, additionalGeometry);
		}

		/// <param name="parameters"></param>
		/// <param name="arrowsParameters"> 
		/// Get the arrow parameters for a given column and row in the matrix.
		/// Used to create a arrow matrix grid with uniformed or varying arrow parameters.
		/// </param>
		/// <param name="additionalGeometry"></param>
		/// <returns>Grid arrow geometry</returns>
		public IEnumerable<InvariantScreenSizeGeometry> GetArrowsGridGeometry(
			ArrowsGridParameters parameters, Func<Point3D, IEnumerable<ArrowParameters>> arrowsParameters,
			IEnumerable<Point3D[]> additionalGeometry = null)
		{
			double availableX = 0, availableY = 0;

			// Get the distance among the arrows in both directions.
			// For Value spacing, the width of the arrow is used instead of its length.
			var deltaX = parameters.SpacingTypeX == SpacingType.ByWidth ? ArrowWidth * parameters.Scale : ArrowLength * parameters.Scale;
			var deltaY = parameters.SpacingTypeY == SpacingType.ByWidth ? ArrowWidth * parameters.Scale : ArrowLength * parameters.Scale;

			// approximately they represent the spacing between arrows in the grid
			int maxArrowCountX, maxArrowCountY;
			double spacingX, spacingY;

			if (parameters.ArrowsAlignmentX == ArrowsAlignment.EdgeToEdge)
				GetArrowsCountAndSpacingEdgeToEdge(parameters.MaxArrowsCountX, parameters.AvailableLengthX,
					parameters.SpacingFactorX, deltaX, out maxArrowCountX, out spacingX, out availableX);
			else
				GetArrowsCountAndSpacingCentered(parameters.MaxArrowsCountX, parameters.AvailableLengthX,
					parameters.SpacingFactorX, deltaX, out maxArrowCountX, out spacingX);

			if (parameters.ArrowsAlignmentY == ArrowsAlignment.EdgeToEdge)
				GetArrowsCountAndSpacingEdgeToEdge(parameters.MaxArrowsCountY, parameters.AvailableLengthY,
					parameters.SpacingFactorY, deltaY, out maxArrowCountY, out spacingY, out availableY);
			else
				GetArrowsCountAndSpacingCentered(parameters.MaxArrowsCountY, parameters.AvailableLengthY,
					parameters.SpacingFactorY, deltaY, out maxArrowCountY, out spacingY);

			// drawSpaceX + headSpaceX together equal deltaX for ByLength, and drawSpaceY equals
			// deltaY for ByWidth. A step of spacing plus that amount therefore matches the gaps
			// the counting helpers computed.
			var drawSpaceX = ArrowTailLength*parameters.Scale;
			var headSpaceX = ArrowHeadLength*parameters.Scale;
			var drawSpaceY = ArrowWidth*parameters.Scale;

			for (var i = 0; i < maxArrowCountX; i++)
			{
                var ArrowXOffset = parameters.OffsetX;
                // Centered rows add half the leftover gap per arrow; edge-to-edge rows add
                // availableX, which is nonzero only when a single arrow is centred at half the
                // available length.
                if (parameters.ArrowsAlignmentX == ArrowsAlignment.Centered)
					ArrowXOffset += (spacingX / 2 - headSpaceX / 2);
				else
                    ArrowXOffset += availableX;

                // Arrow space and additional space for gap between two Arrows
                if (parameters.SpacingTypeX == SpacingType.ByLength)
                    ArrowXOffset += (spacingX + drawSpaceX + headSpaceX) * i;
				else
                    ArrowXOffset += (spacingX + drawSpaceY) * i;

				for (var j = 0; j < maxArrowCountY; j++)
				{
					var ArrowYOffset = parameters.OffsetY;
					if (parameters.ArrowsAlignmentY == ArrowsAlignment.Centered)
						ArrowYOffset += (spacingY / 2 - headSpaceX / 2);

					// Arrow space and additional space for gap between two Arrows
					if (parameters.SpacingTypeY == SpacingType.ByLength)
						ArrowYOffset += (spacingY + drawSpaceX + headSpaceX) * j;
					else
						ArrowYOffset += (availableY + (spacingY + drawSpaceY) * j);

					var offset = new Point3D(ArrowXOffset, ArrowYOffset, 0);
					// The callback receives the scaled cell position and may return any number of
					// arrows, including none, for that cell.
					var matrixArrowParameters = arrowsParameters(offset);

					foreach (var arrowParameter in matrixArrowParameters)
					{
						// The arrow is built in unscaled units and then scaled with its own
						// offsets, so the offsets inside ArrowParameters are multiplied by Scale
						// too.
						var geometryPoints = GetArrowGeometry(arrowParameter).ToList();
						Scale(geometryPoints, parameters.Scale, parameters.Scale, parameters.Scale);
						Translate(geometryPoints, ArrowXOffset, ArrowYOffset, 0);
						yield return new InvariantScreenSizeGeometry(offset, geometryPoints);
					}
					if (additionalGeometry != null)
					{
						// The caller's extra geometry is passed through Clone and only that result
						// is scaled and moved, once per cell.
						var geometryPoints = Clone(additionalGeometry).ToList();
						Scale(geometryPoints, parameters.Scale, parameters.Scale, parameters.Scale);
						Translate(geometryPoints, ArrowXOffset, ArrowYOffset, 0);
						yield return new InvariantScreenSizeGeometry(offset, geometryPoints);
					}
				}
			}
		}
		/// <summary>
		/// Uses the same parameter list at every point on the line.
		/// </summary>
		public IEnumerable<InvariantScreenSizeGeometry> GetArrowsLine(ArrowsLineParameters parameters, IEnumerable<ArrowParameters> arrowParameters)
		{
			return GetArrowsLine(parameters, point => arrowParameters);
		}
		public IEnumerable<InvariantScreenSizeGeometry> GetArrowsLine(ArrowsLineParameters parameters, Func<Point3D, IEnumerable<ArrowParameters>> arrowsParameters)
		{
			// Direction from start to end, later stretched to the segment's length divided by
			// ScreenToWorld.
			var lineLength = new Vector3D(parameters.StartPoint, parameters.EndPoint);

			var zeroAngle = new Vector3D(0, 1, 0);
			lineLength.Normalize();
			// Signed angle between the segment and +Y, applied below as a rotation about Z in
			// degrees.
			var angle = Vector2D.SignedAngleBetween(lineLength, zeroAngle);
			var cm = (Point3D.Distance(parameters.StartPoint, parameters.EndPoint) / parameters.ScreenToWorld);
			lineLength *= cm;

			// approximately they represent the spacing between arrows 
			int maxArrowCount;
			double spacing;
			double availableLength;
			var deltaX = ArrowWidth * parameters.Scale;

			// Arrows are spaced by width, with the first and last placed at the ends of the
			// segment; only the count is used here.
			GetArrowsCountAndSpacingEdgeToEdge(parameters.MaxArrowsCount, lineLength.Length, parameters.SpacingFactor, deltaX, out maxArrowCount, out spacing, out availableLength);

			// Turns the full vector into the step between neighbours, so arrow i lies i steps from
			// the start. With one arrow the divisor is 1 and the single arrow sits at the start.
			lineLength /= Math.Max(1, maxArrowCount - 1);
			for (var i = 0; i < maxArrowCount; i++)
			{
				var currentShift = lineLength*i;
				var offset = currentShift.AsPoint;
				// The callback receives the start point divided by ScreenToWorld plus the step
				// offset, in the same units as offset.
				var arrowParams = arrowsParameters(offset + parameters.StartPoint / parameters.ScreenToWorld);
				foreach (var ap in arrowParams)
				{
					// scaleWholeArrow is true here, so Factor changes the total length with the
					// head kept at the tip.
					var geometryPoints = GetArrowGeometry(ap, true).ToList();
					Rotate(geometryPoints, EntityGeometryAxis.AxisZ, -GeometryHelper.RadiansToDegrees(angle));
					Scale(geometryPoints, parameters.Scale, parameters.Scale, parameters.Scale);
					Translate(geometryPoints, offset.X, offset.Y, 0);
					yield return new InvariantScreenSizeGeometry(parameters.StartPoint + offset, geometryPoints);
				}
			}
		}
		
		/// <summary>
		/// Double heads take twice the room. Any other value throws, and so does
		/// GetArrowHeadGeometry.
		/// </summary>
		public double GetArrowHeadLength(HeadType headType)
		{
			switch (headType)
			{
				case HeadType.Simple:
					return ArrowHeadLength;
				case HeadType.Complex:
					return ArrowHeadLength;
				case HeadType.DoubleSimple:
					return 2 * ArrowHeadLength;
				case HeadType.DoubleComplex:
					return 2 * ArrowHeadLength;
			}
			throw new ArgumentOutOfRangeException(nameof(headType), headType, null);
		}
		
		private void GetArrowsCountAndSpacingCentered(int  maxArrowsCount, double lineLength, 
			double partOfArrow, double arrowSpacing, out int arrowsCount, out double spacing)
		{
			// Tries N, N-1, … arrows and keeps the first count whose leftover gap per arrow,
			// (length - count * pitch) / count, is at least partOfArrow * pitch. If none passes it
			// stops at one arrow. Example: N 5, length 100, pitch 8, factor 1 gives (100 - 40) / 5
			// = 12 and 5 arrows. N 0 yields 0 arrows.
			arrowsCount = -1;
			do
			{
				arrowsCount++;
				spacing = (lineLength - ((maxArrowsCount - arrowsCount) * arrowSpacing)) / (maxArrowsCount - arrowsCount);
				if (spacing >= (partOfArrow * arrowSpacing)){ break;}
			}
			while (arrowsCount < maxArrowsCount - 1);
			arrowsCount = maxArrowsCount - arrowsCount;
		}

		private void GetArrowsCountAndSpacingEdgeToEdge(int  maxArrowsCount, double lineLength, 
			double partOfArrow, double arrowSpacing, out int arrowsCount, out double spacing, out double singleArrowOffset)
		{
			// Like the centered version, but gaps are counted between arrows (count - 1). Example:
			// N 5, length 100, pitch 8, factor 1 gives (100 - 32) / 4 = 17 and 5 arrows. Steps of
			// 17 + 8 then put them at 0, 25, 50, 75 and 100.
			arrowsCount = -1;
			singleArrowOffset = 0;
			do
			{
				arrowsCount++;
				spacing = (lineLength - ((maxArrowsCount - arrowsCount -1) * arrowSpacing)) / (maxArrowsCount - arrowsCount - 1);
				// With one arrow left there is no gap to divide. The division above then gives
				// infinity or NaN, which is overwritten here, and the arrow is centred at half the
				// length with spacing 0.
				if ((maxArrowsCount - arrowsCount - 1) == 0)
				{
					singleArrowOffset = lineLength / 2;
					spacing = 0;
					break;
				}
			}
			while (spacing < (partOfArrow * arrowSpacing) && arrowsCount < maxArrowsCount - 1);
			arrowsCount = maxArrowsCount - arrowsCount;
		}
	}
}
