/*
 * Builds a report table of the plate flexure reinforcement envelope from the results cache in user
 * units, with two rows per plate element: the horizontal direction first, then the vertical.
 * WriteTable sets up nine columns, writes a two-row header and then the data rows, and finally
 * stretches the table to full width. The moment and axial headings depend on whether the design
 * code is an ACI variant. A direction whose status is neither a pass nor a pass with ties replaces
 * its trailing cells with a message. Flags collected while the rows are written decide the failure
 * styling of columns 3 and 6 once all rows exist.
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
using ReportFramework;
using Pagination;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using Conversions;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Results.Envelope {
    internal sealed class PlateFlexureReinforcementTable : WallTableBase {
        public PlateFlexureReinforcementTable(WallReportingModel model) : base(model) {
        }

        public override void WriteTable(DocumentBuilder2 builder) {
            // The nine widths match the nine cells in each header and data row. The narrow last
            // column holds only the "*" tie marker.
            ColumnWidths widths = new ColumnWidths(new double[9] { 2.3, (double)2, 2.5, 2.5, 2.5, 2.25, 2.5, 2.5, 0.75 });
            using (TableWriter table = builder.StartTable(2, widths.ToArray())) {
                // Cells are appended in call order, so the header has to be written before the
                // rows.
                this.WriteHeader(table);
                this.WriteRows(table);
                TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems() {
            List<string> notes = new List<string>();
            // Only the vertical status is checked here. This matches WriteRows, which places the
            // "*" tie marker on vertical rows only.
            if (Enumerable.Any<PlateFlexureReinforcementEnvelope>((IEnumerable<PlateFlexureReinforcementEnvelope>)this.Model.Results.EngineResultsCacheInUserUnits.PlateFlexureReinforcementEnvelopes, (Func<PlateFlexureReinforcementEnvelope, bool>)((PlateFlexureReinforcementEnvelope envelope) => envelope.DesignStatus_v == DesignStatus.Pass_UseTies))) {
                notes.Add(Strings.StringNote_UPPER_Colon + Strings.StringTiesRequiredForVerticalReinforcementInCompressionWithBarSizesAbove20M);
                // The empty entry separates the ties note from the coordinate-system note that
                // follows.
                notes.Add(string.Empty);
            }
            // The coordinate-system note is added in every case and always comes last.
            notes.AddRange((IEnumerable<string>)new string[1] { Strings.StringGlobalCordinates });
            return (IEnumerable<string>)notes;
        }

        private void WriteHeader(TableWriter table) {
            // These unit symbols fill the second header row, under the columns whose values use
            // the matching formatters in WriteRows.
            string momentSymbol = UnitsMetadata.ForcesMomentPerLengthSymbol.Symbol;
            string areaSymbol = UnitsMetadata.ReinforcementAreaPerLengthSymbol.Symbol;
            string forceSymbol = UnitsMetadata.ForcesForcePerLengthSymbol.Symbol;
            string percentSymbol = UnitsMetadata.PercentSymbol.Symbol;
            // Every column is right-aligned first. Column 5 (zero-based), which holds the load
            // combination label, is then switched to left alignment because it holds text.
            table.SetColumnsAlignment(ParagraphAlignment.Right);
            table.SetColumnsAlignment(ParagraphAlignment.Left, new int[1] { 5 });
            // The two branches differ only in the moment and axial force headings: Mu/Nu for an
            // ACI variant, Mf/Nf otherwise.
            if (DesignCodeExtensions.IsAciDesignCodeAlt(this.Model.Input.ModelInfo.DesignCode)) {
                table.AddCells(new string[9] {
                    Strings.StringElement,
                    Strings.StringCurtains,
                    Strings.StringDirection,
                    Strings.StringMuxdy,
                    Strings.StringNuxdy,
                    Strings.StringLdComb,
                    Strings.StringAsxdy,
                    Strings.StringRho,
                    Strings.StringTie
                });
            } else {
                table.AddCells(new string[9] {
                    Strings.StringElement,
                    Strings.StringCurtains,
                    Strings.StringDirection,
                    Strings.StringMfxdy,
                    Strings.StringNfxdy,
                    Strings.StringLdComb,
                    Strings.StringAsxdy,
                    Strings.StringRho,
                    Strings.StringTie
                });
            }
            // The units row puts the moment symbol under column 3, force under 4, area under 6 and
            // percent under 7. All other cells in this row are blank.
            table.AddCells(new string[9] { string.Empty, string.Empty, string.Empty, momentSymbol, forceSymbol, string.Empty, areaSymbol, percentSymbol, string.Empty });
        }

        private void WriteRows(TableWriter table) {
            IUnitValueFormatter bendingMomentPerLinearMeterFormatter = UnitsMetadata.ForcesMomentPerLengthFormatter;
            IUnitValueFormatter reinforcementAreaPerLinearMeterFormatter = UnitsMetadata.ReinforcementAreaPerLengthFormatter;
            IUnitValueFormatter componentPerLinearMeterFormatter = UnitsMetadata.ForcesForcePerLengthFormatter;
            IUnitValueFormatter percentFormatter = UnitsMetadata.PercentFormatter;
            List<PlateFlexureReinforcementEnvelope> envelopes = this.Model.Results.EngineResultsCacheInUserUnits.PlateFlexureReinforcementEnvelopes;
            // These flags are set by any failing row and read only after the loop, when the column
            // failure styling is applied.
            bool hasDesignFailure = false;
            bool hasExceededMaximum = false;
            foreach (PlateFlexureReinforcementEnvelope envelope in envelopes) {
                // Elements for which IsInPlateRange returns false produce no rows at all.
                if (this.IsInPlateRange(table, envelope.ElementId)) {
                    string elementId = envelope.ElementId.ToString();
                    string curtains = envelope.NumCurtains.ToString();
                    // Every value is formatted up front, even though a failure row later uses only
                    // some of them or none.
                    string mu_v = bendingMomentPerLinearMeterFormatter.CreateDisplayValue((double)envelope.Mu_v);
                    string mu_h = bendingMomentPerLinearMeterFormatter.CreateDisplayValue((double)envelope.Mu_h);
                    string pu_v = componentPerLinearMeterFormatter.CreateDisplayValue((double)envelope.Pu_v);
                    string pu_h = componentPerLinearMeterFormatter.CreateDisplayValue((double)envelope.Pu_h);
                    // A negative combination index means no combination is recorded, so NA is
                    // shown and GetCombinationLabel is not called.
                    string comb_v = envelope.CombinationIndex_v < 0 ? Strings.StringNA : this.GetCombinationLabel(envelope.CombinationIndex_v);
                    string comb_h = envelope.CombinationIndex_h < 0 ? Strings.StringNA : this.GetCombinationLabel(envelope.CombinationIndex_h);
                    string as_v = reinforcementAreaPerLinearMeterFormatter.CreateDisplayValue((double)envelope.AreaOfSteel_v);
                    string as_h = reinforcementAreaPerLinearMeterFormatter.CreateDisplayValue((double)envelope.AreaOfSteel_h);
                    string rho_v = percentFormatter.CreateDisplayValue((double)envelope.RatioOfSteel_v);
                    string rho_h = percentFormatter.CreateDisplayValue((double)envelope.RatioOfSteel_h);
                    // The tie marker stays empty unless the vertical direction passes with ties.
                    string text = string.Empty;
                    // Pass_UseTies and DESIGN_PASS both count as success. Every other status takes
                    // one of the two failure layouts below.
                    if (envelope.DesignStatus_h != DesignStatus.Pass_UseTies && envelope.DesignStatus_h != DesignStatus.DESIGN_PASS) {
                        // When the required steel exceeds the maximum, the forces and governing
                        // combination are still shown in six cells. The remaining cells are filled
                        // with the exceed-maximum text.
                        if (envelope.DesignStatus_h == DesignStatus.Fail_RequiredRFTExceedMaximum) {
                            table.AddCells(new string[6] { elementId, curtains, Strings.StringHorizontal, mu_h, pu_h, comb_h });
                            table.FillRestOfRow(new string[1] { Strings.StringExceedMaximum.Localize(false) });
                            hasExceededMaximum = true;
                        } else {
                            // Any other failure keeps only the element, curtain and direction
                            // cells. A centred message from GetFailureMessage spans the rest of
                            // the row.
                            table.AddCells(elementId, curtains, Strings.StringHorizontal);
                            table.FillRestOfRow(ParagraphAlignment.Center, new string[1] { this.GetFailureMessage(envelope.DesignStatus_h) });
                            hasDesignFailure = true;
                        }
                    } else {
                        // The horizontal success row always leaves the tie column empty.
                        table.AddCells(new string[9] { elementId, curtains, Strings.StringHorizontal, mu_h, pu_h, comb_h, as_h, rho_h, string.Empty });
                    }
                    if (envelope.DesignStatus_v != DesignStatus.Pass_UseTies && envelope.DesignStatus_v != DesignStatus.DESIGN_PASS) {
                        if (envelope.DesignStatus_v == DesignStatus.Fail_RequiredRFTExceedMaximum) {
                            // The vertical row leaves the element and curtain cells blank, so the
                            // two rows read as one element.
                            table.AddCells(new string[6] { string.Empty, string.Empty, Strings.StringVertical, mu_v, pu_v, comb_v });
                            table.FillRestOfRow(new string[1] { Strings.StringExceedMaximum.Localize(false) });
                            hasExceededMaximum = true;
                        } else {
                            table.AddCells(string.Empty, string.Empty, Strings.StringVertical);
                            table.FillRestOfRow(ParagraphAlignment.Center, new string[1] { this.GetFailureMessage(envelope.DesignStatus_v) });
                            hasDesignFailure = true;
                        }
                    } else {
                        if (envelope.DesignStatus_v == DesignStatus.Pass_UseTies) {
                            text = "*";
                        }
                        // For example, a vertical status of Pass_UseTies gives "*" in the ninth
                        // cell, and DESIGN_PASS leaves it empty.
                        table.AddCells(new string[9] { string.Empty, string.Empty, Strings.StringVertical, mu_v, pu_v, comb_v, as_v, rho_v, text });
                    }
                }
            }
            // This runs after every row is written. Column 3 is styled by whether any row hit a
            // general design failure, and column 6 by whether any row exceeded the maximum.
            DocumentStyles.ApplyFailureStyle(table, 3, hasDesignFailure);
            DocumentStyles.ApplyFailureStyle(table, 6, hasExceededMaximum);
        }

        /// <summary>
        /// Fail_MustUseTwoCurtains, Fail_RFTOutOfSection and Fail_CoverTooLarge each get their own
        /// text. Any other status falls to the default minimum-exceeds-maximum text, whatever the
        /// position of default in the switch.
        /// </summary>
        private string GetFailureMessage(DesignStatus status) {
            switch (status) {
                case DesignStatus.Fail_MustUseTwoCurtains:
                    return " --- Design failed: Two curtains must be used ---";
                default:
                    return " --- Design failed: Minimum RFT exceeds maximum ---";
                case DesignStatus.Fail_RFTOutOfSection:
                    return " --- Design failed: RFT lies outside section ---";
                case DesignStatus.Fail_CoverTooLarge:
                    return " --- Design failed: Cover is too large ---";
            }
        }

        /// <summary>
        /// Combination indices count the service combinations first and then the ultimate ones. For
        /// example, with 3 service combinations, index 5 maps to ultimate combination 2, while
        /// index 1 gives a negative offset and shows NA. The label is then passed through
        /// GetTruncatedText.
        /// </summary>
        private string GetCombinationLabel(int combinationIndex) {
            int num = combinationIndex - this.Model.Input.ServiceLoadCombinations.Count;
            string text = (string)((num < 0) ? Strings.StringNA : this.Model.Input.UltimateLoadCombinations[num].Label);
            return GetTruncatedText(text);
        }
    }
}
