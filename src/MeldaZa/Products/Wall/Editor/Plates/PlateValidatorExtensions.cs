using System;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    /// <summary>
    /// The value checks the plate panel and the plate tools run on typed positions, coordinates and
    /// sizes; each returns false with the message to show when the value is refused.
    /// </summary>
    internal static class PlateValidatorExtensions
    {
        private const double MinimumDimension = 1e-6;

        /// <summary>
        /// A plate position: any finite value.
        /// </summary>
        public static bool ValidatePosition(this IPlateValidator validator, double value, out string errorMessage)
        {
            return ValidateCommonCoordinate(validator, value, out errorMessage);
        }

        /// <summary>
        /// An absolute coordinate: any finite value.
        /// </summary>
        public static bool ValidateCommonCoordinate(this IPlateValidator validator, double value, out string errorMessage)
        {
            errorMessage = double.IsNaN(value) || double.IsInfinity(value) ? Strings.StringInvalidGeometry : null;
            return errorMessage == null;
        }

        /// <summary>
        /// A size typed relative to a first corner; with allowNegative a negative value draws
        /// towards the negative axis. Zero is too small either way.
        /// </summary>
        public static bool ValidateCoordinate(this IPlateValidator validator, double value, bool allowNegative, out string errorMessage)
        {
            return ValidateDimension(validator, value, allowNegative, out errorMessage);
        }

        /// <summary>
        /// A plate size: not negative unless allowed, and not (nearly) zero.
        /// </summary>
        public static bool ValidateDimension(this IPlateValidator validator, double value, bool allowNegative, out string errorMessage)
        {
            if (!ValidateCommonCoordinate(validator, value, out errorMessage))
            {
                return false;
            }

            if (!allowNegative && value < 0)
            {
                errorMessage = Strings.StringDimensionCannotBeNegative;
            }
            else if (Math.Abs(value) < MinimumDimension)
            {
                errorMessage = Strings.StringDimensionIsTooSmall;
            }

            return errorMessage == null;
        }
    }
}
