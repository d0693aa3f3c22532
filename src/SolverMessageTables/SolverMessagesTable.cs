/*
 * Writes the solver's warnings and errors into the report as a single-column table that spans the
 * full page width, with each message written as one cell. The table is shown only when the engine
 * results hold at least one message.
 */
using System.Linq;
using Aspose.Words;
using ReportFramework;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using Pagination;

namespace SolverMessageTables
{
    /// <summary>
    /// Report table of the warnings and errors the solver wrote, one per row.
    /// </summary>
    internal sealed class SolverMessagesTable : WallTableBase
    {
        public SolverMessagesTable(WallReportingModel model)
            : base(model)
        {
        }

        public override bool IsVisible()
        {
            // The null-conditional chain yields null when Results or EngineResults is missing, and
            // comparing the result with true turns that null into false.
            return Model.Results?.EngineResults?.SolverItems.Any() == true;
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            using (TableWriter table = builder.StartTable(0, new ColumnWidths(1).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 100f);
                table.SetColumnsAlignment(ParagraphAlignment.Left);
                foreach (var message in Model.Results.EngineResults.SolverItems)
                {
                    table.WriteCell(message.Message);
                }
            }
        }
    }
}
