/*
 * Writes a two-row table for a single load combination that compares the summed applied loads with
 * the summed reactions at the wall's center of gravity, giving three forces and three moments for
 * each. The combination index is fixed at construction. WriteRows finds the one reaction with that
 * index and takes the load at the same list position, so the cached reaction and load lists must
 * stay parallel. GetAffectedItems supplies a note with the center of gravity coordinates and their
 * unit, followed by the coordinate-system note.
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

namespace WallForceTables {
    internal sealed class CenterOfGravityTable : WallTableBase {
        /// <summary>
        /// This is the load combination whose sums are shown. It is compared against each
        /// reaction's LoadCombinationIndex.
        /// </summary>
        private readonly int combinationIndex;

        public CenterOfGravityTable(WallReportingModel model, int combinationIndex) : base(model) {
            this.combinationIndex = combinationIndex;
        }

        public override void WriteTable(DocumentBuilder2 builder) {
            ColumnWidths widths = new ColumnWidths(new double[7] { 2.5, (double)3, (double)3, (double)3, (double)3, (double)3, (double)3 });
            using (TableWriter table = builder.StartTable(2, widths.ToArray())) {
                this.WriteHeader(table);
                this.WriteRows(table);
                TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems() {
            // The center of gravity coordinates go only into the note text, not into the table
            // itself.
            MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.Node centerOfGravity = Model.Results.EngineResultsCacheInUserUnits.CenterOfGravity;
            string dimensionSymbol = UnitsMetadata.DimensionStructureSymbol.Symbol;
            IUnitValueFormatter formatter = UnitsMetadata.DimensionStructureFormatter;
            string x = formatter.CreateDisplayValue((double)centerOfGravity.X);
            string y = formatter.CreateDisplayValue((double)centerOfGravity.Y);
            // The format string receives x, y and the dimension symbol. The empty entry separates
            // this note from the coordinate-system note.
            return new List<string>() { Strings.StringNote_UPPER_Colon + string.Format(Strings.StringSumOfForcesWithRespectToCenterOfGravity, x, y, dimensionSymbol), string.Empty, Strings.StringGlobalCordinates };
        }

        private void WriteHeader(TableWriter table) {
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            table.SetColumnsAlignment(ParagraphAlignment.Right);
            // Column 0 holds the Loads and Reactions row labels, so it is left-aligned while the
            // numeric columns stay right-aligned.
            table.SetColumnsAlignment(ParagraphAlignment.Left, 0);
            table.AddCells(new string[7] { Strings.StringSum, Strings.StringFx, Strings.StringFy, Strings.StringFz, Strings.StringMx, Strings.StringMy, Strings.StringMz });
            // The first three columns take the force symbol and the last three the moment symbol,
            // matching the Fx..Mz headings.
            table.AddCells(new string[7] { string.Empty, forceSymbol, forceSymbol, forceSymbol, momentSymbol, momentSymbol, momentSymbol });
        }

        private void WriteRows(TableWriter table) {
            IUnitValueFormatter formatter = UnitsMetadata.ForcesForceFormatter;
            IUnitValueFormatter formatter2 = UnitsMetadata.ForcesMomentFormatter;
            // Single throws if no reaction, or more than one reaction, has this combination index.
            NodeReaction nodeReaction = Model.Results.EngineResultsCacheInUserUnits.SumOfRactionsAtCenterOfGravity.Single<NodeReaction>((Func<NodeReaction, bool>)((NodeReaction reaction) => reaction.LoadCombinationIndex == this.combinationIndex));
            // The load is matched by list position, not by its own index. For example, a reaction
            // found at position 2 pairs with SumOfLoadsAtCenterOfGravity[2].
            PointLoad pointLoad = Model.Results.EngineResultsCacheInUserUnits.SumOfLoadsAtCenterOfGravity[Model.Results.EngineResultsCacheInUserUnits.SumOfRactionsAtCenterOfGravity.IndexOf(nodeReaction)];
            // Px, Py and Pz fill the Fx, Fy and Fz columns, so loads and reactions line up
            // component by component.
            table.AddCells(new string[7] { Strings.StringLoads, formatter.CreateDisplayValue((double)pointLoad.Px), formatter.CreateDisplayValue((double)pointLoad.Py), formatter.CreateDisplayValue((double)pointLoad.Pz), formatter2.CreateDisplayValue((double)pointLoad.Mx), formatter2.CreateDisplayValue((double)pointLoad.My), formatter2.CreateDisplayValue((double)pointLoad.Mz) });
            table.AddCells(new string[7] { Strings.StringReactions, formatter.CreateDisplayValue((double)nodeReaction.Fx), formatter.CreateDisplayValue((double)nodeReaction.Fy), formatter.CreateDisplayValue((double)nodeReaction.Fz), formatter2.CreateDisplayValue((double)nodeReaction.Mx), formatter2.CreateDisplayValue((double)nodeReaction.My), formatter2.CreateDisplayValue((double)nodeReaction.Mz) });
        }
    }
}
