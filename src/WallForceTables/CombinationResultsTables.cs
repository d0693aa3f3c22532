/*
 * Builds three report tables of analysis results, each for a single load combination: support
 * reactions, plate internal forces and node displacements. All three follow the same pattern. Each
 * has a seven-column, full-width table with a narrower id column. Two header rows give the
 * component names and then the unit symbols. Below them is one row per result, filtered by
 * combination and by the node or plate range the table accepts, and sorted by id. Values come from
 * the results cache in user units and are formatted with the unit formatter for their quantity.
 * GetAffectedItems names the coordinate system the values are given in.
 */
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using ReportFramework;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using Pagination;

namespace WallForceTables
{
    /// <summary>
    /// Support reactions of one load combination, one row per restrained node, in global
    /// coordinates.
    /// </summary>
    internal sealed class NodeReactionsTable : WallTableBase
    {
        /// <summary>
        /// Used as a position in the reactions list, which is grouped by combination.
        /// </summary>
        private readonly int combinationIndex;

        public NodeReactionsTable(WallReportingModel model, int combinationIndex)
            : base(model)
        {
            this.combinationIndex = combinationIndex;
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            return new List<string> { Strings.StringGlobalCordinates };
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            // Seven relative widths: the id column gets 2.5 and each of the six value columns gets
            // 3.
            using (TableWriter table = builder.StartTable(2, new ColumnWidths(2.5, 3, 3, 3, 3, 3, 3).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 100f);
                string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
                string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
                table.SetColumnsAlignment(ParagraphAlignment.Right);
                table.WriteRow(Strings.StringNode, Strings.StringFx, Strings.StringFy, Strings.StringFz, Strings.StringMx, Strings.StringMy, Strings.StringMz);
                // The id column has no unit, so its cell is empty. The other columns carry three
                // force symbols and then three moment symbols.
                table.WriteRow(string.Empty, forceSymbol, forceSymbol, forceSymbol, momentSymbol, momentSymbol, momentSymbol);

                IUnitValueFormatter force = UnitsMetadata.ForcesForceFormatter;
                IUnitValueFormatter moment = UnitsMetadata.ForcesMomentFormatter;
                // The outer list is indexed by combination. Each inner list holds that
                // combination's reactions.
                List<List<NodeReaction>> reactions = Model.Results.EngineResultsCacheInUserUnits.NodeReactions;
                // An index past the end gives a table with only its header rows, instead of an
                // out-of-range exception. For example, with 3 combinations (indices 0–2), index 3
                // writes no data rows.
                IEnumerable<NodeReaction> rows = combinationIndex < reactions.Count ? reactions[combinationIndex] : Enumerable.Empty<NodeReaction>();
                // Reactions without a node id are dropped before the range check. After that
                // filter, ordering by the nullable id sorts plain ascending node numbers.
                foreach (NodeReaction reaction in rows.Where(r => r.NodeId.HasValue && IsInNodeRange(table, r.NodeId.Value)).OrderBy(r => r.NodeId))
                {
                    // The invariant culture keeps node ids free of culture-specific formatting.
                    // Each component is cast to double for the formatter.
                    table.WriteRow(reaction.NodeId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        force.CreateDisplayValue((double)reaction.Fx), force.CreateDisplayValue((double)reaction.Fy), force.CreateDisplayValue((double)reaction.Fz),
                        moment.CreateDisplayValue((double)reaction.Mx), moment.CreateDisplayValue((double)reaction.My), moment.CreateDisplayValue((double)reaction.Mz));
                }
            }
        }
    }

    /// <summary>
    /// Internal forces per unit length of the plate elements for one load combination, in local
    /// coordinates.
    /// </summary>
    internal sealed class ElementForcesTable : WallTableBase
    {
        /// <summary>
        /// Compared with each record's CombinationIndex, because element results are held in a
        /// single flat list.
        /// </summary>
        private readonly int combinationIndex;

        public ElementForcesTable(WallReportingModel model, int combinationIndex)
            : base(model)
        {
            this.combinationIndex = combinationIndex;
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            return new List<string> { Strings.StringLocalCordinates };
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            using (TableWriter table = builder.StartTable(2, new ColumnWidths(2.5, 3, 3, 3, 3, 3, 3).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 100f);
                // Plate internal forces are per unit length, so both the symbols and the
                // formatters use the per-length units.
                string forceSymbol = UnitsMetadata.ForcesForcePerLengthSymbol.Symbol;
                string momentSymbol = UnitsMetadata.ForcesMomentPerLengthSymbol.Symbol;
                table.SetColumnsAlignment(ParagraphAlignment.Right);
                // The component names are written as fixed text and are not localized.
                table.WriteRow(Strings.StringElement, "Nxx", "Nyy", "Nxy", "Mxx", "Myy", "Mxy");
                table.WriteRow(string.Empty, forceSymbol, forceSymbol, forceSymbol, momentSymbol, momentSymbol, momentSymbol);

                IUnitValueFormatter force = UnitsMetadata.ForcesForcePerLengthFormatter;
                IUnitValueFormatter moment = UnitsMetadata.ForcesMomentPerLengthFormatter;
                // Filtering the flat list means a combination with no results simply produces no
                // data rows.
                foreach (ElementInternalForcesAndMoments forces in Model.Results.EngineResultsCacheInUserUnits.AreaElementInternalForcesAndMoments
                    .Where(f => f.CombinationIndex == combinationIndex && IsInPlateRange(table, f.ElementId))
                    .OrderBy(f => f.ElementId))
                {
                    table.WriteRow(forces.ElementId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        force.CreateDisplayValue((double)forces.Nxx), force.CreateDisplayValue((double)forces.Nyy), force.CreateDisplayValue((double)forces.Nxy),
                        moment.CreateDisplayValue((double)forces.Mxx), moment.CreateDisplayValue((double)forces.Myy), moment.CreateDisplayValue((double)forces.Mxy));
                }
            }
        }
    }

    /// <summary>
    /// Node displacements of one service or ultimate load combination, in global coordinates.
    /// </summary>
    internal sealed class NodeDisplacementTable : WallTableBase
    {
        private readonly int combinationIndex;
        /// <summary>
        /// Only changes the label returned by GetAffectedItems. The rows are chosen by
        /// combinationIndex alone.
        /// </summary>
        private readonly bool isService;

        public NodeDisplacementTable(WallReportingModel model, int combinationIndex, bool isService)
            : base(model)
        {
            this.combinationIndex = combinationIndex;
            this.isService = isService;
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            // For example, a service table returns the localized service word, a comma and a
            // space, then the localized global-coordinates text.
            return new List<string> { (isService ? Strings.StringService : Strings.StringUltimate) + ", " + Strings.StringGlobalCordinates };
        }

        public override void WriteTable(DocumentBuilder2 builder)
        {
            using (TableWriter table = builder.StartTable(2, new ColumnWidths(2.5, 3, 3, 3, 3, 3, 3).ToArray()))
            {
                TableLayout.SetWidthPercent(table, 100f);
                string translation = UnitsMetadata.DisplacementTranslationSymbol.Symbol;
                string rotation = UnitsMetadata.DisplacementRotationSymbol.Symbol;
                table.SetColumnsAlignment(ParagraphAlignment.Right);
                table.WriteRow(Strings.StringNode, Strings.StringDx_PASCAL, Strings.StringDy_PASCAL, Strings.StringDz, Strings.StringRx, Strings.StringRy, Strings.StringRz);
                table.WriteRow(string.Empty, translation, translation, translation, rotation, rotation, rotation);

                // Translations and rotations use separate formatters, matching the two groups of
                // unit symbols in the second header row.
                IUnitValueFormatter d = UnitsMetadata.DisplacementTranslationFormatter;
                IUnitValueFormatter r = UnitsMetadata.DisplacementRotationFormatter;
                // Same pattern as element forces: filter by combination and node range, then order
                // by node id.
                foreach (NodeDisplacement displacement in Model.Results.EngineResultsCacheInUserUnits.NodeDisplacements
                    .Where(n => n.CombinationIndex == combinationIndex && IsInNodeRange(table, n.NodeId))
                    .OrderBy(n => n.NodeId))
                {
                    table.WriteRow(displacement.NodeId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        d.CreateDisplayValue((double)displacement.Dx), d.CreateDisplayValue((double)displacement.Dy), d.CreateDisplayValue((double)displacement.Dz),
                        r.CreateDisplayValue((double)displacement.Rx), r.CreateDisplayValue((double)displacement.Ry), r.CreateDisplayValue((double)displacement.Rz));
                }
            }
        }
    }
}
