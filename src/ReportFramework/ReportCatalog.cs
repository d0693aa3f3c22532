using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Generation.API;
using ReportDocuments;
using ReportOutput;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Generation.API
{
    /// <summary>
    /// One generated report of the viewer: its content, its preview and whether it is current.
    /// </summary>
    public abstract class ReportDocumentBase
    {
        /// <summary>Raised when the report becomes valid or is reset.</summary>
        public event EventHandler ValidationChanged;

        /// <summary>True once generation finished for the current model and options.</summary>
        public bool IsValid { get; set; }

        /// <summary>True when the report has no content to show or save.</summary>
        public bool IsEmpty { get; set; } = true;

        /// <summary>The saved report (text, PDF, XLSX or CSV).</summary>
        public Stream ReportContent { get; set; }

        public BookmarkMap DocumentMap { get; set; }

        /// <summary>The PDF shown in the viewer, when there is one.</summary>
        public Stream DisplayContent { get; private set; }

        public bool IsDisplayContentAvailable { get; set; }

        /// <summary>Excel only: sheets are named Sheet1, Sheet2, ... instead of by heading number.</summary>
        public bool UseSimpleSheetName { get; set; }

        public void SetDisplayContent(Stream content)
        {
            DisplayContent = content;
        }

        public void OnValidationChange()
        {
            ValidationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Drops the generated content; the report is invalid until generated again.</summary>
        public void Reset()
        {
            ClearState();
            OnValidationChange();
        }

        public virtual void ClearState()
        {
            IsValid = false;
            IsEmpty = true;
            ReportContent = null;
            DocumentMap = null;
            DisplayContent = null;
            IsDisplayContentAvailable = false;
        }
    }

    /// <summary>A report the viewer can page through.</summary>
    public interface IReportSource
    {
    }

    /// <summary>A report holding generated data.</summary>
    public interface IReportData
    {
    }

    /// <summary>A report made of document parts.</summary>
    public interface IReportDocumentPart
    {
    }

    /// <summary>A report the viewer can save and print.</summary>
    public interface IReportHandler
    {
    }
}

namespace ReportFramework
{
    /// <summary>The reports of a project that the viewer lists.</summary>
    public interface IReportCatalog
    {
        /// <summary>True when the format is a rebar list the catalog writes by itself.</summary>
        bool SetRebarListFormat(ReportFileFormat format);

        void FillAndFormatRebarReports();
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Generation
{
    /// <summary>Makes the reports of a project and writes them to files.</summary>
    public interface IReportGenerator
    {
        void WriteReport(ReportFileFormat fileFormat, Stream sink);

        void ResetGeneration();
    }

    /// <summary>
    /// Base of the project report generators: holds the text, Word/PDF, Excel and CSV reports and
    /// generates the one asked for.
    /// </summary>
    public abstract class ProjectReportsGeneratorCore : ReportFramework.IReportCatalog
    {
        private readonly ReportDocument textReport = new ReportDocument();
        private readonly ReportDocument wordPdfReport = new ReportDocument();
        private readonly ReportDocument excelReport = new ReportDocument();
        private readonly ReportDocument csvReport = new ReportDocument();

        protected ReportDocument TextReportImpl => textReport;

        protected ReportDocument WordPdfReportImpl => wordPdfReport;

        protected ReportDocument ExcelReportImpl => excelReport;

        protected ReportDocument CsvReportImpl => csvReport;

        public ReportDocument WordPdfReport => wordPdfReport;

        /// <summary>Generates the report of the format unless it is already valid.</summary>
        public void Generate(ReportFileFormat fileFormat)
        {
            if (GetCurrentReport(fileFormat).IsValid)
            {
                return;
            }
            switch (fileFormat)
            {
                case ReportFileFormat.Text: GenerateTextReport(); break;
                case ReportFileFormat.Word:
                case ReportFileFormat.Pdf: GenerateWordPdfReport(); break;
                case ReportFileFormat.Excel: GenerateExcelReport(); break;
                case ReportFileFormat.Csv: GenerateCsvReport(); break;
                default: throw new ArgumentOutOfRangeException(nameof(fileFormat), fileFormat, null);
            }
        }

        public abstract void WriteReport(ReportFileFormat fileFormat, Stream sink);

        /// <summary>Drops every generated report.</summary>
        public virtual void ResetGeneration()
        {
            textReport.Reset();
            wordPdfReport.Reset();
            excelReport.Reset();
            csvReport.Reset();
        }

        protected abstract void GenerateTextReport();

        protected abstract void GenerateWordPdfReport();

        protected abstract void GenerateExcelReport();

        protected abstract void GenerateCsvReport();

        public ReportDocument GetCurrentReport(ReportFileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case ReportFileFormat.Text: return textReport;
                case ReportFileFormat.Word:
                case ReportFileFormat.Pdf: return wordPdfReport;
                case ReportFileFormat.Excel: return excelReport;
                case ReportFileFormat.Csv: return csvReport;
                default: throw new ArgumentOutOfRangeException(nameof(fileFormat), fileFormat, null);
            }
        }

        /// <summary>True when the report of the format is generated and has content.</summary>
        protected bool CheckReportAvailable(ReportFileFormat fileFormat)
        {
            ReportDocument report = GetCurrentReport(fileFormat);
            if (!report.IsValid || report.IsEmpty)
            {
                return false;
            }
            return fileFormat == ReportFileFormat.Word ? report.Builder != null : report.ReportContent != null;
        }

        /// <summary>The wall reports have no rebar lists.</summary>
        public virtual bool SetRebarListFormat(ReportFileFormat format)
        {
            return false;
        }

        public virtual void FillAndFormatRebarReports()
        {
        }
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text
{
    using TextReportInternals;

    /// <summary>
    /// Lays the pages of a text report out as a PDF for the viewer, one text page per PDF page in
    /// a fixed-width font.
    /// </summary>
    public sealed class TextReportPreviewGenerator
    {
        private ReportFramework.ImagePrintOptions printOptions;

        public DocumentBuilder Builder { get; private set; }

        public void ApplyPrintOptions(ReportFramework.ImagePrintOptions options)
        {
            printOptions = options;
        }

        /// <summary>Writes the preview PDF to the sink and returns the sink.</summary>
        public Stream Generate(TextReportInternals.IReportSource pages, BookmarkMap map, Stream sink)
        {
            Builder = new DocumentBuilder();
            Rendering.Paged.WordPdf.WordPdfReportGeneratorCore.SetupPage(Builder, printOptions);
            Builder.Font.Name = "Courier New";
            Builder.Font.Size = 7;
            bool first = true;
            while (pages.HasNextPage)
            {
                pages.MoveNext();
                if (!first)
                {
                    Builder.InsertBreak(BreakType.PageBreak);
                }
                first = false;
                string content = pages.CurrentPage?.Content ?? string.Empty;
                foreach (string line in content.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
                {
                    Builder.Writeln(line);
                }
            }
            sink.SetLength(0);
            Builder.Document.Save(sink, SaveFormat.Pdf);
            sink.Position = 0;
            return sink;
        }
    }
}
