using System;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
    /// <summary>
    /// Identifies a size in the space.
    /// </summary>
    /// <remarks>
    /// Similar to .NET's <see href="http://msdn.microsoft.com/en-us/library/system.windows.size(v=VS.100).aspx">System.Windows.Size</see>
    /// structure, but with three dimensions and support for empty sizes.
    /// <para>
    /// No event are raised by the value changing members. It is responsibility of the caller to refresh the value
    /// of the properties to which the size is assigned to.
    /// </para>
    /// </remarks>
    public struct Size3D : IFormattable
    {
        #region Private Fields

        /// <summary>
        /// Holds negative infinity in every component once the static constructor has run; IsEmpty
        /// tests only the X component, so any negative X counts as empty.
        /// </summary>
        private static readonly Size3D s_empty;

        /// <summary>
        /// Written directly by the static constructor and the conversion operators, which skips the
        /// non-negative checks in the property setters.
        /// </summary>
        internal double xField;
        internal double yField;
        internal double zField;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets an empty size.
        /// </summary>
        /// <value>An empty <see cref="Size3D"/> structure.</value>
        /// <remarks>
        /// All the components of the returned structure are <see cref="double.NegativeInfinity"/>.
        /// </remarks>
        public static Size3D Empty => s_empty;

        /// <summary>
        /// Gets whether the size is empty.
        /// </summary>
        /// <value>
        /// <b>true</b> if <see cref="X"/> is negative;
        /// otherwise <b>false</b>.
        /// </value>
        public bool IsEmpty { get { return xField < 0; } }

        /// <summary>
        /// Gets or sets the X component of the size.
        /// </summary>
        /// <value>The X component of the size.</value>
        /// <exception cref="InvalidOperationException"><see cref="IsEmpty"/> is true.</exception>
        /// <exception cref="ArgumentException">A negative value was assigned to the property.</exception>
        /// <remarks>
        /// Negative values are not allowed, unless the size is empty.
        /// <para>
        /// No event are raised by the value changing members. It is responsibility of the caller to refresh the value
        /// of the properties to which the size is assigned to.
        /// </para>
        /// </remarks>
        public double X
        {
            get { return xField; }
            set
            {
                // The empty check runs before the range check, so assigning any value to an empty
                // size throws InvalidOperationException, not ArgumentException.
                if (IsEmpty)
                    throw new InvalidOperationException(StringExtensions.Localize(Strings.StringCannotModifyEmptySize));
                if (value < 0)
                    throw new ArgumentException(StringExtensions.Localize(Strings.StringDimensionCannotBeNegative));
                xField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y component of the size.
        /// </summary>
        /// <value>The Y component of the size.</value>
        /// <exception cref="InvalidOperationException"><see cref="IsEmpty"/> is true.</exception>
        /// <exception cref="ArgumentException">A negative value was assigned to the property.</exception>
        /// <remarks>
        /// Negative values are not allowed, unless the size is empty.
        /// <para>
        /// No event are raised by the value changing members. It is responsibility of the caller to refresh the value
        /// of the properties to which the size is assigned to.
        /// </para>
        /// </remarks>
        public double Y
        {
            get { return yField; }
            set
            {
                // Same order as X: an empty size rejects every assignment before the value itself
                // is checked.
                if (IsEmpty)
                    throw new InvalidOperationException(StringExtensions.Localize(Strings.StringCannotModifyEmptySize));
                if (value < 0)
                    throw new ArgumentException(StringExtensions.Localize(Strings.StringDimensionCannotBeNegative));
                yField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Z component of the size.
        /// </summary>
        /// <value>The Z component of the size.</value>
        /// <exception cref="InvalidOperationException"><see cref="IsEmpty"/> is true.</exception>
        /// <exception cref="ArgumentException">A negative value was assigned to the property.</exception>
        /// <remarks>
        /// Negative values are not allowed, unless the size is empty.
        /// <para>
        /// No event are raised by the value changing members. It is responsibility of the caller to refresh the value
        /// of the properties to which the size is assigned to.
        /// </para>
        /// </remarks>
        public double Z
        {
            get { return zField; }
            set
            {
                // Same order as X: an empty size rejects every assignment before the value itself
                // is checked.
                if (IsEmpty)
                    throw new InvalidOperationException(StringExtensions.Localize(Strings.StringCannotModifyEmptySize));
                if (value < 0)
                    throw new ArgumentException(StringExtensions.Localize(Strings.StringDimensionCannotBeNegative));
                zField = value;
            }
        }
        #endregion Public Properties

        #region Constructors

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static Size3D()
        {
            // Set through the fields because the constructor refuses negative values, and negative
            // infinity is the marker that IsEmpty detects.
            s_empty = new Size3D
            {
                xField = double.NegativeInfinity,
                yField = double.NegativeInfinity,
                zField = double.NegativeInfinity
            };
        }

        /// <summary>
        /// Creates an instance of <see cref="Size3D"/>.
        /// </summary>
        /// <param name="x">The X component of the size.</param>
        /// <param name="y">The Y component of the size.</param>
        /// <param name="z">The Z component of the size.</param>
        /// <exception cref="ArgumentException">An negative was specified.</exception>
        /// <remarks>
        /// Negative values are not allowed.
        /// <para>
        /// No event are raised by the value changing members. It is responsibility of the caller to refresh the value
        /// of the properties to which the size is assigned to.
        /// </para>
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "z")]
        public Size3D(double x, double y, double z)
        {
            // Zero passes, so a size of (0, 0, 0) is valid and not empty. NaN also passes, because
            // every comparison with NaN is false.
            if (x < 0 || y < 0 || z < 0)
                throw new ArgumentException(StringExtensions.Localize(Strings.StringDimensionCannotBeNegative));
            xField = x;
            yField = y;
            zField = z;
        }

        #endregion Constructors

        #region Conversion operators

        /// <summary>
        /// Converts the specified <see cref="Size3D"/> structure to a <see cref="Vector3D2"/> structure.
        /// </summary>
        /// <param name="size"><see cref="Size3D"/> to convert.</param>
        /// <returns>A new <see cref="Vector3D2"/> structure decribed by the specified <see cref="Size3D"/>.</returns>
        public static explicit operator Vector3D2(Size3D size)
        {
            // Copies the raw fields, so converting Empty gives a vector whose three components are
            // negative infinity.
            return new Vector3D2(size.xField, size.yField, size.zField);
        }

        /// <summary>
        /// Converts the specified <see cref="Size3D"/> structure to a <see cref="Point3D"/> structure.
        /// </summary>
        /// <param name="size"><see cref="Size3D"/> to convert.</param>
        /// <returns>A new <see cref="Point3D"/> structure decribed by the specified <see cref="Size3D"/>.</returns>
        public static explicit operator Point3D(Size3D size)
        {
            return new Point3D(size.xField, size.yField, size.zField);
        }

        #endregion Conversion operators

        #region Equality operators

        /// <summary>
        /// Compares two <see cref="Size3D"/> structures to see whether they are equal.
        /// </summary>
        /// <param name="a">The first structure to compare.</param>
        /// <param name="b">The second structure to compare.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="a"/> and <paramref name="b"/> have the same <see cref="X"/>, <see cref="Y"/> and <see cref="Z"/>;
        /// otherwise <b>false</b>.
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool EqualTo(Size3D a, Size3D b)
        {
            // Uses ==, so two sizes holding NaN in the same component compare unequal here while
            // ValueEquals treats them as equal.
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        /// <summary>
        /// Compares two <see cref="Size3D"/> structures to see whether they are different.
        /// </summary>
        /// <param name="a">The first structure to compare.</param>
        /// <param name="b">The second structure to compare.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="a"/> and <paramref name="b"/> have a different <see cref="X"/>, <see cref="Y"/> or <see cref="Z"/>;
        /// otherwise <b>false</b>.
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public static bool NotEqualTo(Size3D a, Size3D b)
        {
            return !EqualTo(a, b);
        }

        /// <summary>
        /// Compares two <see cref="Size3D"/> structures to see whether they have the same value.
        /// </summary>
        /// <param name="a">The first structure to compare.</param>
        /// <param name="b">The second structure to compare.</param>
        /// <returns>
        /// <b>true</b> if both are empty, or if <paramref name="a"/> and <paramref name="b"/> have the same
        /// <see cref="X"/>, <see cref="Y"/> and <see cref="Z"/>; otherwise <b>false</b>.
        /// </returns>
        public static bool ValueEquals(Size3D a, Size3D b)
        {
            // Any two empty sizes match, whatever their other components hold, so Empty equals a
            // size that has only X negative.
            if (a.IsEmpty)
                return b.IsEmpty;
            return a.X.Equals(b.X) && a.Y.Equals(b.Y) && a.Z.Equals(b.Z);
        }

        /// <summary>
        /// Determines whether the specified object is a Size3D and has the same value as the current object.
        /// </summary>
        /// <param name="a">The object to compare to the current instance.</param>
        /// <returns><b>true</b> if the specified object has the same value as the current instance; otherwise, <b>false</b>.</returns>
        public override bool Equals(object a)
        {
            return (a is Size3D) && ValueEquals(this, (Size3D)a);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Size3D" /> is equal to this instance.
        /// </summary>
        /// <param name="a">The <see cref="Size3D" /> to compare with the current instance.</param>
        /// <returns>
        /// true if the specified <see cref="Size3D" /> has the same value as the current instance; otherwise, false.
        /// </returns>
        public bool IsSameAs(Size3D a)
        {
            return ValueEquals(this, a);
        }

        #endregion Equality operators

        #region Base class overrides

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit hash code.</returns>
        public override int GetHashCode()
        {
            // Every empty size hashes to 0, which keeps the hash consistent with ValueEquals
            // treating all empty sizes as equal.
            if (IsEmpty)
                return 0;
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="String"/> representing this <see cref="Size3D"/> instance,
        /// using the default numeric formatting.
        /// </summary>
        /// <returns>A <see cref="String"/> representing the <see cref="Size3D"/> instance.</returns>
        public override string ToString()
        {
            return FormatWith(null, null);
        }

        /// <summary>
        /// Returns a <see cref="String"/> representing this <see cref="Size3D"/> instance,
        /// using the specified numeric formatting.
        /// </summary>
        /// <param name="provider">The numeric formatting.</param>
        /// <returns>A <see cref="String"/> representing the <see cref="Size3D"/> instance.</returns>
        public string ToString(IFormatProvider provider)
        {
            return FormatWith(null, provider);
        }

        #endregion Base class overrides

        #region IFormattable Members

        internal string FormatWith(string format, IFormatProvider provider)
        {
            // Empty sizes print as the fixed word "Empty" and ignore both the format and the
            // provider.
            if (IsEmpty)
                return "Empty";
            // The separator depends on the provider so that it does not clash with the decimal
            // separator of a culture that uses commas in numbers.
            char sep = ListSeparatorHelper.GetListSeparator(provider);
            // Index 0 is the separator and indexes 1 to 3 are the components. With format "F1" and
            // separator ';' the size (1, 2, 3) prints as "1.0;2.0;3.0". A null format gives
            // "{1:}", which uses the default numeric format.
            return string.Format(provider,
                                 "{1:" + format + "}{0}{2:" + format + "}{0}{3:" + format + "}",
                                 new object[] { sep, xField, yField, zField });
        }

        /// <summary>
        /// Returns a <see cref="String"/> representing this <see cref="Size3D"/> instance,
        /// using the specified separator and numeric formatting.
        /// </summary>
        /// <param name="format">How to format the size.</param>
        /// <param name="provider">The numeric formatting.</param>
        /// <returns>A <see cref="String"/> representing the <see cref="Size3D"/> instance.</returns>
        /// <remarks>
        /// This method implements a functionality similar to the one exposed by the <see cref="IFormattable"/> interface.
        /// However, this method doesn't conform to all .NET requirements; for example string format "x" can
        /// return the same value of "X" and thus be not localizable.
        /// <para>
        /// Call this method only when full controls over the representation of the structure is required,
        /// otherwise use a default <see cref="String"/> representation of the structure.
        /// </para>
        /// </remarks>
        string IFormattable.ToString(string format, IFormatProvider provider)
        {
            return FormatWith(format, provider);
        }

        #endregion
    }
}
