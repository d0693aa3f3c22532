/*
 * Lists node displacement envelopes for the wall report, two rows per node in range. The first row
 * holds the maximum positive Dx, Dy and Dz, each with the service combination that produced it,
 * and the second holds the minimum negative values. The constructor reads the allowed displacement
 * once, and whether it is checked, from the model input. WriteRows uses these to put a " > MAX"
 * flag in a narrow eighth column when a Dz extreme exceeds the limit. WriteHeader runs before
 * WriteRows, so the two header rows named in StartTable come first.
 */
using System.Collections.Generic;

namespace WallReport.Tables
{
    internal sealed class NodeDisplacementTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {
        /// <summary>
        /// The limit from MaxAllowedDisplacementHelper, compared against the absolute Dz values in
        /// WriteRows.
        /// </summary>
        private readonly double maxAllowedDisplacement;
        /// <summary>
        /// True whenever the out-of-plane deflection type in the solver options is anything other
        /// than its default value. When false, no row is flagged, whatever the limit.
        /// </summary>
        private readonly bool isMaxDisplacementChecked;
        public NodeDisplacementTable(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model) : base(model)
        {
            this.maxAllowedDisplacement = MeldaZa.CoreAssets.AppManager.Wall.Solver.MaxAllowedDisplacementHelper.GetMaxAllowedDisplacement(this.Model.Input);
            this.isMaxDisplacementChecked = this.Model.Input.SolverOptions.MaxAllowedOutOfPlaneDeflectionType != default;
        }

        public override void WriteTable(ReportFramework.DocumentBuilder2 builder)
        {
            // The eighth width of 1.0 is the narrow flag column; all eight widths must match the
            // eight cells written per row.
            Pagination.ColumnWidths widths = new Pagination.ColumnWidths(new double[8]
            {
                2.0,
                2.5,
                2.25,
                2.5,
                2.25,
                2.5,
                2.25,
                1.0
            });
            using (ReportFramework.TableWriter table = builder.StartTable(2, widths.GetWidths()))
            {
                this.WriteHeader(table);
                this.WriteRows(table);
                ReportFramework.TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            List<string> items = new List<string>();
            items.AddRange(new string[1] { MeldaZa.CoreAssets.Localizer.Strings.StringGlobalCordinates });
            return items;
        }

        private void WriteHeader(ReportFramework.TableWriter table)
        {
            string displacementSymbol = UnitsMetadata.DisplacementTranslationSymbol.Symbol;
            // The node column and the value columns 1, 3 and 5 are right-aligned. The combination
            // label columns 2, 4 and 6 are left-aligned, and the flag column 7 is not set here.
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Right, 0, 1, 3, 5);
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Left, 2, 4, 6);
            table.WriteRow(MeldaZa.CoreAssets.Localizer.Strings.StringNode, MeldaZa.CoreAssets.Localizer.Strings.StringDxIn, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, MeldaZa.CoreAssets.Localizer.Strings.StringDyIn, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, MeldaZa.CoreAssets.Localizer.Strings.StringDzIn, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, string.Empty);
            table.WriteRow(string.Empty, displacementSymbol, string.Empty, displacementSymbol, string.Empty, displacementSymbol, string.Empty, string.Empty);
        }

        private void WriteRows(ReportFramework.TableWriter table)
        {
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter formatter = UnitsMetadata.DisplacementTranslationFormatter;
            foreach (MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.NodeDisplacementEnvelope envelope in this.Model.Results.EngineResultsCacheInUserUnits.NodeDisplacementEnvelopes)
            {
                // Nodes outside this table's node range are skipped, so they write neither of
                // their two rows.
                if (false == IsInNodeRange(table, envelope.NodeId))
                    continue;
                string node = envelope.NodeId.ToString();
                string dxMax = formatter.CreateDisplayValue(envelope.Dx.MaxPositiveValue);
                string dxMaxCombination = GetServiceCombinationLabel(envelope.Dx.MaxPositiveLoadCombinationIndex);
                string dxMin = formatter.CreateDisplayValue(envelope.Dx.MinNegativeValue);
                string dxMinCombination = GetServiceCombinationLabel(envelope.Dx.MinNegativeLoadCombinationIndex);
                string dyMax = formatter.CreateDisplayValue(envelope.Dy.MaxPositiveValue);
                string dyMaxCombination = GetServiceCombinationLabel(envelope.Dy.MaxPositiveLoadCombinationIndex);
                string dyMin = formatter.CreateDisplayValue(envelope.Dy.MinNegativeValue);
                string dyMinCombination = GetServiceCombinationLabel(envelope.Dy.MinNegativeLoadCombinationIndex);
                string dzMax = formatter.CreateDisplayValue(envelope.Dz.MaxPositiveValue);
                string dzMaxCombination = GetServiceCombinationLabel(envelope.Dz.MaxPositiveLoadCombinationIndex);
                string dzMin = formatter.CreateDisplayValue(envelope.Dz.MinNegativeValue);
                string dzMinCombination = GetServiceCombinationLabel(envelope.Dz.MinNegativeLoadCombinationIndex);
                string maxFlag = string.Empty;
                string minFlag = string.Empty;
                // Only Dz is compared, using a strict greater-than. With a limit of 0.5, a Dz max
                // of 0.3 and a min of -0.7, only the min row is flagged, since |-0.7| > 0.5. A
                // value exactly equal to 0.5 would not be flagged.
                bool isMaxExceeded = this.isMaxDisplacementChecked && this.maxAllowedDisplacement < System.Math.Abs(envelope.Dz.MaxPositiveValue);
                bool isMinExceeded = this.isMaxDisplacementChecked && this.maxAllowedDisplacement < System.Math.Abs(envelope.Dz.MinNegativeValue);
                if (isMaxExceeded)
                    maxFlag = " > MAX";
                if (isMinExceeded)
                    minFlag = " > MAX";
                // The node id appears only on the max row; the min row's first cell is blank so
                // the pair reads as one node.
                table.WriteRow(node, dxMax, dxMaxCombination, dyMax, dyMaxCombination, dzMax, dzMaxCombination, maxFlag);
                table.WriteRow(string.Empty, dxMin, dxMinCombination, dyMin, dyMinCombination, dzMin, dzMinCombination, minFlag);
            }
        }

        private string GetServiceCombinationLabel(int index)
        {
            // Unlike the ultimate lookups in the reinforcement tables, the index is used as-is,
            // with no offset, into ServiceLoadCombinations.
            string label = this.Model.Input.ServiceLoadCombinations[index].Label;
            return GetTruncatedText(label);
        }
    }
}
