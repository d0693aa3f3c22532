/*
 * Formats decimal feet or inches as fractional imperial text such as 5' 2 1/2" and parses such
 * text back into decimal feet or inches. For formatting, GetFootInches splits the number into
 * whole feet, whole inches and a reduced fraction, and GetFootInchesString and its two helpers
 * render those parts. For parsing, ValidMatchIntoValue reads named groups from the feet-and-inches
 * pattern and GetLengthConvertedFromForeignUnit combines them. The Is…String checks require one of
 * two patterns to match the whole trimmed text. Both directions convert between feet and inches
 * through one shared length converter.
 */
#define CODE_ANALYSIS
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using System;
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;

namespace UnitConversion
{
#pragma warning disable CA1031
    internal static class FootInchConverter
    {
        #region fields

        /// <summary>
        /// The seven alternatives are tried in order at each position: feet with whole and
        /// fractional inches, feet with fractional inches, fractional inches alone, whole and
        /// fractional inches, feet with whole inches, feet alone, and whole inches alone. Order
        /// matters: if the feet-only form came before the feet-and-inches forms, 5' 6" would match
        /// only 5'. The same group names recur across alternatives, so a reader of the match needs
        /// only four names. The pattern is not anchored.
        /// </summary>
        private static readonly Regex FtInConvertRegex = new Regex(@"((?<Foots>-?\d+)\s*'\s*(?<InchesInteger>-?\d+)\s+(?<InchesFractionNumerator>\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<Foots>-?\d+)\s*'\s*(?<InchesFractionNumerator>-?\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<InchesFractionNumerator>-?\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<InchesInteger>-?\d+)\s+(?<InchesFractionNumerator>\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<Foots>-?\d+)\s*'\s*(?<InchesInteger>-?\d+)\s*"")|((?<Foots>-?\d+)\s*')|((?<InchesInteger>-?\d+)\s*"")",
            RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// This inch-only pattern is used only by IsInchString. Its alternatives are whole and
        /// fractional inches (the space between the whole part and the numerator is optional), then
        /// a fraction alone, then whole inches alone. ParseInches does not use it and reads with
        /// the feet-and-inches pattern instead.
        /// </summary>
        private static readonly Regex InConvertRegex = new Regex(@"((?<InchesInteger>-?\d+)\s*(?<InchesFractionNumerator>\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<InchesFractionNumerator>-?\d+)\s*/\s*(?<InchesFractionDenominator>\d+)\s*"")|((?<InchesInteger>-?\d+)\s*"")",
            RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// One static converter, created with the type, serves both the feet-to-inches step when
        /// formatting and the inches-to-feet step when parsing.
        /// </summary>
        private static readonly ILengthConverter _lengthConverter = new LengthConverter();

        #endregion

        #region public methods

        /// <summary>
        /// Validates if the provided string is valid imperial num.
        /// </summary>
        /// <returns>True if valid, False if invalid.</returns>
        public static Boolean IsFootString(String @string)
        {
            return IsValidHeightString(@string, LengthUnit.Foot);
        }

        /// <summary>
        /// Validates if the provided string is valid imperial num.
        /// </summary>
        /// <returns>True if valid, False if invalid.</returns>
        public static Boolean IsInchString(String @string)
        {
            return IsValidHeightString(@string, LengthUnit.Inch);
        }

        /// <summary>
        /// Converts the double value to foot-imperial string representation with fractionations (e.g. 5' 2 1/2").
        /// </summary>
        /// <param name="fractionation">The smallest fractionation.</param>
        public static String FormatFeet(Double footsTotal, Int32 fractionation)
        {
            return GetFootInches(footsTotal, fractionation, LengthUnit.Foot);
        }

        /// <summary>
        /// Converts the double value to inch-imperial string representation with fractionations (e.g. 2 1/2").
        /// </summary>
        /// <param name="fractionation">The smallest fractionation.</param>
        public static String FormatInches(Double inchesTotal, Int32 fractionation)
        {
            return GetFootInches(inchesTotal, fractionation, LengthUnit.Inch);
        }

        /// <summary>
        /// Converts a foot-inch-imperial string to double value of the foot-imperial string representation with decimal fractionations(e.g. 5.25).
        /// </summary>
        /// <param name="footsInString">The foots in string.</param>
        public static Double ParseFeet(String footsInString)
        {
            return GetLengthFromImperialString(footsInString, LengthUnit.Foot);
        }

        /// <summary>
        /// Converts a foot-inch-imperial string to double value of the inch-imperial string representation with decimal fractionations(e.g. 5.25).
        /// </summary>
        /// <param name="footsInString">The feets in string.</param>
        public static Double ParseInches(String footsInString)
        {
            return GetLengthFromImperialString(footsInString, LengthUnit.Inch);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Converts the double value to imperial string representation with fractionations (e.g. 5' 2 1/2").
        /// </summary>
        /// <param name="fractionation">The smallest fractionation.</param>
        /// <param name="unit">The unit.</param>
        private static String GetFootInches(Double total, Int32 fractionation, LengthUnit unit)
        {
            Int64 foots, inchesInteger, inchesFractionNumerator, inchesFractionDenominator;
            // After the split, the sign of a negative total is held only by the feet count, or for
            // Inch by the floored whole inches. For example, -0.5 ft gives 0 feet and 6 inches and
            // renders as 6" until the minus is added.
            GetFootInches(total, fractionation, out foots, out inchesInteger, out inchesFractionNumerator, out inchesFractionDenominator, unit);
            String text = GetFootInchesString(foots, inchesInteger, inchesFractionNumerator, inchesFractionDenominator);

            // Below one foot there are no feet to carry the sign, so it is written before the inches.
            return unit == LengthUnit.Foot && foots == 0 && total < 0 && text != "0\"" ? "-" + text : text;
        }

        /// <summary>
        /// Validates if the provided string is valid imperial number.
        /// </summary>
        /// <param name="string">The string.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>True if valid, False if invalid.</returns>
        private static Boolean IsValidHeightString(String @string, LengthUnit unit)
        {
            if (String.IsNullOrWhiteSpace(@string))
            {
                return false;
            }

            @string = @string.Trim();

            Regex regex;
            if (unit == LengthUnit.Inch)
            {
                regex = InConvertRegex;
            }
            else if (unit == LengthUnit.Foot)
            {
                regex = FtInConvertRegex;
            }
            else
            {
                // Units other than Foot and Inch have no pattern and are never valid.
                return false;
            }

            Match match = regex.Match(@string);

            // A match somewhere inside the text is not enough: the matched value must equal the
            // whole trimmed string, so 5' abc fails even though 5' is found.
            return match.Success && match.Value.Equals(@string.Trim(), StringComparison.CurrentCulture);
        }

        /// <summary>
        /// For Foot, the absolute total is floored into whole feet with the original sign
        /// reapplied, and only the positive remainder becomes inches. For Inch, the total is used
        /// as inches directly. Example: 5.25 ft with fractionation 16 gives 5 feet, and the 0.25 ft
        /// remainder becomes 3 inches with numerator 0.
        /// </summary>
        private static void GetFootInches(Double total, Int32 fractionation, out Int64 foots, out Int64 inchesInteger, out Int64 inchesFractionNumerator, out Int64 inchesFractionDenominator, LengthUnit unit)
        {
            foots = 0;
            Double inchesFractionOfFeet = 0.0D;
            Double inchesOfFeet = 0.0D;
            if (unit == LengthUnit.Inch)
            {
                inchesOfFeet = total;
            }
            else if (unit == LengthUnit.Foot)
            {
                Int32 signed = Math.Sign(total);
                signed = signed == 0 ? 1 : signed;
                foots = signed * (Int64)Math.Floor(Math.Abs(total));
                inchesFractionOfFeet = Math.Abs(total) - Math.Abs(foots);
                inchesOfFeet = _lengthConverter.Convert(LengthUnit.Foot, LengthUnit.Inch, inchesFractionOfFeet);
            }

            // Floor, not truncation: for a negative Inch total the whole part moves down, so -2.5
            // gives -3 with a positive fraction of 0.5.
            inchesInteger = (Int64)Math.Floor(inchesOfFeet);
            Double fraction = inchesOfFeet - inchesInteger;
            // The fraction is rounded to the nearest step of 1/fractionation. For example, 0.3 in
            // with fractionation 8 gives round(2.4) = 2, that is 2/8 before reduction.
            inchesFractionNumerator = (Int64)Math.Round(fraction * fractionation);
            inchesFractionDenominator = fractionation;

            // Reduction by the GCD turns 2/8 into 1/4, and a zero numerator has a GCD equal to the
            // denominator, so it becomes 0/1. fractionation must be positive: with 0 both the
            // numerator and the GCD are 0, and the division throws DivideByZeroException.
            BigInteger gcd = BigInteger.GreatestCommonDivisor(inchesFractionNumerator, inchesFractionDenominator);
            inchesFractionNumerator = inchesFractionNumerator / (Int64)gcd;
            inchesFractionDenominator = inchesFractionDenominator / (Int64)gcd;

            // A fraction that rounded up to a whole inch, such as 8/8, is carried into the inches,
            // and in Foot mode 12 inches carry into the feet, away from zero. Example: 5.999 ft
            // with fractionation 8 gives 11 in plus round(7.904) = 8/8, which carries to 12 in and
            // then to 6 ft 0 in, rendered as 6'.
            if (inchesFractionNumerator == 1 && inchesFractionDenominator == 1)
            {
                inchesFractionNumerator = inchesFractionNumerator - 1;
                inchesInteger = inchesInteger + 1;

                if (unit == LengthUnit.Foot && inchesInteger == 12)
                {
                    foots = total < 0 ? foots - 1 : foots + 1;
                    inchesInteger = 0;
                }
            }
        }

        private static String GetFootInchesString(Int64 footsInteger, Int64 inchesInteger, Int64 inchesFractionNumerator, Int64 inchesFractionDenominator)
        {
            String result;

            // Non-zero feet select the feet form; otherwise only inches are written, which is
            // always the path for Inch-unit values because their feet stay 0.
            if (footsInteger != 0)
            {
                result = GetFeetInchesString(footsInteger, inchesInteger, inchesFractionNumerator, inchesFractionDenominator);
            }
            else
            {
                result = GetInchesString(inchesInteger, inchesFractionNumerator, inchesFractionDenominator);
            }

            return result;
        }

        private static String GetFeetInchesString(Int64 footsInteger, Int64 inchesInteger, Int64 inchesFractionNumerator, Int64 inchesFractionDenominator)
        {
            IFormatProvider formatter = CultureInfo.CurrentCulture;

            // Four cases cover which inch parts are zero. The feet are always written and zero
            // inch parts are omitted, so 5 ft, 0 in, 1/2 renders as 5' 1/2".
            if ((inchesInteger == 0) && (inchesFractionNumerator == 0))
            {
                return String.Format(formatter, "{0}'", footsInteger);
            }

            if ((inchesInteger != 0) && (inchesFractionNumerator == 0))
            {
                return String.Format(formatter, "{0}' {1}\"", footsInteger, inchesInteger);
            }

            if ((inchesInteger == 0) && (inchesFractionNumerator != 0))
            {
                return String.Format(formatter, "{0}' {1}/{2}\"", footsInteger, inchesFractionNumerator, inchesFractionDenominator);
            }

            return String.Format(formatter, "{0}' {1} {2}/{3}\"", footsInteger, inchesInteger, inchesFractionNumerator, inchesFractionDenominator);
        }

        private static String GetInchesString(Int64 inchesInteger, Int64 inchesFractionNumerator, Int64 inchesFractionDenominator)
        {
            IFormatProvider formatter = CultureInfo.CurrentCulture;

            if ((inchesInteger != 0) && (inchesFractionNumerator == 0))
            {
                return String.Format(formatter, "{0}\"", inchesInteger);
            }

            if ((inchesInteger == 0) && (inchesFractionNumerator != 0))
            {
                return String.Format(formatter, "{0}/{1}\"", inchesFractionNumerator, inchesFractionDenominator);
            }

            if ((inchesInteger != 0) && (inchesFractionNumerator != 0))
            {
                return String.Format(formatter, "{0} {1}/{2}\"", inchesInteger, inchesFractionNumerator, inchesFractionDenominator);
            }

            // Reached only when the whole inches and the numerator are both zero, so a zero length
            // renders as 0" rather than an empty string.
            return "0\"";
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "footsInteger")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "inchesFractionNumerator")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "inchesInteger")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "inchesFractionDenominator")]
        private static void ValidMatchIntoValue(Match footInchMatch, out Int64 footsInteger, out Int64 inchesInteger, out Int64 inchesFractionNumerator, out Int64 inchesFractionDenominator)
        {
            // All outputs start at 0, so groups absent from the matching alternative leave their
            // part at 0. A failed match leaves every part at 0, so text with no match parses to 0
            // instead of failing.
            footsInteger = 0;
            inchesInteger = 0;
            inchesFractionNumerator = 0;
            inchesFractionDenominator = 0;

            // Digits are parsed with the current thread culture, and a digit run outside the Int64
            // range makes Int64.Parse throw OverflowException.
            IFormatProvider formatter = System.Threading.Thread.CurrentThread.CurrentCulture;

            if ((footInchMatch.Groups["Foots"] != null) && !String.IsNullOrEmpty(footInchMatch.Groups["Foots"].Value))
            {
                footsInteger = Int64.Parse(footInchMatch.Groups["Foots"].Value, formatter);
            }

            if ((footInchMatch.Groups["InchesInteger"] != null) && !String.IsNullOrEmpty(footInchMatch.Groups["InchesInteger"].Value))
            {
                inchesInteger = Int64.Parse(footInchMatch.Groups["InchesInteger"].Value, formatter);
            }

            if ((footInchMatch.Groups["InchesFractionNumerator"] != null) && !String.IsNullOrEmpty(footInchMatch.Groups["InchesFractionNumerator"].Value))
            {
                inchesFractionNumerator = Int64.Parse(footInchMatch.Groups["InchesFractionNumerator"].Value, formatter);
            }

            if ((footInchMatch.Groups["InchesFractionDenominator"] != null) && !String.IsNullOrEmpty(footInchMatch.Groups["InchesFractionDenominator"].Value))
            {
                inchesFractionDenominator = Int64.Parse(footInchMatch.Groups["InchesFractionDenominator"].Value, formatter);
            }
        }

        private static Double GetLengthFromImperialString(String footsInString, LengthUnit lengthUnit)
        {
            Guard.RequireNotEmpty(footsInString, nameof(footsInString), Component.Units, "{E91C7540-80B8-4C5D-8AFF-B2613E5F8984}");

            footsInString = footsInString.Trim();

            Int64 footsInteger, inchesInteger, inchesFractionNumerator, inchesFractionDenominator;
            // The first match anywhere in the trimmed text is used and need not cover all of it.
            // This path always uses the feet-and-inches pattern, whatever the target unit.
            ValidMatchIntoValue(FtInConvertRegex.Match(footsInString), out footsInteger, out inchesInteger, out inchesFractionNumerator, out inchesFractionDenominator);

            // Only a minus on the leading number gives the sign; in "5'-6\"" the dash separates.
            Boolean negative = footsInString.StartsWith("-", StringComparison.Ordinal);
            return GetLengthConvertedFromForeignUnit(footsInteger, inchesInteger, inchesFractionNumerator, inchesFractionDenominator, lengthUnit, negative);
        }

        private static Double GetLengthConvertedFromForeignUnit(Int64 footsInteger, Int64 inchesInteger, Int64 inchesFractionNumerator, Int64 inchesFractionDenominator, LengthUnit lengthUnit, Boolean negative)
        {
            Double inchesTotal;
            // A denominator of 0 means either that no fraction was captured or that a literal /0
            // was written; in both cases only the whole inches count. For Inch, the parts are
            // added with their parsed signs, so 3/4" gives 0.75.
            if (inchesFractionDenominator != 0)
            {
                inchesTotal = inchesInteger + ((Double)inchesFractionNumerator) / ((Double)inchesFractionDenominator);
            }
            else
            {
                inchesTotal = inchesInteger;
            }

            if (lengthUnit == LengthUnit.Inch)
            {
                return inchesTotal;
            }

            if (lengthUnit == LengthUnit.Foot)
            {
                // The sign of the leading number is applied to the sum of the absolute values. For
                // example, -5' 6 1/2" gives -(5 + 6.5 / 12) ft, -6 1/2" gives -6.5 / 12 ft and 0'-6"
                // gives 0.5 ft. Any feet value is left out of the result when the unit is Inch.
                Double inchesAbsolute = Math.Abs(inchesInteger) + (inchesFractionDenominator != 0 ? Math.Abs((Double)inchesFractionNumerator) / inchesFractionDenominator : 0.0D);
                Double footsFractionInFoots = _lengthConverter.Convert(LengthUnit.Inch, LengthUnit.Foot, inchesAbsolute);

                return (negative ? -1 : 1) * (Math.Abs(footsInteger) + footsFractionInFoots);
            }

            // Units other than Inch and Foot yield 0.
            return 0.0D;
        }

        #endregion
    }
#pragma warning restore CA1031
}
