using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using ReportFramework;
using Printing;
using Reporting.Fonts;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

/// <summary>
/// The printer, paper, orientation and margins a view is printed with. The margins are shown in
/// inches or millimetres and kept in the print options in points.
/// </summary>
public sealed class PrintOptionsViewModel : PrintOptionsViewModelBase
{
    private string printerName;
    private Aspose.Words.PaperSize paperSize;
    private Aspose.Words.Orientation orientation;
    private string unitString;
    private double pointsPerUnit;
    private MarginSetupViewModel marginSetup;

    public PrintOptionsViewModel(IReportNavigator settingsManager, IReportOptionsProvider fontSizeInfoProvider,
        Logger.ILogger logger, Framework.Services.IDialogService dialogService)
        : base(settingsManager, fontSizeInfoProvider, logger, dialogService)
    {
        // The installed printers are read once, by the first print options made.
        if (PrinterSettingsInitializer.Instance.InstalledPrinters.Count == 0)
        {
            PrinterSettingsInitializer.Instance.RefreshPrinters();
        }
        EditMarginsCommand = new DelegateCommand(_ => EditMargins());
    }

    public List<string> Printers => PrinterSettingsInitializer.Instance.InstalledPrinters;

    public string PrinterName
    {
        get => printerName;
        set => SetProperty(ref printerName, value);
    }

    public Array PaperSizes => Enum.GetValues(typeof(Aspose.Words.PaperSize));

    public Aspose.Words.PaperSize PaperSize
    {
        get => paperSize;
        set => SetProperty(ref paperSize, value);
    }

    public Array Orientations => Enum.GetValues(typeof(Aspose.Words.Orientation));

    public Aspose.Words.Orientation Orientation
    {
        get => orientation;
        set => SetProperty(ref orientation, value);
    }

    /// <summary>The margins in the unit of UnitString.</summary>
    public PageMarginsViewModel Margins { get; } = new PageMarginsViewModel();

    public string UnitString => unitString;

    public DelegateCommand EditMarginsCommand { get; }

    /// <summary>Shows the paper, orientation and margins of the options, and the default printer.</summary>
    public void Load(ImagePrintOptions options, bool usCustomary)
    {
        PrinterName = PrinterSettingsInitializer.Instance.DefaultPrinterName;
        PaperSize = options.PaperSize;
        Orientation = options.Orientation;
        unitString = usCustomary ? Resources.Localization.StringInches : Resources.Localization.StringMillimeters;
        pointsPerUnit = usCustomary ? 72 : 72 / 25.4;
        Margins.LoadFrom(options.Margins);
        Margins.Left /= pointsPerUnit;
        Margins.Top /= pointsPerUnit;
        Margins.Right /= pointsPerUnit;
        Margins.Bottom /= pointsPerUnit;
        RaisePropertyChanged(nameof(UnitString));
        RaisePropertyChanged(nameof(Margins));
    }

    /// <summary>Shows the printer, paper and orientation a report starts with.</summary>
    public void Load(InitialPrintOptions options)
    {
        PrinterName = options.PrinterName;
        PaperSize = options.AsposePaperSize;
        Orientation = options.PaperOrientation == PaperOrientation.Landscape ? Aspose.Words.Orientation.Landscape : Aspose.Words.Orientation.Portrait;
    }

    /// <summary>Writes the chosen paper and orientation into the options and returns them.</summary>
    public ImagePrintOptions ApplyPageTo(ImagePrintOptions options)
    {
        options.PaperSize = PaperSize;
        options.Orientation = Orientation;
        return options;
    }

    /// <summary>Writes the chosen paper, orientation and margins into the options and returns them.</summary>
    public ImagePrintOptions ApplyTo(ImagePrintOptions options)
    {
        ApplyPageTo(options);
        Margins.ApplyTo(options.Margins);
        options.Margins.Left *= pointsPerUnit;
        options.Margins.Top *= pointsPerUnit;
        options.Margins.Right *= pointsPerUnit;
        options.Margins.Bottom *= pointsPerUnit;
        return options;
    }

    /// <summary>The settings of the chosen printer.</summary>
    public System.Drawing.Printing.PrinterSettings GetPrinterSettings() => PrinterSettingsInitializer.Instance.GetPrinter(PrinterName).Settings;

    /// <summary>
    /// Uses the active window, or the main window when none is active. The handle is zero if that
    /// window has not been shown yet.
    /// </summary>
    protected override IntPtr GetWindowHandle()
    {
        return new WindowInteropHelper(System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ??
                                       System.Windows.Application.Current.MainWindow).Handle;
    }

    private void EditMargins()
    {
        marginSetup ??= new MarginSetupViewModel(DialogService);
        if (marginSetup.EditMargins(Margins, UnitString))
        {
            RaisePropertyChanged(nameof(Margins));
        }
    }
}
