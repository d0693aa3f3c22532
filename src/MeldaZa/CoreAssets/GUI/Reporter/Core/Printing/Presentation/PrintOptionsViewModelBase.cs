using System;
using ReportFramework;
using Reporting.Fonts;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

/// <summary>
/// Base of the print options view models: holds the report settings, font sizes, logger and
/// dialog service; the derived class supplies the window that owns the print dialogs.
/// </summary>
public abstract class PrintOptionsViewModelBase : DesktopControls.Data.NotifyPropertyChangedObjectBase
{
    protected PrintOptionsViewModelBase(IReportNavigator settingsManager, IReportOptionsProvider fontSizeInfoProvider,
        Logger.ILogger logger, Framework.Services.IDialogService dialogService)
    {
        SettingsManager = settingsManager;
        FontSizeInfoProvider = fontSizeInfoProvider;
        Log = logger;
        DialogService = dialogService;
    }

    protected IReportNavigator SettingsManager { get; }

    protected IReportOptionsProvider FontSizeInfoProvider { get; }

    protected Logger.ILogger Log { get; }

    protected Framework.Services.IDialogService DialogService { get; }

    /// <summary>Handle of the window that owns the printer dialogs.</summary>
    protected abstract IntPtr GetWindowHandle();
}
