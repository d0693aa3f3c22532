using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using CoreUtilities;
using Helpers;

namespace MeldaZa.CoreAssets.GUI.Framework.Model
{
    /// <summary>
    /// Proposes labels for new grid lines and decides which lines are drawn darker. Horizontal
    /// lines use alphabetic labels, vertical lines use numbers and diagonal lines use lowercase
    /// Greek letters.
    /// </summary>
    public static class GridLinesHelper
    {
        /// <summary>
        /// Every fifth grid line is darker. Changing this changes the spacing of darker lines
        /// wherever IsGridLineDarker is used.
        /// </summary>
        private const int ConstDarkerGridLineStep = 5;
        public static int DarkerGridLinesStep => ConstDarkerGridLineStep;

        /// <summary>
        /// Finds the label that should be proposed for a new line to add while beeing consistent to given ones.
        /// The number following the highest number found among the existing labels is used.
        /// </summary>
        public static string GetNextGridLabel(IList<string> existingLabels, GridLineType gridLineType)
        {
            // The list may be empty but not null. Each label inside it is dereferenced, so it must
            // not hold null entries.
            Guard.RequireNotNull(existingLabels, nameof(existingLabels), Component.GUI, "{66BEC6A9-745E-422B-A543-694B1C9067C3}");
            // Check the last vertical or horizontal grid line to find the value for this one
            int number = MyGetIndexToUseForGrid(existingLabels, gridLineType);

            switch (gridLineType)
            {
                case GridLineType.Horizontal:
                    return LabelSequencer.NumberToLabel(number);  // Number to label
                case GridLineType.Vertical:
                    return number.ToString(CultureInfo.InvariantCulture);
                case GridLineType.Diagonal:
                    return MyGetLabelFormattedLikeExcelColumnWithGreekLetters(number);
                default:
                    // An unrecognised line type gets no label, so callers must handle null.
                    return null;
            }
        }


        /// <summary>
        /// Checks the provided label and entitles a number to it if it doesn't exist in grid lines yet
        /// </summary>
        public static string GetGridLabel(IList<string> existingLabels, string newLabel, string prefix)
        {
            return LabelSequencer.GenerateUniqueCode(existingLabels, newLabel, prefix);
        }

        /// <summary>
        /// Determines whether grid line should be drawn with lighter or darker color than other grid lines
        /// </summary>
        public static bool IsGridLineDarker(int indexOfGridLine)
        {
            // Indices 0, 5, 10 and -5 give true; 1 to 4 give false.
            return indexOfGridLine % ConstDarkerGridLineStep == 0;
        }

        /// <summary>
        /// Returns one more than the highest number among labels that match the line type's format,
        /// or 1 when none match. Labels in other formats are ignored, so "A" does not affect
        /// vertical numbering.
        /// </summary>
        private static int MyGetIndexToUseForGrid(IList<string> existingLabels, GridLineType gridLineType)
        {
            var numbersOfExistingLineLabels = new List<int>();
            switch (gridLineType)
            {
                case GridLineType.Horizontal:
                    {
                        // Check labels to be alphabetic in order to determine existing numbers
                        foreach (var label in existingLabels)
                        {
                            // A label counts only if every one of its characters is uppercase.
                            if (!label.ToCharArray().Any(x => !char.IsUpper(x)))
                            {
                                // All are own of alphabet upper ones
                                numbersOfExistingLineLabels.Add(LabelSequencer.LabelToNumber(label));
                            }
                        }

                        break;
                    }
                case GridLineType.Vertical:
                    {
                        // Check labels to be numeric in order to determine existing numbers
                        foreach (var label in existingLabels)
                        {
                            // TryParse also accepts a sign and surrounding whitespace, so " 7" and
                            // "+7" both count as 7.
                            if (int.TryParse(label, out var number))
                            {
                                numbersOfExistingLineLabels.Add(number);
                            }
                        }

                        break;
                    }
                case GridLineType.Diagonal:
                    {
                        // Check labels to have GREEK leters
                        foreach (var label in existingLabels)
                        {
                            if (!label.ToCharArray().Any(x => !CharExtensions.IsGreekLowercase(x)))
                            {
                                // All are lowercase Greek letters
                                numbersOfExistingLineLabels.Add(MyGetNumberFromLabelFormattedLikeExcelColumnWithGreekLetters(label));
                            }
                        }

                        break;
                    }
            }


            // If any number is found use next of the last, no matter what alphabetic order is
            if (numbersOfExistingLineLabels.Any())
            {
                // Gaps are not reused: labels "1", "2" and "7" propose 8, not 3.
                return numbersOfExistingLineLabels.Max() + 1;
            }

            return 1;
        }

        private static string MyGetLabelFormattedLikeExcelColumnWithGreekLetters(int number)
        {
            int startOfGreekLetters = 0x03B1;
            int numofGreekLetters = 0x03C9 + 1 - startOfGreekLetters;
            // Lowercase Greek leters in unicode 0x03B1 - 0x03C9 ( with a gap for the final sigma charachter)
            // First counting from 0 (alpha)
            var dividend = number;
            var columnName = string.Empty;
            var modulo = 0;
            while (dividend > 0)
            {
                modulo = (dividend - 1) % numofGreekLetters;
                if (modulo == 17)
                { modulo++; }
                columnName = Convert.ToChar(startOfGreekLetters + modulo) + columnName;
                dividend = (dividend - modulo) /numofGreekLetters;
            }

            return columnName;
        }

        private static int MyGetNumberFromLabelFormattedLikeExcelColumnWithGreekLetters(string label)
        {
            var score = 0;
            // Counting starts from 1 (Greek letter Alpha) but we need 0 because of power operation
            var powNumber = 1;
            for (var i = label.Length - 1; i >= 0; i--)
            {
                score += (label[i] - 0x03B1 + 1) * powNumber;
                powNumber *= 25;
            }

            return score;
        }
    }
}
