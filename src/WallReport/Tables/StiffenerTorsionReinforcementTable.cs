/*
 * Reports stiffener torsion reinforcement in one nine-column row per stiffener in range: At/s, Al,
 * maximum spacing, governing ultimate combination, Pu, Tu, Vu and a short shear-direction tag.
 * Unlike the shear tables, values are formatted only inside the passing branch. A failing envelope
 * never resolves its combination label or uses the formatters. Each failure writes the element id
 * plus eight merged cells with a message and sets the flag that ApplyFailureStyle reads after the
 * loop.
 */
using System.Collections.Generic;

namespace WallReport.Tables
{
    internal sealed class StiffenerTorsionReinforcementTable : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {
        public StiffenerTorsionReinforcementTable(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model) : base(model)
        {
        }

        public override void WriteTable(ReportFramework.DocumentBuilder2 builder)
        {
            // The ninth width, 0.5, is the narrow column that holds the "(y)" or "(z)" direction
            // tag.
            Pagination.ColumnWidths widths = new Pagination.ColumnWidths(new double[9]
            {
                2.0,
                2.5,
                2.5,
                2.5,
                2.25,
                2.5,
                2.5,
                2.5,
                0.5
            });
            // The 2 equals the label row and unit row written by WriteHeader.
            using (ReportFramework.TableWriter table = builder.StartTable(2, widths.GetWidths()))
            {
                this.WriteHeader(table);
                this.WriteRows(table);
                ReportFramework.TableLayout.SetWidthPercent(table, 100f);
            }
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            return new List<string>()
            {
                MeldaZa.CoreAssets.Localizer.Strings.StringLocalCordinates
            };
        }

        private void WriteHeader(ReportFramework.TableWriter table)
        {
            string areaPerLengthSymbol = UnitsMetadata.ReinforcementAreaPerLengthSymbol.Symbol;
            string areaSymbol = UnitsMetadata.ReinforcementAreaSymbol.Symbol;
            string dimensionSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;
            string forceSymbol = UnitsMetadata.ForcesForceSymbol.Symbol;
            string momentSymbol = UnitsMetadata.ForcesMomentSymbol.Symbol;
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Right);
            // Column 4, the combination label, is left-aligned after every column has been set
            // right-aligned.
            table.SetColumnsAlignment(Aspose.Words.ParagraphAlignment.Left, 4);
            // The last header cell is left blank above the direction tag, in both the label row
            // and the unit row.
            table.WriteRow(MeldaZa.CoreAssets.Localizer.Strings.StringElement, MeldaZa.CoreAssets.Localizer.Strings.StringAtdS, MeldaZa.CoreAssets.Localizer.Strings.StringAl, MeldaZa.CoreAssets.Localizer.Strings.StringMaxDotspDot, MeldaZa.CoreAssets.Localizer.Strings.StringLdComb, MeldaZa.CoreAssets.Localizer.Strings.StringPu, MeldaZa.CoreAssets.Localizer.Strings.StringTu, MeldaZa.CoreAssets.Localizer.Strings.StringVu, string.Empty);
            table.WriteRow(string.Empty, areaPerLengthSymbol, areaSymbol, dimensionSymbol, string.Empty, forceSymbol, momentSymbol, forceSymbol, string.Empty);
        }

        private void WriteRows(ReportFramework.TableWriter table)
        {
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaPerLengthFormatter = UnitsMetadata.ReinforcementAreaPerLengthFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter areaFormatter = UnitsMetadata.ReinforcementAreaFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            MeldaZa.CoreAssets.Units.Formatters.IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;
            List<MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerTorsionReinforcementEnvelope> envelopes = this.Model.Results.EngineResultsCacheInUserUnits.StiffenerTorsionReinforcementEnvelopes;
            bool hasFailures = false;
            foreach (MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.StiffenerTorsionReinforcementEnvelope envelope in envelopes)
            {
                if (false == IsInStiffenerRange(table, envelope.StiffenerId))
                    continue;
                int stiffenerId = envelope.StiffenerId;
                string element = stiffenerId.ToString();
                switch (envelope.DesignStatus)
                {
                    // The element id plus eight merged cells fill all nine columns, for both
                    // shear-stress failures and the default case.
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_z:
                        hasFailures = true;
                        table.WriteCell(element);
                        table.WriteMergedCells(8, Aspose.Words.ParagraphAlignment.Center, "---------- Design failed: Shear stress exceeds maximum (Vz, T) ---------");
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.Fail_ShearStreessExceedMaximum_y:
                        hasFailures = true;
                        table.WriteCell(element);
                        table.WriteMergedCells(8, Aspose.Words.ParagraphAlignment.Center, "---------- Design failed: Shear stress exceeds maximum (Vy, T) ---------");
                        break;
                    case MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.DesignStatus.DESIGN_PASS:
                        string ats = areaPerLengthFormatter.CreateDisplayValue(envelope.Ats);
                        string torsionArea = areaFormatter.CreateDisplayValue(envelope.Al);
                        // A spacing of zero or less shows the localized NR text instead of a
                        // number.
                        string maxSpacing = envelope.MaxSpacing > 0f ? dimensionFormatter.CreateDisplayValue(envelope.MaxSpacing) : MeldaZa.CoreAssets.Localizer.Strings.StringNR;
                        // The combination index is offset past the service combinations; an index
                        // inside the service range shows N/A.
                        string combination = GetUltimateCombinationLabel(envelope.LoadCombinationIndex);
                        string pu = forceFormatter.CreateDisplayValue(envelope.Pu);
                        string tu = momentFormatter.CreateDisplayValue(envelope.Tu);
                        string vu = forceFormatter.CreateDisplayValue(envelope.Vu);
                        // DIR_Y gives "(y)" and DIR_Z gives "(z)"; any other direction gives a
                        // single space.
                        string direction = envelope.ShearDirection == MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.ShearDirection.DIR_Y ? "(y)" : (envelope.ShearDirection == MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results.ShearDirection.DIR_Z ? "(z)" : " ");
                        table.WriteRow(element, ats, torsionArea, maxSpacing, combination, pu, tu, vu, direction);
                        break;
                    default:
                        // Any status other than pass and the two shear-stress failures, including
                        // ones not listed, gets the cover message.
                        table.WriteCell(element);
                        table.WriteMergedCells(8, Aspose.Words.ParagraphAlignment.Center, "-------------- Design failed: Cover is too large -----------------------");
                        hasFailures = true;
                        break;
                }
            }
            Pagination.DocumentStyles.ApplyFailureStyle(table, 1, hasFailures);
        }

        private string GetUltimateCombinationLabel(int index)
        {
            // With 2 service combinations, index 3 maps to UltimateLoadCombinations[1], while
            // index 0 gives -2 and the localized N/A string; the label is then truncated by
            // GetTruncatedText.
            int ultimateIndex = index - this.Model.Input.ServiceLoadCombinations.Count;
            string label = ultimateIndex >= 0 ? this.Model.Input.UltimateLoadCombinations[ultimateIndex].Label : MeldaZa.CoreAssets.Localizer.Strings.StringNA;
            return GetTruncatedText(label);
        }
    }
}
