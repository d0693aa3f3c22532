/*
 * Converts between byte counts and text with binary (1024-based) unit suffixes from B to YB.
 * ParseSize and IsSize share one regex that finds a number followed by a suffix anywhere in the
 * input. The Format methods each pick a unit as the floor of the base-1024 logarithm, capped at
 * YB. FormatDecimalBytes and FormatBytesScaled print with the cloned culture set up in the static
 * constructor, while FormatBytes uses the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace CoreUtilities
{
    static class ByteSizeFormatter
    {
        private static readonly CultureInfo CultureInfo;

        /// <summary>
        /// Group 1 is the number with an optional comma or dot fraction, and group 5 is the suffix.
        /// Because the match ignores case, group 5 can be lower case.
        /// </summary>
        private static readonly Regex RxBviteSize;

        private static readonly Dictionary<string, double> ByteSuffixesMultiplies;

        private static readonly string[] ByteSuffixes;

        static ByteSizeFormatter()
        {
            // The invariant culture is read-only, so a clone is needed before its group separator
            // can be changed.
            CultureInfo = (CultureInfo) System.Globalization.CultureInfo.InvariantCulture.Clone();
            RxBviteSize = new Regex(@"^.*?(([0-9]{1,50})([,.][0-9]{1,50})?)(\s{0,})(B|MB|KB|GB|TB|PB|EB|ZB|YB).*?$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            ByteSuffixesMultiplies = new Dictionary<string, double>
            {
                { "B",  1 },
                { "KB", Math.Pow(1024, 1) },
                { "MB", Math.Pow(1024, 2) },
                { "GB", Math.Pow(1024, 3) },
                { "TB", Math.Pow(1024, 4) },
                { "PB", Math.Pow(1024, 5) },
                { "EB", Math.Pow(1024, 6) },
                { "ZB", Math.Pow(1024, 7) },
                { "YB", Math.Pow(1024, 8) }
            };

            ByteSuffixes = new[] { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };


            // for a dot as a separator
            CultureInfo.NumberFormat.NumberGroupSeparator = " ".removeNbsp();
        }

        /// <summary>
        /// Returns 0.0 for null, blank or unmatched input. For example, "1,5 kb" becomes 1.5 × 1024
        /// = 1536.
        /// </summary>
        public static double ParseSize(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return 0.0;

            var match = RxBviteSize.Match(str);

            if (!match.Success)
                return 0.0;

            // The comma is turned into a dot so that invariant parsing reads it as the decimal
            // point.
            var size = double.Parse(match.Groups[1].Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
            // The dictionary keys are upper case, so without this a suffix such as "kb" would
            // throw KeyNotFoundException.
            var prefix = match.Groups[5].Value.ToUpperInvariant();
            return size * ByteSuffixesMultiplies[prefix];
        }

        public static bool IsSize(string str)
        {
            return !string.IsNullOrWhiteSpace(str) && RxBviteSize.IsMatch(str);
        }

        /// <summary>
        /// For 1536, floor(log1024 1536) = 1, so the result is "1.5KB" with no space. Zero gives
        /// "0B" and negative values throw.
        /// </summary>
        public static string FormatBytes(long bytesCount)
        {
            if (bytesCount < 0)
                throw new ArgumentOutOfRangeException("bytesCount");

            if (bytesCount == 0)
                return "0" + ByteSuffixes[0];

            var log = Math.Floor(Math.Log(bytesCount) / Math.Log(1024));
            log = Math.Min(log, ByteSuffixes.Length - 1);

            return (bytesCount / Math.Pow(1024, log)).ToString("F1") + ByteSuffixes[(int)log];
        }

        public static string FormatDecimalBytes(double bytesCount)
        {
            if (bytesCount < 0)
                throw new ArgumentOutOfRangeException("bytesCount");

            // Values between 0 and 1 fall below the B unit and print as "0B".
            if (bytesCount < 1)
                return "0" + ByteSuffixes[0];

            var log = Math.Floor(Math.Log(bytesCount) / Math.Log(1024));
            log = Math.Min(log, ByteSuffixes.Length - 1);
            var output = bytesCount / Math.Pow(1024, log);

            // A log of 0 means plain bytes, which get no decimals. Larger units get two decimals,
            // so 1536 prints as "1.50 KB".
            return output.ToString(Math.Abs(log) < 0.001 ? "#,##0" : "#,##0.00", CultureInfo) +  " " + ByteSuffixes[(int)log];
        }

        public static string FormatBytesScaled(double bytesCount, int decimalPlacesCount = 1)
        {
            if (bytesCount < 0)
                throw new ArgumentOutOfRangeException("bytesCount");

            if (bytesCount < 1)
                return "0" + ByteSuffixes[0];

            // The unit is lowered by decimalPlacesCount steps but never below B. For 5 GB with the
            // default of 1, log 3 becomes 2, so 5120 is printed in MB.
            var log = Math.Floor(Math.Log(bytesCount) / Math.Log(1024));
            log = Math.Min(log, ByteSuffixes.Length - 1);
            log = Math.Max(0, log - decimalPlacesCount);
            var output = bytesCount / Math.Pow(1024, log);

            return output.ToString(Math.Abs(log)
                                    < 0.001 ? "#,##0" : "#,##0.00", CultureInfo) + " ".removeNbsp() +
                                    ByteSuffixes[(int)log];
        }

        public static string FormatBytesPerSecond(long network)
        {
            // Zero or negative rates give "-". Otherwise, for example, 2048 gives "2.00 KB/s".
            if (network <= 0)
                return "-";

            return FormatDecimalBytes(network) + "/s";
        }
    }
}
