/*
 * Parses grid text and replaces a wall model's grid lines with the parsed ones. Import returns
 * early with the parse error, or with a nothing-to-import flag, before the model is changed. Only
 * after that does it clear the existing lines, sort the new ones, fill in spacings for each
 * direction and append them.
 */
using MeldaZa.CoreAssets.AppManager.Wall.IO.Grid;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using LoadCombinationExport;
using Parsing;
using Model = MeldaZa.CoreAssets.AppManager.Wall.IO.Grid.Model;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Grids
{
    public sealed class GridImporter : ICombinationImporter
    {
        public IOperationResult Import(string input, WallStorageModel wallSM)
        {
            GridParser parser = new GridParser();
            ParseResult<Model.Grid> gridResult = parser.Parse(input);

            if (!gridResult.IsSuccess)
            {
                return new ImportResult() { Success = false, Error = gridResult.Error.Message };
            }

            // The existing grid is kept only when both directions are empty. If just one direction
            // is empty, the whole grid is still replaced.
            if (!gridResult.Value.VerticalLines.Any() && !gridResult.Value.HorizontalLines.Any())
            {
                return new ImportResult() { Success = false, HasFoundNothingToImport = true };
            }

            List<GridLine> listOfGrids = new List<GridLine>();
            AddToList(listOfGrids, false, gridResult.Value.VerticalLines);
            AddToList(listOfGrids, true, gridResult.Value.HorizontalLines);
            RemoveExistingGridLines(wallSM);
            Sort(listOfGrids);
            // Where is lazy and yields the same GridLine objects from the sorted list. The
            // spacings written here therefore land on the entities that are added to the model.
            CalculateSpacing(listOfGrids.Where(x => x.IsHorizontal));
            CalculateSpacing(listOfGrids.Where(x => !x.IsHorizontal));
            ApplyToWall(listOfGrids, wallSM);
            return new ImportResult() { Success = true };
        }

        private void AddToList(List<GridLine> list, bool isHorizontal, Model.GridLine[] gridData)
        {
            foreach (var line in gridData)
            {
                string label = line.Label;
                double location = line.Location;

                GridLine newLine = new GridLine()
                {
                    Label = label,
                    Location = location,
                    IsHorizontal = isHorizontal
                };

                list.Add(newLine);
            }
        }

        private void RemoveExistingGridLines(WallStorageModel wallSM)
        {
            wallSM.GridLines.Clear();
        }

        /// <summary>
        /// Rebuilds the list in place: horizontal lines by ascending location, then vertical lines
        /// by ascending location. Because OrderBy is stable, lines with equal locations keep their
        /// input order.
        /// </summary>
        private void Sort(List<GridLine> list)
        {
            List<GridLine> listH = list.Where(x => x.IsHorizontal).OrderBy(x => x.Location).ToList();
            List<GridLine> listV = list.Where(x => !x.IsHorizontal).OrderBy(x => x.Location).ToList();

            list.Clear();
            list.AddRange(listH);
            list.AddRange(listV);
        }

        /// <summary>
        /// Each spacing is the distance from the previous line, and the first line is measured from
        /// 0. For example, locations 2, 5 and 9 give spacings 2, 3 and 4.
        /// </summary>
        private void CalculateSpacing(IEnumerable<GridLine> gridLines)
        {
            double previous = 0;

            foreach (var line in gridLines)
            {
                line.Spacing = Math.Abs(line.Location - previous);
                previous = line.Location;
            }
        }

        private void ApplyToWall(List<GridLine> list, WallStorageModel wallSM)
        {
            wallSM.GridLines.AddRange(list);
        }
    }
}
