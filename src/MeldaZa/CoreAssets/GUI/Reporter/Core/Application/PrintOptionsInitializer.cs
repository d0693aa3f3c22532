using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;
using Aspose.Words;
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Application
{
    /// <summary>
    /// Provides utility member for initializing print options
    /// </summary>
    public static class PrintOptionsInitializer
    {
        private static bool isInitialized;
        private static InitialPrintOptions metricOptions;
        private static InitialPrintOptions englishOptions;

        /// <summary>
        /// Gets the pre-initialized metric print options.
        /// </summary>
        public static InitialPrintOptions MetricOptions
        {
            get { return metricOptions; }
            private set { metricOptions = value; }
        }

        /// <summary>
        /// Gets the pre-initialized english print options.
        /// </summary>
        public static InitialPrintOptions EnglishOptions
        {
            get { return englishOptions; }
            private set { englishOptions = value; }
        }

        /// <summary>
        /// Initializes the initial print options.
        /// </summary>
        public static void Initialize()
        {
            // isInitialized is set only at the end, so a call that throws leaves it false and the
            // next call starts over.
            if (isInitialized) return;

            var options = new InitialPrintOptions();
            // Defaults come first, so if no printer can be applied, PrinterName stays null and
            // orientation stays Portrait.
            SetDefaults(options);
            ApplyDefaultPrinter(options);

            // Both option sets come from the same options object, and only AsposePaperSize changes
            // between the two Clone calls.
            options.AsposePaperSize = Aspose.Words.PaperSize.Letter;
            EnglishOptions = options.Clone();

            options.AsposePaperSize = Aspose.Words.PaperSize.A4;
            MetricOptions = options.Clone();

            isInitialized = true;
        }

        /// <summary>
        /// Initializes the options.
        /// </summary>
        public static void EnsureInitialized()
        {
            Initialize();
        }

        private static void SetDefaults(InitialPrintOptions options)
        {
            options.PrinterName = null;
            options.PaperOrientation = PaperOrientation.Portrait;
        }

        private static void ApplyDefaultPrinter(InitialPrintOptions options)
        {
            try
            {
                // Gets printers list 
                var printers = PrinterPlaceholder.PrinterList.GetInstalledPrinterNames();
                if (printers.Count <= 0)
                {
                    return;
                }

                var printerName = PrinterPlaceholder.PrinterList.GetDefaultPrinterName();
                // A blank default name falls back to the first printer reported Ready; if none is
                // ready, nothing is applied.
                printerName = string.IsNullOrWhiteSpace(printerName)
                    ? printers.FirstOrDefault(printer => (PrinterPlaceholder.PrinterList.GetStatus(printer) == PrinterPlaceholder.PrinterListStatus.Ready))
                    : printerName;

                // Gets default printer and its settings
                if (string.IsNullOrWhiteSpace(printerName)) return;

                // PrinterName and PaperRawKind are assigned only after the paper kind is read, so
                // a failure here leaves both unchanged.
                var printerSetting = new PrinterSettings { PrinterName = printerName };
                var rawKind = printerSetting.DefaultPageSettings.PaperSize.RawKind;

                // Updates initial print options
                options.PrinterName = printerName;
                options.PaperRawKind = rawKind;
            }
            catch (InvalidPrinterException)
            {
                return; // No printers installed.
            }
            catch (COMException)
            {
                return; // No printers installed.
            }
            catch (Exception e)
            {
                // Any other failure is logged as a warning, and the defaults remain.
                Logging2.LogService.Instance.Log(LoggingLevel.Warning, () => "Unable to query default printer settings".AppendPeriod(), e);
            }
        }
    }
}
