/*
 * Renders the load case definitions as a four-column table and supplies one note about self weight
 * under case A. WriteTable writes a single header row, then one row per definition in
 * Model.Input.LoadCaseDefinitions order. The last column of each row comes from IsLoadDefined,
 * which scans node, plate and linear object load assignments for a matching case name.
 * GetAffectedItems reads only the first definition to choose between the two self-weight note
 * texts.
 */
using ReportFramework;
using Pagination;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System.Collections.Generic;
using System.Linq;
using DataSource = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.LoadCaseDefinition;

namespace LoadCaseTables
{
    internal sealed class LoadCaseTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase {
        public LoadCaseTable(WallReportingModel model)
            : base(model) {
        }

        #region Methods

        public override void WriteTable(DocumentBuilder2 builder) {
            // Four equal weights, so every column gets the same width after conversion to
            // absolutes.
            var widths = new ColumnWidths(new[] { 1d, 1, 1, 1 }).ToAbsolutes();
            // The 1 passed here matches the single header row that WriteHeader writes.
            using var table = builder.StartTable(1, widths);

            WriteHeader(table);
            WriteData(table);
            TableLayout.EndRowKeepTogether(table, 50f);
        }

        public override IEnumerable<string> GetAffectedItems() {
            // The Count check avoids indexing an empty list, and a null first entry yields null;
            // both cases fall through ?? to false, so an empty list produces the not-included
            // note.
            var isSelfWeightIncludedUnderCaseA
                = (Model.Input.LoadCaseDefinitions.Count > 0 ? Model.Input.LoadCaseDefinitions[0]?.IsSelfWeightIncluded : false) ?? false;
            return new[] {
                    Strings.StringNote_UPPER_Colon
                    + (isSelfWeightIncludedUnderCaseA ? Strings.StringSelfWeightIsIncludedUnderCaseA.DisplayName() : Strings.StringSelfWeightIsNotIncludedUnderCaseA.DisplayName())
                };
        }

        private void WriteHeader(TableWriter builder) {
            builder.AddCell(Strings.StringCase);
            builder.AddCell(Strings.StringType);
            builder.AddCell(Strings.StringCaseLabel);
            builder.AddCells(Strings.StringLoadDefined + "?");
        }

        private void WriteData(TableWriter builder) {
            foreach (var loadCase in Model.Input.LoadCaseDefinitions) {
                // Truncation happens before the emptiness test, so a null or empty label is shown
                // as a dash.
                var label = TruncateWideText(loadCase.Label);
                builder.AddCell(loadCase.Case);
                builder.AddCell(EnumHelpers.GetLoadCaseTypeLabel(loadCase.LoadCaseType));
                builder.AddCell(string.IsNullOrEmpty(label) ? "-" : label);
                CellFormatting.AddCellYesOrNo(builder, IsLoadDefined(loadCase.Case), Strings.StringYes, Strings.StringNo);
            }
        }

        /// <summary>
        /// Case names are compared with ordinal, case-sensitive equality, so "a" does not match
        /// "A". Example: case "A" with no assigned loads still reports yes when its own definition
        /// includes self weight and the model has at least one plate. Any other case needs an
        /// actual point, area or line load assignment.
        /// </summary>
        private bool IsLoadDefined(string loadCase) {
            var isSelfWeightLoadCase = string.Equals(loadCase, "A");
            var isSelfWeightIncluded = Model.Input.LoadCaseDefinitions.FirstOrDefault(x => string.Equals(x.Case, loadCase))?.IsSelfWeightIncluded ?? false;

            var isNodalLoaded = Model.Input.Nodes.Any(x => x.Assignments.PointLoads.Any(y => string.Equals(y.LoadCase, loadCase)));
            var isPlateLoaded = Model.Input.Plates.Any(x => x.Assignments.LinearAreaLoadAssignments.Any(y => string.Equals(y.LoadCase, loadCase)))
                             || Model.Input.Plates.Any(x => x.Assignments.UniformAreaLoadAssignments.Any(y => string.Equals(y.LoadCase, loadCase)));
            var isLinearLoaded = Model.Input.LinearObjects.Any(x => x.Assignments.UniformLineLoads.Any(y => string.Equals(y.LoadCase, loadCase)));

            return isNodalLoaded
                    || isPlateLoaded
                    || isLinearLoaded
                    || (isSelfWeightLoadCase && isSelfWeightIncluded && Model.Input.Plates.Any());
        }

        #endregion
    }
}
