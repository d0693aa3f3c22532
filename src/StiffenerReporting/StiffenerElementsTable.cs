/*
 * Writes the stiffener element table of the wall report. WriteTable opens a five-column table and
 * adds a label row and a unit row. It then adds one row per stiffener of the original analytical
 * model that IsInStiffenerRange accepts, giving its end joints, a direction text and its length,
 * before applying the table layout.
 */
using System.Linq;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace StiffenerReporting
{
    internal sealed class StiffenerElementsTable : WallTableBase
    {
        public StiffenerElementsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            var width = new ColumnWidths(new double[] { 4, 3, 3, 4, 4 });
            using (var table = document.AddTable(columnWidths: width.ToArray()))
            {
                AddHeader(table);
                AddContent(table);

                TableLayout.ApplyLayout(table, 60f);
            }
        }

        private void AddHeader(TableWriter table)
        {
            var dimensionUnit = UnitsMetadata.DimensionStructureSymbol.Symbol;
            var labels = new[]
            {
                Strings.StringElement, Strings.StringI, Strings.StringJ, Strings.StringDirection, Strings.StringLength
            };
            // Only the length column carries a unit symbol; the others stay blank.
            var units = new[] { string.Empty, string.Empty, string.Empty, string.Empty, dimensionUnit };

            table.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
            table.AddRowWithContent(contents: labels);
            table.AddRowWithContent(contents: units);
        }

        private void AddContent(TableWriter table)
        {
            var dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;

            var stiffeners = Model.Results.OriginalAnalyticalModel.StiffenerElements;
            // Stiffeners are written in the order the model stores them.
            foreach (var stiff in stiffeners)
            {
                if (IsInStiffenerRange(table, stiff.Id))
                {
                    var stiffNo = stiff.Id.ToString();
                    var i = stiff.StartJoint.JointId.ToString();
                    var j = stiff.EndJoint.JointId.ToString();
                    var direction = GetLinearObjectDirectionText(stiff.LinearObject);
                    // Length is the straight-line distance between the start and end joint
                    // locations, formatted in structure dimension units.
                    var length = dimensionFormatter.CreateDisplayValue(stiff.StartJoint.Location.DistanceTo(stiff.EndJoint.Location));

                    table.AddRowWithContent(stiffNo, i, j, direction, length);
                }
            }
        }

        /// <summary>
        /// Horizontal is tested before vertical, so an object that satisfies both checks reads as
        /// horizontal; one that satisfies neither gets an empty string.
        /// </summary>
        private string GetLinearObjectDirectionText(ILinearObject linearObject)
        {
            if (DefinitionsHelper.IsHorizontal(linearObject))
            {
                return Strings.StringHorizontal;
            }

            if (DefinitionsHelper.IsVertical(linearObject))
            {
                return Strings.StringVertical;
            }

            return string.Empty;
        }
    }
}
