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
public abstract class ApplicationContext2 : MeldaZa.CoreAssets.GUI.DesktopControls.Data.NotifyPropertyChangedObjectBase, IApplicationContext, IReportingModelProvider
{
    private bool isDirty;
    private bool showPleaseWaitProgramIsSolving;
    private string? additionalBusyIndicatorMessage;
    private bool showNoPreviewAvailableMessage;
    private bool isCurrentlyGeneratingReport;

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

    /// <summary>The shown report no longer matches the options or the model.</summary>
    public bool IsDirty
    {
        get => isDirty;
        set => SetProperty(ref isDirty, value);
    }

    /// <summary>The report cannot be shown because the model is being solved or is outdated.</summary>
    public bool ShowPleaseWaitProgramIsSolving
    {
        get => showPleaseWaitProgramIsSolving;
        set => SetProperty(ref showPleaseWaitProgramIsSolving, value);
    }

    /// <summary>A second line of the busy indicator, such as the page estimate.</summary>
    public string? AdditionalBusyIndicatorMessage
    {
        get => additionalBusyIndicatorMessage;
        set => SetProperty(ref additionalBusyIndicatorMessage, value);
    }

    /// <summary>The report is too long to preview in the selected format.</summary>
    public bool ShowNoPreviewAvailableMessage
    {
        get => showNoPreviewAvailableMessage;
        set => SetProperty(ref showNoPreviewAvailableMessage, value);
    }

    public bool IsCurrentlyGeneratingReport
    {
        get => isCurrentlyGeneratingReport;
        set => SetProperty(ref isCurrentlyGeneratingReport, value);
    }

    /// <summary>The format whose preview is unavailable; null when every preview is.</summary>
    public MeldaZa.CoreAssets.GUI.Reporter.Core.Data.ReportFileFormat? UnavailablePreviewFormat { get; private set; }

    public void SetUnavailablePreviewFormat(MeldaZa.CoreAssets.GUI.Reporter.Core.Data.ReportFileFormat format)
    {
        UnavailablePreviewFormat = format;
        RaisePropertyChanged(nameof(UnavailablePreviewFormat));
    }
}

/// <summary>The reporter's view of the application context.</summary>
public interface IApplicationContext
{
    WallReportingModel? Model { get; set; }

    DisplayOptionsState DisplayOptions { get; }

    WallDocumentContentOptions DocumentOptions { get; }

    bool IsCurrentlyGeneratingReport { get; }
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
