using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using kz;
using Reporting.Fonts;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

public sealed class PrintOptionsViewModel : PrintOptionsViewModelBase
{
    public PrintOptionsViewModel(IReportNavigator settingsManager, IReportOptionsProvider fontSizeInfoProvider,
        Logger.ILogger logger, Framework.Services.IDialogService dialogService)
        : base(settingsManager, fontSizeInfoProvider, logger, dialogService)
    {
    }

    /// <summary>
    /// Uses the active window, or the main window when none is active. The handle is zero if that
    /// window has not been shown yet.
    /// </summary>
    protected override IntPtr GetWindowHandle()
    {
        return new WindowInteropHelper(System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ??
                                       System.Windows.Application.Current.MainWindow).Handle;
    }
}
