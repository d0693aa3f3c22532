/*
 * Writes the model's grid lines as a GRID section. A header line comes first, then the vertical
 * lines, then the horizontal ones. Each group starts with its count and is followed by one row per
 * line holding its label and location.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Grids
{
    public sealed class GridExporter : ExporterBase
    {
        public string Export(CommandBuilderBase delimitedFileWriter, WallStorageModel wallStorageModel)
        {
            // Inside each group the lines keep the model's GridLines order; they are only split by
            // IsHorizontal, never sorted.
            var verticalGridLines = wallStorageModel.GridLines.Where(p => !p.IsHorizontal).ToList();
            var horizontalGridLines = wallStorageModel.GridLines.Where(p => p.IsHorizontal).ToList();
            delimitedFileWriter.WriteLine("GRID");
            var precision = wallStorageModel.Units.DimensionStructurePrecision;
            WriteGridLines(verticalGridLines, delimitedFileWriter, precision);
            WriteGridLines(horizontalGridLines, delimitedFileWriter, precision);
            return delimitedFileWriter.GetText();
        }

        private void WriteGridLines(IList<GridLine> gridLines, CommandBuilderBase delimitedFileWriter,
            int precision)
        {
            delimitedFileWriter.Append(gridLines.Count());
            delimitedFileWriter.NewLine();
            // A precision of 2 gives the format F2, so a location of 3.14159 is written as 3.14.
            // Invariant culture keeps the dot as the decimal separator.
            var format = "F" + precision.ToString(CultureInfo.InvariantCulture);
            foreach (var grid in gridLines)
            {
                delimitedFileWriter.Append(grid.Label);
                delimitedFileWriter.Append(grid.Location.ToString(format, CultureInfo.InvariantCulture));
                delimitedFileWriter.NewLine();
            }
        }
    }
}
