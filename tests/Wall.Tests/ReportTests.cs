/*
 * Builds the minimal project's reporting model, solved first for the result tests and unsolved
 * otherwise, and writes its reports the way the command line does. The reports go to text, CSV,
 * Excel, Word and PDF files in a temporary folder, then each format is read back with ClosedXML,
 * Open XML SDK or PdfPig and searched for labels and numbers. The usual path is
 * CreateReportingModel, then CreateOptions, then GenerateAll, with Solve supplying the solver
 * state when results are needed. The viewer tests instead drive WallReportGenerator2 through its
 * Set calls before Generate and read the report streams it holds. xUnit builds a new instance for
 * each test, so each test gets its own folder, created in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.UnitDisplay;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Utils;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Storage.Settings;
using MeldaZa.CoreAssets.Units;
using MeshLoading;
using Records;
using Runtime.Utilities;
using ReportGeneration;
using TextReportInternals;
using UglyToad.PdfPig;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// The command-line reports of the minimal project, made as
    /// CommandlineExecutor.PrepareReportOptions and GenerateReports make them.
    /// </summary>
    public sealed class ReportTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits without hyphens, so every test instance writes
        /// to a separate folder and tests running in parallel never overwrite each other's report
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ReportTests_" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Removes the folder and all the report files in it once the test has finished.
        /// </summary>
        public void Dispose()
        {
            // An IOException, for example from a file still held open, is swallowed so that
            // cleanup cannot fail a test whose assertions passed; other exception types still
            // propagate.
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }


        /// <summary>
        /// An in-memory ISettingsProvider. The tests pass the same instance as both stores of
        /// ReporterUserSettings, so a setting written through one is read back through the other
        /// within that test.
        /// </summary>
        private sealed class MemorySettings : ISettingsProvider
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public bool TryReadSetting(string key, string defaultValue, out string value)
            {
                // A stored key returns its value and true; a missing key returns the caller's
                // default and false, and the default is not stored.
                if (values.TryGetValue(key, out value))
                {
                    return true;
                }
                value = defaultValue;
                return false;
            }

            public void WriteSetting(string key, string value) => values[key] = value;
        }

        /// <summary>
        /// A cancellation checker that never asks to stop and has no token, so the solver runs to
        /// the end.
        /// </summary>
        private sealed class NoCancellation : CancellationChecker
        {
            public bool IsCancellationRequested => false;

            public System.Threading.CancellationToken? InternalToken => null;

            public void ThrowIfCancellationRequested()
            {
            }
        }

        /// <summary>
        /// With null results the model holds only the input echo and the reporter limits keep their
        /// defaults; with solver results every plate element, node and stiffener element is put in
        /// range.
        /// </summary>
        private static WallReportingModel CreateReportingModel(WallStorageModel input, WallSolverState results)
        {
            var model = new WallReportingModel(input)
            {
                Results = results,
                GeneralInfo = new LicenseInfo
                {
                    LicenseeName = "Report test",
                    LicenseId = "0",
                    ProductAndVersion = "bridaTix test",
                    FileName = "minimal.walx",
                },
                // The command line puts a view of the model on the cover; any picture will do.
                CoverPageImage = new ReporterImageData(CreatePicture(), "Model"),
            };
            // The element and node limits of the command line: everything from 1.
            if (results != null)
            {
                // The limits come from the analytical model the solver produced, not from the
                // storage model, because the element and node numbers are only assigned there.
                AnalyticalModel mesh = results.OriginalAnalyticalModel;
                model.ReporterLimits.PlateElementsFrom = 1;
                model.ReporterLimits.NodesFrom = 1;
                model.ReporterLimits.StiffenerElementsFrom = 1;
                model.ReporterLimits.PlateElementsTo = mesh.GetSortedElements().Count();
                // NodesTo is the highest joint id rather than the joint count, so the range still
                // covers the last node if the ids have gaps.
                model.ReporterLimits.NodesTo = mesh.Joints.Max(j => j.JointId);
                model.ReporterLimits.StiffenerElementsTo = mesh.StiffenerElements.Count;
            }
            return model;
        }

        /// <summary>
        /// A blank 40 x 30 pixel bitmap encoded as PNG bytes, used for the cover image and the
        /// printed view.
        /// </summary>
        private static byte[] CreatePicture()
        {
            using (var bitmap = new System.Drawing.Bitmap(40, 30))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>The report options as CommandlineExecutor.PrepareReportOptions builds them.</summary>
        private static WallDocumentContentOptions CreateOptions(WallReportingModel model)
        {
            // The helper reads the model, so the load combination options are rebuilt from it
            // before the option states are updated from those combinations.
            var options = new WallDocumentContentOptions();
            var helper = new DocumentContentOptionsHelper(options, model);
            helper.RebuildLoadCombinationOptions();
            helper.UpdateOptionStates();
            // Solver messages are removed from the options and the solver messages results option
            // is switched off, so they are not part of the generated content.
            options.RemoveSolverMessages();
            options.ResultsSolverMessages.IsEnabled = false;
            return options;
        }

        private ReportSettings GenerateAll(WallReportingModel model)
        {
            // All five output paths are set, so one GenerateReports call writes every format into
            // the test's folder.
            var settings = new ReportSettings
            {
                TxtReportPath = Path.Combine(folder, "minimal.txt"),
                CsvReportPath = Path.Combine(folder, "minimal.csv"),
                XlsReportPath = Path.Combine(folder, "minimal.xlsx"),
                DocReportPath = Path.Combine(folder, "minimal.docx"),
                PdfReportPath = Path.Combine(folder, "minimal.pdf"),
            };
            var store = new MemorySettings();
            // The null first argument and the shared in-memory store mean the reporter reads and
            // writes its user settings only in this test's memory.
            var reporterSettings = new ReporterUserSettings(null, store, store);
            new WallReportGenerator(reporterSettings, new FileSystemService()).GenerateReports(model, settings, CreateOptions(model));
            return settings;
        }

        /// <summary>
        /// Puts each used cell's text, from every sheet, on its own line. This is why the result
        /// tests can anchor a number with ^ and $ in multiline mode: a cell matches only if its
        /// whole text is that number.
        /// </summary>
        private static string ReadCells(string path)
        {
            using (var workbook = new XLWorkbook(path))
            {
                return string.Join("\n", workbook.Worksheets.SelectMany(s => s.CellsUsed()).Select(c => c.GetString()));
            }
        }

        /// <summary>
        /// Only the body text is read; headers and footers live in separate parts of the package
        /// and are not included.
        /// </summary>
        private static string ReadDocx(string path)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, false))
            {
                return document.MainDocumentPart.Document.Body.InnerText;
            }
        }

        private static string ReadPdf(string path) => ReadPdf(File.ReadAllBytes(path));

        /// <summary>
        /// The generator's stream may still be positioned at its end after writing, so it is
        /// rewound before being copied into a byte array for PdfPig.
        /// </summary>
        private static string ReadPdf(Stream stream)
        {
            var copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            return ReadPdf(copy.ToArray());
        }

        /// <summary>
        /// One line per page, with the page's words joined by single spaces, so a phrase is found
        /// even when PDF layout splits it into separate words.
        /// </summary>
        private static string ReadPdf(byte[] pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                return string.Join("\n", document.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
            }
        }

        [Fact]
        public void InputEchoIsInEveryReportFormat()
        {
            // Without results, only the input echo can appear, so the test checks for input labels
            // and nothing from the results.
            WallReportingModel model = CreateReportingModel(MinimalProject.Create(), null);

            ReportSettings settings = GenerateAll(model);

            string text = File.ReadAllText(settings.TxtReportPath);
            // The text report is checked for the most items, including section names and the DL
            // load case; CSV and Excel are checked only for labels, and Word and PDF for section
            // names plus the plate and concrete labels.
            foreach (string expected in new[] { "Project", "Definitions", "Assignments", "Plt-200", "C25", "Gr420", "Fixed", "DL", "S1", "U1" })
            {
                Assert.Contains(expected, text);
            }

            string csv = File.ReadAllText(settings.CsvReportPath);
            foreach (string expected in new[] { "Plt-200", "C25", "Gr420", "Fixed", "S1", "U1" })
            {
                Assert.Contains(expected, csv);
            }

            string cells = ReadCells(settings.XlsReportPath);
            foreach (string expected in new[] { "Plt-200", "C25", "Gr420", "Fixed", "S1", "U1" })
            {
                Assert.Contains(expected, cells);
            }

            string word = ReadDocx(settings.DocReportPath);
            foreach (string expected in new[] { "Definitions", "Assignments", "Plt-200", "C25" })
            {
                Assert.Contains(expected, word);
            }

            string pdf = ReadPdf(settings.PdfReportPath);
            foreach (string expected in new[] { "Definitions", "Assignments", "Plt-200", "C25" })
            {
                Assert.Contains(expected, pdf);
            }
        }

        [Fact]
        public void WordReportTextAfterTheCoverIsNotInTheFooterFontSize()
        {
            ReportSettings settings = GenerateAll(CreateReportingModel(MinimalProject.Create(), null));

            using (WordprocessingDocument document = WordprocessingDocument.Open(settings.DocReportPath, false))
            {
                var runs = document.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Run>()
                    .Where(r => r.InnerText.Trim().Length > 0).ToList();
                // The last run with the cover's rights line marks the end of the cover page.
                // InRange up to Count - 2 proves both that the line was found and that at least
                // one non-empty run follows it.
                int cover = runs.FindLastIndex(r => r.InnerText.Contains("All rights reserved"));
                Assert.InRange(cover, 0, runs.Count - 2);
                // The footer is written at 7 pt, 14 half-points.
                Assert.NotEqual("14", runs[cover + 1].RunProperties?.FontSize?.Val?.Value);
            }
        }

        /// <summary>
        /// Prepares the solver input from the storage model, runs the solver with its results file
        /// in the test's folder, and fails the test at once if the model did not solve.
        /// </summary>
        private WallSolverState Solve(WallStorageModel input)
        {
            var executor = new SolverExecutor(null, new NoCancellation(), new FileSystemService());
            WallSolverState state = executor.RunSolverOnResult(executor.PrepareSolverResult(input), Path.Combine(folder, "minimal.results"));
            Assert.True(state.IsSolved);
            return state;
        }

        [Fact]
        public void ResultTablesHoldTheSolverNumbers()
        {
            WallStorageModel input = MinimalProject.Create();
            WallReportingModel model = CreateReportingModel(input, Solve(input));

            ReportSettings settings = GenerateAll(model);

            // Sum of reactions at the centre of gravity: 5 kN/m² × 3.0 m × 2.4 m = 36 kN under S1,
            // 1.4 × 36 = 50.4 kN under U1.
            string text = File.ReadAllText(settings.TxtReportPath);
            // No line runs past the page (a page starts with a form feed, which takes no column),
            // and no table is wider than the page: its rules, as wide as the table, are never
            // cut at the page width and carried over to the next line.
            string[] lines = File.ReadAllLines(settings.TxtReportPath);
            // A form feed begins a page but occupies no column, so it is stripped before each line
            // is compared with the paginator's width.
            Assert.All(lines, line => Assert.True(line.TrimStart('\f').Length <= TextPaginator.DefaultLineWidth, line));
            Func<string, bool> isRule = line => line.Length > 0 && line.All(c => c == '-');
            // Each line is paired with the next one. A rule that fills exactly the page width
            // followed by a rule of a different length means a wider rule was wrapped: for a
            // 100-dash table on an 80-column page, 80 dashes are followed by 20.
            Assert.DoesNotContain(lines.Zip(lines.Skip(1), (above, below) => above.Length == TextPaginator.DefaultLineWidth && isRule(above) && isRule(below) && below.Length != above.Length), cut => cut);
            Assert.Contains("Results", text);
            Assert.Contains("Sum of reactions", text);
            // The sum may be printed as 36 or with trailing zeros such as 36.00, and the word
            // boundaries stop a value like 136 or 360 from matching.
            Assert.Matches(new Regex(@"Reactions\s.*\b36(\.0+)?\b"), text);
            Assert.Matches(new Regex(@"Reactions\s.*\b50\.40*\b"), text);

            string csv = File.ReadAllText(settings.CsvReportPath);
            // The number must be on the same CSV line as the Reactions entry, since [^\r\n]*
            // cannot cross a line break.
            Assert.Matches(new Regex(@"Reactions,[^\r\n]*\b36(\.0+)?\b"), csv);
            Assert.Matches(new Regex(@"Reactions,[^\r\n]*\b50\.40*\b"), csv);

            string cells = ReadCells(settings.XlsReportPath);
            Assert.Contains("Sum of reactions", cells);
            // A cell holding exactly 50.4, with any trailing zeros and an optional minus sign, so
            // the test holds whichever sign the reaction is reported with.
            Assert.Matches(new Regex(@"^-?50\.40*$", RegexOptions.Multiline), cells);

            string word = ReadDocx(settings.DocReportPath);
            Assert.Contains("Sum of reactions", word);
            Assert.Contains("50.4", word);

            string pdf = ReadPdf(settings.PdfReportPath);
            Assert.Contains("Sum of reactions", pdf);
            Assert.Contains("50.4", pdf);
        }

        /// <summary>
        /// The report viewer's preview: with the catalog filled as the viewer fills it, the Word/PDF
        /// report gives its PDF and the text report its laid-out PDF pages, which the viewer shows.
        /// </summary>
        [Fact]
        public void ReportViewerPreviewIsAPdfOfTheSelectedFormat()
        {
            WallReportingModel model = CreateReportingModel(MinimalProject.Create(), null);
            var store = new MemorySettings();
            var settings = new ReporterUserSettings(null, store, store);
            // The viewer's generator needs the model, the content options and the print settings
            // set before Generate is called.
            var generator = new WallReportGenerator2(settings);
            generator.SetWallModel(model);
            generator.SetContentOptions(CreateOptions(model));
            generator.SetPrintSettings(settings.GetUnitsContext(ReporterUnitsSystem.SI, PrintOptionsMode.Default).CreatePrintOptions(false));

            generator.Generate(ReportFileFormat.Pdf);
            // For the Word/PDF format, the PDF itself is the report content.
            Assert.Contains("Plt-200", ReadPdf(generator.GetCurrentReport(ReportFileFormat.Pdf).ReportContent));

            generator.Generate(ReportFileFormat.Text);
            // For the text format, the preview PDF is exposed as DisplayContent, not as the report
            // content, so that stream is the one read.
            Assert.Contains("Plt-200", ReadPdf(generator.GetCurrentReport(ReportFileFormat.Text).DisplayContent));
        }

        /// <summary>
        /// The report viewer's print options panel starts an SI model on A4 portrait; Letter
        /// landscape chosen there lays out the pages of the report the viewer makes.
        /// </summary>
        [Fact]
        public void ReportViewerPagesTakeThePaperChosenInThePrintOptionsPanel()
        {
            WallReportingModel model = CreateReportingModel(MinimalProject.Create(), null);
            var store = new MemorySettings();
            var settings = new ReporterUserSettings(null, store, store);
            var panel = new PrintOptionsViewModel(null, null, null, null);
            // Loading the SI default print options must give A4 portrait before anything is
            // changed.
            panel.Load(settings.CreatePrintOptions(ReporterUnitsSystem.SI, PrintOptionsMode.Default));
            Assert.Equal(Aspose.Words.PaperSize.A4, panel.PaperSize);
            Assert.Equal(Aspose.Words.Orientation.Portrait, panel.Orientation);

            panel.PaperSize = Aspose.Words.PaperSize.Letter;
            panel.Orientation = Aspose.Words.Orientation.Landscape;
            var generator = new WallReportGenerator2(settings);
            generator.SetWallModel(model);
            generator.SetContentOptions(CreateOptions(model));
            // ApplyPageTo copies the panel's paper and orientation onto fresh print options, and
            // those options lay out the report.
            generator.SetPrintSettings(panel.ApplyPageTo(settings.GetUnitsContext(ReporterUnitsSystem.SI, PrintOptionsMode.Default).CreatePrintOptions(false)));
            generator.Generate(ReportFileFormat.Pdf);

            var pdf = new MemoryStream();
            Stream report = generator.GetCurrentReport(ReportFileFormat.Pdf).ReportContent;
            // The report stream is rewound before copying, because it may be left at its end after
            // generation.
            report.Position = 0;
            report.CopyTo(pdf);
            using (PdfDocument document = PdfDocument.Open(pdf.ToArray()))
            {
                // Letter landscape: 11 in x 8.5 in = 792 pt x 612 pt.
                Assert.All(document.GetPages(), page => Assert.Equal((792, 612), (Math.Round(page.Width), Math.Round(page.Height))));
            }
        }

        /// <summary>
        /// Printing a view of an SI model: the print options show the normal margins in millimetres,
        /// and the paper, orientation and margins chosen there lay out the printed page in points.
        /// </summary>
        [Fact]
        public void ViewPrintPageTakesTheChosenPaperAndMargins()
        {
            var store = new MemorySettings();
            var settings = new ReporterUserSettings(null, store, store);
            ReportFramework.ImagePrintOptions printOptions = settings.GetUnitsContext(ReporterUnitsSystem.SI, PrintOptionsMode.Default).CreatePrintOptions(false);
            // The SI Word margins are written onto the print options first, so the panel loads 20
            // mm and not the options' own margins.
            settings.SetMarginsOnWordPrintOptions(printOptions.Margins, ReporterUnitsSystem.SI, PrintOptionsMode.Default);
            var options = new PrintOptionsViewModel(settings, ReportFontSizeInfoProvider.Instance, null, null);
            options.Load(printOptions, false);
            Assert.Equal(20, options.Margins.Left, 6);

            // Landscape, with a left margin of 25.4 mm = 1 in = 72 pt.
            options.Orientation = Aspose.Words.Orientation.Landscape;
            options.Margins.Left = 25.4;
            var request = new ReportRequest
            {
                ImageData = new ReporterImageData(CreatePicture(), "View"),
                UnitSystem = ReporterUnitsSystem.SI,
                ProductInfo = "Report test",
                LicenseInfo = "Licensed to: Report test",
            };
            // ApplyTo carries the orientation and the edited left margin into the printed
            // document. The paper is not changed, so it stays the A4 default.
            ReportResult result = new CoverPageReportGenerator().GenerateDocument(request, options.ApplyTo(printOptions));

            Aspose.Words.PageSetup page = result.Document.Sections.First().PageSetup;
            // Only the orientation and the left margin were edited, so the paper size and the top
            // margin must keep their defaults.
            Assert.Equal(Aspose.Words.PaperSize.A4, page.PaperSize);
            Assert.Equal(Aspose.Words.Orientation.Landscape, page.Orientation);
            Assert.Equal(72, page.LeftMargin, 6);
            // 20 mm = 20 / 25.4 × 72 = 56.69 pt.
            Assert.Equal(56.692913, page.TopMargin, 5);
        }

        /// <summary>
        /// The report explorer switches the contents option off for formats without contents;
        /// the spreadsheet report is still made, with its sheets.
        /// </summary>
        [Fact]
        public void ExcelReportIsMadeWithTheContentsOptionOff()
        {
            WallReportingModel model = CreateReportingModel(MinimalProject.Create(), null);
            WallDocumentContentOptions options = CreateOptions(model);
            // Only the spreadsheet path is set, so the test shows that switching Contents off does
            // not stop the workbook from being written.
            options.Contents.IsEnabled = false;
            var settings = new ReportSettings { XlsReportPath = Path.Combine(folder, "minimal.xlsx") };
            var store = new MemorySettings();

            new WallReportGenerator(new ReporterUserSettings(null, store, store), new FileSystemService()).GenerateReports(model, settings, options);

            Assert.Contains("Plt-200", ReadCells(settings.XlsReportPath));
        }

        [Fact]
        public void ResultsTableExportsToExcel()
        {
            WallStorageModel input = MinimalProject.Create();
            WallReportingModel model = CreateReportingModel(input, Solve(input));
            WallDocumentContentOptions options = CreateOptions(model);
            // The results tables export the shown table alone: every option is cleared, then the
            // table's own is checked, and the results limits apply.
            foreach (Option option in options.AllOptions)
            {
                option.IsChecked = false;
            }
            ReportOptionsHelper.CheckOption(options.ResultsUltimateSumOfReactions);
            // The results limits are set to the full reporter range built in CreateReportingModel,
            // so turning the limits on leaves out no node or element.
            model.ResultsLimits = model.ReporterLimits;
            model.UseResultsElementAndNodeLimits = true;
            // UseSimpleExcelSheetName is set the way the table export sets it; only the Excel path
            // is given, so only the workbook is generated.
            var settings = new ReportSettings { UseSimpleExcelSheetName = true, XlsReportPath = Path.Combine(folder, "table.xlsx") };
            var store = new MemorySettings();

            new WallReportGenerator(new ReporterUserSettings(null, store, store), new FileSystemService()).GenerateReports(model, settings, options);

            // U1: 1.4 x 36 kN = 50.4 kN.
            string cells = ReadCells(settings.XlsReportPath);
            Assert.Contains("Sum of reactions", cells);
            Assert.Matches(new Regex(@"^-?50\.40*$", RegexOptions.Multiline), cells);
        }
    }
}
