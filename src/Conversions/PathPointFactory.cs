/*
 * Generates point sequences for drawing tools: lines, offset lines, rectangle borders and grids,
 * circles and arcs. Most of them are lazy iterators, so nothing is computed until a caller
 * enumerates the result. Counts are either given directly or derived from a spacing through
 * GetSpacedCount. The derived count is then used to space the points evenly, so the real gap is
 * never larger than the requested one. The line helpers CreateInterpolatedLine and
 * CreateSpacedLine are the building blocks that the offset, corner, outline and grid methods
 * reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Geometry.Helpers;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point3D = devDept.Geometry.Point3D;

namespace Conversions
{
	internal static class PathPointFactory
	{
		/// <summary>
		/// Yields pointCount parallel lines, each shifted by offset from the previous one, and can
		/// trim the first line, the last line and the inner points of interior lines.
		/// </summary>
		public static IEnumerable<Point3D> CreateOffsetSegment(int segmentCount, int pointCount, double offset, Point3D start, OffsetMode mode, Point3D end, bool includeFirst, bool includeLast, bool fillInterior)
		{
			// Left and Right give lines parallel to the Y axis that shift along X. Example: Right,
			// offset 2, start (0,0), end (5,10), pointCount 3 gives lines from (0,0) to (0,10),
			// then at x=2 and at x=4.
			bool vertical = mode == OffsetMode.Left || mode == OffsetMode.Right;
			Point3D lineEnd = vertical ? new Point3D(start.X, end.Y) : new Point3D(end.X, start.Y);
			// Left and Bottom shift toward negative coordinates.
			if (mode == OffsetMode.Left || mode == OffsetMode.Bottom)
			{
				offset = -offset;
			}
			for (int j = 0; j < pointCount; j++)
			{
				bool interior = j != 0 && j != pointCount - 1;
				if (interior || (j == 0 && includeFirst) || (j == pointCount - 1 && includeLast))
				{
					if (segmentCount == 1)
					{
						yield return start + Vector3D.Subtract(lineEnd, start) * 0.5;
					}
					else
					{
						List<Point3D> points = CreateInterpolatedLine(start, lineEnd, segmentCount).ToList();
						if (interior && !fillInterior)
						{
							// On interior lines without fillInterior, only the two endpoints are
							// kept.
							points = points.Take(1).Union(points.Skip(points.Count - 1)).ToList();
						}
						foreach (Point3D point in points)
						{
							yield return point;
						}
					}
				}
				if (vertical)
				{
					start.X += offset;
					lineEnd.X += offset;
				}
				else
				{
					start.Y += offset;
					lineEnd.Y += offset;
				}
			}
		}

		public static IEnumerable<Point3D> CreateCornerBoundedLine(int stepCount, double spacing, Point3D firstPoint, Point3D secondPoint, Point3D cornerPoint, bool includeStart, bool includeEnd)
		{
			EyeshotGeneralLineEquation line = new(firstPoint, secondPoint, false);
			// Normal is taken twice at cornerPoint to build the limiting line. firstLimit and
			// secondLimit are where the normals through firstPoint and secondPoint cross that
			// line.
			EyeshotGeneralLineEquation limit = line.Normal(cornerPoint).Normal(cornerPoint);
			Point3D firstLimit = line.Normal(firstPoint).Intersection(limit).ToPoint3D();
			Point3D secondLimit = line.Normal(secondPoint).Intersection(limit).ToPoint3D();
			for (int k = 0; k < stepCount; k++)
			{
				Point3D from;
				Point3D to;
				if (stepCount == 1)
				{
					from = firstPoint + Vector3D.Subtract(firstLimit, firstPoint) * 0.5;
					to = secondPoint + Vector3D.Subtract(secondLimit, secondPoint) * 0.5;
				}
				else
				{
					// The fraction k/(stepCount-1) runs from 0 to 1, so the first line lies on
					// firstPoint-secondPoint and the last one reaches the limits. A single step
					// uses the halfway line instead.
					from = firstPoint + Vector3D.Subtract(firstLimit, firstPoint) * 1.0 * k / (stepCount - 1);
					to = secondPoint + Vector3D.Subtract(secondLimit, secondPoint) * 1.0 * k / (stepCount - 1);
				}
				List<Point3D> points = CreateSpacedLine(from, to, spacing).ToList();
				if (!includeStart)
				{
					points = points.Skip(1).ToList();
				}
				if (!includeEnd)
				{
					points = points.Take(points.Count - 1).ToList();
				}
				foreach (Point3D point in points)
				{
					yield return point;
				}
			}
		}

		/// <summary>
		/// Yields only the border of a grid whose row and column counts come from the spacings.
		/// Rows run bottom to top and columns left to right.
		/// </summary>
		public static IEnumerable<Point3D> CreateSpacedGrid(Point3D origin, Point3D opposite, double spacingX, double spacingY)
		{
			Point3D from = new(origin.X, 0);
			Point3D to = new(opposite.X, 0);
			int countX = GetSpacedCount(from, to, spacingX);
			Point3D stepX = GetStep(from, to, countX);
			from = new(0, origin.Y);
			to = new(0, opposite.Y);
			int countY = GetSpacedCount(from, to, spacingY);
			Point3D stepY = GetStep(from, to, countY);
			for (int row = 0; row < countY; row++)
			{
				for (int col = 0; col < countX; col++)
				{
					if (col == 0 || row == 0 || col == countX - 1 || row == countY - 1)
					{
						yield return new Point3D(origin.X + stepX.X * col, origin.Y + stepY.Y * row);
					}
				}
			}
		}

		public static IEnumerable<Point3D> CreateCountedGrid(Point3D origin, Point3D corner, int countX, int countY)
		{
			// With a count of 1 the step is 0, so every point on that axis collapses onto origin.
			double stepX = countX > 1 ? (corner.X - origin.X) / (countX - 1) : 0;
			double stepY = countY > 1 ? (corner.Y - origin.Y) / (countY - 1) : 0;
			for (int i = 0; i < countX; i++)
			{
				yield return new Point3D(origin.X + stepX * i, origin.Y);
				yield return new Point3D(origin.X + stepX * i, corner.Y);
			}
			for (int i = 0; i < countY; i++)
			{
				yield return new Point3D(origin.X, origin.Y + stepY * i);
				yield return new Point3D(corner.X, origin.Y + stepY * i);
			}
		}

		public static IEnumerable<Point3D> CreateSpacedBorderedGrid(Point3D origin, Point3D opposite, double spacingX, double spacingY, bool includeInterior = true)
		{
			Point3D from = new(origin.X, 0);
			Point3D to = new(opposite.X, 0);
			int countX = GetSpacedCount(from, to, spacingX);
			Point3D stepX = GetStep(from, to, countX);
			from = new(0, origin.Y);
			to = new(0, opposite.Y);
			int countY = GetSpacedCount(from, to, spacingY);
			Point3D stepY = GetStep(from, to, countY);
			for (int row = 0; row < countY; row++)
			{
				for (int col = 0; col < countX; col++)
				{
					bool interior = col != 0 && col != countX - 1 && row != 0 && row != countY - 1;
					if (!interior || includeInterior)
					{
						yield return new Point3D(origin.X + stepX.X * col, origin.Y + stepY.Y * row);
					}
				}
			}
		}

		public static IEnumerable<Point3D> CreateCountedBorderedGrid(Point3D origin, Point3D corner, int countX, int countY, bool includeInterior = true)
		{
			double stepX = countX <= 1 ? 0 : (corner.X - origin.X) / (countX - 1);
			double stepY = countY <= 1 ? 0 : (corner.Y - origin.Y) / (countY - 1);
			Point3D center = origin + Vector3D.Subtract(corner, origin) * 0.5;
			// Degenerate counts fall back to the center point or to a single line through the
			// center, instead of using a zero step.
			if (countX == 1 && countY == 1)
			{
				yield return center;
				yield break;
			}
			if (countX == 1)
			{
				foreach (Point3D point in CreateInterpolatedLine(new Point3D(center.X, origin.Y), new Point3D(center.X, corner.Y), countY))
				{
					yield return point;
				}
			}
			else if (countY == 1)
			{
				foreach (Point3D point in CreateInterpolatedLine(new Point3D(origin.X, center.Y), new Point3D(corner.X, center.Y), countX))
				{
					yield return point;
				}
			}
			else
			{
				for (int row = 0; row < countY; row++)
				{
					for (int col = 0; col < countX; col++)
					{
						bool interior = col != 0 && col != countX - 1 && row != 0 && row != countY - 1;
						if (!interior || includeInterior)
						{
							yield return new Point3D(origin.X + col * stepX, origin.Y + row * stepY);
						}
					}
				}
			}
		}

		/// <summary>
		/// countX sets how many rows run from minY to maxY, and countY sets how many points each
		/// row has. The bottom and top rows always keep their endpoints.
		/// </summary>
		public static IEnumerable<Point3D> CreateRectangleOutline(int countX, int countY, Point3D cornerA, Point3D cornerB, bool includeEdges, bool includeSideA, bool includeSideB, bool includeEnd, bool includeStart)
		{
			double minX = Math.Min(cornerA.X, cornerB.X);
			double maxX = Math.Max(cornerA.X, cornerB.X);
			double minY = Math.Min(cornerA.Y, cornerB.Y);
			double maxY = Math.Max(cornerA.Y, cornerB.Y);
			Point3D bottom = new(minX, minY);
			Point3D top = new(minX, maxY);
			List<Point3D> rowStarts = CreateInterpolatedLine(bottom, top, countX).ToList();
			for (int q = 0; q < countX; q++)
			{
				Point3D rowStart = rowStarts[q];
				Point3D rowEnd = new(maxX, rowStart.Y);
				List<Point3D> row = CreateInterpolatedLine(rowStart, rowEnd, countY).ToList();
				if (q == 0)
				{
					foreach (Point3D point in FilterEndpoints(row, true, includeEdges || includeStart, true))
					{
						yield return point;
					}
				}
				else if (q == countX - 1)
				{
					foreach (Point3D point in FilterEndpoints(row, true, includeEdges || includeEnd, true))
					{
						yield return point;
					}
				}
				else
				{
					// On middle rows the flags choose the left end, the inner points and the right
					// end separately. includeEdges turns all three on.
					foreach (Point3D point in FilterEndpoints(row, includeEdges || includeSideA, includeEdges, includeEdges || includeSideB))
					{
						yield return point;
					}
				}
			}
		}

		public static IEnumerable<Point3D> CreateCircleWithSpacing(Point3D a, double b, double c, double d)
		{
			// Point count is circumference/spacing + 2, truncated, and one less on an exact
			// integer. Example: radius 1, spacing π/2 gives 6, which becomes 5 points 72° apart.
			double e = 2 * Math.PI * b / d + 2;
			int f = (int)e;
			if (Math.Abs(f - e) < 0.001)
			{
				f--;
			}
			return CreateCircle(a, b, c, f);
		}

		public static IEnumerable<Point3D> CreateCircle(Point3D a, double b, double c, int d)
		{
			double e = 2 * Math.PI / d;
			double f = a.X;
			double g = a.Y;
			// Angles are walked downward, so points run clockwise from (d-1)·step + c to c. Z is
			// taken from the center.
			for (int h = d - 1; h >= 0; h--)
			{
				double i = f + (b * Math.Cos((h * e) + c));
				double j = g + (b * Math.Sin((h * e) + c));
				Point3D k = new(i, j, a.Z);
				yield return k;
			}
		}

		public static IEnumerable<Point3D> CreateInterpolatedLine(Point3D a, Point3D b, int c)
		{
			// A count of 1 gives the midpoint. Otherwise the first and last points land exactly on
			// a and b; with c = 5 the fractions are 0, 0.25, 0.5, 0.75 and 1.
			if (c == 1)
			{
				return new[] { a + Vector3D.Subtract(b, a) * 0.5 };
			}
			// A count of 0 gives an empty sequence.
			return Enumerable.Range(0, c)
				.Select(index => index * (1.0 / (c - 1.0)))
				.Select(fraction => Lerp(a, b, fraction));
		}

		/// <summary>
		/// Starts at a and steps evenly so that the last point lands on b.
		/// </summary>
		public static IEnumerable<Point3D> CreateSpacedLine(Point3D a, Point3D b, double c)
		{
			int d = GetSpacedCount(a, b, c);
			Point3D e = GetStep(a, b, d);
			for (int f = 0; f < d; f++)
			{
				Point3D g = a + (e * f);
				yield return g;
			}
		}

		public static IEnumerable<Point3D> CreateArcWithSpacing(Point3D a, Point3D b, double c, double d)
		{
			// f is the bearing of b seen from a. The sweep c is in degrees, and its sign sets the
			// direction.
			Point3D e = b - a;
			double f = GeometryHelper.GetBearingDegrees(e.Y, e.X);
			double g = f + c;
			List<double> h = new();
			double i = Math.Abs(g - f);
			double j = i / 360;
			// Arc length is the swept fraction of the full circumference of radius |ab|.
			double k = 2 * Math.PI * a.DistanceTo(b);
			double l = j * k;
			int m = Math.Sign(c);
			double n = l / d + 2;
			int o = (int)n;
			if (Math.Abs(o - n) <= 0)
			{
				o--;
			}
			// The spacing is recomputed so the points divide the arc evenly. Example: radius 10,
			// sweep 90, spacing 5 gives an arc of 15.708 and a count of 5, so the angles are f+0,
			// 22.5, 45, 67.5 and 90.
			d = l / (o - 1);
			for (int p = 0; p < o; p++)
			{
				double q = p * d / l;
				c = (float)(f + q * i * m);
				h.Add(c);
			}
			return CreateArcFromAngles(a, a.DistanceTo(b), h);
		}

		public static IEnumerable<Point3D> CreateArcWithCount(Point3D a, Point3D b, double c, int d)
		{
			Point3D e = b - a;
			float f = GeometryHelper.GetBearingDegrees(e.Y, e.X);
			double g = f + c;
			List<double> h = new();
			int i = d - 1;
			// d evenly spaced angles from f to f+c. With d=1 only f is produced, and with d=0
			// nothing is.
			double j = i > 0 ? (g - f) / i : 1;
			for (int k = 0; k <= i; k++)
			{
				c = (float)(f + k * j);
				h.Add(c);
			}
			return CreateArcFromAngles(a, a.DistanceTo(b), h);
		}

		public static IEnumerable<Point3D> CreateArcFromAngles(Point3D a, double b, List<double> c)
		{
			foreach (double d in c)
			{
				// Goes through the 2D Point type, so the input Z is not carried into the result.
				Point p = GeometryHelper.OffsetPointDegrees(new Point(a.X, a.Y), b, d);
				yield return new Point3D(p.X, p.Y);
			}
		}

		/// <summary>
		/// Returns the bearings of b and of c as seen from a, in degrees.
		/// </summary>
		public static (float, float) MeasureAngles(Point3D a, Point3D b, Point3D c)
		{
			Point3D d = b - a;
			Point3D e = c - a;
			float f = GeometryHelper.GetBearingDegrees(d.Y, d.X);
			float g = GeometryHelper.GetBearingDegrees(e.Y, e.X);
			return (f, g);
		}

		/// <summary>
		/// Keeps or drops the first element, the last element and the inner elements on separate
		/// flags. In a one-element list that element counts as the first one.
		/// </summary>
		private static IEnumerable<Point3D> FilterEndpoints(IList<Point3D> source, bool includeStart, bool includeMiddle, bool includeEnd)
		{
			for (int e = 0; e < source.Count; e++)
			{
				if (e == 0)
				{
					if (includeStart)
					{
						yield return source[e];
					}
				}
				else if (e == source.Count - 1)
				{
					if (includeEnd)
					{
						yield return source[e];
					}
				}
				else if (includeMiddle)
				{
					yield return source[e];
				}
			}
		}

		private static Point3D ToPoint3D(this Point2D a) => new(a.X, a.Y);

		private static Point3D GetStep(Point3D a, Point3D b, int c) => (b - a) / (c - 1);

		/// <summary>
		/// Example: distance 10, spacing 2.5 gives exactly 6, which becomes 5 points. Spacing 3
		/// gives 5.33, which truncates to 5 points with a step of 2.5.
		/// </summary>
		private static int GetSpacedCount(Point3D a, Point3D b, double c)
		{
			double d = a.DistanceTo(b) / c + 2;
			int e = (int)d;
			if (Math.Abs(e - d) <= 0)
			{
				e--;
			}
			return e;
		}

		/// <summary>
		/// c=0 gives a and c=1 gives b.
		/// </summary>
		private static Point3D Lerp(Point3D a, Point3D b, double c) => ((1 - c) * a) + (c * b);

	}
}
