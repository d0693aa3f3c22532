/*
 * Holds the report viewer's save format and which formats may be chosen. Each setter goes through
 * SetProperty, so bound controls are notified only when a value actually changes.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace App.WallReports;

/// <summary>
/// The file format the report viewer saves in, and which formats the current report allows.
/// </summary>
public sealed class ReportOutputOptions : NotifyPropertyChangedObjectBase
{
    /// <summary>
    /// At the start PDF is selected, every format is enabled, and changing the format is allowed.
    /// </summary>
    private ReportFileFormat selectedFileFormat = ReportFileFormat.Pdf;
    private bool isWordFormatEnabled = true;
    private bool isPdfFormatEnabled = true;
    private bool isExcelFormatEnabled = true;
    private bool isReportFileFormatChangeAllowed = true;

    /// <summary>
    /// The setter does not check the enabled flags, so the selection and the flags are set
    /// independently.
    /// </summary>
    public ReportFileFormat SelectedFileFormat
    {
        get => selectedFileFormat;
        set => SetProperty(ref selectedFileFormat, value);
    }

    public bool IsWordFormatEnabled
    {
        get => isWordFormatEnabled;
        set => SetProperty(ref isWordFormatEnabled, value);
    }

    public bool IsPdfFormatEnabled
    {
        get => isPdfFormatEnabled;
        set => SetProperty(ref isPdfFormatEnabled, value);
    }

    public bool IsExcelFormatEnabled
    {
        get => isExcelFormatEnabled;
        set => SetProperty(ref isExcelFormatEnabled, value);
    }

    /// <summary>False while a report is being made.</summary>
    public bool IsReportFileFormatChangeAllowed
    {
        get => isReportFileFormatChangeAllowed;
        set => SetProperty(ref isReportFileFormatChangeAllowed, value);
    }
}
