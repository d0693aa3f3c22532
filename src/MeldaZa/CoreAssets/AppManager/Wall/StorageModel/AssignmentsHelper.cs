using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoreUtilities;
using MeldaZa.CoreAssets.AppManager.Wall.Core;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Labels of assigned definitions and of grid lines.
    /// </summary>
    public static class AssignmentsHelper
    {
        /// <summary>
        /// Whether two assignment labels name the same definition (see
        /// <see cref="ModelHelper.LabelEquals"/>).
        /// </summary>
        public static bool AreEqual(string label, string otherLabel)
        {
            return ModelHelper.LabelEquals(label, otherLabel);
        }

        /// <summary>
        /// The label of the definition at the given index, or null when the index is outside the
        /// list (a negative index means nothing is assigned).
        /// </summary>
        public static string AssignLabel<T>(IList<T> definitions, int index) where T : IDefinition
        {
            return index >= 0 && index < definitions.Count ? definitions[index].Label : null;
        }

        /// <summary>
        /// The first label of the style's sequence that is not used yet: A, B, ... Z, AA, ... for
        /// letters; 1, 2, ... for numbers; 0, 1, ... for numbers from zero. Descending styles use
        /// the same sequence (the lines are labelled from the other end).
        /// </summary>
        public static string GetNextAvailableLabel(IList<string> usedLabels, LabelOrderAndType style)
        {
            bool letters = style == LabelOrderAndType.LetterAscending || style == LabelOrderAndType.LetterDescending;
            int number = style == LabelOrderAndType.NumericalAscendingFromZero ? 0 : 1;
            while (true)
            {
                string label = letters ? LabelSequencer.NumberToLabel(number) : number.ToString(CultureInfo.InvariantCulture);
                if (usedLabels == null || !usedLabels.Any(used => AreEqual(used, label)))
                {
                    return label;
                }

                number++;
            }
        }
    }
}
