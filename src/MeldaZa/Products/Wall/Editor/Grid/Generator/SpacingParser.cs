/*
 * Turns a text list of spacings into numbers and, if needed, into running positions. ParseSpacings
 * splits the input into tokens and expands "count x value" tokens. It converts each value through
 * the unit formatter via Parse. BuildPositions then sums those spacings from a given origin. Any
 * malformed token makes the whole parse return null, not a partial list.
 */
namespace MeldaZa.Products.Wall.Editor.Grid.Generator
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using CoreAssets.Units.Formatters;

    internal sealed class SpacingParser
    {
        /// <summary>
        /// Returns one more entry than there are spacings: the origin, then each running total.
        /// Example: with accumulator 0 and spacings 1.5, 1.5, 3 (from "2x1.5 3"), the positions are
        /// 0, 1.5, 3 and 6. A null from ParseSpacings is passed through as null.
        /// </summary>
        public IList<double> BuildPositions(double accumulator, IUnitValueFormatter unitFormatter, string input)
        {
            var result = ParseSpacings(unitFormatter, input);
            if (result == null)
            {
                return null;
            }

            var list = new List<double>();
            list.Add(accumulator);
            foreach (var size in result)
            {
                accumulator += size;
                list.Add(accumulator);
            }

            return list;
        }

        public IList<double> ParseSpacings(IUnitValueFormatter unitFormatter, string input)
        {
            List<double> ret = null;
            if (!string.IsNullOrWhiteSpace(input))
            {
                var sDelims = new List<char>();
                sDelims.Add(' ');
                // Space always separates tokens. Comma separates them only where it is not the
                // decimal separator, so in such cultures "1,5" stays one value.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ",")
                {
                    sDelims.Add(',');
                }

                var arr = input.Split(sDelims.ToArray(), System.StringSplitOptions.RemoveEmptyEntries);
                ret = new List<double>();
                foreach (var s in arr)
                {
                    string v = null;
                    int count = 0;

                    // A token like "3x200" means the value repeated three times. A token with more
                    // than one 'x' or 'X' is rejected, and the whole input becomes null.
                    var parts = s.Split('x', 'X');
                    if (parts.Length == 2)
                    {
                        v = parts[1];
                        // The count must be a plain invariant-culture integer. A zero or negative
                        // count is accepted but adds nothing.
                        if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
                        {
                            return null;
                        }
                    }
                    else if (parts.Length == 1)
                    {
                        v = parts[0];
                        count = 1;
                    }
                    else
                    {
                        return null;
                    }

                    if (count > 0)
                    {
                        // The value is converted again for each repetition. All stops at the first
                        // failed conversion, so one bad value makes the whole result null.
                        if (Enumerable.Range(0, count).Select(x => this.Parse(unitFormatter, v, ret)).All(x => x == true) == false)
                        {
                            return null;
                        }
                    }
                }

                // Input made only of zero counts, such as "0x5", gives no spacings and is reported
                // as null, the same as blank input.
                if (ret.Any() == false)
                {
                    return null;
                }

                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Passes the raw token through the formatter's CreateBoundValue. It accepts the result
        /// only if that reads as an invariant-culture double, and on success appends the value to
        /// ret.
        /// </summary>
        private bool Parse(IUnitValueFormatter unitFormatter, string input, List<double> ret)
        {
            var result = unitFormatter.CreateBoundValue(input);
            double value;

            if (!string.IsNullOrWhiteSpace(result) && double.TryParse(result, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                ret.Add(value);
                return true;
            }

            return false;
        }
    }
}
