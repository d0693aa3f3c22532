using System;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
    /// <summary>
    /// A mutable 2D displacement. Unlike Size3D it has no empty state, and negative or non-finite
    /// components are allowed.
    /// </summary>
    public struct Vector : IFormattable
    {
        internal double xField;
        internal double yField;

        public double X
        {
            get
            {
                return xField;
            }
            set
            {
                xField = value;
            }
        }

        public double Y
        {
            get
            {
                return yField;
            }
            set
            {
                yField = value;
            }
        }

        public double Length
        {
            // Squares the components without scaling, so very large components can overflow to
            // infinity before the square root is taken.
            get { return Math.Sqrt(xField * xField + yField * yField); }
        }

        public double LengthSquared
        {
            get
            {
                // Use this value to compare lengths without paying for a square root.
                return xField * xField + yField * yField;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector"/> structure.
        /// </summary>
        /// <param name="xField">The X component.</param>
        /// <param name="yField">The Y component.</param>
        public Vector(double xField, double yField)
        {
            this.xField = xField;
            this.yField = yField;
        }

        /// <summary>
        /// Operator to convert Vector to Size
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static explicit operator Size(Vector vector)
        {
            // Takes absolute values so that the result is never negative: (-3, 4) becomes a size
            // of 3 by 4.
            return new Size(Math.Abs(vector.xField), Math.Abs(vector.yField));
        }

        /// <summary>
        /// Operator to convert Vector to Point
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static explicit operator Point(Vector vector)
        {
            return new Point(vector.xField, vector.yField);
        }

        /// <summary>
        /// If two vectors are equal
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool EqualTo(Vector vector1, Vector vector2)
        {
            // Uses ==, so a vector holding NaN is never EqualTo itself, although ValueEquals
            // returns true for it.
            return (vector1.X == vector2.X) && (vector1.Y == vector2.Y);

        }

        /// <summary>
        /// if two vectors are unequal
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool NotEqualTo(Vector vector1, Vector vector2)
        {
            return !(EqualTo(vector1, vector2));
        }

        /// <summary>
        /// specifies the unary minus operator
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Negate(Vector vector)
        {
            return new Vector(-vector.xField, -vector.yField);
        }

        /// <summary>
        /// Specifies the addition operator which adds vectors componentwise.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Add(Vector vector1, Vector vector2)
        {
            return new Vector(vector1.xField + vector2.xField, vector1.yField + vector2.yField);
        }

        /// <summary>
        /// Specifies the subtraction operator which subtracts vectors componentwise.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Subtract(Vector vector1, Vector vector2)
        {
            return new Vector(vector1.xField - vector2.xField, vector1.yField - vector2.yField);
        }

        /// <summary>
        /// Specifies the addition operator which adds the specified <see cref="Vector"/>
        /// to a <see cref="Point"/> taking this <see cref="Vector"/> as an offset of the <see cref="Point"/> created.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="point1"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Point TranslatePoint(Vector vector1, Point point1)
        {
            return new Point(point1.XField + vector1.xField, point1.YField + vector1.yField);
        }

        /// <summary>
        /// specifies the multiplication operator which multiplies vector by scalar
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Multiply(Vector vector1, Double scalar)
        {
            return new Vector(vector1.xField * scalar, vector1.yField * scalar);
        }

        /// <summary>
        /// specifies the multiplication operator which multiplies vector by scalar
        /// </summary>
        /// <param name="scalar"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Multiply(Double scalar, Vector vector2)
        {
            return new Vector(vector2.xField * scalar, vector2.yField * scalar);
        }

        /// <summary>
        /// Specifies the division operator.
        /// Divides a <see cref="Vector"/> structure by a number and then return the quotient.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static Vector Divide(Vector vector1, Double scalar)
        {
            // Dividing by zero gives infinite or NaN components instead of an exception, because
            // the reciprocal 1/0 is infinity.
            return Multiply(vector1, 1 / scalar);
        }

        /// <summary>
        /// Computes dot product of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static double Dot(Vector vector1, Vector vector2)
        {
            return vector1.xField * vector2.xField + vector1.yField * vector2.yField;
        }

        public static bool ValueEquals(Vector vector1, Vector vector2)
        {
            // double.Equals treats NaN as equal to NaN, unlike the == used in EqualTo.
            if (vector1.X.Equals(vector2.X))
                return vector1.Y.Equals(vector2.Y);
            return false;
        }

        /// <summary>
        /// Determines whether the specified object is a <see cref="Vector"/> and has the same values as the current object.
        /// </summary>
        /// <param name="o">The object to compare with the current instance.</param>
        /// <returns>true if the specified object has the same values as the current instance of <see cref="Vector"/>; otherwise false.</returns>
        public override bool Equals(object o)
        {
            return ((o is Vector) && ValueEquals(this, (Vector)o));
        }

        /// <summary>
        /// Determines whether the specified <see cref="Vector"/> is equal to the current <see cref="Vector"/>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsSameAs(Vector value)
        {
            return ValueEquals(this, value);
        }

        #region Base class overrides
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XOR makes (a, b) and (b, a) share a hash, so swapped vectors always collide.
            return xField.GetHashCode() ^ yField.GetHashCode();
        }

        /// <summary>
        /// Creates a string representation of this <see cref="Vector"/> based on the current culture.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return FormatWith(null, null);
        }

        /// <summary>
        /// Creates a string representation of this <see cref="Vector"/> based on the formatting conventions of a specified culture.
        /// </summary>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string ToString(IFormatProvider formatProvider)
        {
            return FormatWith(null, formatProvider);
        }
        #endregion Base class overrides

        #region IFormattable
        string IFormattable.ToString(string format, IFormatProvider formatProvider)
        {
            return FormatWith(format, formatProvider);
        }
        /// <summary>
        /// Creates a string representation of this object based on the current culture.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        internal string FormatWith(string format, IFormatProvider formatProvider)
        {
            // The separator depends on the provider so that it does not clash with the decimal
            // separator of a culture that uses commas in numbers.
            char listSeparator = ListSeparatorHelper.GetListSeparator(formatProvider);
            return string.Format(formatProvider,
                                 "{1:" + format + "}{0}{2:" + format + "}",
                                 listSeparator,
                                 this.xField,
                                 this.yField);
        }
        #endregion IFormattable

        /// <summary>
        /// Normalizes this vector by dividing it with its length.
        /// </summary>
        public void Normalize()
        {
            // Divides by the largest absolute component first, so that squaring inside Length
            // cannot overflow or underflow. For example, (3e200, 4e200) becomes (0.75, 1), then
            // (0.6, 0.8). A zero vector gives NaN components.
            this = Vector.Divide(this, Math.Max(Math.Abs(this.xField), Math.Abs(this.yField)));
            // After the first step the length lies between 1 and the square root of 2, so this
            // second division is numerically stable.
            this = Vector.Divide(this, this.Length);
        }

        /// <summary>
        /// Computes cross vector of vector v1 and v2. 
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double Cross(Vector vector1, Vector vector2)
        {
            // This is the z component of the 3D cross product. It is positive when vector2 lies
            // counterclockwise from vector1.
            return vector1.xField * vector2.yField - vector1.yField * vector2.xField;
        }

        /// <summary>
        /// Computes the angle between v1 and v2 in degrees translating from -180 to 180 degrees.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double AngleBetween(Vector vector1, Vector vector2)
        {
            // Passes the cross and dot products to Atan2, which gives a signed angle: (1, 0) to
            // (0, 1) gives +90, and the reverse order gives -90.
            return Math.Atan2(vector1.xField * vector2.yField - vector2.xField * vector1.yField, vector1.xField * vector2.xField + vector1.yField * vector2.yField) * (180 / Math.PI);
        }

        /// <summary>
        /// Negates the current instance.
        /// </summary>
        public void Invert()
        {
            this.xField = -this.xField;
            this.yField = -this.yField;
        }

        /// <summary>
        /// specifies the addition operator which adds vectors componentwise.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static Vector Add2(Vector vector1, Vector vector2)
        {
            return new Vector(vector1.xField + vector2.xField, vector1.yField + vector2.yField);
        }

        /// <summary>
        /// Specifies the subtraction operator which subtracts vectors componentwise.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static Vector Subtract2(Vector vector1, Vector vector2)
        {
            return new Vector(vector1.xField - vector2.xField, vector1.yField - vector2.yField);
        }

        /// <summary>
        /// Specifies the addition operator which adds the specified <see cref="Vector"/>
        /// to a <see cref="Point"/> taking this <see cref="Vector"/> as an offset of the <see cref="Point"/> created.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="point1"></param>
        /// <returns></returns>
        public static Point TranslatePoint2(Vector vector1, Point point1)
        {
            return new Point(point1.XField + vector1.xField, point1.YField + vector1.yField);
        }

        /// <summary>
        /// specifies the multiplication operator which multiplies vector by scalar
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        public static Vector Multiply2(Vector vector1, Double scalar)
        {
            return new Vector(vector1.xField * scalar, vector1.yField * scalar);
        }

        /// <summary>
        /// specifies the multiplication operator which multiplies vector by scalar
        /// </summary>
        /// <param name="scalar"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static Vector Multiply2(Double scalar, Vector vector2)
        {
            return new Vector(vector2.xField * scalar, vector2.yField * scalar);
        }

        /// <summary>
        /// Specifies the division operator.
        /// Divides a <see cref="Vector"/> structure by a number and then return the quotient.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        public static Vector Divide2(Vector vector1, Double scalar)
        {
            // Calls Multiply rather than Multiply2, but the result is the same because both do the
            // same arithmetic.
            return Multiply(vector1, 1 / scalar);
        }

        /// <summary>
        /// Computes dot product of two vectors.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double Dot2(Vector vector1, Vector vector2)
        {
            return vector1.xField * vector2.xField + vector1.yField * vector2.yField;
        }

        /// <summary>
        /// Computes cross vector of vector v1 and v2. 
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static double Cross2(Vector vector1, Vector vector2)
        {
            return vector1.xField * vector2.yField - vector1.yField * vector2.xField;
        }

        /// <summary>
        /// Explicit casting to <see cref="Point"/> structure
        /// </summary>
        /// <returns></returns>
        public Point AsPoint()
        {
            return new Point(this.xField, this.yField);
        }
    }
}
