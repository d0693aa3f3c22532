/*
 * Compares and copies unit settings between two IWallUnits objects by reflecting over the
 * interface's public instance properties, and builds the value formatter that matches a chosen
 * unit. Equality checks the enum-typed properties and, on request, the int-typed ones; copying
 * moves only the int-typed ones.
 */
using System;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.Formatters;

namespace Conversions
{
    internal static class WallUnitHelpers
    {
        public static bool AreUnitsEqual([NotNull] IWallUnits units1, [NotNull] IWallUnits units2, bool includeIntegers = false)
        {
            if (units1 == null)
            {
                throw new ArgumentNullException(nameof(units1));
            }
            if (units2 == null)
            {
                throw new ArgumentNullException(nameof(units2));
            }

            // GetProperties on an interface type yields only the members declared on IWallUnits
            // itself, so properties from interfaces it extends are not compared.
            foreach (var v in typeof(IWallUnits).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (v.PropertyType.IsEnum || (includeIntegers && v.PropertyType == typeof(int)))
                {
                    var s = v.GetValue(units1);
                    var t = v.GetValue(units2);
                    // Boxed enum and int values compare by value here. The first mismatch returns
                    // false, and when no property matches the type filter the result is true.
                    if (!s.Equals(t))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static void CopyIntegerUnits([NotNull] IWallUnits source, [NotNull] IWallUnits target)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // Only int-typed properties are copied; enum-typed unit choices on the target are left
            // as they were.
            foreach (var v in typeof(IWallUnits).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(v => v.PropertyType == typeof(int)))
            {
                var c = v.GetValue(source);
                v.SetValue(target, c);
            }
        }

        [NotNull]
        public static IUnitValueFormatter CreateUnitFormatter([NotNull] Enum units, int dp, bool suppressTailingZeros = false)
        {
            //the only one is foot-inch
            if (units.GetType() == typeof(LengthUnit) && (LengthUnit)units == LengthUnit.FootInch)
            {
                // The type test guards the cast, so an enum of another type never reaches it;
                // foot-inch wins even when suppressTailingZeros is set.
                return new FootInchUnitValueFormatter(dp);
            }

            if (suppressTailingZeros)
            {
                return new AlternateUnitValueFormatter(dp);
            }

            return new FloatingPointUnitValueFormatter(dp);
        }
    }
}
