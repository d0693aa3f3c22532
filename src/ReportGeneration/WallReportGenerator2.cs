/*
 * Generates a wall report in text, Word/PDF, Excel and CSV from a model, print options and content
 * options that callers store through the three setters before generation runs. Each Generate
 * override resets its format's report object and buffer, renders into a temp-file or memory
 * stream, records benchmark laps, then marks the report valid and notifies listeners. WriteReport
 * later copies finished content to a caller's stream. The buffers are fields reused across runs,
 * so each regeneration overwrites the previous output of its format.
 */
using System;
using System.IO;
using System.Linq;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Generation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;

namespace ReportGeneration
{
    internal sealed class WallReportGenerator2 : ProjectReportsGeneratorCore, ReportFramework.IReportCatalog, IReportGenerator
    {
        private readonly ReporterSettings2 _setting;
        private WallReportingModel _model;
        private ReportFramework.ImagePrintOptions _printSettings;
        private WallDocumentContentOptions _contentOptions;
        /// <summary>
        /// Holds the PDF bytes saved by GenerateWordPdfReport; WriteReport copies them out for the
        /// Pdf format.
        /// </summary>
        private readonly TempFileBuffer _aposePdfReportStream = new TempFileBuffer();
        private readonly TempFileBuffer _textReportBuffer = new TempFileBuffer();
        /// <summary>
        /// Holds the display content built by the text preview generator, separate from the raw
        /// text in _textReportBuffer.
        /// </summary>
        private readonly TempFileBuffer _previewBuffer = new TempFileBuffer();
        private readonly TempFileBuffer _csvReportBuffer = new TempFileBuffer();
        /// <summary>
        /// Collects one benchmark per completed generation; the text, PDF and Excel paths and
        /// ResetGeneration clear it first.
        /// </summary>
        private readonly BenchmarkSink _benchmarks = new BenchmarkSink();

        public WallReportGenerator2(ReporterSettings2 settings)
        {
            _setting = settings;
        }

        /// <summary>
        /// Checks run in order: null sink, then availability, then the current report is fetched.
        /// Word is produced by saving WordPdfReport.Document again as OOXML. PDF is copied from its
        /// buffer. Only text, Excel and CSV read the fetched report's content.
        /// </summary>
        public override void WriteReport(ReportFileFormat fileFormat, Stream sink)
        {
            if (sink == null)
            {
                throw new ArgumentNullException(nameof(sink));
            }

            if (!CheckReportAvailable(fileFormat))
            {
                throw new InvalidOperationException("The selected report is not available".Localize());
            }

            var report = GetCurrentReport(fileFormat);
            switch (fileFormat)
            {
                case ReportFileFormat.Word: WordPdfReport.Document.Save(sink, new Aspose.Words.Saving.OoxmlSaveOptions { MemoryOptimization = true }); break;

                case ReportFileFormat.Pdf: _aposePdfReportStream.CopyContentTo(sink); break;

                case ReportFileFormat.Text:
                case ReportFileFormat.Excel:
                case ReportFileFormat.Csv:
                    // The content stream may already have been read or written to its end, so it
                    // is rewound before copying; without this CopyTo could write nothing.
                    report.ReportContent.SeekToBeginning();
                    report.ReportContent.CopyTo(sink);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("format", fileFormat, null);
            }
        }

        /// <summary>
        /// The setters only store references; nothing is regenerated until a Generate method runs.
        /// </summary>
        public void SetWallModel(WallReportingModel model)
        {
            _model = model;
        }

        public void SetPrintSettings(ReportFramework.ImagePrintOptions printSettings)
        {
            _printSettings = printSettings;
        }

        public void SetContentOptions(WallDocumentContentOptions contentOptions)
        {
            _contentOptions = contentOptions;
        }

        #region Hidden Members
        /// <summary>
        /// Benchmarks are cleared before the base reset, and a full garbage collection is forced
        /// afterwards.
        /// </summary>
        public override void ResetGeneration()
        {
            _benchmarks.Reset();
            base.ResetGeneration();
            CompleteStep();
            GC.Collect();
        }

        /// <summary>
        /// Does nothing beyond resetting when the model or print settings are missing. With no
        /// content options the report is marked valid without rendering and without raising
        /// OnValidationChange. Otherwise the text is rendered into the temp file, an optional
        /// preview and outlines are built, and listeners are notified.
        /// </summary>
        protected override void GenerateTextReport()
        {
            var benchmark = new Benchmark("Generate Text Report");
            ResetBenchmarks();
            TextReportImpl.Reset();

            _textReportBuffer.Reset();
            _previewBuffer.Reset();

            if (_model != null && _printSettings != null)
            {
                if (!_contentOptions.HasOptions())
                {
                    TextReportImpl.IsValid = true;
                    return;
                }

                // The writer targets the temp-file stream, so the full text report is rendered to
                // disk rather than held in memory.
                var writer = new TextReportInternals.StreamTextWriter(_textReportBuffer.Stream);
                var generator = new WallReportRendering.WallTextReportGenerator(_contentOptions, _model, _setting, false, writer);
                generator.ApplyPrintOptions(_printSettings.ToPrintOptions());
                benchmark.RecordLap("Apply print options");
                ((TextReportInternals.IReportRenderer)generator).Render(null);
                // Flushing pushes all buffered text into the file before it is rewound and read by
                // the preview.
                writer.Flush();
                benchmark.RecordLap("Create Text Report");

                TextReportImpl.ReportContent = _textReportBuffer.Stream;
                TextReportImpl.DocumentMap = generator.DocumentMap;

                // Rewinding lets the preview page reader start at the first page.
                _textReportBuffer.Stream.SeekToBeginning();
                TextReportImpl.IsDisplayContentAvailable = false;
                // A preview is built only for 1 up to the configured page limit; for example, with
                // a limit of 50, a 120-page report gets no preview and IsDisplayContentAvailable
                // stays false.
                if ((generator.NumberOfPages > 0)
                     && (generator.NumberOfPages <= _setting.ReporterMaxNumberOfTextReportPreviewPages))
                {
                    var preview = new TextReportPreviewGenerator();
                    preview.ApplyPrintOptions(_printSettings.ToPrintOptions());
                    TextReportImpl.SetDisplayContent(preview.Generate(new TextReportInternals.StreamTextPageReader(_textReportBuffer.Stream), generator.DocumentMap, _previewBuffer.Stream));
                    TextReportImpl.Builder = preview.Builder;
                    benchmark.RecordLap("Create report preview");
                    TextReportImpl.IsDisplayContentAvailable = true;
                }

                // Outlines come from the preview's display content, so reports without a preview
                // get none.
                if (TextReportImpl.DisplayContent != null)
                {
                    var outlineExtractor = new ReportFramework.WordPdf.OutlineExtractor(TextReportImpl.DisplayContent, generator.DocumentMap);
                    TextReportImpl.Outlines.AddRange(outlineExtractor.ExtractOutlines().ToArray());
                }

                // Content of 3 bytes or fewer counts as empty; a null ReportContent makes the
                // lifted comparison false.
                TextReportImpl.IsEmpty = !_contentOptions.HasOptions()
                                         || TextReportImpl.ReportContent?.Length <= 3;
                TextReportImpl.IsValid = true;
                TextReportImpl.OnValidationChange();
                _benchmarks.Add(benchmark);
                CompleteStep();
            }

        }

        /// <summary>
        /// Builds the paged document, saves it as PDF into the temp buffer with bookmark and
        /// heading outlines down to level 8, then extracts outlines from that PDF. Content, Builder
        /// and IsEmpty=false are set only when content options exist, but the report is marked
        /// valid either way.
        /// </summary>
        protected override void GenerateWordPdfReport()
        {
            var benchmark = new Benchmark("Generate Word/PDF report.");
            _benchmarks.Reset();

            WordPdfReportImpl.Reset();
            _aposePdfReportStream.Reset();
            if (_model != null && _printSettings != null)
            {
                var generator = new WallReportRendering.WallPagedReportGenerator(_contentOptions, _setting, _model);
                generator.ApplyPrintOptions(_printSettings.ToPrintOptions());
                benchmark.RecordLap("Apply print options");
                // Related fields are updated only when the content options report their contents
                // as used.
                generator.UpdateRelatedFields = _contentOptions.Contents.IsContentUsed();
                generator.Build();
                var document = generator.Document;
                document.Save(_aposePdfReportStream.Stream,
                    new Aspose.Words.Saving.PdfSaveOptions
                    {
                        OutlineOptions = { DefaultBookmarksOutlineLevel = 8, HeadingsOutlineLevels = 8 },
                        MemoryOptimization = true
                    });

                // The PDF was just written, so the stream is rewound before the outline extractor
                // reads it.
                _aposePdfReportStream.Stream.SeekToBeginning();
                var outlineExtractor = new ReportFramework.WordPdf.OutlineExtractor(_aposePdfReportStream.Stream, generator.DocumentContext.Map);


                WordPdfReportImpl.Outlines.AddRange(outlineExtractor.ExtractOutlines().ToArray());
                benchmark.RecordLap("Create PDF report");
                if (_contentOptions.HasOptions())
                {
                    WordPdfReportImpl.IsEmpty = false;
                    WordPdfReportImpl.ReportContent = _aposePdfReportStream.Stream;
                    WordPdfReportImpl.Builder = generator.Builder;
                }

                // Listeners are notified after IsValid is set to true, as with the other formats.
                WordPdfReportImpl.IsValid = true;
                WordPdfReportImpl.OnValidationChange();
                _benchmarks.Add(benchmark);
                CompleteStep();
            }
        }

        /// <summary>
        /// Unlike the text and PDF paths, it needs only a model, not print settings. With no
        /// content options it is marked valid without content or notification.
        /// </summary>
        protected override void GenerateExcelReport()
        {
            var benchmark = new Benchmark("Generate Excel report");
            ExcelReportImpl.Reset();

            ResetBenchmarks();
            if (_model == null)
            {
                return;
            }
            
            if (_contentOptions.HasOptions() == false)
            {
                ExcelReportImpl.IsValid = true;
                return;
            }

            var builder = new App.Reporting.Tabular.ExcelTableOfContentsReport(_contentOptions, _model, _setting, ExcelReportImpl.UseSimpleSheetName);
            // A new memory stream is created on each run and left at its end; WriteReport rewinds
            // it before copying.
            var content = new MemoryStream();
            builder.Save(content);
            benchmark.RecordLap("Create Excel report");
            ExcelReportImpl.ReportContent = content;
            ExcelReportImpl.IsValid = true;
            ExcelReportImpl.IsEmpty = false;
            ExcelReportImpl.OnValidationChange();
            _benchmarks.Add(benchmark);
            CompleteStep();
        }

        protected override void GenerateCsvReport()
        {
            var benchmark = new Benchmark("Generate CSV report");
            CsvReportImpl.Reset();

            _csvReportBuffer.Reset();
            if (_model == null)
            {
                return;
            }
            
            if (_contentOptions.HasOptions() == false)
            {
                CsvReportImpl.IsValid = true;
                return;
            }

            // CSV text is written with ASCII encoding into the reused temp-file buffer.
            var writer = new TextReportInternals.StreamTextWriter(_csvReportBuffer.Stream, System.Text.Encoding.ASCII);
            var builder = new App.Reporting.Tabular.TabularReportBuilder(_contentOptions, _model, writer, _setting);
            // The builder writes through the writer passed to its constructor; the cast selects
            // the Stream overload of Write.
            builder.Write((Stream)null);
            writer.Flush();
            benchmark.RecordLap("Create CSV report");
            // Rewound so that readers of ReportContent start at the first row.
            _csvReportBuffer.Stream.SeekToBeginning();
            CsvReportImpl.ReportContent = _csvReportBuffer.Stream;
            CsvReportImpl.IsEmpty = _contentOptions.HasOptions() == false;
            CsvReportImpl.IsValid = true;
            CsvReportImpl.OnValidationChange();
            _benchmarks.Add(benchmark);
        }

        internal void ResetBenchmarks()
        {
            _benchmarks.Reset();
        }

        /// <summary>
        /// Has no body, so each call to it in this class has no effect.
        /// </summary>
        internal void CompleteStep()
        {
        }
        #endregion

    }
}
