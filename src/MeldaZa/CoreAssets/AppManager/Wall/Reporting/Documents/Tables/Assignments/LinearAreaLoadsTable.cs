/*
 * Builds a report table of linear area loads, with one row per load assignment grouped under the
 * plate that owns it. WriteTable sets up ten columns and writes three header rows through
 * PrintHeader. PrintBody then walks the plates and hands each load to PrintLinearAreaLoad. The
 * firstRow field is shared by those two methods: PrintBody resets it for every plate, and
 * PrintLinearAreaLoad reads and clears it to decide whether the plate-name cell already fills the
 * first column of the current row.
 */
using System.Linq;
using Aspose.Words;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments
{
    internal sealed class LinearAreaLoadsTable : WallTableBase
    {
        /// <summary>
        /// True until the first load of the current plate has been written. PrintBody must set it
        /// before PrintLinearAreaLoad runs for that plate.
        /// </summary>
        private bool firstRow = true;

        public LinearAreaLoadsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            // Ten widths, one per column: plate id, load case, then Y, Wx, Wy and Wz for Top and
            // the same four again for Bottom.
            var columnWidthPercentages = new[]
            {
                5.0,
                4,
                6,
                6,
                6,
                6,
                6,
                6,
                6,
                6
            };
            var ratios = new ColumnWidths(columnWidthPercentages);
            using (var table = document.InsertReportTable(3, ratios.GetRatios()))
            {
                this.PrintHeader(table);
                this.PrintBody(table);
                table.SetColumnWidth(100);
                table.AddMarkedRow(DocumentStyles.DefaultStripStyle, new[]
                {
                    1,
                    5
                });
            }
        }

        private void PrintHeader(TableWriter table)
        {
            var forcesPerUnitArea = UnitsMetadata.ForcesForcePerAreaSymbol.Symbol;
            var sign1 = UnitsMetadata.DimensionStructureSymbol.Symbol;
            table.BeginRow(ParagraphAlignment.Right);
            table.AddRow(Strings.StringPlateId, Strings.StringLoadCase);
            // The 4 here and on the next line matches the four Y/Wx/Wy/Wz columns grouped under
            // Top and Bottom, giving 2 + 4 + 4 = 10 columns.
            table.WriteIndexCell(4, ParagraphAlignment.Center, Strings.StringTop);
            table.WriteIndexCell(4, ParagraphAlignment.Center, Strings.StringBottom);
            table.AddRow(string.Empty, string.Empty,
                Strings.StringY, Strings.StringWx, Strings.StringWy, Strings.StringWz,
                Strings.StringY, Strings.StringWx, Strings.StringWy, Strings.StringWz);
            // Units row: Y columns take the structure dimension symbol and load columns the
            // force-per-area symbol, while the first two columns have none.
            table.AddRow(string.Empty, string.Empty, sign1, forcesPerUnitArea, forcesPerUnitArea, forcesPerUnitArea,
                sign1, forcesPerUnitArea, forcesPerUnitArea, forcesPerUnitArea);
        }

        private void PrintBody(TableWriter table)
        {
            // Plates without linear area load assignments are skipped, so every plate-name cell
            // written is followed by at least one load.
            foreach (Plate plate in Model.Input.Plates.Where(plate => plate.Assignments.LinearAreaLoadAssignments.Count > 0))
            {
                this.firstRow = true;
                var plateName = GetPlateNameFrom(plate.Assignments.PlateId);
                // Only the plate name is written here; the first PrintLinearAreaLoad call
                // completes this row.
                table.NewTableCell(plateName);
                foreach (var areaLoad in plate.Assignments.LinearAreaLoadAssignments)
                {
                    this.PrintLinearAreaLoad(areaLoad, table);
                }
            }
        }

        private void PrintLinearAreaLoad(LinearAreaLoadAssignment loadAssignment, TableWriter table)
        {
            IUnitValueFormatter dimFormatter = UnitsMetadata.DimensionStructureFormatter;
            IUnitValueFormatter forcePerUnitAreaFormatter = UnitsMetadata.ForcesForcePerAreaFormatter;

            var loadCase = TrimText(loadAssignment.LoadCase);
            var yTop = dimFormatter.CreateDisplayValue(loadAssignment.TopY);
            var wxTop = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.TopWx);
            var wyTop = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.TopWy);
            var wzTop = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.TopWz);
            var yBottom = dimFormatter.CreateDisplayValue(loadAssignment.BottomY);
            var wxBottom = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.BottomWx);
            var wyBottom = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.BottomWy);
            var wzBottom = forcePerUnitAreaFormatter.CreateDisplayValue(loadAssignment.BottomWz);

            // The first load of a plate adds nine cells after the plate name already in column 0.
            // Later loads start with an empty first cell, so every row has ten cells, for example
            // "P3 | A | ..." followed by " | B | ...".
            if (this.firstRow)
            {
                table.AddRow(
                    loadCase, yTop, wxTop, wyTop, wzTop, yBottom, wxBottom, wyBottom, wzBottom);
                this.firstRow = false;
            }
            else
            {
                table.AddRow(
                    string.Empty, loadCase, yTop, wxTop, wyTop, wzTop, yBottom, wxBottom, wyBottom, wzBottom);
            }
        }

        private static string GetPlateNameFrom(int plateId)
        {
            // Example: plate id 7 gives "P7".
            return string.Format("P{0}", plateId);
        }
    }
}
