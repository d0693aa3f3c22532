/*
 * Evaluates a bilinear field over a four-cornered mesh element. Given values at the corners,
 * ordered bottom-left, bottom-right, top-right, top-left, it returns the value at any X, Y. The
 * point-taking overloads all reduce to InterpolateAtXY, which reads the element's joint locations
 * and hands everything to InterpolateQuadCoordinates, where the corner weights are computed in
 * closed form. InterpolateVector applies the same scalar routine to each vector component.
 * CornerValues stores the four corner values plus a center value and offers uniform setting,
 * per-corner setting by index, scaling and extrema.
 */
using System;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

namespace ContourEngine
{
    internal sealed class ElementInterpolator
    {
        /// <summary>
        /// Delegates with coords' X and Y; see InterpolateAtXY.
        /// </summary>
        public static double InterpolateAtPoint(MeshElement ml, CornerValues values, Point coords) =>
            ElementInterpolator.InterpolateAtXY(ml, values, coords.X, coords.Y);

        /// <summary>
        /// The value order BottomLeft, BottomRight, TopRight, TopLeft must match the joint order
        /// passed alongside it, because InterpolateQuadCoordinates pairs value1 with corner1 and so
        /// on. Only the X and Y of each joint, taken through the Point2D casts, take part.
        /// </summary>
        public static double InterpolateAtXY(MeshElement ml, CornerValues s, double x, double y)
        {
            var bottomLeft = s.BottomLeft;
            var bottomRight = s.BottomRight;
            var topRight = s.TopRight;
            var topLeft = s.TopLeft;
            return ElementInterpolator.InterpolateQuad(new devDept.Geometry.Point2D(x, y), bottomLeft, bottomRight, topRight, topLeft, (devDept.Geometry.Point2D)ml.BottomLeftJoint.Location3D, (devDept.Geometry.Point2D)ml.BottomRightJoint.Location3D, (devDept.Geometry.Point2D)ml.TopRightJoint.Location3D, (devDept.Geometry.Point2D)ml.TopLeftJoint.Location3D);
        }

        public static double InterpolateQuad(
          devDept.Geometry.Point2D point,
          double value1,
          double value2,
          double value3,
          double value4,
          devDept.Geometry.Point2D corner1,
          devDept.Geometry.Point2D corner2,
          devDept.Geometry.Point2D corner3,
          devDept.Geometry.Point2D corner4)
        {
            // The callee takes all four corner X values before all four corner Y values, not X/Y
            // pairs.
            return ElementInterpolator.InterpolateQuadCoordinates(point.X, point.Y, value1, value2, value3, value4, corner1.X, corner2.X, corner3.X, corner4.X, corner1.Y, corner2.Y, corner3.Y, corner4.Y);
        }

        /// <summary>
        /// Fits f(x, y) = a + b*x + c*y + d*x*y through the four corners and evaluates it at (x, y)
        /// as a weighted sum of the corner values. numArray3 is the basis [1, x, y, x*y], and row i
        /// of numArray2 divided by num10 gives the coefficients of corner i's weight. For corners
        /// (0,0), (1,0), (1,1), (0,1), num10 is -1 and row 0 is [-1, 1, 1, -1], giving weight (1 -
        /// x)(1 - y), which is 0.25 at (0.5, 0.5).
        /// </summary>
        public static double InterpolateQuadCoordinates(double x, double y, double value1, double value2, double value3, double value4, double x1, double x2, double x3, double x4, double y1, double y2, double y3, double y4)
        {
            double[] numArray1 = new double[4] { value1, value2, value3, value4 };
            double[][] numArray2 = new double[4][] { new double[4], new double[4], new double[4], new double[4] };
            double[] numArray3 = new double[4];
            double num1 = 0.0;
            numArray3[0] = 1.0;
            numArray3[1] = x;
            numArray3[2] = y;
            numArray3[3] = x * y;
            // num2 to num5 are the corner X values and num6 to num9 the corner Y values, in corner
            // order.
            double num2 = x1;
            double num3 = x2;
            double num4 = x3;
            double num5 = x4;
            double num6 = y1;
            double num7 = y2;
            double num8 = y3;
            double num9 = y4;
            // num10 is the common divisor of every weight. It is zero for corners (1,0), (0,1),
            // (-1,0), (0,-1), where every x*y is 0, and the divisions then give infinities or NaN.
            double num10 = num2 * num3 * num7 * num8 - num2 * num4 * num7 * num8 - num3 * num5 * num7 * num8 + num4 * num5 * num7 * num8 - num2 * num3 * num7 * num9 + num3 * num4 * num7 * num9 + num2 * num5 * num7 * num9 - num4 * num5 * num7 * num9 + num2 * num4 * num8 * num9 - num3 * num4 * num8 * num9 - num2 * num5 * num8 * num9 + num3 * num5 * num8 * num9 + num2 * num4 * num7 * num6 - num3 * num4 * num7 * num6 - num2 * num5 * num7 * num6 + num3 * num5 * num7 * num6 - num2 * num3 * num8 * num6 + num3 * num4 * num8 * num6 + num2 * num5 * num8 * num6 - num4 * num5 * num8 * num6 + num2 * num3 * num9 * num6 - num2 * num4 * num9 * num6 - num3 * num5 * num9 * num6 + num4 * num5 * num9 * num6;
            numArray2[0][0] = -num3 * num5 * num7 * num8 + num4 * num5 * num7 * num8 + num3 * num4 * num7 * num9 - num4 * num5 * num7 * num9 - num3 * num4 * num8 * num9 + num3 * num5 * num8 * num9;
            numArray2[1][0] = num2 * num4 * num8 * num9 - num2 * num5 * num8 * num9 + num2 * num5 * num8 * num6 - num4 * num5 * num8 * num6 - num2 * num4 * num9 * num6 + num4 * num5 * num9 * num6;
            numArray2[2][0] = -num2 * num3 * num7 * num9 + num2 * num5 * num7 * num9 - num2 * num5 * num7 * num6 + num3 * num5 * num7 * num6 + num2 * num3 * num9 * num6 - num3 * num5 * num9 * num6;
            numArray2[3][0] = num2 * num3 * num7 * num8 - num2 * num4 * num7 * num8 + num2 * num4 * num7 * num6 - num3 * num4 * num7 * num6 - num2 * num3 * num8 * num6 + num3 * num4 * num8 * num6;
            numArray2[0][1] = num3 * num7 * num8 - num4 * num7 * num8 - num3 * num7 * num9 + num5 * num7 * num9 + num4 * num8 * num9 - num5 * num8 * num9;
            numArray2[1][1] = -num4 * num8 * num9 + num5 * num8 * num9 - num2 * num8 * num6 + num4 * num8 * num6 + num2 * num9 * num6 - num5 * num9 * num6;
            numArray2[2][1] = num3 * num7 * num9 - num5 * num7 * num9 + num2 * num7 * num6 - num3 * num7 * num6 - num2 * num9 * num6 + num5 * num9 * num6;
            numArray2[3][1] = -num3 * num7 * num8 + num4 * num7 * num8 - num2 * num7 * num6 + num3 * num7 * num6 + num2 * num8 * num6 - num4 * num8 * num6;
            numArray2[0][2] = -num3 * num4 * num7 + num3 * num5 * num7 + num3 * num4 * num8 - num4 * num5 * num8 - num3 * num5 * num9 + num4 * num5 * num9;
            numArray2[1][2] = -num2 * num4 * num8 + num4 * num5 * num8 + num2 * num5 * num9 - num4 * num5 * num9 + num2 * num4 * num6 - num2 * num5 * num6;
            numArray2[2][2] = num2 * num3 * num7 - num3 * num5 * num7 - num2 * num5 * num9 + num3 * num5 * num9 - num2 * num3 * num6 + num2 * num5 * num6;
            numArray2[3][2] = -num2 * num3 * num7 + num3 * num4 * num7 + num2 * num4 * num8 - num3 * num4 * num8 + num2 * num3 * num6 - num2 * num4 * num6;
            numArray2[0][3] = num4 * num7 - num5 * num7 - num3 * num8 + num5 * num8 + num3 * num9 - num4 * num9;
            numArray2[1][3] = num2 * num8 - num5 * num8 - num2 * num9 + num4 * num9 - num4 * num6 + num5 * num6;
            numArray2[2][3] = -num2 * num7 + num5 * num7 + num2 * num9 - num3 * num9 + num3 * num6 - num5 * num6;
            numArray2[3][3] = num2 * num7 - num4 * num7 - num2 * num8 + num3 * num8 - num3 * num6 + num4 * num6;
            double[] numArray4 = new double[4];
            // Each weight numArray4[i] is the dot product of row i with the basis, divided by
            // num10 term by term.
            for (int index1 = 0; index1 <= 3; ++index1)
            {
                for (int index2 = 0; index2 <= 3; ++index2)
                    numArray4[index1] = numArray4[index1] + numArray2[index1][index2] * numArray3[index2] / num10;
            }
            // The result is the sum of value_i * weight_i. At a corner, that corner's weight is 1
            // and the others 0, so its own value comes back.
            for (int index = 0; index <= 3; ++index)
                num1 += numArray1[index] * numArray4[index];
            return num1;
        }

        /// <summary>
        /// The Z coordinate of coords is ignored.
        /// </summary>
        public static double InterpolateAtPoint3D(MeshElement ml, CornerValues values, Point3D coords) =>
            ElementInterpolator.InterpolateAtXY(ml, values, coords.X, coords.Y);

        public static double InterpolateAtPoint2D(MeshElement ml, CornerValues values, devDept.Geometry.Point2D coords) =>
            ElementInterpolator.InterpolateAtXY(ml, values, coords.X, coords.Y);

        /// <summary>
        /// Interpolates X, Y and Z separately against the same corners, recomputing the weights for
        /// each component. Only the X and Y of point and corners take part, through their Point2D
        /// casts.
        /// </summary>
        public static devDept.Geometry.Vector3D InterpolateVector(
          devDept.Geometry.Point3D point,
          devDept.Geometry.Vector3D value1,
          devDept.Geometry.Vector3D value2,
          devDept.Geometry.Vector3D value3,
          devDept.Geometry.Vector3D value4,
          devDept.Geometry.Point3D corner1,
          devDept.Geometry.Point3D corner2,
          devDept.Geometry.Point3D corner3,
          devDept.Geometry.Point3D corner4)
        {
            double x = InterpolateQuad((devDept.Geometry.Point2D)point, value1.X, value2.X, value3.X, value4.X, (devDept.Geometry.Point2D)corner1, (devDept.Geometry.Point2D)corner2, (devDept.Geometry.Point2D)corner3, (devDept.Geometry.Point2D)corner4);
            double y = InterpolateQuad((devDept.Geometry.Point2D)point, value1.Y, value2.Y, value3.Y, value4.Y, (devDept.Geometry.Point2D)corner1, (devDept.Geometry.Point2D)corner2, (devDept.Geometry.Point2D)corner3, (devDept.Geometry.Point2D)corner4);
            double z = InterpolateQuad((devDept.Geometry.Point2D)point, value1.Z, value2.Z, value3.Z, value4.Z, (devDept.Geometry.Point2D)corner1, (devDept.Geometry.Point2D)corner2, (devDept.Geometry.Point2D)corner3, (devDept.Geometry.Point2D)corner4);
            return new devDept.Geometry.Vector3D(x, y, z);
        }
    }

    /// <summary>
    /// SetCorner indices 0 to 3 follow the order InterpolateAtXY uses: bottom-left, bottom-right,
    /// top-right, top-left.
    /// </summary>
    public sealed class CornerValues
    {
        public double BottomLeft { get; set; }
        public double BottomRight { get; set; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double Center { get; set; }
        public bool DesignFailed { get; set; }

        /// <summary>
        /// Takes a float, so the stored doubles carry float precision; Center is set along with the
        /// four corners.
        /// </summary>
        internal void SetUniform(float value)
        {
            Center = value;
            TopLeft = value;
            TopRight = value;
            BottomRight = value;
            BottomLeft = value;
        }

        /// <summary>
        /// Any index outside 0 to 3 throws InvalidOperationException; Center cannot be set through
        /// this method.
        /// </summary>
        internal void SetCorner(int corner, float value)
        {
            switch (corner)
            {
                case 0:
                    BottomLeft = value;
                    return;
                case 1:
                    BottomRight = value;
                    return;
                case 2:
                    TopRight = value;
                    return;
                case 3:
                    TopLeft = value;
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Scales Center as well as the four corners.
        /// </summary>
        public void Scale(float factor)
        {
            BottomLeft *= factor;
            BottomRight *= factor;
            TopRight *= factor;
            TopLeft *= factor;
            Center *= factor;
        }

        /// <summary>
        /// Uses exact equality of the four corners and ignores Center, so tiny rounding differences
        /// make it false.
        /// </summary>
        public bool IsUniform() => BottomLeft == BottomRight && BottomLeft == TopLeft && BottomLeft == TopRight;

        /// <summary>
        /// Maximum and Minimum consider only the four corners, never Center.
        /// </summary>
        public double Maximum() => Math.Max(Math.Max(BottomLeft, BottomRight), Math.Max(TopLeft, TopRight));

        public double Minimum() => Math.Min(Math.Min(BottomLeft, BottomRight), Math.Min(TopLeft, TopRight));
    }
}
