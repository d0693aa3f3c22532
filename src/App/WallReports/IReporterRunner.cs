using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;

namespace App.WallReports;

/// <summary>
/// Opens, refreshes and closes the reporter and results-table windows for the main window, the
/// solver and the template loader.
/// </summary>
internal interface IReporterRunner
{
    /// <summary>Shows the report viewer, rebuilding it when the report is out of date.</summary>
    void RunAsync();

    /// <summary>Shows the results tables.</summary>
    void RunResultsAsync();

    /// <summary>Shows the print / export dialog of one view.</summary>
    ReportResponse OpenViewReportManager(ReportRequest request);

    /// <summary>Rebuilds the visible report after views were added to or removed from it.</summary>
    void UpdateReporterGridAsync();

    /// <summary>Hides the reporter while the solver runs.</summary>
    void StartReporterApplication();

    /// <summary>Refreshes the visible reporter and tables with the new results.</summary>
    void SetSolvingVisibility();

    /// <summary>Closes the reporter and the tables (another project was loaded).</summary>
    void ResetReporter();
}

/// <summary>What the user chose in the print / export dialog of a view.</summary>
internal enum GraphicalReporterResultActionType
{
    None,
    AddToReport
}

/// <summary>The outcome of the print / export dialog of a view.</summary>
internal sealed class ReportResponse
{
    public GraphicalReporterResultActionType ResultAction { get; set; }

    public ReportFramework.ImagePrintOptions PrintOptions { get; set; }
}
