namespace ReportOutput
{
    /// <summary>
    /// Report file type chosen by default; each member has the value of the ReportFileFormat
    /// member of the same name (ToFileFormat casts by value).
    /// </summary>
    internal enum DefaultReportType
    {
        Pdf,
        Word,
        Text,
        Excel,
        Csv,
        Debug,
    }
}
