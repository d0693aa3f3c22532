using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using Records;

namespace App.WallReports;

/// <summary>
/// What the reporter works on: the reporting model, the report content options, the display
/// state and the licence data shown in the report headers. WallApplicationContext is the wall
/// implementation.
/// </summary>
public abstract class ApplicationContext2 : IApplicationContext, IReportingModelProvider
{
    protected ApplicationContext2(IReportSettingsStore settingsStore)
    {
        SettingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));
    }

    public IReportSettingsStore SettingsStore { get; }

    public ReportOutputOptions Options { get; } = new ReportOutputOptions();

    public abstract WallReportingModel? Model { get; set; }

    public abstract DisplayOptionsState DisplayOptions { get; }

    public abstract WallDocumentContentOptions DocumentOptions { get; }

    public abstract ApplicationLicenseInfo ApplicationLicenseData { get; }
}

/// <summary>The reporter's view of the application context.</summary>
public interface IApplicationContext
{
    WallReportingModel? Model { get; set; }

    DisplayOptionsState DisplayOptions { get; }

    WallDocumentContentOptions DocumentOptions { get; }
}

/// <summary>Gives the model the reports are made from.</summary>
public interface IReportingModelProvider
{
    WallReportingModel? Model { get; }
}

/// <summary>Where the reporter keeps its settings between sessions.</summary>
public interface IReportSettingsStore
{
}

/// <summary>The reporter settings store of the wall application.</summary>
internal sealed class ReportSettingsStore : IReportSettingsStore
{
}

/// <summary>
/// Fills the application context with the reporting model of a storage model or of the current
/// project; ReporterDataProvider implements it.
/// </summary>
internal interface ReporterDataProvider2
{
    IList<ReporterImageData> Screenshots { get; }

    /// <summary>Builds the reporting model of the given storage model.</summary>
    void SaveModel(WallStorageModel storageModel, bool includeScreenshots);

    /// <summary>Builds the reporting model of the current project.</summary>
    void SaveCurrentModel(bool updateOnly);

    LicenseInfo CreateGeneralInfo();
}
