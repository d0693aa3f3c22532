/*
 * Lists each stiffener definition with its section type, its concrete, reinforcement, design
 * criteria and cracking coefficient labels, and a used flag, all under a single title row. No
 * units row is written because none of the seven columns holds a measured dimension.
 */
using ReportFramework;
using Formatting;
using Pagination;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using DataSource = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.StiffenerDefinition;
using ParagraphAlignment = Aspose.Words.ParagraphAlignment;

namespace WallTables
{
    internal sealed class StiffenerTable : WallTableBase {
        public StiffenerTable(WallReportingModel model)
            : base(model) {
        }

        #region Methods

        public override void WriteTable(DocumentBuilder2 builder) {
            var widths = new[] { 1d, 1, 1, 1, 1, 1, 1 };
            var widthAbsolutes = new ColumnWidths(widths).ToAbsolutes();
            // The 1 matches the single title row; no units row follows it.
            using var table = builder.StartTable(1, widthAbsolutes);

            TableLayout.WriteLastRepeating(table);
            WriteHeader(table);
            WriteData(table);
        }
        private void WriteHeader(TableWriter builder) {
            builder.SetParagraphAlignment(ParagraphAlignment.Right);
            builder.AddCells(Strings.StringLabel,
                Strings.StringSectionType,
                Strings.StringConcrete,
                Strings.StringReinforcement,
                Strings.StringDesignCriteria,
                Strings.StringCrackingCoeffDot,
                Strings.StringUsed);
        }
        private void WriteData(TableWriter builder) {
            // The truncation is chosen once, before the loop: merged-element builders get the
            // medium truncation for labels and all other builders get the name truncation, so
            // every row in one table is cut the same way.
            var labelFunction = CellKindExtensions.IsMergedElement(builder)
                ? (System.Func<string,string>)TruncateMediumText
                : (System.Func<string,string>)WallTableBase.TruncateNameText;
            foreach (var stiffener in Model.Input.StiffenerDefinitions) {
                builder.AddCell(labelFunction(stiffener.Label));
                builder.AddCell(EnumHelpers.GetSectionTypeLabel(stiffener.SectionType));
                builder.AddCell(TruncateMediumText(stiffener.ConcreteLabel));
                builder.AddCell(TruncateMediumText(stiffener.ReinforcementLabel));
                builder.AddCell(TruncateMediumText(stiffener.DesignCriteriaLabel));
                builder.AddCell(TruncateMediumText(stiffener.CrackingCoefficientsLabel));
                // Usage is found by label in the assigned stiffener definitions, so a stiffener
                // counts as used whenever its label appears there.
                builder.AddCell(YesNoText(Model.AssignedDefinitions.Stiffeners, stiffener.Label));
            }
        }

        #endregion
    }
}
