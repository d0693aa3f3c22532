using MeldaZa.CoreAssets.GUI.Reporter.Core.Application;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using ReportGeneration;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing
{
    /// <summary>Whether the printable area of the chosen printer is known.</summary>
    public enum PrintableAreaStatus
    {
        Undetermined,
        Determined
    }

    /// <summary>Page margins and initial print settings of the reports (all margins in points).</summary>
    public static class PrintMargins
    {
        /// <summary>The smallest margin most printers can print to: a quarter inch.</summary>
        public const double MinimumPrintableMargin = 18;

        /// <summary>
        /// The margins to print with: as they are when they may reach beyond the printable area,
        /// otherwise at least the smallest printable margin.
        /// </summary>
        public static PageMarginsSpecification ExtendMarginsBeyondPrintableArea(this PageMarginsSpecification margins, bool extend)
        {
            double Limit(double value) => extend ? value : System.Math.Max(value, MinimumPrintableMargin);
            return new PageMarginsSpecification
            {
                MarginType = margins.MarginType,
                DisplayValue = margins.DisplayValue,
                Left = Limit(margins.Left),
                Top = Limit(margins.Top),
                Right = Limit(margins.Right),
                Bottom = Limit(margins.Bottom),
            };
        }

        /// <summary>Copies the margins of the other specification.</summary>
        public static void SetMargins(this PageMarginsSpecification margins, PageMarginsSpecification value)
        {
            margins.MarginType = value.MarginType;
            margins.DisplayValue = value.DisplayValue;
            margins.Left = value.Left;
            margins.Top = value.Top;
            margins.Right = value.Right;
            margins.Bottom = value.Bottom;
        }

        /// <summary>Sets the normal margins of the unit system: 20 mm for SI, 0.75 in for US customary.</summary>
        public static void SetMarginsOnWordPrintOptions(this ReporterSettings2 settings, PageMarginsSpecification margins, ReporterUnitsSystem unitsSystem, PrintOptionsMode mode)
        {
            double margin = unitsSystem == ReporterUnitsSystem.SI ? 20 / 25.4 * 72 : 0.75 * 72;
            margins.MarginType = PageMarginType.Normal;
            margins.Left = margin;
            margins.Top = margin;
            margins.Right = margin;
            margins.Bottom = margin;
        }

        /// <summary>The printer and paper a report starts with: the default printer, A4 for SI and Letter for US customary.</summary>
        public static InitialPrintOptions CreatePrintOptions(this ReporterSettings2 settings, ReporterUnitsSystem unitsSystem, PrintOptionsMode mode)
        {
            PrintOptionsInitializer.EnsureInitialized();
            // A copy: the caller sets its own unit label and dialog service on it.
            return (unitsSystem == ReporterUnitsSystem.SI ? PrintOptionsInitializer.MetricOptions : PrintOptionsInitializer.EnglishOptions).Clone();
        }
    }
}
