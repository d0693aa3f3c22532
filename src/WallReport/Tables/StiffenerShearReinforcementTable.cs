/*
 * Reports stiffener shear reinforcement with the y and z directions on separate rows. A passing
 * stiffener gets a y row then a z row, each with Av/s, maximum spacing, governing ultimate
 * combination, Pu, Vu and Tu. All per-direction values and combination labels are formatted for
 * every envelope before the design status picks a layout. The shear-stress failures keep the y
 * data on the first row and the z data on the second, putting the message in the row of the other
 * direction. Any other failure status uses a single row. The failure flag feeds ApplyFailureStyle
 * after the loop.
 */
using System.Collections.Generic;

namespace WallReport.Tables
{
    internal sealed class StiffenerShearReinforcementTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {
        public StiffenerShearReinforcementTable(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(ReportFramework.DocumentBuilder2 builder)
        {
            // Seven widths, one per cell of each row; the narrower fourth column holds the
            // combination label.
            Pagination.ColumnWidths widths = new Pagination.ColumnWidths(new double[7]
            {
                2.0,
                2.5,
                2.5,
                2.35,
                2.5,
                2.5,
                2.5
            });
            // The two header rows are the labels and the unit symbols written by WriteHeader.
            using (ReportFramework.TableWriter table = builder.StartTable(2, widths.GetWidths()))
            {
                this.WriteHeader(table);
                this.WriteRows(table);
                ReportFramework.TableLayout.SetWidthPercent(table, 100f);
            }
        }

        /// <summary>
        /// The note prefix is joined to the Av/s definition; an empty entry separates it from the
        /// local-coordinates line.
        /// </summary>
        public override IEnumerable<string> GetAffectedItems()
        {
            return new List<string>()
            {
                MeldaZa.CoreAssets.Localizer.Strings.StringNote_UPPER_Colon + MeldaZa.CoreAssets.Localizer.Strings.StringAvSTransverseReinforcementResistingShearAndTorsion,
                string.Empty,
                MeldaZa.CoreAssets.Localizer.Strings.StringLocalCordinates
            };
        }

        private void WriteHeader(ReportFramework.TableWriter table)
        {
            string areaPerLengthSymbol = UnitsMetadata.ReinforcementAreaPerLengthSymbol.Symbol;
            string dimensionSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Right);
            // Column 3, the combination label, is left-aligned after every column has been set
            // right-aligned.
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Left, 3);
            // One header serves both direction rows: for example, the AvdsYZ column holds Avs_y on
            // a stiffener's first row and Avs_z on its second.
            table.WriteRow(MeldaZa.CoreAssets.Localizer.Strings.StringElement, MeldaZa.CoreAssets.Localizer.Strings.StringAvdsYZ, MeldaZa.CoreAssets.Localizer.Strings.StringMaxDotspDot, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, MeldaZa.CoreAssets.Localizer.Strings.StringPu, MeldaZa.CoreAssets.Localizer.Strings.StringVu, MeldaZa.CoreAssets.Localizer.Strings.StringTu);
            table.WriteRow(string.Empty, areaPerLengthSymbol, dimensionSymbol, string.Empty, forceSymbol, forceSymbol, momentSymbol);
        }

        private void WriteRows(ReportFramework.TableWriter table)
        {
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaPerLengthFormatter = UnitsMetadata.ReinforcementAreaPerLengthFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;
            List<MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerShearReinforcementEnvelope> envelopes = this.Model.Results.EngineResultsCacheInUserUnits.StiffenerShearReinforcementEnvelopes;
            bool hasFailures = false;
            foreach (MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerShearReinforcementEnvelope envelope in envelopes)
            {
                if (false == IsInStiffenerRange(table, envelope.StiffenerId))
                    continue;
                int stiffenerId = envelope.StiffenerId;
                string element = stiffenerId.ToString();
                string avsY = areaPerLengthFormatter.CreateDisplayValue(envelope.Avs_y);
                string avsZ = areaPerLengthFormatter.CreateDisplayValue(envelope.Avs_z);
                // Spacing is checked per direction: a value of zero or less shows the localized NR
                // text instead of a number.
                string maxSpacingY = envelope.MaxSpacing_y > 0f ? dimensionFormatter.CreateDisplayValue(envelope.MaxSpacing_y) : MeldaZa.CoreAssets.Localizer.Strings.StringNR;
                string maxSpacingZ = envelope.MaxSpacing_z > 0f ? dimensionFormatter.CreateDisplayValue(envelope.MaxSpacing_z) : MeldaZa.CoreAssets.Localizer.Strings.StringNR;
                string puZ = forceFormatter.CreateDisplayValue(envelope.Pu_z);
                string puY = forceFormatter.CreateDisplayValue(envelope.Pu_y);
                string vuZ = forceFormatter.CreateDisplayValue(envelope.Vu_z);
                string vuY = forceFormatter.CreateDisplayValue(envelope.Vu_y);
                string tuZ = momentFormatter.CreateDisplayValue(envelope.Tu_z);
                string tuY = momentFormatter.CreateDisplayValue(envelope.Tu_y);
                // Each direction has its own governing combination index, and both are offset past
                // the service combinations in GetUltimateCombinationLabel.
                string combinationY = GetUltimateCombinationLabel(envelope.LoadConbinationIndex_y);
                string combinationZ = GetUltimateCombinationLabel(envelope.LoadConbinationIndex_z);
                switch (envelope.DesignStatus)
                {
                    // The first row is the element id plus six merged cells with the Vz message.
                    // The second row is a blank cell, two merged "Design failed" cells over Av/s
                    // and spacing, and the four z values, so each row has seven cells.
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_z:
                        table.WriteCell(element);
                        table.WriteMergedCells(6, Aspose.Words.ParagraphAlignment.Center, "----------- Shear stress exceeds maximum due to Vz & T ------------");
                        hasFailures = true;
                        table.WriteCell(string.Empty);
                        table.WriteMergedCells(2, Aspose.Words.ParagraphAlignment.Center, "-- Design failed --");
                        table.WriteRow(combinationZ, puZ, vuZ, tuZ);
                        break;
                    // This mirrors the z case. The y values stay on the first row, with Av/s and
                    // spacing merged into the failed note, and the second row is a blank cell plus
                    // six merged cells holding the Vy message.
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_y:
                        table.WriteCell(element);
                        table.WriteMergedCells(2, Aspose.Words.ParagraphAlignment.Center, "-- Design failed --");
                        table.WriteRow(combinationY, puY, vuY, tuY);
                        table.WriteCell(string.Empty);
                        table.WriteMergedCells(6, Aspose.Words.ParagraphAlignment.Center, "----------- Shear stress exceeds maximum due to Vy & T ------------");
                        hasFailures = true;
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.DESIGN_PASS:
                        // The element id appears only on the y row; the z row starts blank so the
                        // two rows read as one stiffener.
                        table.WriteRow(element, avsY, maxSpacingY, combinationY, puY, vuY, tuY);
                        table.WriteRow(string.Empty, avsZ, maxSpacingZ, combinationZ, puZ, vuZ, tuZ);
                        break;
                    default:
                        // Any other status writes a single row, the element id and six merged
                        // cells with the cover message, so such a stiffener takes one row instead
                        // of two.
                        table.WriteCell(element);
                        table.WriteMergedCells(6, Aspose.Words.ParagraphAlignment.Center, "-------------- Design failed: Cover is too large ------------------");
                        hasFailures = true;
                        break;
                }
            }
            Pagination.DocumentStyles.ApplyFailureStyle(table, 1, hasFailures);
        }

        private string GetUltimateCombinationLabel(int index)
        {
            // With 4 service combinations, index 4 maps to ultimate index 0, the first ultimate
            // combination; any index below 4 goes negative and yields the localized N/A string.
            int ultimateIndex = index - this.Model.Input.ServiceLoadCombinations.Count;
            string label = ultimateIndex >= 0 ? this.Model.Input.UltimateLoadCombinations[ultimateIndex].Label : MeldaZa.CoreAssets.Localizer.Strings.StringNA;
            return GetTruncatedText(label);
        }
    }
}
