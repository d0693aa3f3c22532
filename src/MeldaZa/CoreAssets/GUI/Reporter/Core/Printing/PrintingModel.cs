using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing
{
    public enum PaperOrientation
    {
        Portrait,
        Landscape,
    }

    /// <summary>State of a printer as the print dialog shows it.</summary>
    public enum PrinterStatus
    {
        Ready,
        Unknown,
    }

    /// <summary>A paper size a printer offers; one of them is the printer's default.</summary>
    public sealed class PaperSizeItem
    {
        public PaperSizeItem(Aspose.Words.PaperSize paperSize, bool isDefault)
        {
            PaperSize = paperSize;
            IsDefault = isDefault;
        }

        public Aspose.Words.PaperSize PaperSize { get; }

        public bool IsDefault { get; }
    }

    /// <summary>A printer of the print dialog.</summary>
    public abstract class PrinterItem
    {
        protected PrinterItem(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; }

        public string DisplayName { get; }

        /// <summary>False for the placeholder shown when no printer is installed.</summary>
        public bool IsRealDevice { get; protected set; } = true;

        public abstract bool IsReady { get; }

        public abstract PrinterStatus PrinterStatus { get; }

        public abstract IReadOnlyList<PaperSizeItem> GetPaperSizes();
    }

    /// <summary>
    /// Printer and paper a report starts with, before the user changes them in the print dialog.
    /// </summary>
    public sealed class InitialPrintOptions
    {
        public string PrinterName { get; set; }

        public PaperOrientation PaperOrientation { get; set; }

        public Aspose.Words.PaperSize AsposePaperSize { get; set; } = Aspose.Words.PaperSize.Letter;

        /// <summary>The printer's own paper kind number.</summary>
        public int PaperRawKind { get; set; }

        /// <summary>Unit name of the margins shown in the dialog (millimetres or inches).</summary>
        public string UnitString { get; set; }

        public MeldaZa.CoreAssets.GUI.Framework.Services.IDialogService DialogService { get; set; }

        /// <summary>A copy of these options.</summary>
        public InitialPrintOptions Clone() => (InitialPrintOptions)MemberwiseClone();
    }

    public enum PageMarginType
    {
        Normal,
        Narrow,
        Wide,
        Custom,
    }

    /// <summary>Page margins of a printed report.</summary>
    public sealed class PageMarginsSpecification
    {
        public PageMarginType MarginType { get; set; }

        public string DisplayValue { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }
}

namespace PrinterPlaceholder
{
    /// <summary>Printer status as the printer list reports it.</summary>
    public enum PrinterListStatus
    {
        Unknown,
        Ready,
    }

    /// <summary>The printers installed on this machine.</summary>
    public static class PrinterList
    {
        /// <summary>Names of the installed printers.</summary>
        public static List<string> GetInstalledPrinterNames()
        {
            return PrinterSettings.InstalledPrinters.Cast<string>().ToList();
        }

        /// <summary>Name of the default printer, or null when there is none.</summary>
        public static string GetDefaultPrinterName()
        {
            var settings = new PrinterSettings();
            return settings.IsValid ? settings.PrinterName : null;
        }

        /// <summary>Ready when the printer can be used.</summary>
        public static PrinterListStatus GetStatus(string printerName)
        {
            var settings = new PrinterSettings { PrinterName = printerName };
            return settings.IsValid ? PrinterListStatus.Ready : PrinterListStatus.Unknown;
        }
    }
}
