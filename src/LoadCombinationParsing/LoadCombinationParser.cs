/*
 * Turns a factorized label such as "U1 1.6H 4.0W" into a LoadCombinationFactors. The label regex
 * takes the first U or S followed by digits. The factor regex then walks each signed number that
 * ends in a load letter, and the letter table maps that letter to a LoadCaseType set on the
 * result. The parse succeeds only if the built object's ToString reproduces the input exactly.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LoadCombinationParsing
{
    /// <summary>
    /// Parses canonical factorized labels (for example U1 1.6H 4.0W) into
    /// typed LoadCombinationFactors.
    /// </summary>
    internal sealed class LoadCombinationParser
    {
        /// <summary>
        /// A sign may be separated from the digits by whitespace, so "- 1.2D" yields Factor "-
        /// 1.2", which becomes "-1.2" once spaces are stripped.
        /// </summary>
        private readonly Regex _factorPattern = new Regex(
            @"(?<Factor>(-|\+)?(\s+)?(\d+(\.\d+)?))(?<Type>D|L|S|W|E|H)",
            RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Only the first match is used as the label.
        /// </summary>
        private readonly Regex _labelPattern = new Regex(
            @"(?<Label>(U|S)(\d+))",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private readonly Dictionary<string, LoadCaseType> _loadCaseTypes = new Dictionary<string, LoadCaseType>
        {
            ["D"] = LoadCaseType.Dead,
            ["L"] = LoadCaseType.Live,
            ["S"] = LoadCaseType.Snow,
            ["W"] = LoadCaseType.Wind,
            ["E"] = LoadCaseType.EQ,
            ["H"] = LoadCaseType.Soil
        };

        /// <summary>
        /// Tries to parse canonical factorized label text into typed factors.
        /// </summary>
        public bool TryParseCombination(string input, out LoadCombinationFactors factors)
        {
            factors = null;

            if (string.IsNullOrWhiteSpace(input))
            {
                return false;
            }

            var labelMatch = _labelPattern.Match(input);

            if (!labelMatch.Success)
            {
                return false;
            }

            string label = labelMatch.Groups["Label"].Value;

            foreach (Match match in _factorPattern.Matches(input))
            {
                if (!match.Groups["Factor"].Success || !match.Groups["Type"].Success)
                {
                    return false;
                }

                string factorText = match.Groups["Factor"].Value.Replace(" ", string.Empty);
                // The regex matches letters in any case, but this dictionary compares keys
                // case-sensitively, so the letter is upper-cased before lookup.
                string typeText = match.Groups["Type"].Value.Replace(" ", string.Empty).ToUpperInvariant();

                if (!_loadCaseTypes.TryGetValue(typeText, out LoadCaseType loadCaseType))
                {
                    return false;
                }

                if (!double.TryParse(factorText, NumberStyles.Any, CultureInfo.InvariantCulture, out double factor))
                {
                    return false;
                }

                // Created lazily, so input with a label but no factors leaves this null and fails
                // the ToString check below.
                if (factors == null)
                {
                    factors = new LoadCombinationFactors(label);
                }

                factors.SetFactor(loadCaseType, factor);
            }

            // An ordinal, case-sensitive comparison, so input whose spacing, case or number format
            // differs from ToString's output is rejected.
            if (!string.Equals(input, factors?.ToString()))
            {
                return false;
            }

            return factors != null && factors.HasFactors();
        }
    }
}
