/*
 * Writes one report table for the grid lines of a single orientation, chosen in the constructor.
 * The table has a header row, a row of unit symbols, then one row per matching line sorted by
 * location. IsVisible lets the table be skipped when no line of that orientation exists.
 */
using System.Linq;
using Aspose.Words;
using ReportFramework;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using Pagination;

namespace GridLineTables
{
    /// <summary>
    /// Report table of the vertical or the horizontal grid lines, in the order of their location.
    /// </summary>
    internal sealed class GridLineTable : WallTableBase
    {
        /// <summary>
        /// True selects horizontal lines, whose location is a Y coordinate; false selects vertical
        /// lines, whose location is an X coordinate.
        /// </summary>
        private readonly bool isHorizontal;

        public GridLineTable(WallReportingModel model, bool isHorizontal)
            : base(model)
        {
            this.isHorizontal = isHorizontal;
        }

        public override bool IsVisible()
        {
            return Model.Input.GridLines.Any(g => g.IsHorizontal == isHorizontal);
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            using (TableWriter table = builder.StartTable(2, new ColumnWidths(4, 4, 4).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 50f);
                string symbol = UnitsMetadata.DimensionStructureSymbol.Symbol;
                table.SetColumnsAlignment(ParagraphAlignment.Right);
                // The first call right-aligns every column, then this call sets column 0, the
                // labels, back to left.
                table.SetColumnsAlignment(ParagraphAlignment.Left, 0);
                table.WriteRow(Strings.StringLabel, isHorizontal ? Strings.StringCoordinate_Y : Strings.StringCoordinate_X, "Spacing");
                // The second header row puts the length unit symbol over both value columns and
                // leaves the label column blank.
                table.WriteRow(string.Empty, symbol, symbol);
                var formatter = UnitsMetadata.DimensionStructureFormatter;
                foreach (var line in Model.Input.GridLines.Where(g => g.IsHorizontal == isHorizontal).OrderBy(g => g.Location))
                {
                    table.WriteRow(TruncateLabelText(line.Label), formatter.CreateDisplayValue(line.Location), formatter.CreateDisplayValue(line.Spacing));
                }
            }
        }
    }
}
