/*
 * Writes two tables of loads assigned to plate mesh elements: one for linear area loads, with top
 * and bottom values, and one for uniform area loads. Each class filters the sorted plate elements
 * to those with at least one load of its kind, then checks IsInPlateRange; the element id is
 * written once, followed by one row of values per load assignment. The isFirstLoadRow field is
 * shared between WriteLoads and WriteLoad: WriteLoads resets it for each element, and WriteLoad
 * uses it to add a blank cell under the id column for every load after the first, so later rows
 * stay aligned.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.LoadedElements.PlateElements
{
    using Aspose.Words;
    using Pagination;
    using ReportFramework;
    using Formatting;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.Units.Formatters;
    using System.Linq;

    // loads
    internal sealed class LoadedLinearAreaLoadsTable : WallTableBase
    {
        /// <summary>
        /// True until the first load of the current element is written; reset by WriteLoads for
        /// each element, so this state lives only within one element's group of rows.
        /// </summary>
        private bool isFirstLoadRow = true;

        public LoadedLinearAreaLoadsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            // Ten widths for the ten cells per row: element, load case, then four top and four
            // bottom columns.
            ColumnWidths columnWidths = new ColumnWidths(new double[] {6.0, 4.0, 6.0, 6.0, 6.0, 6.0, 6.0, 6.0, 6.0, 6.0});

            // The 3 equals the three header rows: titles, component names and unit symbols.
            using (TableWriter cellBuilder = tableBuilder.StartTable(3, columnWidths.ToArray()))
            {
                // write headers
                WriteHeaders(cellBuilder);
                // iterate plate elements and print defined area loads
                WriteLoads(cellBuilder);
                // Applied after all rows exist; the indices name the column positions that close
                // the element/load case group and the Top group, so they must move if columns are
                // inserted before them.
                cellBuilder.ApplyColumnStyle(DocumentStyles.GroupSeparatorColumns, new int[] {1, 5});
            }
        }

        private void WriteHeaders(TableWriter cellBuilder)
        {
            // Positions (Y) use the structure dimension unit and the load components use the force
            // per area unit, in both the symbol row and the values.
            string forceUnitSymbol = UnitsMetadata.ForcesForcePerAreaSymbol.Symbol;
            string dimensionUnitSymbol = UnitsMetadata.DimensionStructureSymbol.Symbol;

            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);

            cellBuilder.AddCells(
                Strings.StringElement,
                Strings.StringLoadCase);

            // Element and load case take two cells; each spanning cell covers four, so the first
            // header row fills 2 + 4 + 4 = 10 columns.
            cellBuilder.WriteSpanningCell(4, ParagraphAlignment.Center, Strings.StringTop);
            cellBuilder.WriteSpanningCell(4, ParagraphAlignment.Center, Strings.StringBottom);

            // Blank under element and load case, then the Y, Wx, Wy, Wz names repeated under Top
            // and under Bottom.
            cellBuilder.AddCells(
                string.Empty,
                string.Empty,
                Strings.StringY,
                Strings.StringWx,
                Strings.StringWy,
                Strings.StringWz,
                Strings.StringY,
                Strings.StringWx,
                Strings.StringWy,
                Strings.StringWz);

            // Unit row in the same column order as the names above it.
            cellBuilder.AddCells(
                string.Empty,
                string.Empty,
                dimensionUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol,
                dimensionUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol);
        }

        private void WriteLoads(TableWriter cellBuilder)
        {
            // Only elements with at least one linear area load are listed, so an element with none
            // gets no id row.
            foreach (MeshElement meshElement in Model.Results.OriginalAnalyticalModel.GetSortedElements()
                .Where(a => a.ModelShape.Assignments.LinearAreaLoadAssignments.Any()).ToList())
            {
                // Reset before the range check, so an element skipped by the range does not carry
                // state into the next one.
                isFirstLoadRow = true;

                if (IsInPlateRange(cellBuilder, meshElement.Id))
                {
                    string id = meshElement.Id.ToString();
                    // The id fills the first cell of the first load row; WriteLoad then adds the
                    // nine value cells. Example: element 12 with loads LC1 and LC2 gives rows "12,
                    // LC1, …" and ", LC2, …".
                    cellBuilder.AddCell(id);

                    foreach (LinearAreaLoadAssignment loadAssignment in meshElement.ModelShape.Assignments
                        .LinearAreaLoadAssignments)
                    {
                        WriteLoad(loadAssignment, cellBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the nine values of one linear area load and appends them, preceded by a blank
        /// cell unless this is the element's first load.
        /// </summary>
        private void WriteLoad(LinearAreaLoadAssignment assignment, TableWriter cellBuilder)
        {
            IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForcePerAreaFormatter;

            string loadCase = TrimText(assignment.LoadCase);
            string topY = dimensionFormatter.CreateDisplayValue(assignment.TopY);
            string topWx = forceFormatter.CreateDisplayValue(assignment.TopWx);
            string topWy = forceFormatter.CreateDisplayValue(assignment.TopWy);
            string topWz = forceFormatter.CreateDisplayValue(assignment.TopWz);
            string bottomY = dimensionFormatter.CreateDisplayValue(assignment.BottomY);
            string bottomWx = forceFormatter.CreateDisplayValue(assignment.BottomWx);
            string bottomWy = forceFormatter.CreateDisplayValue(assignment.BottomWy);
            string bottomWz = forceFormatter.CreateDisplayValue(assignment.BottomWz);

            // For a second or later load the blank cell sits in the element column, replacing the
            // id written only once.
            CellFormatting.AddCellIf(cellBuilder, !isFirstLoadRow, string.Empty);

            // Nine cells: with the id or blank cell this completes a ten-column row.
            cellBuilder.AddCells(loadCase, topY, topWx, topWy, topWz, bottomY, bottomWx, bottomWy, bottomWz);

            // Cleared after the first load, so every following load of the same element gets the
            // blank lead cell.
            isFirstLoadRow = false;
        }
    }

    // uniforms areal loads
    internal sealed class LoadedUniformAreaLoadsTable : WallTableBase
    {
        /// <summary>
        /// Same role as in the linear table: marks whether the next load is the first for the
        /// current element.
        /// </summary>
        private bool isFirstLoadRow = true;

        public LoadedUniformAreaLoadsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            // Five columns: element, load case, Wx, Wy, Wz.
            ColumnWidths columnWidths = new ColumnWidths(new double[] {6.0, 4.0, 6.0, 6.0, 6.0});

            // The 2 equals the name row and unit row written by WriteHeaders.
            using (TableWriter cellBuilder = tableBuilder.StartTable(2, columnWidths.ToArray()))
            {
                // write headers
                WriteHeaders(cellBuilder);
                // iterate plate elements and print defined area loads
                WriteLoads(cellBuilder);
                // Column position 1 closes the element and load case group ahead of the three load
                // components.
                cellBuilder.ApplyColumnStyle(DocumentStyles.GroupSeparatorColumns, new int[] {1});
                // Set after the rows are written, narrowing this five-column table to 48.25
                // percent.
                TableLayout.SetWidthPercent(cellBuilder, 48.25f);
            }
        }

        private void WriteHeaders(TableWriter cellBuilder)
        {
            string forceUnitSymbol = UnitsMetadata.ForcesForcePerAreaSymbol.Symbol;

            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);

            cellBuilder.AddCells(
                Strings.StringElement,
                Strings.StringLoadCase,
                Strings.StringWx,
                Strings.StringWy,
                Strings.StringWz);

            // Unit row: blank under element and load case, force per area symbol under each
            // component.
            cellBuilder.AddCells(
                string.Empty,
                string.Empty,
                forceUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol);
        }

        private void WriteLoads(TableWriter cellBuilder)
        {
            // Only elements with at least one uniform area load appear.
            foreach (MeshElement meshElement in Model.Results.OriginalAnalyticalModel.GetSortedElements()
                .Where(a => a.ModelShape.Assignments.UniformAreaLoadAssignments.Any()).ToList())
            {
                // Reset for each element before the range check, as in the linear table.
                isFirstLoadRow = true;

                if (IsInPlateRange(cellBuilder, meshElement.Id))
                {
                    string id = meshElement.Id.ToString();
                    cellBuilder.AddCell(id);

                    foreach (UniformAreaLoadAssignment areaLoadAssignment in meshElement.ModelShape.Assignments
                        .UniformAreaLoadAssignments)
                    {
                        WriteLoad(areaLoadAssignment, cellBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the load case and three force-per-area components of one uniform area load,
        /// preceded by a blank element cell after the first load.
        /// </summary>
        private void WriteLoad(UniformAreaLoadAssignment assignment, TableWriter cellBuilder)
        {
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForcePerAreaFormatter;
            string loadCase = TrimText(assignment.LoadCase);
            string wx = forceFormatter.CreateDisplayValue(assignment.Wx);
            string wy = forceFormatter.CreateDisplayValue(assignment.Wy);
            string wz = forceFormatter.CreateDisplayValue(assignment.Wz);

            // The blank cell keeps the load case in the second column for later loads of the same
            // element.
            CellFormatting.AddCellIf(cellBuilder, !isFirstLoadRow, string.Empty);

            cellBuilder.AddCells(loadCase, wx, wy, wz);

            // Every later load of this element starts with a blank cell.
            isFirstLoadRow = false;
        }
    }
}
