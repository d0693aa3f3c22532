/*
 * Keeps a process-wide cache of per-printer data keyed by printer name, reached through the static
 * Instance. RefreshPrinters reloads the installed names and the default printer, then loads each
 * printer's data on worker tasks through GetPrinter, which stores the result in the shared
 * concurrent dictionary. Later GetPrinter calls for a cached name return the stored entry without
 * querying the printer again.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Printing
{
    /// <summary>
    /// Represents all printers installed on the current computer.
    /// </summary>
    internal sealed class PrinterSettingsInitializer
    {
        private string defaultPrinterName;
        private readonly ConcurrentDictionary<string, PrinterInfo> printers = new ConcurrentDictionary<string, PrinterInfo>();
        private readonly List<string> installedPrinters = new List<string>();

        /// <summary>
        /// Gets list of all printers installed on the current computer.
        /// </summary>
        public List<string> InstalledPrinters
        {
            get { return installedPrinters; }
        }

        public static PrinterSettingsInitializer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets name of a printer set as default printer.
        /// </summary>
        public string DefaultPrinterName
        {
            get { return defaultPrinterName; }
            private set { defaultPrinterName = value; }
        }

        public void RefreshPrinters()
        {
            // Clearing first keeps names from an earlier refresh from lingering alongside the new
            // list.
            InstalledPrinters.Clear();
            InstalledPrinters.AddRange(PrinterPlaceholder.PrinterList.GetInstalledPrinterNames());
            DefaultPrinterName = PrinterPlaceholder.PrinterList.GetDefaultPrinterName();

            var tasks = new Task[InstalledPrinters.Count];

            for (var i = 0; i < InstalledPrinters.Count; i++)
            {
                tasks[i] = Task.Factory.StartNew<PrinterInfo>(LoadPrinter, InstalledPrinters[i]);
            }

            // Waits at most 6000 ms; tasks still running after that keep going in the background
            // and add their printers to the cache when they finish.
            Task.WaitAll(tasks, 6000);
        }

        public PrinterInfo GetPrinter(string printerName)
        {
            PrinterInfo printer;

            if (printers.TryGetValue(printerName, out printer)) return printer;

            printer = new PrinterInfo(printerName);
            printer.LoadPrinterData();
            printers[printerName] = printer;

            return printer;
        }

        /// <summary>
        /// Takes object so it fits the StartNew overload that hands the state argument to the
        /// delegate.
        /// </summary>
        private PrinterInfo LoadPrinter(object printerName)
        {
            return GetPrinter((string)printerName);
        }

        private static readonly PrinterSettingsInitializer instance = new PrinterSettingsInitializer();
    }
}
