/*
 * Computes default grid spacing and keeps grid line labels and positions consistent. Orientation
 * swaps copy every line of one orientation, flip the copies, add them back to the model and
 * relabel them. Moves shift a line and everything after it, then refresh the spacing. Relabeling
 * always rebuilds labels in location order, reversed for descending label types.
 */
using GeometryCalculations;
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    static partial class WallGridHelper
    {
        /// <summary>
        /// The default is 3 metres for SI metric and 10 feet for US customary, converted into the
        /// model's structural dimension unit; any other unit system gives 0 feet.
        /// </summary>
        public static double GetDefaultSpacing(IWallProjectContext dataConnectionManager)
        {
            double elevationThreshold = 0;
            LengthUnit referenceUnit = LengthUnit.Foot;
            if (dataConnectionManager.Model.ModelInfo.UnitSystem == UnitSystem.SIMetric)
            {
                elevationThreshold = 3;
                referenceUnit = LengthUnit.Meter;
            }
            else if (dataConnectionManager.Model.ModelInfo.UnitSystem == UnitSystem.USCustomary)
            {
                elevationThreshold = 10;
            }
            var converter = new LengthConverter();
            return converter.Convert(referenceUnit, dataConnectionManager.Model.Units.DimensionStructure,
                elevationThreshold);
        }

        /// <summary>
        /// Drops grid lines whose label counts as blank, so the result holds only labels that are
        /// really in use.
        /// </summary>
        public static List<string> GetLabels(this IEnumerable<GridLineModel> gridLinesToProcess)
        {
            return gridLinesToProcess.Where(m => !GridHelperCore.IsBlankLabel(m)).Select(m => m.Label).ToList();
        }

        /// <summary>
        /// Copies of the lines with the given orientation, sorted by location, are flipped and
        /// added back; the existing lines of that orientation are not removed here.
        /// </summary>
        public static void SwapGridOrientation(WallModel model, bool isHorizontal, bool updatePerpendicularGridlines)
        {
            var snapshot = model.GridLines.Where(m => m.IsHorizontal == isHorizontal).OrderBy(m => m.Location)
                .Select(m => (GridLineModel) m.ModelCopy()).ToList();
            // Only copies that had a real label get a new one; blank-labelled copies stay blank.
            var horizontalGridlinesToChange = snapshot.Where(m => !GridHelperCore.IsBlankLabel(m)).ToList();
            snapshot.ForEach(m => m.IsHorizontal = !isHorizontal);
            horizontalGridlinesToChange.ForEach(m => m.Label = null);
            var horizontalGridlines = model.GridLines.Where(m => m.IsHorizontal == !isHorizontal).ToList();
            // When the perpendicular lines are kept, any copy at the same location as one of them
            // is dropped to avoid a duplicate line; otherwise all of them are removed from the
            // model first.
            if (updatePerpendicularGridlines)
            {
                for (var i = snapshot.Count - 1; i >= 0; i--)
                {
                    if (horizontalGridlines.Any(m => CoordinateComparer.AreEqual(m.Location, snapshot[i].Location)))
                    {
                        snapshot.RemoveAt(i);
                    }
                }
            }
            else
            {
                model.GridLines.Remove(horizontalGridlines, null, false);
            }

            //Reset labels
            var labels = model.GridLines.Where(m => m.IsHorizontal != isHorizontal).ToList().GetLabels();
            var labelOrderAndType = isHorizontal
                ? model.ModelInfo.VerticalLabelOrderAndType
                : model.ModelInfo.HorizontalLabelOrderAndType;

            foreach (var gridline in horizontalGridlinesToChange)
            {
                gridline.Label = AssignmentsHelper.GetNextAvailableLabel(labels, labelOrderAndType);
                if (!GridHelperCore.IsBlankLabel(gridline))
                {
                    labels.Add(gridline.Label);
                }
            }

            // Notifications stay suspended while every copy is added and relabeled, and are
            // resumed only after the labels are final.
            model.GridLines.SuspendNotifications();
            foreach (var gridline in snapshot)
            {
                WallModelHelper.AddGridLine(model, gridline, true);
            }

            RelabelGridLines(model, !isHorizontal);
            model.GridLines.ResumeNotifications();
        }

        /// <summary>
        /// Labels are cleared first and then handed out again in order from an empty list, so the
        /// first line in sorted order, or the last for descending types, gets the first label.
        /// </summary>
        public static void RelabelGridLines(WallModel model, bool isHorizontal)
        {
            var labelOrderAndType = isHorizontal
                ? model.ModelInfo.HorizontalLabelOrderAndType
                : model.ModelInfo.VerticalLabelOrderAndType;
            var horizontalGridlines = model.GridLines.Where(m => m.IsHorizontal == isHorizontal && !GridHelperCore.IsBlankLabel(m))
                .OrderBy(m => m.Location).ToList();
            if (labelOrderAndType == LabelOrderAndType.NumericalDescending ||
                labelOrderAndType == LabelOrderAndType.LetterDescending)
            {
                horizontalGridlines.Reverse();
            }

            horizontalGridlines.ForEach(m => m.Label = null);
            var newLabels = new List<string>();
            foreach (var gridline in horizontalGridlines)
            {
                gridline.Label = AssignmentsHelper.GetNextAvailableLabel(newLabels, labelOrderAndType);
                if (!GridHelperCore.IsBlankLabel(gridline))
                {
                    newLabels.Add(gridline.Label);
                }
            }
        }

        /// <summary>
        /// All lines from the moved one onward in location order shift by the same offset, so the
        /// gaps after it are kept. Example: lines at 0, 10 and 20, moving 10 to 15 gives offset 5
        /// and locations 0, 15 and 25.
        /// </summary>
        public static void MoveGridLine(WallModel model, GridLineModel gridLine, double oldValue, double newValue)
        {
            var offset = newValue - oldValue;
            var horizontalGridlines = model.GridLines.Where(m => m.IsHorizontal == gridLine.IsHorizontal).OrderBy(m => m.Location).ToList();
            int index = horizontalGridlines.IndexOf(gridLine);
            // If the line is not in the model there is nothing to move, and spacing is not
            // updated.
            if (index < 0)
            {
                return;
            }

            for (int i = index; i < horizontalGridlines.Count; i++)
            {
                var item = horizontalGridlines[i];
                item.Location += offset;
            }

            UpdateGridLineOrder(model, gridLine.IsHorizontal);
        }

        /// <summary>
        /// Recomputes spacing from the lines of one orientation, sorted by location.
        /// </summary>
        public static void UpdateGridLineOrder(WallModel model, bool isHorizontal)
        {
            var gridlines = model.GridLines.Where(m => m.IsHorizontal == isHorizontal).OrderBy(m => m.Location).OfType<IGridLine>().ToList();
            GridHelperCore.UpdateSpacing(gridlines);
        }
    }
}
