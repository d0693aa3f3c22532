/*
 * Writes a five-column report table with one row per node: its identifier, its X and Y position in
 * structure dimension units, and the labels of its rigid and spring supports. WriteTable prints
 * two header rows, titles then units, and PrintBody adds the node rows.
 */
using Aspose.Words;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace NodeSupportTables
{
    internal sealed class NodeSupportTable : WallTableBase
    {
        public NodeSupportTable(WallReportingModel model)
            : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            // Five widths, matching the five cells written in every header and body row.
            var columnWidthPercentages = new[] { 5d, 6, 6, 8, 8 };
            var ratios = new ColumnWidths(columnWidthPercentages);

            using (var table = document.InsertReportTable(2, ratios.GetRatios()))
            {
                this.PrintHeader(table);
                this.PrintBody(table);
                table.SetColumnWidth(70);
            }
        }

        private void PrintHeader(TableWriter table)
        {
            string unitSign = UnitsMetadata.DimensionStructureSymbol.Symbol;

            table.BeginRow(ParagraphAlignment.Right);
            table.AddRow(Strings.StringId, Strings.StringXCoord, Strings.StringYCoord, Strings.StringRigidSupport, Strings.StringSpringSupport);
            // Only the two coordinate columns carry a unit symbol; the id and label columns are
            // left blank.
            table.AddRow(string.Empty, unitSign, unitSign, string.Empty, string.Empty);
        }

        private void PrintBody(TableWriter table)
        {
            foreach (var node in this.Model.Input.Nodes)
            {
                var nodeName = GetNodeNameFrom(node.Id);

                IUnitValueFormatter formatter = UnitsMetadata.DimensionStructureFormatter;
                var xCoord = formatter.CreateDisplayValue(node.Location.X);
                var yCoord = formatter.CreateDisplayValue(node.Location.Y);
                // Support and spring labels are shortened with TruncateNameText before they are
                // written.
                string support = TruncateNameText(node.Assignments.SupportLabel);
                string spring = TruncateNameText(node.Assignments.SpringLabel);
                table.AddRow(nodeName, xCoord, yCoord, support, spring);
            }
        }

        private static string GetNodeNameFrom(int nodeId)
        {
            // Example: node id 12 gives "N12".
            return string.Format("N{0}", nodeId);
        }
    }
}
