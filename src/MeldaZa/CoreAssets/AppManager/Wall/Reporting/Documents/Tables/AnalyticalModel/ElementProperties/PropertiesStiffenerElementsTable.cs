/*
 * Builds the stiffener element properties table, with the same seven-column shape as the plate
 * properties table: one header row, then one row for each stiffener mesh element that passes
 * IsInStiffenerRange. Each row takes the stiffener label from the element's linear object
 * assignments, finds the matching stiffener definition and shows its concrete, reinforcement,
 * design criteria and cracking coefficient labels. The last column says whether the stiffener
 * carries any uniform line load. WriteTable applies the layout and writes the headers before the
 * data, inside one using block that disposes the writer.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementProperties
{
    using Aspose.Words;
    using Pagination;
    using ReportFramework;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using Formatting;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class PropertiesStiffenerElementsTable : WallTableBase
    {
        public PropertiesStiffenerElementsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            // One width for each of the seven cells written per header and data row.
            ColumnWidths columnWidths = new ColumnWidths(new double[] {2.5, 3.0, 3.0, 3.0, 3.0, 3.0, 2.0});

            // The 1 equals the one header row written by WriteHeaders.
            using (TableWriter cellBuilder = tableBuilder.StartTable(1, columnWidths.ToArray()))
            {
                TableLayout.ApplyStandardLayout(cellBuilder);
                // write headers
                WriteHeaders(cellBuilder);
                // write data
                WriteData(cellBuilder);
            }
        }

        private void WriteHeaders(TableWriter cellBuilder)
        {
            // Set once before the header cells; WriteData adds no alignment of its own.
            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);

            cellBuilder.AddCells(
                Strings.StringElement,
                Strings.StringStiffener,
                Strings.StringConcrete,
                Strings.StringReinforcement,
                Strings.StringDesignCriteria,
                Strings.StringCrackingCoeff,
                Strings.StringLoadedQuestion);
        }

        private void WriteData(TableWriter cellBuilder)
        {
            // ToDictionary throws on a duplicate or null stiffener label, so the whole table fails
            // if two definitions share a label.
            Dictionary<string, StiffenerDefinition> stiffenersDefinitions = Model.Input
                .StiffenerDefinitions.ToDictionary(a => a.Label);

            // Unlike the plate table, the list is used as the analytical model holds it, with no
            // sorting, so rows follow the list order.
            List<MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.LinearMeshElement> stiffenerElements = Model.Results.OriginalAnalyticalModel.StiffenerElements;
            // Merged-element writers get medium truncation for the stiffener label, others get
            // name truncation; the cast gives the ?: expression a delegate type.
            System.Func<string, string> formatter = CellKindExtensions.IsMergedElement(cellBuilder) ? TruncateMediumText : (System.Func<string, string>) TruncateNameText;

            foreach (MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.LinearMeshElement stiffenerElement in stiffenerElements)
            {
                // Stiffeners outside the range get no row at all.
                if (IsInStiffenerRange(cellBuilder, stiffenerElement.Id))
                {
                    // The key is the stiffener label from the element's linear object, the same
                    // Label property the dictionary was built on.
                    StiffenerDefinition stiffenerDefinition =
                        stiffenersDefinitions.GetValue(stiffenerElement.LinearObject.Assignments.StiffenerLabel);

                    string id = stiffenerElement.Id.ToString();
                    // Only this column depends on the formatter chosen above; the definition
                    // labels below always use medium truncation.
                    string stiffenerLabel =
                        formatter(stiffenerElement.LinearObject.Assignments.StiffenerLabel);
                    string concreteLabel = TruncateMediumText(stiffenerDefinition.ConcreteLabel);
                    string reinforcementLabel = TruncateMediumText(stiffenerDefinition.ReinforcementLabel);
                    string designCriteriaLabel = TruncateMediumText(stiffenerDefinition.DesignCriteriaLabel);
                    string crackingCoefficients = TruncateMediumText(stiffenerDefinition.CrackingCoefficientsLabel);
                    string loaded =
                        GetLoadedText(stiffenerElement.LinearObject.Assignments);

                    cellBuilder.AddCells(
                        id,
                        stiffenerLabel,
                        concreteLabel,
                        reinforcementLabel,
                        designCriteriaLabel,
                        crackingCoefficients,
                        loaded);
                }
            }
        }

        /// <summary>
        /// Only uniform line loads count, the one load kind the stiffener loads table lists; an
        /// element with none reads No.
        /// </summary>
        private string GetLoadedText(ILinearObjectAssignments stiffenerAssignments)
        {
            return stiffenerAssignments.UniformLineLoads.Any()
                ? Strings.StringYes
                : Strings.StringNo;
        }
    }
}
