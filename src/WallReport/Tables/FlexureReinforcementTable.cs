/*
 * Builds the flexure reinforcement table of the wall report, with one seven-column row per
 * stiffener envelope that lies in the table's stiffener range. WriteTable sets the column widths
 * and opens the table. WriteHeader then emits a label row and a unit row, and WriteRows fills in
 * the data, so the header rows always come before any data row. WriteRows formats each envelope's
 * values with the unit formatters and picks a row layout from its design status. It records
 * whether any row failed, so one failure style can be applied after all rows exist. Combination
 * indexes are turned into ultimate combination labels by offsetting past the service combinations.
 */
using System.Collections.Generic;

namespace WallReport.Tables
{
    internal sealed class FlexureReinforcementTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {
        public FlexureReinforcementTable(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model) : base(model)
        {
        }

        /// <summary>
        /// The seven widths must stay in step with the seven cells that every header and data row
        /// writes. A layout change needs both updated together.
        /// </summary>
        public override void WriteTable(ReportFramework.DocumentBuilder2 builder)
        {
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
            // The 2 passed here equals the number of rows WriteHeader writes, a label row and a
            // unit row.
            using (ReportFramework.TableWriter table = builder.StartTable(2, widths.GetWidths()))
            {
                this.WriteHeader(table);
                this.WriteRows(table);
                // Set after the rows are written but still inside the using block, so it is
                // applied while the writer is open.
                ReportFramework.TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            // Returns a one-entry list holding the localized local-coordinates string.
            return new List<string>()
            {
                MeldaZa.CoreAssets.Localizer.Strings.StringLocalCordinates
            };
        }

        private void WriteHeader(ReportFramework.TableWriter table)
        {
            string percentSymbol = UnitsMetadata.PercentSymbol.Symbol;
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            string areaSymbol = UnitsMetadata.ReinforcementAreaSymbol.Symbol;
            // All columns are set right-aligned first, then column 3, the load combination label,
            // is set to left by the second call.
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Right);
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Left, 3);
            table.WriteRow(MeldaZa.CoreAssets.Localizer.Strings.StringElement, MeldaZa.CoreAssets.Localizer.Strings.StringAs, MeldaZa.CoreAssets.Localizer.Strings.StringRho, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, MeldaZa.CoreAssets.Localizer.Strings.StringPu, MeldaZa.CoreAssets.Localizer.Strings.StringMuy_Clean, MeldaZa.CoreAssets.Localizer.Strings.StringMuz);
            // The second header row carries only unit symbols; Element and LdComb have no unit, so
            // those cells stay empty to keep seven cells.
            table.WriteRow(string.Empty, areaSymbol, percentSymbol, string.Empty, forceSymbol, momentSymbol, momentSymbol);
        }

        private void WriteRows(ReportFramework.TableWriter table)
        {
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaFormatter = UnitsMetadata.ReinforcementAreaFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter percentFormatter = UnitsMetadata.PercentFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;
            List<MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerFlexureReinforcementEnvelope> envelopes = this.Model.Results.EngineResultsCacheInUserUnits.StiffenerFlexureReinforcementEnvelopes;
            // Stays false unless some envelope takes a failing branch; ApplyFailureStyle reads it
            // once after the loop.
            bool hasFailures = false;
            foreach (MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerFlexureReinforcementEnvelope envelope in envelopes)
            {
                // Envelopes outside this table's stiffener range are skipped and write nothing.
                if (false == IsInStiffenerRange(table, envelope.StiffenerId))
                    continue;
                int stiffenerId = envelope.StiffenerId;
                string element = stiffenerId.ToString();
                string area = areaFormatter.CreateDisplayValue(envelope.As);
                string muy = momentFormatter.CreateDisplayValue(envelope.Muy);
                string muz = momentFormatter.CreateDisplayValue(envelope.Muz);
                string pu = forceFormatter.CreateDisplayValue(envelope.Pu);
                string ratio = percentFormatter.CreateDisplayValue(envelope.RatioOfSteel);
                // The failing branch for Fail_RequiredRFTExceedMaximum also prints the
                // combination, so the label is resolved before the switch.
                string combination = GetUltimateCombinationLabel(envelope.LoadConbinationIndex);
                switch (envelope.DesignStatus)
                {
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.DESIGN_PASS:
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Pass_UseTies:
                        table.WriteRow(element, area, ratio, combination, pu, muy, muz);
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_RequiredRFTExceedMaximum:
                        // The cells written here add up to seven: the element id, two merged cells
                        // replacing As and rho with the exceed-maximum text, and the four load
                        // cells.
                        hasFailures = true;
                        table.WriteCell(element);
                        table.WriteMergedCells(2, Aspose.Words.ParagraphAlignment.Center, "-" + MeldaZa.CoreAssets.Localizer.Strings.StringExceedMaximum + "-");
                        table.WriteRow(combination, pu, muy, muz);
                        break;
                    default:
                        // Any other status writes the element id and merges the remaining six
                        // cells into one failure message.
                        hasFailures = true;
                        table.WriteCell(element);
                        table.WriteMergedCells(6, Aspose.Words.ParagraphAlignment.Center, GetFailureMessage(envelope.DesignStatus));
                        break;
                }
            }
            Pagination.DocumentStyles.ApplyFailureStyle(table, 1, hasFailures);
        }

        private string GetFailureMessage(MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus status)
        {
            // Only Fail_CoverTooLarge gets the cover text; any other status passed in gets the
            // minimum-RFT message.
            return status != MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_CoverTooLarge ? " --- Design failed: Minimum RFT exceeds maximum ---" : " --- Design failed: Cover is too large ---";
        }

        private string GetUltimateCombinationLabel(int index)
        {
            // Combination indexes count the service combinations first. With 3 service
            // combinations, index 5 gives ultimate index 2 and the label of
            // UltimateLoadCombinations[2], while index 1 gives -2 and the localized N/A string.
            int ultimateIndex = index - this.Model.Input.ServiceLoadCombinations.Count;
            string label = ultimateIndex >= 0 ? this.Model.Input.UltimateLoadCombinations[ultimateIndex].Label : MeldaZa.CoreAssets.Localizer.Strings.StringNA;
            return GetTruncatedText(label);
        }
    }
}
