using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace Printing
{
    /// <summary>
    /// Represents printer installed on the current computer.
    /// </summary>
    internal sealed class PrinterInfo
    {
        private readonly string printerName;
        private PrinterPlaceholder.PrinterListStatus status;
        private PaperSize defaultPaperSize;
        private PrinterSettings settings;
        private readonly List<PaperSize> paperSizes = new List<PaperSize>();
        /// <summary>
        /// Stays true even when loading failed, so the data is fetched at most once per instance.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Initializes a new instance of <see cref="PrinterInfo"/> class.
        /// </summary>
        /// <param name="printerName">Name of a printer installed on the current computer.</param>
        public PrinterInfo(string printerName)
        {
            this.printerName = printerName;
        }

        /// <summary>
        /// Gets name of a printer installed on the current computer.
        /// </summary>
        public string PrinterName
        {
            get { return printerName; }
        }

        /// <summary>
        /// Gets printer status.
        /// </summary>
        public PrinterPlaceholder.PrinterListStatus Status
        {
            get { return status; }
            private set { status = value; }
        }

        /// <summary>
        /// Gets list of paper sizes printer supports.
        /// </summary>
        public List<PaperSize> PaperSizes
        {
            get { return paperSizes; }
        }

        /// <summary>
        /// Returns true if printer is ready to print; otherwise returns false.
        /// </summary>
        public bool IsReady
        {
            // An Unknown status, including one set after a failed query, counts as not ready.
            get { return Status == PrinterPlaceholder.PrinterListStatus.Ready; }
        }

        /// <summary>
        /// Gets printer's default paper size.
        /// </summary>
        public PaperSize DefaultPaperSize
        {
            get { return defaultPaperSize; }
            private set { defaultPaperSize = value; }
        }

        /// <summary>
        /// Gets printer settings.
        /// </summary>
        public PrinterSettings Settings
        {
            get { return settings; }
            private set { settings = value; }
        }

        public void LoadPrinterData()
        {
            if (isLoaded) return;

            // Marked before any query, so a later call never retries, even when every step below
            // failed.
            isLoaded = true;

            // Each query has its own try block, so one failure keeps the results of the others.
            try
            {
                Status = PrinterPlaceholder.PrinterList.GetStatus(PrinterName);
            }
            catch
            {
                Status = PrinterPlaceholder.PrinterListStatus.Unknown;
            }

            try
            {
                Settings = new PrinterSettings { PrinterName = PrinterName };
            }
            catch (Exception)
            {
                // Without settings, DefaultPaperSize stays null and PaperSizes stays empty.
                return; // printer is not valid
            }

            // If this read fails, DefaultPaperSize stays null.
            try
            {
                // should not fail
                DefaultPaperSize = Settings.DefaultPageSettings.PaperSize;
            }
            catch (Exception)
            {
            }

            try
            {
                PaperSizes.AddRange(Settings.PaperSizes.OfType<PaperSize>()); // note: it may return PaperSizeCollection with 0 sizes
            }
            catch (Exception)
            {
            }
        }
    }
}
