/*
 * Writes the load combinations report table. It has a header row, then one row per service
 * combination, then one per ultimate combination. Each row gives the label, the type and the
 * factored load cases joined with plus signs. The optional callback runs once the table is closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aspose.Words;
using ReportFramework;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Localizer;
using Pagination;

namespace LoadCaseTables
{
    /// <summary>
    /// Report table of the service then the ultimate load combinations, each with its factored
    /// load cases, for example "1.40 A + 1.70 B".
    /// </summary>
    internal sealed class LoadCombinationTable : WallTableBase
    {
        private readonly bool truncateLabels;
        /// <summary>
        /// May be null, in which case WriteTable skips the call.
        /// </summary>
        private readonly Action refreshApplicabilityIndications;

        public LoadCombinationTable(WallReportingModel model, bool truncateLabels, Action refreshApplicabilityIndications)
            : base(model)
        {
            this.truncateLabels = truncateLabels;
            this.refreshApplicabilityIndications = refreshApplicabilityIndications;
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            using (TableWriter table = builder.StartTable(1, new ColumnWidths(3, 3, 10).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 100f);
                table.SetColumnsAlignment(ParagraphAlignment.Left);
                table.WriteRow(Strings.StringLabel, Strings.StringType, Strings.StringCoefficients);
                // Service rows are written before ultimate rows, so each group stays together in
                // that order.
                WriteRows(table, Model.Input.ServiceLoadCombinations, Strings.StringService);
                WriteRows(table, Model.Input.UltimateLoadCombinations, Strings.StringUltimate);
            }
            // The table is complete, so the renderer can mark the combinations that apply.
            refreshApplicabilityIndications?.Invoke();
        }

        private void WriteRows(TableWriter table, IEnumerable<LoadCombinationDefinition> combinations, string type)
        {
            foreach (LoadCombinationDefinition combination in combinations)
            {
                // With truncateLabels the label goes through TruncateWideText; otherwise it is
                // only trimmed by TrimText.
                string label = truncateLabels ? TruncateWideText(combination.Label) : TrimText(combination.Label);
                // Coefficients are printed with two decimals in the invariant culture. A factor of
                // 1.4 on case A therefore gives "1.40 A" with a point as the separator under any
                // culture. A combination with no coefficients gets an empty cell.
                string factors = string.Join(" + ", combination.LoadCaseCoefficients.Select(c =>
                    c.Coefficient.ToString("0.00", CultureInfo.InvariantCulture) + " " + c.LoadCase));
                table.WriteRow(label, type, factors);
            }
        }
    }
}
