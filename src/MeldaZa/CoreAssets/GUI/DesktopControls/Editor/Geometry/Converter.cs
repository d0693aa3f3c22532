/*
 * Extension methods that copy points between the editor's own Point and Point3D types, the devDept
 * geometry types, NetTopologySuite coordinates and System.Drawing integer points. X and Y are
 * always carried over, and Z is carried over only where both sides have one. Each call builds a
 * new value and keeps no state, and RoundCoordinate reads the shared digit count below.
 */
using System;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    public static class Converter
    {
        /// <summary>
        /// Uses the two-argument Point3D constructor, so Z is whatever that constructor supplies;
        /// the devDept Point2D and Point overloads below do the same.
        /// </summary>
        public static Point3D ConvertI3D(this System.Drawing.Point point)
        {
            return new Point3D(point.X, point.Y);
        }

        public static Point3D ConvertI3D(this devDept.Geometry.Point3D point)
        {
            return new Point3D(point.X, point.Y, point.Z);
        }

        public static Point3D ConvertI3D(this devDept.Geometry.Point2D point)
        {
            return new Point3D(point.X, point.Y);
        }

        public static Point3D ConvertI3D(this Point point)
        {
            return new Point3D(point.X, point.Y);
        }


        public static Point ConvertI2D(this System.Drawing.Point point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Z is dropped here, so a later ConvertD3D call gets a height back only through its z
        /// argument.
        /// </summary>
        public static Point ConvertI2D(this devDept.Geometry.Point3D point)
        {
            return new Point(point.X, point.Y);
        }

        public static Point ConvertI2D(this devDept.Geometry.Point2D point)
        {
            return new Point(point.X, point.Y);
        }

        public static Point ConvertI2D(this Point3D point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// z defaults to 0, so a point that went through ConvertI2D comes back at height 0 unless
        /// the caller passes the original Z.
        /// </summary>
        public static devDept.Geometry.Point3D ConvertD3D(this Point point, double z = 0)
        {
            return new devDept.Geometry.Point3D(point.X, point.Y, z);
        }

        public static devDept.Geometry.Point2D ConvertD2D(this Point point, double z = 0)
        {
            return new devDept.Geometry.Point2D(point.X, point.Y);
        }

        public static devDept.Geometry.Point3D ConvertD3D(this Point3D point)
        {
            return new devDept.Geometry.Point3D(point.X, point.Y, point.Z);
        }

        public static devDept.Geometry.Point3D ConvertD3D(this devDept.Geometry.Point2D point, double z = 0)
        {
            return new devDept.Geometry.Point3D(point.X, point.Y, z);
        }

        public static NetTopologySuite.Geometries.Coordinate ConvertNts(this devDept.Geometry.Point2D point)
        {
            return new NetTopologySuite.Geometries.Coordinate(point.X, point.Y);
        }

        /// <summary>
        /// The int casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2; the same
        /// applies to the three overloads below.
        /// </summary>
        public static System.Drawing.Point ConvertDrawing(this devDept.Geometry.Point2D point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        public static System.Drawing.Point ConvertDrawing(this devDept.Geometry.Point3D point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }
        public static System.Drawing.Point ConvertDrawing(this Point point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        public static System.Drawing.Point ConvertDrawing(this Point3D point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        private const double CoordinatesSearchPrecision = 1e-4;
        /// <summary>
        /// Used by RoundCoordinate. It is separate from PrecisionData.DimensionDecimalDigits, which
        /// defaults to 4.
        /// </summary>
        public static readonly int DimensionDecimalDigits = 3;

        /// <summary>
        /// Math.Round with no rounding mode rounds halves to even, here at three digits, so 1.23456
        /// gives 1.235.
        /// </summary>
        public static double RoundCoordinate(double value)
        {
            return Math.Round(value, DimensionDecimalDigits);
        }
    }
}
