using System;
using System.Windows;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
    /// <summary>
    /// Represents a displacement in the 3-D space.
    /// </summary>
    public struct Vector3D2 : IFormattable
    {
        #region Private Fields

        internal double XValue;
        internal double YValue;
        internal double ZValue;

        #endregion

        #region Public Properties

        public double Length => Math.Sqrt(XValue * XValue + YValue * YValue + ZValue * ZValue);
        public double LengthSquared => XValue * XValue + YValue * YValue + ZValue * ZValue;
        public double X
        {
            get { return XValue; }
            set { XValue = value; }
        }

        public double Y
        {
            get { return YValue; }
            set { YValue = value; }
        }

        public double Z
        {
            get { return ZValue; }
            set { ZValue = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector3D2"/> structure.
        /// </summary>
        /// <param name="x">The x value of the new instance.</param>
        /// <param name="y">The y value of the new instance.</param>
        /// <param name="z">The z value of the new instance.</param>
        public Vector3D2(double x, double y, double z)
        {
            XValue = x;
            YValue = y;
            ZValue = z;
        }

        #endregion

        #region Conversion operators

        /// <summary>
        /// Converts the specified <see cref="Vector3D2"/> structure to a <see cref="MeldaZa.CoreAssets.Infrastructure.Data.Point3D"/> structure.
        /// </summary>
        /// <param name="vector"><see cref="Vector3D2"/> to convert.</param>
        /// <returns>A new <see cref="MeldaZa.CoreAssets.Infrastructure.Data.Point3D"/> structure decribed by the specified <see cref="Vector3D2"/>.</returns>
        public static explicit operator MeldaZa.CoreAssets.Infrastructure.Data.Point3D(Vector3D2 vector)
        {
            return new MeldaZa.CoreAssets.Infrastructure.Data.Point3D(vector.XValue, vector.YValue, vector.ZValue);
        }

        /// <summary>
        /// Converts the specified <see cref="Vector3D2"/> structure to a <see cref="Size3D"/> structure.
        /// </summary>
        /// <param name="vector"><see cref="Vector3D2"/> to convert.</param>
        /// <returns>A new <see cref="Size3D"/> structure decribed by the specified <see cref="Vector3D2"/>.</returns>
        public static explicit operator Size3D(Vector3D2 vector)
        {
            // Takes absolute values first, because the Size3D constructor throws on negative
            // components.
            return new Size3D(Math.Abs(vector.XValue), Math.Abs(vector.YValue), Math.Abs(vector.ZValue));
        }

        #endregion

        #region Negation operator

        /// <summary>
        /// Negates the specified <see cref="Vector3D2"/> structure.
        /// </summary>
        /// <param name="vector">The vector to negate.</param>
        /// <returns>The negation of the specified <see cref="Vector3D2"/> structure.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Negate(Vector3D2 vector)
        {
            return new Vector3D2(-vector.XValue, -vector.YValue, -vector.ZValue);
        }

        #endregion

        #region Addition operators

        /// <summary>
        /// Compute the sum of the two specified <see cref="Vector3D2"/>.
        /// </summary>
        /// <param name="vector1">The first vector to add.</param>
        /// <param name="vector2">The second vector to add.</param>
        /// <returns>The sum of the two specified <see cref="Vector3D2"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Add(Vector3D2 vector1, Vector3D2 vector2)
        {
            return new Vector3D2(vector1.XValue + vector2.XValue, vector1.YValue + vector2.YValue, vector1.ZValue + vector2.ZValue);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static MeldaZa.CoreAssets.Infrastructure.Data.Point3D AddToPoint3D(Vector3D2 vector, MeldaZa.CoreAssets.Infrastructure.Data.Point3D point)
        {
            return new MeldaZa.CoreAssets.Infrastructure.Data.Point3D(
               vector.XValue + point.XField,
               vector.YValue + point.YField,
               vector.ZValue + point.ZField);
        }
        #endregion

        #region Subtraction operators

        /// <summary>
        /// Compute the difference vector of the two specified <see cref="Vector3D2"/>.
        /// </summary>
        /// <param name="vector1">The first vector to substract.</param>
        /// <param name="vector2">The second vector to substract.</param>
        /// <returns>The difference of the two specified <see cref="Vector3D2"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Subtract(Vector3D2 vector1, Vector3D2 vector2)
        {
            return new Vector3D2(vector1.XValue - vector2.XValue, vector1.YValue - vector2.YValue, vector1.ZValue - vector2.ZValue);
        }

        /// <summary>
        /// Compute the difference vector of the two specified <see cref="Vector3D2"/> and <see cref="MeldaZa.CoreAssets.Infrastructure.Data.Point3D"/>.
        /// </summary>
        /// <param name="vector">The first vector to substract.</param>
        /// <param name="point">The second vector to substract.</param>
        /// <returns>The difference of the two specified <see cref="Vector3D2"/> and <see cref="MeldaZa.CoreAssets.Infrastructure.Data.Point3D"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static MeldaZa.CoreAssets.Infrastructure.Data.Point3D SubtractFromPoint3D(Vector3D2 vector, MeldaZa.CoreAssets.Infrastructure.Data.Point3D point)
        {
            // Subtracts the point from the vector: a vector of (5, 5, 5) and a point of (1, 2, 3)
            // give (4, 3, 2).
            return new MeldaZa.CoreAssets.Infrastructure.Data.Point3D(
              vector.XValue - point.XField,
              vector.YValue - point.YField,
              vector.ZValue - point.ZField);
        }

        #endregion

        #region Multiplication operators

        /// <summary>
        /// Multiplies the specified <see cref="Vector3D2"/> structure by a scalar.
        /// </summary>
        /// <param name="vector">The vector to scale.</param>
        /// <param name="scalar">The scaling ratio.</param>
        /// <returns>The scaled <see cref="Vector3D2"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Multiply(Vector3D2 vector, double scalar)
        {
            return new Vector3D2(vector.XValue * scalar, vector.YValue * scalar, vector.ZValue * scalar);
        }

        /// <summary>
        /// Multiplies the specified <see cref="Vector3D2"/> structure by a scalar.
        /// </summary>
        /// <param name="scalar">The scaling ratio.</param>
        /// <param name="vector">The vector to scale.</param>
        /// <returns>The scaled <see cref="Vector3D2"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Multiply(double scalar, Vector3D2 vector)
        {
            return new Vector3D2(vector.XValue * scalar, vector.YValue * scalar, vector.ZValue * scalar);
        }

        #endregion

        #region Division operator

        /// <summary>
        /// Shrinks the specified <see cref="Vector3D2"/> structure by a scalar.
        /// </summary>
        /// <param name="vector">The vector to shrink.</param>
        /// <param name="scalar">The scaling factor.</param>
        /// <returns>The shrinked <see cref="Vector3D2"/>.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector3D2 Divide(Vector3D2 vector, Double scalar)
        {
            return Multiply(vector, 1 / scalar);
        }

        #endregion

        #region Comparison operators

        /// <summary>
        /// Compare two <see cref="Vector3D2"/> structures for equality.
        /// </summary>
        /// <param name="value1">The first value to compare.</param>
        /// <param name="value2">The second value to compare.</param>
        /// <returns>
        /// A value indicating whether the two <see cref="Vector3D2"/> are equal.
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool EqualTo(Vector3D2 value1, Vector3D2 value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z;
        }

        /// <summary>
        /// Compare two <see cref="Vector3D2"/> structures for inequality.
        /// </summary>
        /// <param name="value1">The first value to compare.</param>
        /// <param name="value2">The second value to compare.</param>
        /// <returns>
        /// A value indicating whether the two <see cref="Vector3D2"/> are different.
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool NotEqualTo(Vector3D2 value1, Vector3D2 value2)
        {
            return !EqualTo(value1, value2);
        }

        #endregion

        #region Vector operations

        /// <summary>
        /// Normalizes this vector to a unit length.
        /// </summary>
        public void Normalize()
        {
            // Divides by the largest absolute component first, so that squaring cannot overflow or
            // underflow. A zero vector divides 0 by 0 and gives NaN.
            double max = Math.Abs(XValue);
            double absY = Math.Abs(YValue);
            double absZ = Math.Abs(ZValue);
            if (absY > max)
                max = absY;
            if (absZ > max)
                max = absZ;
            XValue /= max;
            YValue /= max;
            ZValue /= max;
            // After scaling, the largest component is 1, so the length lies between 1 and the
            // square root of 3.
            this = Divide(this, Math.Sqrt(XValue * XValue + YValue * YValue + ZValue * ZValue));
        }

        /// <summary>
        /// Computes the angle between two vectors, in radians.
        /// </summary>
        /// <param name="vector1">The first vector.</param>
        /// <param name="vector2">The second vector.</param>
        /// <returns>The angle between the two vectors, in radians.</returns>
        public static double AngleBetween(Vector3D2 vector1, Vector3D2 vector2)
        {
            // Both parameters are copies, so normalizing them leaves the caller's vectors
            // unchanged.
            vector1.Normalize();
            vector2.Normalize();
            // Obtuse angles are measured against the negated vector, to keep Asin away from 1,
            // where it loses precision. A NaN dot product also takes this branch.
            if (!(Dot(vector1, vector2) >= 0))
                return Math.PI - 2 * Math.Asin(Subtract(Negate(vector1), vector2).Length / 2);
            // For unit vectors, the chord |v1 - v2| equals 2 sin(θ/2). Perpendicular unit vectors
            // give a chord of √2, so the angle is 2·asin(0.707), or π/2.
            return 2 * Math.Asin(Subtract(vector1, vector2).Length / 2);
        }

        /// <summary>
        /// Negates the current instance.
        /// </summary>
        public void Invert()
        {
            XValue = -XValue;
            YValue = -YValue;
            ZValue = -ZValue;
        }

        public static Vector3D2 Add2(Vector3D2 vector1, Vector3D2 vector2)
        {
            return new Vector3D2(vector1.XValue + vector2.XValue, vector1.YValue + vector2.YValue, vector1.ZValue + vector2.ZValue);
        }

        public static Vector3D2 Subtract2(Vector3D2 vector1, Vector3D2 vector2)
        {
            return new Vector3D2(vector1.XValue - vector2.XValue, vector1.YValue - vector2.YValue, vector1.ZValue - vector2.ZValue);
        }

        public static MeldaZa.CoreAssets.Infrastructure.Data.Point3D AddToPoint3D2(Vector3D2 vector, MeldaZa.CoreAssets.Infrastructure.Data.Point3D point)
        {
            return new MeldaZa.CoreAssets.Infrastructure.Data.Point3D(
               vector.XValue + point.XField,
               vector.YValue + point.YField,
               vector.ZValue + point.ZField);
        }

        public static MeldaZa.CoreAssets.Infrastructure.Data.Point3D SubtractFromPoint3D2(Vector3D2 vector, MeldaZa.CoreAssets.Infrastructure.Data.Point3D point)
        {
            return new MeldaZa.CoreAssets.Infrastructure.Data.Point3D(
              vector.XValue - point.XField,
              vector.YValue - point.YField,
              vector.ZValue - point.ZField);
        }

        public static Vector3D2 Multiply2(Vector3D2 vector, double scalar)
        {
            return new Vector3D2(vector.XValue * scalar, vector.YValue * scalar, vector.ZValue * scalar);
        }

        public static Vector3D2 Multiply2(double scalar, Vector3D2 vector)
        {
            return new Vector3D2(vector.XValue * scalar, vector.YValue * scalar, vector.ZValue * scalar);
        }

        public static Vector3D2 Divide2(Vector3D2 vector, double scalar)
        {
            return Multiply(vector, 1 / scalar);
        }

        /// <summary>
        /// Computes the dot product of two vectors.
        /// </summary>
        public static double Dot(Vector3D2 vector1, Vector3D2 vector2)
        {
            return Dot(ref vector1, ref vector2);
        }

        /// <summary>
        /// Takes its parameters by ref to avoid copying the structs; it reads them but never writes
        /// to them.
        /// </summary>
        internal static double Dot(ref Vector3D2 vector1, ref Vector3D2 vector2)
        {
            return vector1.XValue * vector2.XValue + vector1.YValue * vector2.YValue + vector1.ZValue * vector2.ZValue;
        }

        /// <summary>
        /// Computes the cross product of two vectors.
        /// </summary>
        public static Vector3D2 Cross(Vector3D2 vector1, Vector3D2 vector2)
        {
            Vector3D2 result;
            Cross(ref vector1, ref vector2, out result);
            return result;
        }

        internal static void Cross(ref Vector3D2 vector1, ref Vector3D2 vector2, out Vector3D2 result)
        {
            // Each result component is computed from the inputs only, so the inputs must not be
            // the same variable as the result. The public overload passes copies.
            result.XValue = vector1.YValue * vector2.ZValue - vector1.ZValue * vector2.YValue;
            result.YValue = vector1.ZValue * vector2.XValue - vector1.XValue * vector2.ZValue;
            result.ZValue = vector1.XValue * vector2.YValue - vector1.YValue * vector2.XValue;
        }

        public static bool ValueEquals(Vector3D2 vector1, Vector3D2 vector2)
        {
            return vector1.X.Equals(vector2.X) && vector1.Y.Equals(vector2.Y) && vector1.Z.Equals(vector2.Z);
        }

        public override bool Equals(object o)
        {
            return o is Vector3D2 && ValueEquals(this, (Vector3D2)o);
        }

        public bool IsSameAs(Vector3D2 value)
        {
            return ValueEquals(this, value);
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit hash code.</returns>
        public override int GetHashCode()
        {
            // XOR makes vectors whose components are permutations of each other share a hash.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        public override string ToString()
        {
            return FormatWith(null, null);
        }

        public string ToString(IFormatProvider provider)
        {
            return FormatWith(null, provider);
        }

        /// <summary>
        /// Returns a <see cref="String"/> representing this <see cref="Vector3D2"/> instance,
        /// using the specified formatting.
        /// </summary>
        /// <param name="format">The numeric formatting.</param>
        /// <param name="provider">The format provider.</param>
        /// <returns>A <see cref="String"/> representing this <see cref="Vector3D2"/> instance.</returns>
        internal string FormatWith(string format, IFormatProvider provider)
        {
            char sep = ListSeparatorHelper.GetListSeparator(provider);
            return string.Format(provider,
               "{1:" + format + "}{0}{2:" + format + "}{0}{3:" + format + "}",
                new object[] { sep, XValue, YValue, ZValue });
        }

        #endregion

        #region IFormattable Members

        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            return FormatWith(format, provider);
        }

        #endregion
    }
}
