namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Data
{
    /// <summary>Groups of report file formats.</summary>
    public static class ReportFileFormats
    {
        /// <summary>Paged documents: Word and PDF.</summary>
        public static bool IsDocumentFormat(ReportFileFormat format) => format == ReportFileFormat.Word || format == ReportFileFormat.Pdf;

        public static bool IsPdfFormat(ReportFileFormat format) => format == ReportFileFormat.Pdf;

        /// <summary>Workbooks: Excel.</summary>
        public static bool IsSpreadSheetFormat(ReportFileFormat format) => format == ReportFileFormat.Excel;
    }
}
