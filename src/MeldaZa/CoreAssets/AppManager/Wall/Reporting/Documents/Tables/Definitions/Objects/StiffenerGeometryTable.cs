/*
 * Renders the geometry of each stiffener definition as an eight-column table: label, width or
 * diameter, depth, flange projection, and the left and right flange widths and thicknesses. The
 * header layout depends on the kind of builder. One branch puts the symbols into the column
 * titles, while the other splits them into a title row and a row of parenthesized suffixes. Both
 * branches end with a units row. GetAffectedItems adds a note only when some stiffener has a round
 * section, because the width column then holds the diameter.
 */
using ReportFramework;
using Formatting;
using Pagination;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using System.Collections.Generic;
using System.Linq;
using DataSource = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.StiffenerDefinition;
using ParagraphAlignment = Aspose.Words.ParagraphAlignment;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Objects
{
    internal sealed class StiffenerGeometryTable : WallTableBase {
        public StiffenerGeometryTable(WallReportingModel model)
            : base(model) {
        }

        #region Methods

        public override void WriteTable(DocumentBuilder2 builder) {
            var widths = new[] { 1d, 1, 1, 1, 1, 1, 1, 1 };
            var widthAbsolutes = new ColumnWidths(widths).ToAbsolutes();
            // The count matches the header rows WriteHeader writes: two (titles and units) in its
            // styled, image or span branch, and three (titles, suffixes and units) otherwise.
            var columns = CellKindExtensions.IsStyledOrImageCell(builder) || CellKindExtensions.IsSpanCell(builder) ? 2 : 3;
            using var table = builder.StartTable(columns, widthAbsolutes);

            TableLayout.WriteLastRepeating(table);
            WriteHeader(table);
            WriteData(table);
        }
        public override IEnumerable<string> GetAffectedItems() {
            var notes = new List<string>();
            if (Model.Input.StiffenerDefinitions.Any(x => x.SectionType == StiffenerSectionType.Round))
                notes.Add(Strings.StringNoteForCircularSectionWebWidthRepresentsTheSectionDiameter);

            // The list is empty when no stiffener has a round section.
            return notes;
        }
        private void WriteHeader(TableWriter builder) {
            // Alignment is set before any header cell is added.
            builder.SetParagraphAlignment(ParagraphAlignment.Right);

            if (CellKindExtensions.IsStyledOrImageElement(builder) || CellKindExtensions.IsSpanElement(builder)) {
                builder.AddCells(Strings.StringLabel,
                    Strings.StringWidthDiaB,
                    Strings.StringDepthD,
                    Strings.StringFlangeProjection,
                    Strings.StringFlangeWl,
                    Strings.StringFlangeTl,
                    Strings.StringFlangeWr,
                    Strings.StringFlangeTr);
            }
            else {
                builder.AddCells(Strings.StringLabel,
                    Strings.StringWidthDia,
                    Strings.StringDepth,
                    Strings.StringFlangeProjection,
                    Strings.StringFlange,
                    Strings.StringFlange,
                    Strings.StringFlange,
                    Strings.StringFlange);
                // This second row is blank under the first four columns and carries the flange
                // symbol suffixes under the four flange columns, which all share the same title in
                // the row above.
                builder.AddCells(string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    "(Wl)",
                    "(Tl)",
                    "(Wr)",
                    "(Tr)");
            }

            // The units row is shared by both branches: it puts the dimension unit symbol over
            // every column that WriteData formats with the dimension formatter, and leaves the
            // label and flange projection columns blank.
            builder.AddCells(string.Empty,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                string.Empty,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                UnitsMetadata.DimensionSectionSymbol.Symbol,
                UnitsMetadata.DimensionSectionSymbol.Symbol);
        }
        private void WriteData(TableWriter builder) {
            var dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;
            // Cells are added in header order, eight per stiffener, so each row lines up with the
            // eight column weights.
            foreach (var stiffener in Model.Input.StiffenerDefinitions) {
                builder.AddCell(TruncateWideText(stiffener.Label));
                builder.AddCell(dimensionFormatter.CreateDisplayValue(stiffener.DimensionB));
                // A round section has no separate depth, so the depth cell shows "---"; its
                // DimensionB value appears in the width column as the diameter.
                builder.AddCell(stiffener.SectionType == StiffenerSectionType.Round
                    ? "---"
                    : dimensionFormatter.CreateDisplayValue(stiffener.DimensionD));
                builder.AddCell(EnumHelpers.GetFlangeProjectionLabel(stiffener.FlangeProjection));
                builder.AddCell(dimensionFormatter.CreateDisplayValue(stiffener.FlangeWidthLeft));
                builder.AddCell(dimensionFormatter.CreateDisplayValue(stiffener.FlangeThicknessLeft));
                builder.AddCell(dimensionFormatter.CreateDisplayValue(stiffener.FlangeWidthRight));
                builder.AddCell(dimensionFormatter.CreateDisplayValue(stiffener.FlangeThicknessRight));
            }
        }

        #endregion
    }
}
