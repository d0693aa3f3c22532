/*
 * Writes a three-column table of meshing information: label, value and unit symbol per row. The
 * first rows show the input solver options for maximum mesh size and circle segments; after a
 * filler, a bold heading row introduces the mesh status of the original analytical model: element
 * count, minimum and maximum element size, and maximum aspect ratio. Every row goes through
 * WriteRow, which sets alignment and boldness for each row itself.
 */
namespace ReportTables
{
    using Aspose.Words;
    using Pagination;
    using ReportFramework;
    using Formatting;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.Units.Formatters;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

    internal sealed class MeshSettingsTable : WallTableBase
    {
        public MeshSettingsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            AnalyticalModel analyticalModel = Model.Results.OriginalAnalyticalModel;
            SolverOptions solverOptions = Model.Input.SolverOptions;
            // The 0 means no header rows: every row is a label and value pair, with widths 110, 50
            // and 20 for label, value and unit.
            using (TableWriter cellBuilder = tableBuilder.StartTable(0, new double[] {110.0, 50.0, 20.0}))
            {
                DocumentStyles.ApplyTableStyle(cellBuilder);
                IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;
                string dimensionSymbol = UnitsMetadata.DimensionStructureSymbol.Symbol;
                WriteRow(cellBuilder, Strings.StringMaxAllowedMeshSize, dimensionFormatter.CreateDisplayValue(solverOptions.MaximumMeshSize), dimensionSymbol);
                // A plain count, so it is written with ToString and no unit symbol.
                WriteRow(cellBuilder, Strings.StringCircleSegments, solverOptions.NumberOfSegmentsInCircle.ToString(), string.Empty);
                // Placed between the solver option rows and the mesh status group.
                cellBuilder.AddFiller();
                // Heading row with only a label, the one call that passes bold as true.
                WriteRow(cellBuilder, Strings.StringMeshStatus, string.Empty, string.Empty, true);
                WriteRow(cellBuilder, Strings.StringNumberOFElements, analyticalModel.NumberOfElements.ToString(), string.Empty);
                // Sizes use the structure dimension formatter and symbol, like the maximum mesh
                // size above.
                WriteRow(cellBuilder, Strings.StringMinimumElementSize, dimensionFormatter.CreateDisplayValue(analyticalModel.MinElementSize.ToString()), dimensionSymbol);
                WriteRow(cellBuilder, Strings.StringMaximumElementSize, dimensionFormatter.CreateDisplayValue(analyticalModel.MaxElementSize.ToString()), dimensionSymbol);
                // The aspect ratio is a pure ratio, so it gets no unit symbol and does not go
                // through the dimension formatter.
                WriteRow(cellBuilder, Strings.StringMaximumAspectRatio, analyticalModel.MaxAspectRatio?.ToString("F2") ?? string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Writes one three-cell row: the label left aligned, the value right aligned, the unit
        /// left aligned.
        /// </summary>
        private void WriteRow(TableWriter cellBuilder, string columnText1, string columnText2, string columnText3, bool bold = false)
        {
            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Left);
            // Set on every call, so the bold heading does not carry over: the next row passes the
            // default false.
            cellBuilder.CurrentStyle.Bold = bold;
            cellBuilder.AddCell(columnText1);
            // Alignment is switched before each cell, so the value column is right aligned and the
            // columns on either side are left aligned.
            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);
            cellBuilder.AddCell(columnText2);
            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Left);
            cellBuilder.AddCell(columnText3);
        }
    }
}
