/*
 * Maintains grid lines. It recomputes each line's spacing from consecutive locations and rewrites
 * all labels in a chosen order. A label that is empty, whitespace or a dash counts as blank.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using System.Linq;
using System;
using Helpers;

namespace MeldaZa.CoreAssets.AppManager.Wall.Helpers
{
    public static class GridHelperCore
    {
        public static void UpdateSpacing(IList<IGridLine> gridLines)
        {
            for (var i = 1; i < gridLines.Count; i++)
            {
                var prev = gridLines[i - 1];
                var current = gridLines[i];
                // Spacing is the gap to the previous line, rounded to three decimals. For example,
                // locations 1, 3.25 and 7 give spacings of 2.25 and then 3.75.
                current.Spacing = Math.Round(current.Location - prev.Location, 3);
            }

            if (gridLines.Any())
            {
                // The first line has no predecessor, so its spacing is its distance from zero:
                // location 1 gives spacing 1.
                gridLines.First().Spacing = gridLines.First().Location;
            }
        }

        public static bool IsBlankLabel(this IGridLine gridLine)
        {
            if (gridLine is null) throw new ArgumentNullException(nameof(gridLine));

            if (string.IsNullOrWhiteSpace(gridLine.Label))
            {
                return true;
            }
            else
            {
                // A dash, even with surrounding spaces, also counts as blank.
                return string.Equals(gridLine.Label?.Trim(), "-");
            }
        }

        public static void RelabelGridLines(IList<IGridLine> gridLines, LabelOrderAndType style)
        {
            if (style == LabelOrderAndType.NumericalDescending || style == LabelOrderAndType.LetterDescending)
            {
                // Descending styles walk a reversed copy, so the last line gets the first label.
                // The caller's list order is unchanged, but its line objects still receive the
                // labels.
                gridLines = gridLines.Reverse().ToList();
            }

            CollectionExtensions2.ForEach(gridLines, it => it.Label = null);

            var usedLabels = new List<string>();

            foreach (var gridLine in gridLines)
            {
                gridLine.Label = AssignmentsHelper.GetNextAvailableLabel(usedLabels, style);
                // Blank results are not added to usedLabels, so they are never passed on as taken
                // when the next label is chosen.
                if (!gridLine.IsBlankLabel())
                {
                    usedLabels.Add(gridLine.Label);
                }
            }
        }
    }
}
