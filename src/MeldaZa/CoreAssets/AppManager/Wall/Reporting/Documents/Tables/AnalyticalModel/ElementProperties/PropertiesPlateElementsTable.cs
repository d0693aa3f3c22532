/*
 * Builds the plate element properties table: one header row of seven column titles, then one row
 * for each plate mesh element that passes IsInPlateRange for the current writer. Each row finds
 * the element's plate definition by its plate label and shows that definition's concrete,
 * reinforcement, design criteria and cracking coefficient labels, plus whether the plate carries
 * any area load. WriteTable applies the layout, then the headers, then the data, all inside one
 * using block, so the writer is disposed only after every row is added.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementProperties
{
    using Aspose.Words;
    using Pagination;
    using ReportFramework;
    using Formatting;
    using System.Collections.Generic;
    using System.Linq;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;

    internal sealed class PropertiesPlateElementsTable : WallTableBase
    {
        public PropertiesPlateElementsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            // Seven widths, one per column; adding a column means adding a width here and a cell
            // to both AddCells calls.
            ColumnWidths columnWidths = new ColumnWidths(new double[] {2.5, 3.0, 3.0, 3.0, 3.0, 3.0, 2.0});

            // The 1 matches the single header row WriteHeaders writes; the load tables pass 2 or 3
            // to match their own header row counts.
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
            // Alignment is set only here, before any cell is added; WriteData sets none of its
            // own.
            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);

            cellBuilder.AddCells(
                Strings.StringElement,
                Strings.StringPlate,
                Strings.StringConcrete,
                Strings.StringReinforcement,
                Strings.StringDesignCriteria,
                Strings.StringCrackingCoeff,
                Strings.StringLoadedQuestion);
        }

        private void WriteData(TableWriter cellBuilder)
        {
            // ToDictionary throws if two plate definitions share a label or a label is null, so
            // plate labels must be unique for the table to be written.
            Dictionary<string, PlateDefinition> plateDefinitionDictionary = Model.Input
                .PlateDefinitions.ToDictionary(a => a.Label);

            // Rows come out in the order GetSortedElements gives; the range check below filters
            // them but does not reorder them.
            List<MeshElement> plateElements = Model.Results.OriginalAnalyticalModel.GetSortedElements().ToList();
            // The plate label gets medium truncation when IsMergedElement holds for this writer
            // and name truncation otherwise; the cast on one branch gives the ?: expression a
            // delegate type the other method group converts to. The other label columns always use
            // medium truncation.
            System.Func<string, string> formatter = CellKindExtensions.IsMergedElement(cellBuilder) ? TruncateMediumText : (System.Func<string, string>) TruncateNameText;

            foreach (MeshElement meshElement in plateElements)
            {
                // Elements outside the range are skipped entirely, so no row and not even an id is
                // written for them.
                if (IsInPlateRange(cellBuilder, meshElement.Id))
                {
                    // Keyed by the same plate label the element shows in its own column, so both
                    // columns describe one definition.
                    PlateDefinition plateDefinition =
                        plateDefinitionDictionary.GetValue(meshElement.ModelShape.Assignments.PlateLabel);

                    string id = meshElement.Id.ToString();
                    string plateLabel = formatter(meshElement.ModelShape.Assignments.PlateLabel);
                    string concreteLabel = TruncateMediumText(plateDefinition.ConcreteLabel);
                    string reinforcementLabel = TruncateMediumText(plateDefinition.ReinforcementLabel);
                    string designCriteriaLabel = TruncateMediumText(plateDefinition.DesignCriteriaLabel);
                    string crackingCoefficients = TruncateMediumText(plateDefinition.CrackingCoefficientsLabel);
                    string loaded = GetLoadedText(meshElement.ModelShape.Assignments);

                    cellBuilder.AddCells(
                        id,
                        plateLabel,
                        concreteLabel,
                        reinforcementLabel,
                        designCriteriaLabel,
                        crackingCoefficients,
                        loaded);
                }
            }
        }

        /// <summary>
        /// Yes when the plate has at least one uniform or at least one linear area load assignment,
        /// the two kinds listed by the loaded area load tables; No only when both collections are
        /// empty.
        /// </summary>
        private string GetLoadedText(PlateAssignments plateAssignments)
        {
            return plateAssignments.UniformAreaLoadAssignments.Any()
                || plateAssignments.LinearAreaLoadAssignments.Any()
                ? Strings.StringYes
                : Strings.StringNo;
        }
    }
}
