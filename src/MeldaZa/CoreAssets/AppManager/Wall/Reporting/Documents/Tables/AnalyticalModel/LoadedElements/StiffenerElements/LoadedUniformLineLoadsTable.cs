/*
 * Writes the table of uniform line loads assigned to stiffener mesh elements. WriteLoads takes the
 * stiffener elements, in their list order, that carry at least one uniform line load and pass
 * IsInStiffenerRange, writes each element id once, and calls WriteLoad for every load. The
 * isFirstLoadRow field links the two methods: it is reset per element and tells WriteLoad whether
 * to add a blank cell under the id so each later load row stays in its columns.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.LoadedElements.StiffenerElements
{
    using Aspose.Words;
    using Pagination;
    using ReportFramework;
    using Formatting;
    using System.Linq;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.Units.Formatters;

    internal sealed class LoadedUniformLineLoadsTable : WallTableBase
    {
        /// <summary>
        /// True until the current element's first load row is written; WriteLoads resets it per
        /// element.
        /// </summary>
        private bool isFirstLoadRow = true;

        public LoadedUniformLineLoadsTable(WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 tableBuilder)
        {
            // Six widths: element, load case, three force components and eccentricity.
            ColumnWidths columnWidths = new ColumnWidths(new double[] {4.0, 4.0, 6.0, 6.0, 6.0, 6.0});

            // The 2 equals the two header rows, names and unit symbols.
            using (TableWriter cellBuilder = tableBuilder.StartTable(2, columnWidths.ToArray()))
            {
                // write headers
                WriteHeaders(cellBuilder);
                // iterate stiffeners and print defined uniform loads
                WriteLoads(cellBuilder);
                // Set after all rows, making the table 70 percent wide.
                TableLayout.SetWidthPercent(cellBuilder, 70f);
            }
        }

        private void WriteHeaders(TableWriter cellBuilder)
        {
            // Forces use the force per length unit; eccentricity uses the section dimension unit,
            // both here and in WriteLoad.
            string forceUnitSymbol = UnitsMetadata.ForcesForcePerLengthSymbol.Symbol;
            string sectionUnitSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;

            cellBuilder.SetColumnsAlignment(ParagraphAlignment.Right);

            cellBuilder.AddCells(Strings.StringElement,
                Strings.StringLoadCase,
                Strings.StringWx,
                Strings.StringWy,
                Strings.StringWz,
                Strings.StringEcc);

            // Unit row, blank under element and load case.
            cellBuilder.AddCells(string.Empty,
                string.Empty,
                forceUnitSymbol,
                forceUnitSymbol,
                forceUnitSymbol,
                sectionUnitSymbol);
        }

        private void WriteLoads(TableWriter cellBuilder)
        {
            // Stiffeners with no uniform line load are left out, so no empty id row appears.
            foreach (LinearMeshElement stiffenerElement in Model.Results.OriginalAnalyticalModel.StiffenerElements
                .Where(a => a.LinearObject.Assignments.UniformLineLoads.Any()).ToList())
            {
                // Reset before the range check so no element inherits the previous element's
                // state.
                isFirstLoadRow = true;
                if (IsInStiffenerRange(cellBuilder, stiffenerElement.Id))
                {
                    string id = stiffenerElement.Id.ToString();
                    // The id fills the first cell of the first load row; WriteLoad then adds five
                    // cells, making six.
                    cellBuilder.AddCell(id);

                    foreach (IUniformLineLoadAssignment uniformLineLoad in stiffenerElement
                        .LinearObject.Assignments.UniformLineLoads)
                    {
                        WriteLoad(uniformLineLoad, cellBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Formats one load and appends it as five cells, after a blank element cell for all but
        /// the first load of the element.
        /// </summary>
        private void WriteLoad(IUniformLineLoadAssignment lineLoadAssignment, TableWriter cellBuilder)
        {
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForcePerLengthFormatter;
            IUnitValueFormatter sectionFormatter = UnitsMetadata.DimensionSectionFormatter;
            string loadCase = TrimText(lineLoadAssignment.LoadCase);
            string wx = forceFormatter.CreateDisplayValue(lineLoadAssignment.Wx);
            string wy = forceFormatter.CreateDisplayValue(lineLoadAssignment.Wy);
            string wz = forceFormatter.CreateDisplayValue(lineLoadAssignment.Wz);
            // Eccentricity goes through the section formatter, not the force formatter, matching
            // its unit in the header.
            string eccentricity = sectionFormatter.CreateDisplayValue(lineLoadAssignment.Eccentricity);

            // Example: a stiffener with loads LC1 and LC2 gives rows "7, LC1, …" and ", LC2, …";
            // the blank cell here is what moves LC2 into the load case column.
            if (!isFirstLoadRow)
            {
                cellBuilder.AddCell(string.Empty);
            }

            cellBuilder.AddCells(loadCase, wx, wy, wz, eccentricity);

            // Cleared after the first load, so every later load of the same element gets the blank
            // lead cell.
            isFirstLoadRow = false;
        }
    }
}
