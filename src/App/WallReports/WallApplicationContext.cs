using ReportOutput;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;

namespace App.WallReports;

/// <summary>
/// Holds the reporting model together with the options used for report generation.
/// </summary>
internal sealed class WallApplicationContext : ApplicationContext2
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="WallApplicationContext"/> class.
    /// </summary>
    /// <param name="settingsStore">The report settings store.</param>
    public WallApplicationContext(IReportSettingsStore settingsStore)
        : base(settingsStore)
    {
        // The solver messages are removed before the options are exposed. DocumentOptions is
        // get-only, so this is the only instance for the context's lifetime.
        DocumentOptions = new WallDocumentContentOptions();
        DocumentOptions.RemoveSolverMessages();
        DisplayOptions = new DisplayOptionsState();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the reporting model.
    /// </summary>
    /// <value>The reporting model.</value>
    public override WallReportingModel? Model { get; set; }

    /// <summary>
    /// Gets the options that hold display options data.
    /// </summary>
    /// <value>
    /// The display options.
    /// </value>
    public override DisplayOptionsState DisplayOptions { get; }

    /// <summary>
    /// Gets the wall document options.
    /// </summary>
    /// <value>
    /// The wall document options.
    /// </value>
    public override WallDocumentContentOptions DocumentOptions { get; }

    /// <summary>
    /// Gets the application license data.
    /// </summary>
    /// <value>
    /// The application license data.
    /// </value>
    public override ApplicationLicenseInfo ApplicationLicenseData { get; } = new ApplicationLicenseInfo();

    #endregion
}
