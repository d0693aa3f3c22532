/*
 * Writes a table for a single load combination that lists the resultant forces at wall
 * cross-sections cut at the horizontal analytical lines. Its nine columns form three groups of
 * three: section position, in-plane forces and out-of-plane forces. The header has three rows:
 * spanning group titles, column headings and units. The data rows keep the order of the cached
 * cross-sectional forces that match the combination. Each row is labelled with its one-based line
 * number and a sign for the side of the cut.
 */
using Aspose.Words;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.Formatters;
using Pagination;
using ReportFramework;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using Conversions;
using System.Globalization;

namespace WallForceTables {
    internal sealed class CrossSectionForcesTable : WallTableBase {
        /// <summary>
        /// This is the load combination whose cross-section forces are listed. It is compared
        /// against each record's LoadCombinationIndex.
        /// </summary>
        private readonly int combinationIndex;

        public CrossSectionForcesTable(WallReportingModel model, int combinationIndex) : base(model) {
            this.combinationIndex = combinationIndex;
        }

        public override void WriteTable(DocumentBuilder2 builder) {
            // The nine widths form three groups of three, matching the spanning group titles in
            // the header.
            ColumnWidths widths = new ColumnWidths(new double[9] { 2.75, (double)3, 3.5, (double)3, (double)3, (double)3, (double)3, (double)3, (double)3 });
            // The first argument is 3 here and 2 in the tables with a two-row header, because this
            // header adds a row of group titles.
            using (TableWriter table = builder.StartTable(3, widths.ToArray())) {
                this.WriteHeader(table);
                this.WriteRows(table);
                TableLayout.SetWidthPercent(table, 100f);
                // Columns 2 and 5 (zero-based) are the last column of the first and second groups,
                // so the separator style marks the group boundaries.
                table.ApplyColumnStyle(DocumentStyles.GroupSeparatorColumns, new int[2] { 2, 5 });
            }
        }

        public override IEnumerable<string> GetAffectedItems() {
            return new List<string>() {
                Strings.StringGlobalCordinates,
                Strings.StringHorizontalPlus,
                Strings.StringHorizontalMinus
            };
        }

        private void WriteHeader(TableWriter table) {
            string dimensionSymbol = UnitsMetadata.DimensionStructureSymbol.Symbol;
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            table.SetColumnsAlignment(ParagraphAlignment.Right);
            // The three spanning cells, each three columns wide, cover all nine columns.
            table.WriteSpanningCell(3, ParagraphAlignment.Center, new string[1] { Strings.StringWallCrossection });
            table.WriteSpanningCell(3, ParagraphAlignment.Center, new string[1] { Strings.StringInPlaneForces });
            table.WriteSpanningCell(3, ParagraphAlignment.Center, new string[1] { Strings.StringOutOdPlaneForces });
            // The in-plane group is ordered Vux, Nuy, Muz and the out-of-plane group Vuz, Mux,
            // Muy. The data row must use the same order.
            table.AddCells(new string[9] { Strings.StringNoDot, Strings.StringYCoordinate, Strings.StringXCentroid, Strings.StringVux, Strings.StringNuy, Strings.StringMuz, Strings.StringVuz, Strings.StringMux_Clean, Strings.StringMuy_Clean });
            table.AddCells(new string[9] { string.Empty, dimensionSymbol, dimensionSymbol, forceSymbol, forceSymbol, momentSymbol, forceSymbol, momentSymbol, momentSymbol });
        }

        private void WriteRows(TableWriter table) {
            IUnitValueFormatter dimensionStructureFormatter = UnitsMetadata.DimensionStructureFormatter;
            IUnitValueFormatter componentForcePerLengthFormatter = UnitsMetadata.ForcesForceFormatter;
            IUnitValueFormatter bendingMomentPerLinearMeterFormatter = UnitsMetadata.ForcesMomentFormatter;
            // Where keeps the cache order, so the rows appear in the order in which the results
            // are stored.
            List<CrossSectionalForces> sectionForces = Model.Results.EngineResultsCacheInUserUnits.CrossSectionalForces.Where((Func<CrossSectionalForces, bool>)((CrossSectionalForces item) => item.LoadCombinationIndex == this.combinationIndex)).ToList<CrossSectionalForces>();
            // Each record's Row indexes this list of line Y coordinates, so Row must lie within
            // its bounds.
            List<double> linesY = Model.Results.OriginalAnalyticalModel.Lines.LinesY;
            foreach (CrossSectionalForces forces in sectionForces) {
                // For example, Row 0 cut below the line gives "1-", while any other SectionCut
                // value gives "1+". The invariant culture keeps the digits independent of the
                // user's locale.
                string label = (forces.Row + 1).ToString((IFormatProvider)CultureInfo.InvariantCulture) + (forces.SectionCut == SectionCut.BelowRow ? "-" : "+");
                // The Y coordinate comes from the analytical model's lines, not from the force
                // record.
                string yCoordinate = dimensionStructureFormatter.CreateDisplayValue(linesY[forces.Row]);
                string xCentroid = dimensionStructureFormatter.CreateDisplayValue((double)forces.XCentroid);
                string vux = componentForcePerLengthFormatter.CreateDisplayValue((double)forces.Vux);
                string vuz = componentForcePerLengthFormatter.CreateDisplayValue((double)forces.Vuz);
                string nuy = componentForcePerLengthFormatter.CreateDisplayValue((double)forces.Nuy);
                string mux = bendingMomentPerLinearMeterFormatter.CreateDisplayValue((double)forces.Mux);
                string muy = bendingMomentPerLinearMeterFormatter.CreateDisplayValue((double)forces.Muy);
                string muz = bendingMomentPerLinearMeterFormatter.CreateDisplayValue((double)forces.Muz);
                // The cell order repeats the heading order from WriteHeader, not the order in
                // which the values were formatted above.
                table.AddCells(new string[9] { label, yCoordinate, xCentroid, vux, nuy, muz, vuz, mux, muy });
            }
        }
    }
}
