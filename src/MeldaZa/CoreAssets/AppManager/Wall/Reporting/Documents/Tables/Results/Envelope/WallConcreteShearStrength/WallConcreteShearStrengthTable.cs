/*
 * Writes two report tables of concrete shear strength envelopes for walls: one for in-plane shear
 * (Vux against Vcx) and one for out-of-plane shear (Vuz against Vcz). Both classes follow the same
 * path. WriteTable prints a two-level header, then either a single notice row when the concrete
 * shear strength check is disabled in the solver options, or one body row per envelope, and it
 * closes with a marked strip row. PrintBody labels each row by grid line and section side, looks
 * up the load combination name and marks the size of |Vu| against PhiVc through GetNote.
 * GetAffectedItems builds the matching notes with the same two thresholds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aspose.Words;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Results.Envelope.WallConcreteShearStrength
{
    internal sealed class InPlaneShearTable : WallTableBase
    {
        public InPlaneShearTable(WallReportingModel model)
            : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            // Eight columns: number, Y coordinate, load combination, Nu, Mu, Vu, PhiVc and a
            // narrow last column for the note marker.
            var columnWidthPercentages = new[] { 2.5, 3, 2.3, 3, 3, 3, 2.0, 0.5 };

            var ratios = new ColumnWidths(columnWidthPercentages);
            using (var table = document.InsertReportTable(3, ratios.GetRatios()))
            {
                PrintHeader(table);

                // With the check disabled, no envelope rows are printed, only a centered notice
                // row under the header.
                if (this.Model.Input.SolverOptions.CheckConcreteShearStrength == MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength.Disabled)
                {
                    table.AddRow(ParagraphAlignment.Center, Strings.StringConcreteShearStrengthCheckNotSelected);
                }
                else
                {
                    PrintBody(table);
                }

                table.AddMarkedRow(
                    DocumentStyles.DefaultStripStyle,
                    new[] { 1, 5 });
                table.SetColumnWidth(100);
            }
        }

        /// <summary>
        /// Returns the note and legend lines that go with the table. The flags are taken over every
        /// in-plane envelope, including those that PrintBody leaves out at the first and last grid
        /// lines.
        /// </summary>
        public override IEnumerable<string> GetAffectedItems()
        {
            var result = new List<string>();

            var ws = this.Model.Results.EngineResultsCacheInUserUnits.WallConcreteInPlaneShearStrengthEnvelopes;

            // Strict greater-than, so |Vu| equal to PhiVc is not flagged. Example with PhiVc =
            // 100: Vu = -120 sets this flag, Vu = 60 sets the next one, and Vu = 50 sets neither.
            bool hasVuxExceedsVcx = ws.Any(x => Math.Abs(x.Vu) > x.PhiVc);
            // Only envelopes above half of PhiVc that do not already exceed PhiVc count here,
            // which matches the "#" case of GetNote.
            bool hasVuxExceedsHalfVcx = ws.Any(x => Math.Abs(x.Vu) > 0.5 * x.PhiVc && !(Math.Abs(x.Vu) > x.PhiVc));

            // When both conditions occur, the note label is written once, in front of the first
            // note, and the second note follows on its own line. Each branch ends with a blank
            // line before the legend.
            if (hasVuxExceedsVcx && hasVuxExceedsHalfVcx)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuxExceedsVcx);
                result.Add(Strings.StringShearForceVuxExceedsHalfVcx);
                result.Add(string.Empty);
            }
            else if (hasVuxExceedsVcx)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuxExceedsVcx);
                result.Add(string.Empty);
            }
            else if (hasVuxExceedsHalfVcx)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuxExceedsHalfVcx);
                result.Add(string.Empty);
            }

            // The coordinate and section-side legend lines are appended whether or not any note
            // was added.
            result.AddRange(new[]
            {
                Strings.StringGlobalCordinates,
                Strings.StringHorizontalPlus,
                Strings.StringHorizontalMinus
            });

            return result;
        }

        private void PrintHeader(TableWriter table)
        {
            string unitSign = UnitsMetadata.DimensionStructureSymbol.Symbol;
            string forceUnit = UnitsMetadata.ForcesForceSymbol.Symbol;
            string moment = UnitsMetadata.ForcesMomentSymbol.Symbol;

            table.BeginRow(ParagraphAlignment.Right);

            // Add rows
            table.BeginRow(ParagraphAlignment.Left, 2, 7);
            // Group cells spanning 2, 4, 1 and 1 columns cover all eight: cross section over
            // number and Y, cross-sectional forces over combination, Nu, Mu and Vu, strength over
            // PhiVc, and an empty cell over the note column.
            table.WriteIndexCell(2, ParagraphAlignment.Center, Strings.StringCrossSection);

            table.WriteIndexCell(4, ParagraphAlignment.Center, Strings.StringCrossSectionalForces);
            table.NewTableCell(Strings.StringStrength);
            table.NewTableCell(string.Empty);

            // Title & Units rows
            table.AddRow(
                Strings.StringNoDot, //0
                Strings.StringYCoord, //1
                Strings.StringLdComb, //2
                Strings.StringNuy, //3
                Strings.StringMuz, //4
                Strings.StringVux, //5
                Strings.StringVcx, //6
                string.Empty); //7

            // Units row aligned with the title row above; the number, combination and note columns
            // carry no unit.
            table.AddRow(
                string.Empty, //0
                unitSign, //1
                string.Empty, //2
                forceUnit, //3
                moment, //4
                forceUnit, //5
                forceUnit, //6
                string.Empty); //7
        }

        private void PrintBody(TableWriter table)
        {
            IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;

            var envelopes = this.Model.Results.EngineResultsCacheInUserUnits.WallConcreteInPlaneShearStrengthEnvelopes.ToList();
            // Y coordinates of the horizontal grid lines, indexed by envelope.Row, so Row must lie
            // between 0 and lines.Count - 1.
            List<double> lines = this.Model.Results.OriginalAnalyticalModel.Lines.LinesY;

            foreach (var envelope in envelopes)
            {
                // There is no section below the first grid line, so that envelope is not listed.
                if (envelope.Row == 0 && envelope.SectionCut == SectionCut.BelowRow)
                {
                    continue;
                }

                // Likewise the section above the last grid line is not listed.
                if (envelope.Row == lines.Count - 1 && envelope.SectionCut == SectionCut.AboveRow)
                {
                    continue;
                }

                // Rows are numbered from 1 and suffixed with the side of the cut: Row 2 with
                // AboveRow gives "3+", and Row 4 with BelowRow gives "5-".
                string index = (envelope.Row + 1).ToString(CultureInfo.InvariantCulture) + (envelope.SectionCut == SectionCut.BelowRow ? "-" : "+");
                string yCoord = dimensionFormatter.CreateDisplayValue(lines[envelope.Row]);

                string loadCombinationName = string.Empty;
                // A negative index is shown as NA without any lookup.
                var index1 = envelope.LoadConbinationIndex < 0 ? Strings.StringNA : GetNameOfLoadingCombination(envelope.LoadConbinationIndex);
                loadCombinationName = index1;

                string nu = forceFormatter.CreateDisplayValue(envelope.Nu);
                string vu = forceFormatter.CreateDisplayValue(envelope.Vu);
                string phiVc = forceFormatter.CreateDisplayValue(envelope.PhiVc);
                string mu = momentFormatter.CreateDisplayValue(envelope.Mu);

                // The marker uses the same thresholds as the notes built in GetAffectedItems, so
                // each marker has a note explaining it.
                string note = GetNote(envelope.Vu, envelope.PhiVc);

                table.AddRow(
                    index, // 0
                    yCoord, // 1
                    loadCombinationName, // 2
                    nu, // 3
                    mu, // 4
                    vu, // 5
                    phiVc, // 6
                    note); // 7
            }
        }

        private string GetNameOfLoadingCombination(int combinationIndex)
        {
            // The index is treated as running through the service combinations first and then the
            // ultimate ones, so the service count is subtracted. Example with 3 service
            // combinations: index 5 gives ultimate entry 2, and index 1 gives -1, shown as NA.
            int element = combinationIndex - this.Model.Input.ServiceLoadCombinations.Count;
            string label = element < 0 ? Strings.StringNA : this.Model.Input.UltimateLoadCombinations[element].Label;

            // The label, NA included, is passed through GetTruncatedText before it reaches the
            // cell.
            return GetTruncatedText(label);
        }

        private string GetNote(float vu, float phiVc)
        {
            // The PhiVc test comes first, so a value above both limits gets "*" rather than "#";
            // the half limit is computed in double from the float input.
            if (Math.Abs(vu) > phiVc)
            {
                return "*";
            }

            if (Math.Abs(vu) > 0.5 * phiVc)
            {
                return "#";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same layout and rules as InPlaneShearTable, applied to the out-of-plane envelopes. Only the
    /// data source, the moment and shear header labels and the note strings differ.
    /// </summary>
    internal sealed class OutOfPlaneShearTable : WallTableBase
    {
        public OutOfPlaneShearTable(WallReportingModel model)
            : base(model)
        {
        }

        public override void WriteTable(DocumentBuilder2 document)
        {
            var columnWidthPercentages = new[] { 2.5, 3, 2.3, 3, 3, 3, 2.0, 0.5 };

            var ratios = new ColumnWidths(columnWidthPercentages);

            using (var table = document.InsertReportTable(3, ratios.GetRatios()))
            {
                PrintHeader(table);
                if (this.Model.Input.SolverOptions.CheckConcreteShearStrength == MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength.Disabled)
                {
                    table.AddRow(ParagraphAlignment.Center, Strings.StringConcreteShearStrengthCheckNotSelected);
                }
                else
                {
                    PrintBody(table);
                }

                table.AddMarkedRow(
                    DocumentStyles.DefaultStripStyle,
                    new[] { 1, 5 });
                table.SetColumnWidth(100);
            }
        }

        public override IEnumerable<string> GetAffectedItems()
        {
            var result = new List<string>();

            var outOfPlaneShearStrengthEnvelopes = this.Model.Results.EngineResultsCacheInUserUnits.WallConcreteOutOfPlaneShearStrengthEnvelopes;
            // Flags follow the in-plane rules: strictly above PhiVc, or above half of it without
            // exceeding it, for example PhiVc = 80 with Vu = 50 sets only the second flag.
            bool hasVuzExceedsVcz = outOfPlaneShearStrengthEnvelopes.Any(x => Math.Abs(x.Vu) > x.PhiVc);
            bool hasVuzExceedsHalfVcz = outOfPlaneShearStrengthEnvelopes.Any(x => Math.Abs(x.Vu) > 0.5 * x.PhiVc && !(Math.Abs(x.Vu) > x.PhiVc));
            if (hasVuzExceedsVcz && hasVuzExceedsHalfVcz)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuzExceedsVcz);
                result.Add(Strings.StringShearForceVuzExceedsHalfVcz);
                result.Add(string.Empty);
            }
            else if (hasVuzExceedsVcz)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuzExceedsVcz);
                result.Add(string.Empty);
            }
            else if (hasVuzExceedsHalfVcz)
            {
                result.Add(Strings.StringNote_UPPER_Colon + Strings.StringShearForceVuzExceedsHalfVcz);
                result.Add(string.Empty);
            }

            result.AddRange(new[]
            {
                Strings.StringGlobalCordinates,
                Strings.StringHorizontalPlus,
                Strings.StringHorizontalMinus
            });

            return result;
        }

        private void PrintHeader(TableWriter table)
        {
            string unitSign = UnitsMetadata.DimensionStructureSymbol.Symbol;
            string forceUnit = UnitsMetadata.ForcesForceSymbol.Symbol;
            string moment = UnitsMetadata.ForcesMomentSymbol.Symbol;

            table.BeginRow(ParagraphAlignment.Right);

            // Add rows
            table.BeginRow(ParagraphAlignment.Left, 2, 7);
            table.WriteIndexCell(2, ParagraphAlignment.Center, Strings.StringCrossSection);

            table.WriteIndexCell(4, ParagraphAlignment.Center, Strings.StringCrossSectionalForces);
            table.NewTableCell(Strings.StringStrength);
            table.NewTableCell(string.Empty);

            // Title & Units rows
            table.AddRow(
                Strings.StringNoDot, //0
                Strings.StringYCoord, //1
                Strings.StringLdComb, //2
                Strings.StringNuy, //3
                Strings.StringMux_Clean, //4
                Strings.StringVuz, //5
                Strings.StringVcz, //6
                string.Empty); //7

            table.AddRow(
                string.Empty, //0
                unitSign, //1
                string.Empty, //2
                forceUnit, //3
                moment, //4
                forceUnit, //5
                forceUnit, //6
                string.Empty); //7
        }

        private void PrintBody(TableWriter table)
        {
            IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;
            IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
            IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;

            // Rows are skipped and labelled exactly as in the in-plane PrintBody: nothing below
            // the first grid line or above the last, numbered from 1 with a "+" or "-" side
            // suffix.
            var envelopes = this.Model.Results.EngineResultsCacheInUserUnits.WallConcreteOutOfPlaneShearStrengthEnvelopes.ToList();
            List<double> lines = this.Model.Results.OriginalAnalyticalModel.Lines.LinesY;

            foreach (var envelope in envelopes)
            {
                if (envelope.Row == 0 && envelope.SectionCut == SectionCut.BelowRow)
                {
                    continue;
                }

                if (envelope.Row == lines.Count - 1 && envelope.SectionCut == SectionCut.AboveRow)
                {
                    continue;
                }

                string index = (envelope.Row + 1).ToString(CultureInfo.InvariantCulture) + (envelope.SectionCut == SectionCut.BelowRow ? "-" : "+");
                string yCoord = dimensionFormatter.CreateDisplayValue(lines[envelope.Row]);

                string loadCombinationName = string.Empty;
                var index1 = envelope.LoadConbinationIndex < 0 ? Strings.StringNA : this.GetNameOfLoadingCombination(envelope.LoadConbinationIndex);
                loadCombinationName = index1;

                string nu = forceFormatter.CreateDisplayValue(envelope.Nu);
                string vu = forceFormatter.CreateDisplayValue(envelope.Vu);
                string phiVc = forceFormatter.CreateDisplayValue(envelope.PhiVc);
                string mu = momentFormatter.CreateDisplayValue(envelope.Mu);

                string note = this.GetNote(envelope.Vu, envelope.PhiVc);

                table.AddRow(
                    index, // 0
                    yCoord, // 1
                    loadCombinationName, // 2
                    nu, // 3
                    mu, // 4
                    vu, // 5
                    phiVc, // 6
                    note); // 7
            }
        }

        private string GetNameOfLoadingCombination(int combinationIndex)
        {
            // Same index arithmetic as the in-plane table: subtracting the service combination
            // count maps the index into UltimateLoadCombinations, and negative results show NA.
            int element = combinationIndex - this.Model.Input.ServiceLoadCombinations.Count;
            string label = element < 0 ? Strings.StringNA : this.Model.Input.UltimateLoadCombinations[element].Label;

            return GetTruncatedText(label);
        }

        private string GetNote(float vu, float phiVc)
        {
            if (Math.Abs(vu) > phiVc)
            {
                return "*";
            }

            if (Math.Abs(vu) > 0.5 * phiVc)
            {
                return "#";
            }

            return string.Empty;
        }
    }
}
