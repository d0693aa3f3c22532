/*
 * Turns several bound values into one enabled flag. It returns true only when the first boolean is
 * true and at least one later boolean is true.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace MeldaZa.Products.Wall.Editor.ModelDisplay
{
    internal sealed class UnitsIsEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return false;

            // Values that are not booleans are dropped before indexing, so {true, "x", false,
            // true} becomes [true, false, true] and gives true.
            var flags = values.OfType<bool>().ToList();
            if (flags.Count < 2)
                return false;

            return flags[0] && (flags.Skip(1).Any(item => item));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
