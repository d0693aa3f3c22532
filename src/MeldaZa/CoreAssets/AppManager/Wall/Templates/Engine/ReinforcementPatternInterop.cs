/*
 * Turns flat numeric arguments into reinforcement bar positions. Each public method wraps its
 * coordinates in devDept Point3D values and hands them to one PathPointFactory builder.
 * ConvertPoints then maps the resulting points back to MyPoint objects. Only X and Y travel in or
 * out, so any Z the factory produces is dropped. Count arguments declared as double are truncated
 * to int before use, so 3.9 bars becomes 3. No state is kept between calls, and CreateArcPoints is
 * the only method that changes the factory output, by closing it into an outline.
 */
using System.Collections.Generic;
using System.Linq;
using Conversions;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    internal static class ReinforcementPatternInterop
    {
        /// <summary>
        /// Plain mutable 2D result point; its fields are public so callers read the coordinates
        /// directly.
        /// </summary>
        public sealed class MyPoint
        {
            public double X;

            public double Y;

            public MyPoint(double x, double y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        /// <summary>
        /// The five flags are forwarded unchanged to CreateRectangleOutline, and only the two
        /// corner points are built here.
        /// </summary>
        public static MyPoint[] CreateBarPoints(int barsX, int barsY, double xMin, double yMin, double xMax, double yMax, bool skipFirstRow, bool skipLastRow, bool skipFirstColumn, bool skipLastColumn, bool cornerBarsOnly)
        {
            return ConvertPoints(PathPointFactory.CreateRectangleOutline(barsX, barsY, new global::devDept.Geometry.Point3D(xMin, yMin), new global::devDept.Geometry.Point3D(xMax, yMax), skipFirstRow, skipLastRow, skipFirstColumn, skipLastColumn, cornerBarsOnly));
        }

        public static MyPoint[] CreateStraightPattern(double startX, double startY, double endX, double endY, double spacing)
        {
            return ConvertPoints(PathPointFactory.CreateSpacedLine(new global::devDept.Geometry.Point3D(startX, startY), new global::devDept.Geometry.Point3D(endX, endY), spacing));
        }

        public static MyPoint[] CreateSpacedPattern(double startX, double startY, double endX, double endY, double barsNumber)
        {
            // A single bar sits halfway, as a single row does in CreateRectangleOutline.
            return ConvertPoints(PathPointFactory.CreateInterpolatedLine(new global::devDept.Geometry.Point3D(startX, startY), new global::devDept.Geometry.Point3D(endX, endY), (int)barsNumber));
        }

        /// <summary>
        /// The circle comes from its center and one bar location: the radius is the GetDistance
        /// between them and the start angle is GetAngleRadians from center to bar, so center (0,0)
        /// with bar (3,4) gives radius 5. barSpace is passed as a spacing, whereas
        /// CreateRadialPattern passes a count.
        /// </summary>
        public static MyPoint[] CreateCirclePattern(double centerX, double centerY, double xBarLocation, double yBarLocation, double barSpace)
        {
            double angle = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetAngleRadians(centerX, centerY, xBarLocation, yBarLocation);
            double radius = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(new global::MeldaZa.CoreAssets.Infrastructure.Data.Point(centerX, centerY), new global::MeldaZa.CoreAssets.Infrastructure.Data.Point(xBarLocation, yBarLocation));
            return ConvertPoints(PathPointFactory.CreateCircleWithSpacing(new global::devDept.Geometry.Point3D(centerX, centerY), radius, angle, barSpace));
        }

        /// <summary>
        /// offsetMode is cast straight to OffsetMode without a range check, so the caller must send
        /// a value the enum defines.
        /// </summary>
        public static MyPoint[] CreateGridPattern(int segmentIndex, int segmentCount, double offset, double startX, double startY, int offsetMode, double endX, double endY, bool skipFirst, bool skipLast, bool inverse)
        {
            return ConvertPoints(PathPointFactory.CreateOffsetSegment(segmentIndex, segmentCount, offset, new global::devDept.Geometry.Point3D(startX, startY), (OffsetMode)offsetMode, new global::devDept.Geometry.Point3D(endX, endY), skipFirst, skipLast, inverse));
        }

        public static MyPoint[] CreateThreePointArc(int cornerIndex, double offset, double startX, double startY, double cornerX, double cornerY, double endX, double endY, bool skipFirst, bool skipLast)
        {
            return ConvertPoints(PathPointFactory.CreateCornerBoundedLine(cornerIndex, offset, new global::devDept.Geometry.Point3D(startX, startY), new global::devDept.Geometry.Point3D(cornerX, cornerY), new global::devDept.Geometry.Point3D(endX, endY), skipFirst, skipLast));
        }

        /// <summary>
        /// Same radius and start-angle derivation as CreateCirclePattern, but barsNumber is
        /// truncated to an int count of bars.
        /// </summary>
        public static MyPoint[] CreateRadialPattern(double centerX, double centerY, double xBarLocation, double yBarLocation, double barsNumber)
        {
            double angle = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetAngleRadians(centerX, centerY, xBarLocation, yBarLocation);
            double radius = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(new global::MeldaZa.CoreAssets.Infrastructure.Data.Point(centerX, centerY), new global::MeldaZa.CoreAssets.Infrastructure.Data.Point(xBarLocation, yBarLocation));
            return ConvertPoints(PathPointFactory.CreateCircle(new global::devDept.Geometry.Point3D(centerX, centerY), radius, angle, (int)barsNumber));
        }

        public static MyPoint[] CreateCountedPattern(double xMin, double yMin, double xMax, double yMax, double barsX, double barsY)
        {
            return ConvertPoints(PathPointFactory.CreateCountedGrid(new global::devDept.Geometry.Point3D(xMin, yMin), new global::devDept.Geometry.Point3D(xMax, yMax), (int)barsX, (int)barsY));
        }

        public static MyPoint[] CreateRangePattern(double xMin, double yMin, double xMax, double yMax, double spacingX, double spacingY)
        {
            return ConvertPoints(PathPointFactory.CreateSpacedGrid(new global::devDept.Geometry.Point3D(xMin, yMin), new global::devDept.Geometry.Point3D(xMax, yMax), spacingX, spacingY));
        }

        public static MyPoint[] CreateCountedRangePattern(double xMin, double yMin, double xMax, double yMax, double barsX, double barsY, bool boundaryOnly)
        {
            return ConvertPoints(PathPointFactory.CreateCountedBorderedGrid(new global::devDept.Geometry.Point3D(xMin, yMin), new global::devDept.Geometry.Point3D(xMax, yMax), (int)barsX, (int)barsY, boundaryOnly));
        }

        public static MyPoint[] CreateFlaggedRangePattern(double xMin, double yMin, double xMax, double yMax, double spacingX, double spacingY, bool boundaryOnly)
        {
            return ConvertPoints(PathPointFactory.CreateSpacedBorderedGrid(new global::devDept.Geometry.Point3D(xMin, yMin), new global::devDept.Geometry.Point3D(xMax, yMax), spacingX, spacingY, boundaryOnly));
        }

        public static MyPoint[] CreateDividedPattern(double startX, double startY, double endX, double endY, double angle, double segments)
        {
            return ConvertPoints(PathPointFactory.CreateArcWithCount(new global::devDept.Geometry.Point3D(startX, startY), new global::devDept.Geometry.Point3D(endX, endY), angle, (int)segments));
        }

        public static MyPoint[] CreateSpacedRangePattern(double startX, double startY, double endX, double endY, double angle, double spacing)
        {
            return ConvertPoints(PathPointFactory.CreateArcWithSpacing(new global::devDept.Geometry.Point3D(startX, startY), new global::devDept.Geometry.Point3D(endX, endY), angle, spacing));
        }

        /// <summary>
        /// Produces a closed outline that starts and ends at start; angle is treated as degrees, as
        /// both the bearing comparison and OffsetPointDegrees below use it that way.
        /// </summary>
        public static MyPoint[] CreateArcPoints(double xMin, double yMin, double xMax, double yMax, double angle)
        {
            global::devDept.Geometry.Point3D start = new global::devDept.Geometry.Point3D(xMin, yMin);
            global::devDept.Geometry.Point3D end = new global::devDept.Geometry.Point3D(xMax, yMax);
            global::devDept.Geometry.Point3D dir = end - start;
            // Bearing of the chord from start to end in degrees, with Y passed before X.
            float alpha = MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetBearingDegrees(dir.Y, dir.X);
            // Segment count grows with the gap between angle and the chord bearing, at 40 segments
            // per full turn, truncated. Angle 90 with bearing 0 gives 40*90/360 = 10, while any
            // gap under 9 degrees gives 0.
            int numberOfSegments = (int)(40.0 * global::System.Math.Abs(angle - alpha) / 360.0);
            List<global::devDept.Geometry.Point3D> res = PathPointFactory.CreateArcWithCount(start, end, angle, numberOfSegments).ToList();
            // With one point or none, the arc is replaced by a fallback shape: start, end, a point
            // at chord length from start in the direction of angle, and start again to close it.
            if (res.Count <= 1)
            {
                MeldaZa.CoreAssets.Infrastructure.Data.Point stdP = global::MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.OffsetPointDegrees(new MeldaZa.CoreAssets.Infrastructure.Data.Point(start.X, start.Y), start.DistanceTo(end), angle);
                res.Clear();
                res.Add(start);
                res.Add(end);
                res.Add(new global::devDept.Geometry.Point3D(stdP.X, stdP.Y));
                res.Add(start);
                return ConvertPoints(res);
            }
            // Otherwise the arc points are bracketed by start at both ends, so the outline closes
            // back on itself.
            res.Insert(0, start);
            res.Add(start);
            return ConvertPoints(res);
        }

        /// <summary>
        /// Keeps only X and Y of each point in the same order, and enumerates the sequence once
        /// into an array.
        /// </summary>
        private static MyPoint[] ConvertPoints(IEnumerable<global::devDept.Geometry.Point3D> nodes)
        {
            return nodes.Select((global::devDept.Geometry.Point3D n) => new MyPoint(n.X, n.Y)).ToArray();
        }
    }
}
