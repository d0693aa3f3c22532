/*
 * Provides the report font set for a given set of font sizes.
 */
using ReportOutput;

using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace Reporting.Fonts
{
    public interface IReportOptionsProvider
    {
        ReportFontSet GetFontSet(ReportFontSizes sizes);
    }
}
