/*
 * Summarizes stiffener reinforcement in one seven-column row per stiffener in range: flexural As,
 * torsional Al, the transverse areas per length and the maximum spacing. The header has three
 * rows: a grouping row that merges columns into longitudinal and transverse groups, then labels,
 * then unit symbols, which matches the 3 passed to StartTable. Flexure and shear each have their
 * own design status. The flexure status only decides whether the As cell shows a failed marker,
 * while the shear status chooses the layout of the rest of the row. The failure style, then the
 * header style, are applied once all rows are written.
 */
using System.Collections.Generic;

namespace WallReport.Tables
{
    internal sealed class ShearTorsionReinforcementTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {
        public ShearTorsionReinforcementTable(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(ReportFramework.DocumentBuilder2 builder)
        {
            // The wider first column holds the element id; the seven widths match the seven cells
            // of every row.
            Pagination.ColumnWidths widths = new Pagination.ColumnWidths(new double[7]
            {
                2.65,
                3.0,
                3.0,
                3.0,
                3.0,
                3.0,
                3.0
            });
            using (ReportFramework.TableWriter table = builder.StartTable(3, widths.GetWidths()))
            {
                this.WriteHeader(table);
                this.WriteRows(table);
                // Applied after WriteRows, so the styling runs on a table that already holds every
                // header and data row.
                table.ApplyStyle(Pagination.DocumentStyles.HeaderStyle, 0, 2);
                ReportFramework.TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            // The note prefix is joined onto the first line only. An empty entry separates the
            // reinforcement definitions from the local-coordinates line.
            return new List<string>()
            {
                MeldaZa.CoreAssets.Localizer.Strings.StringNote_UPPER_Colon + MeldaZa.CoreAssets.Localizer.Strings.StringAsLongitudinalReinforcementRequiredToResistFlexure,
                MeldaZa.CoreAssets.Localizer.Strings.StringAlLongitudinalReinforcementRequiredToResistTorsion,
                MeldaZa.CoreAssets.Localizer.Strings.StringAvSTransverseReinforcementRequiredToResistShearAndTorsion,
                MeldaZa.CoreAssets.Localizer.Strings.StringAtSTransverseReinforcementRequiredToResistTorsionOnly,
                string.Empty,
                MeldaZa.CoreAssets.Localizer.Strings.StringLocalCordinates
            };
        }

        private void WriteHeader(ReportFramework.TableWriter table)
        {
            string areaPerLengthSymbol = UnitsMetadata.ReinforcementAreaPerLengthSymbol.Symbol;
            string areaSymbol = UnitsMetadata.ReinforcementAreaSymbol.Symbol;
            string dimensionSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Right);
            // A blank cell above Element, then two and four merged cells, so the grouping row
            // spans all seven columns (1 + 2 + 4).
            table.WriteRow(string.Empty);
            table.WriteMergedCells(2, Aspose.Words.ParagraphAlignment.Center, MeldaZa.CoreAssets.Localizer.Strings.StringLongitudinalRFT);
            table.WriteMergedCells(4, Aspose.Words.ParagraphAlignment.Center, MeldaZa.CoreAssets.Localizer.Strings.StringTransverseRFT);
            table.WriteRow(MeldaZa.CoreAssets.Localizer.Strings.StringElement, MeldaZa.CoreAssets.Localizer.Strings.StringAs, MeldaZa.CoreAssets.Localizer.Strings.StringAl, MeldaZa.CoreAssets.Localizer.Strings.StringAvdsY, MeldaZa.CoreAssets.Localizer.Strings.StringAvdsZ, MeldaZa.CoreAssets.Localizer.Strings.StringAtdS, MeldaZa.CoreAssets.Localizer.Strings.StringMaxDotspDot);
            table.WriteRow(string.Empty, areaSymbol, areaSymbol, areaPerLengthSymbol, areaPerLengthSymbol, areaPerLengthSymbol, dimensionSymbol);
        }

        private void WriteRows(ReportFramework.TableWriter table)
        {
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaPerLengthFormatter = UnitsMetadata.ReinforcementAreaPerLengthFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaFormatter = UnitsMetadata.ReinforcementAreaFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;
            List<MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerReinforcementEnvelopeSummary> summaries = this.Model.Results.EngineResultsCacheInUserUnits.StiffenerReinforcementEnvelopeSummary;
            bool hasFailures = false;
            foreach (MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerReinforcementEnvelopeSummary summary in summaries)
            {
                if (false == IsInStiffenerRange(table, summary.StiffenerId))
                    continue;
                int stiffenerId = summary.StiffenerId;
                string element = stiffenerId.ToString();
                // Shows the failed marker when As is near zero by PointsConverter.IsNear or when
                // the flexure status is not DESIGN_PASS. A passing flexure design with zero As
                // therefore still reads as failed.
                string flexureArea = MeldaZa.CoreAssets.Geometry.Helpers.PointsConverter.IsNear(summary.As, 0.0) || summary.DesignStatusFlexure != MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.DESIGN_PASS ? MeldaZa.CoreAssets.Localizer.Strings.StringFailed_HYPHENS : areaFormatter.CreateDisplayValue(summary.As);
                string torsionArea = areaFormatter.CreateDisplayValue(summary.Al);
                string avsY = areaPerLengthFormatter.CreateDisplayValue(summary.Avs_y);
                string avsZ = areaPerLengthFormatter.CreateDisplayValue(summary.Avs_z);
                string ats = areaPerLengthFormatter.CreateDisplayValue(summary.Ats);
                // A spacing of zero or less shows the localized NR text instead of a number.
                string maxSpacing = summary.MaxSpacing > 0f ? dimensionFormatter.CreateDisplayValue(summary.MaxSpacing) : MeldaZa.CoreAssets.Localizer.Strings.StringNR;
                switch (summary.DesignStatusShear)
                {
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.DESIGN_PASS:
                        table.WriteRow(element, flexureArea, torsionArea, avsY, avsZ, ats, maxSpacing);
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_y:
                        // The element and As cells keep their values, then five merged cells carry
                        // the shear message, giving seven cells in total.
                        table.WriteRow(element, flexureArea);
                        table.WriteMergedCells(5, Aspose.Words.ParagraphAlignment.Center, "------Shear design failed due to Vy & T-------------");
                        hasFailures = true;
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_z:
                        table.WriteRow(element, flexureArea);
                        table.WriteMergedCells(5, Aspose.Words.ParagraphAlignment.Center, "------Shear design failed due to Vz & T-------------");
                        hasFailures = true;
                        break;
                    // Every shear status other than pass and the two shear-stress failures ends up
                    // here and gets the cover message.
                    default:
                        table.WriteRow(element, flexureArea);
                        table.WriteMergedCells(5, Aspose.Words.ParagraphAlignment.Center, "Design failed: Cover is too large ------------------");
                        hasFailures = true;
                        break;
                }
            }
            // Here the value 2 is passed where the other tables pass 1, alongside the three header
            // rows used by this table.
            Pagination.DocumentStyles.ApplyFailureStyle(table, 2, hasFailures);
        }
    }
}
