/*
 * Lists every plate definition in a seven-column table with a title row, a units row and one row
 * per plate. Each row shows the thickness, the labels of the plate's concrete, reinforcement,
 * design criteria and cracking coefficients, and whether the plate is in use.
 */
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using DataSource = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.PlateDefinition;
using ParagraphAlignment = Aspose.Words.ParagraphAlignment;

namespace WallTables
{
    internal sealed class PlateTable : WallTableBase {
        public PlateTable(WallReportingModel model)
            : base(model) {
        }

        #region Methods

        public override void WriteTable(DocumentBuilder2 builder) {
            // The weights total 26: the label column gets 5 of them, and the thickness and used
            // columns get 3 each.
            var widths = new[] { 5d, 3, 3, 4, 4, 4, 3 };
            var widthAbsolutes = new ColumnWidths(widths).ToAbsolutes();
            // The 2 matches the two header rows that WriteHeader writes.
            using var table = builder.StartTable(2, widthAbsolutes);

            TableLayout.WriteLastRepeating(table);
            WriteHeader(table);
            WriteData(table);
        }
        private void WriteHeader(TableWriter builder) {
            builder.SetParagraphAlignment(ParagraphAlignment.Right);

            builder.AddCells(Strings.StringLabel,
                Strings.StringThickness,
                Strings.StringConcrete,
                Strings.StringReinforcement,
                Strings.StringDesignCriteria,
                Strings.StringCrackingCoeffDot,
                Strings.StringUsed);

            // Only the thickness column carries a unit symbol; the other columns hold text labels
            // or a yes/no flag.
            builder.AddCells(string.Empty,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty);
        }
        private void WriteData(TableWriter builder) {
            var thicknessFormatter = Model.UnitsMetadata.DimensionSectionFormatter;
            foreach (var plate in Model.Input.PlateDefinitions) {
                // Plate labels use the name truncation, while the four definition labels use the
                // medium one.
                builder.AddCell(TruncateNameText(plate.Label));
                builder.AddCell(thicknessFormatter.CreateDisplayValue(plate.Thickness));
                builder.AddCell(TruncateMediumText(plate.ConcreteLabel));
                builder.AddCell(TruncateMediumText(plate.ReinforcementLabel));
                builder.AddCell(TruncateMediumText(plate.DesignCriteriaLabel));
                builder.AddCell(TruncateMediumText(plate.CrackingCoefficientsLabel));
                // The used flag comes from looking up the plate's label in the assigned plate
                // definitions, so plates that share a label always get the same answer.
                builder.AddCell(YesNoText(Model.AssignedDefinitions.Plates, plate.Label));
            }
        }

        #endregion
    }
}
