/*
 * Maps DefaultReportType to ReportFileFormat by casting its underlying numeric value.
 */
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace ReportOutput
{
    internal static class ReportTypeExtensions
    {
        public static ReportFileFormat ToFileFormat(this DefaultReportType source)
        {
            return (ReportFileFormat)source;
        }
    }
}
