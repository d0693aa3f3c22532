/*
 * Writes the plate element geometry table of the wall report. WriteTable opens an eight-column
 * table and adds a two-row header of labels and units. It then adds one row per plate of the
 * original analytical model that IsInPlateRange accepts, giving its four corner joints, width,
 * height and thickness in the report's units, before applying the table layout.
 */
using System.Collections.Generic;
using System.Linq;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementGeometry
{
    internal sealed class PlateElementsTable : WallTableBase
    {
        public PlateElementsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            // Relative widths, one per column; the last three, holding dimensions, are wider.
            var width = new ColumnWidths(new double[] { 3, 3, 3, 3, 3, 4, 4, 4 });

            using (var table = document.AddTable(columnWidths: width.ToArray()))
            {
                AddHeader(table);
                AddContent(table);

                TableLayout.ApplyLayout(table, 90f);
            }
        }

        private void AddHeader(TableWriter table)
        {
            var dimensionUnit = UnitsMetadata.DimensionStructureSymbol.Symbol;
            var sectionUnit = UnitsMetadata.DimensionSectionSymbol.Symbol;

            table.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
            table.AddRowWithContent(contents: new[]
            {
                Strings.StringElement,
                Strings.StringI,
                Strings.StringJ,
                Strings.StringK,
                Strings.StringL,
                Strings.StringXDashDim,
                Strings.StringYDashDim,
                Strings.StringThickness
            });

            // The second header row puts unit symbols only under the three dimension columns,
            // matching the formatters used in AddContent.
            table.AddRowWithContent(contents: new[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, dimensionUnit, dimensionUnit, sectionUnit });
        }

        private void AddContent(TableWriter table)
        {
            var dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;
            var sectionFormatter = UnitsMetadata.DimensionSectionFormatter;

            // plate labels must match with plate definitions
            var plateDefinitions = Model.Input.PlateDefinitions.ToDictionary(d => d.Label);

            foreach (var plate in Model.Results.OriginalAnalyticalModel.GetSortedElements().ToList())
            {
                if (IsInPlateRange(table, plate.Id))
                {
                    // A null result from the lookup gives a thickness of 0.
                    var thickness = plateDefinitions.GetValue(plate.ModelShape.Assignments.PlateLabel)?.Thickness ?? 0;

                    var plateNo = plate.Id.ToString();
                    var i = plate.BottomLeftJoint.JointId.ToString();
                    var j = plate.BottomRightJoint.JointId.ToString();
                    var k = plate.TopLeftJoint.JointId.ToString();
                    var l = plate.TopRightJoint.JointId.ToString();

                    // Width and height use the structure dimension formatter and thickness the
                    // section formatter, so values line up with the header units.
                    var xDim = dimensionFormatter.CreateDisplayValue(plate.Width);
                    var yDim = dimensionFormatter.CreateDisplayValue(plate.Height);
                    var tDim = sectionFormatter.CreateDisplayValue(thickness);

                    table.AddRowWithContent(plateNo, i, j, k, l, xDim, yDim, tDim);
                }
            }
        }
    }
}
