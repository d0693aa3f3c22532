/*
 * Defines report unit systems, font sizes and print options, plus per-user report settings kept in
 * settings providers. ReporterSettings2 stores its integer and boolean settings as
 * invariant-culture text under their property names, converting through ReadInt and WriteInt and
 * raising PropertyChanged after each write. ImagePrintOptions gets its default fonts from
 * ReportFontSizeInfoProvider's Medium set. ReportUnitsContext, handed out by GetUnitsContext,
 * chooses Letter or A4 paper when it creates print options.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Storage.Settings;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API
{
    /// <summary>Unit system of a report; the values follow the model's unit system.</summary>
    public enum ReporterUnitsSystem
    {
        /// <summary>
        /// USCustomary is the zero value, so default(ReporterUnitsSystem) means US customary.
        /// </summary>
        USCustomary = 0,
        SI = 1,
    }
}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Data
{
    /// <summary>
    /// ReportFontSize stores these as their int values (Small 0, Medium 1, Large 2), so reordering
    /// members changes what already stored settings mean.
    /// </summary>
    public enum ReportFontSizes
    {
        Small,
        Medium,
        Large,
    }

    public enum PrintOptionsMode
    {
        Default,
    }

    /// <summary>Font sizes, in points, of the report text.</summary>
    public sealed class ReportFontSet
    {
        public ReportFontSet(double contentFontSize, double tableOfContentsContentFontSize)
        {
            ContentFontSize = contentFontSize;
            TableOfContentsContentFontSize = tableOfContentsContentFontSize;
        }

        public double ContentFontSize { get; }

        public double TableOfContentsContentFontSize { get; }
    }

    /// <summary>The font sizes of each report font size setting.</summary>
    public sealed class ReportFontSizeInfoProvider : Reporting.Fonts.IReportOptionsProvider
    {
        /// <summary>
        /// One shared instance; ImagePrintOptions uses it for its default font set.
        /// </summary>
        public static ReportFontSizeInfoProvider Instance { get; } = new ReportFontSizeInfoProvider();

        /// <summary>
        /// Returns a new set on each call. Medium and any value outside the enum fall to the
        /// default branch, so a stored 7 cast to ReportFontSizes still gives 8.5 pt content and 10
        /// pt contents.
        /// </summary>
        public ReportFontSet Get(ReportFontSizes size)
        {
            switch (size)
            {
                case ReportFontSizes.Small:
                    return new ReportFontSet(7, 8);
                case ReportFontSizes.Large:
                    return new ReportFontSet(10, 11);
                default:
                    return new ReportFontSet(8.5, 10);
            }
        }

        /// <summary>
        /// Gives the same result as Get.
        /// </summary>
        public ReportFontSet GetFontSet(ReportFontSizes sizes) => Get(sizes);
    }

}

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Application
{
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

    /// <summary>Page and units of a report for one unit system.</summary>
    public sealed class ReportUnitsContext
    {
        private readonly ReporterUnitsSystem unitsSystem;

        public ReportUnitsContext(ReporterUnitsSystem unitsSystem)
        {
            this.unitsSystem = unitsSystem;
        }

        /// <summary>US customary reports are printed on Letter, SI ones on A4.</summary>
        public ReportFramework.ImagePrintOptions CreatePrintOptions(bool usCustomary)
        {
            // Letter when either the argument or the context's unit system says US customary; an
            // SI context called with true still gets Letter, and A4 needs both to say otherwise.
            // Orientation, margins and fonts keep their property defaults.
            bool letter = usCustomary || unitsSystem == ReporterUnitsSystem.USCustomary;
            return new ReportFramework.ImagePrintOptions
            {
                PaperSize = letter ? Aspose.Words.PaperSize.Letter : Aspose.Words.PaperSize.A4,
            };
        }
    }
}

namespace ReportFramework
{
    /// <summary>Page and font settings of a printed report.</summary>
    public sealed class ImagePrintOptions
    {
        /// <summary>
        /// CreatePrintOptions overwrites this default with Letter or A4.
        /// </summary>
        public Aspose.Words.PaperSize PaperSize { get; set; } = Aspose.Words.PaperSize.Letter;

        public Aspose.Words.Orientation Orientation { get; set; } = Aspose.Words.Orientation.Portrait;

        /// <summary>Page margins, in points.</summary>
        public MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PageMarginsSpecification Margins { get; set; } = new MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PageMarginsSpecification();

        /// <summary>Whether the printable area of the printer is known.</summary>
        public MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.PrintableAreaStatus PrinterStatus { get; set; }

        /// <summary>A copy, so the generator's settings do not change with the viewer's.</summary>
        public ImagePrintOptions ToPrintOptions() => (ImagePrintOptions)MemberwiseClone();

        /// <summary>
        /// Each instance gets its own Medium set: 8.5 pt content and 10 pt table of contents.
        /// </summary>
        public MeldaZa.CoreAssets.GUI.Reporter.Core.Data.ReportFontSet FontInfo { get; set; }
            = MeldaZa.CoreAssets.GUI.Reporter.Core.Data.ReportFontSizeInfoProvider.Instance.Get(MeldaZa.CoreAssets.GUI.Reporter.Core.Data.ReportFontSizes.Medium);
    }
}

namespace ReportFramework
{
    /// <summary>Gives the print settings of reports for a unit system.</summary>
    public interface IReportNavigator
    {
        MeldaZa.CoreAssets.GUI.Reporter.Core.Application.ReportUnitsContext GetUnitsContext(ReporterUnitsSystem unitsSystem, MeldaZa.CoreAssets.GUI.Reporter.Core.Data.PrintOptionsMode mode);
    }
}

namespace ReportGeneration
{
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Application;
    using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

    /// <summary>
    /// Report settings stored per user and per system, each under its property name.
    /// </summary>
    public abstract class ReporterSettings2 : INotifyPropertyChanged, ReportFramework.IReportNavigator
    {
        private readonly ILogger logger;

        protected ReporterSettings2(ILogger logger, ISettingsProvider systemSettingProvider, ISettingsProvider userSettingProvider)
        {
            // The logger may be null; InitializeAllSettings logs through a null-conditional call.
            // Both providers are required.
            this.logger = logger;
            SystemSettingProvider = systemSettingProvider ?? throw new ArgumentNullException(nameof(systemSettingProvider));
            UserSettingProvider = userSettingProvider ?? throw new ArgumentNullException(nameof(userSettingProvider));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected ISettingsProvider SystemSettingProvider { get; }

        protected ISettingsProvider UserSettingProvider { get; }

        protected abstract ReportFontSizes DefaultReporterFontSize { get; }

        protected abstract bool DefaultKeepReporterExplorerConfiguration { get; }

        public ReportFontSizes ReportFontSize
        {
            // A missing or unparsable value gives DefaultReporterFontSize. A stored number outside
            // the enum is cast as it is, and ReportFontSizeInfoProvider then treats it as Medium.
            get => (ReportFontSizes)ReadInt(UserSettingProvider, (int)DefaultReporterFontSize, nameof(ReportFontSize));
            set => WriteInt(UserSettingProvider, (int)value, nameof(ReportFontSize));
        }

        public bool ReporterSplitLongTables
        {
            // Defaults to 1, so splitting is on; any non-zero stored number reads as true.
            get => ReadInt(UserSettingProvider, 1, nameof(ReporterSplitLongTables)) != 0;
            set => WriteInt(UserSettingProvider, value ? 1 : 0, nameof(ReporterSplitLongTables));
        }

        public bool KeepReporterExplorerConfiguration
        {
            // The default comes from the subclass through the abstract property.
            get => ReadInt(UserSettingProvider, DefaultKeepReporterExplorerConfiguration ? 1 : 0, nameof(KeepReporterExplorerConfiguration)) != 0;
            set => WriteInt(UserSettingProvider, value ? 1 : 0, nameof(KeepReporterExplorerConfiguration));
        }

        /// <summary>The report explorer lists only the sections the model has.</summary>
        public bool ReporterExplorerHideInactiveItems
        {
            get => ReadInt(UserSettingProvider, 0, nameof(ReporterExplorerHideInactiveItems)) != 0;
            set => WriteInt(UserSettingProvider, value ? 1 : 0, nameof(ReporterExplorerHideInactiveItems));
        }

        /// <summary>The results explorer lists only the tables the model has.</summary>
        public bool ResultsExplorerHideInactiveItems
        {
            get => ReadInt(UserSettingProvider, 0, nameof(ResultsExplorerHideInactiveItems)) != 0;
            set => WriteInt(UserSettingProvider, value ? 1 : 0, nameof(ResultsExplorerHideInactiveItems));
        }

        /// <summary>The saved state of the report explorer's result sections.</summary>
        public string ReporterExplorerConfiguration
        {
            // A failed read gives an empty string.
            get => UserSettingProvider.TryReadSetting(nameof(ReporterExplorerConfiguration), string.Empty, out string value) ? value : string.Empty;
            set
            {
                // A null value is written as an empty string.
                UserSettingProvider.WriteSetting(nameof(ReporterExplorerConfiguration), value ?? string.Empty);
                OnPropertyChanged(nameof(ReporterExplorerConfiguration));
            }
        }

        public abstract int ReporterMaxNumberOfTextReportPreviewPages { get; set; }

        public abstract int ReporterMaxNumberOfLazyRowsToKeep { get; set; }

        public abstract int MaxContoursCacheInMegaBytes { get; set; }

        public abstract int ReporterMaxNumberOfWordAndPdfPages { get; set; }

        public abstract int ReporterMaxNumberOfExcelRows { get; set; }

        public abstract int CommandlineReportMaxNumberOfNodes { get; set; }

        public abstract int CommandlineReportMaxNumberOfPlateElements { get; set; }

        public abstract int CommandlineReportMaxNumberOfStiffenerElements { get; set; }

        /// <summary>
        /// Reads every public setting once, so the stores hold their values before the settings are
        /// registered; a setting that fails to read is logged and false is returned.
        /// </summary>
        public bool InitializeAllSettings()
        {
            bool result = true;
            // Public instance properties include those declared in subclasses, so the overrides of
            // the abstract limits are read too.
            foreach (var property in GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                // Write-only properties are skipped because they cannot be read.
                if (!property.CanRead) continue;
                try
                {
                    property.GetValue(this, null);
                }
                catch (Exception exception)
                {
                    // The loop goes on with the remaining properties; one failure is enough to
                    // make the whole call return false.
                    result = false;
                    logger?.Log(LoggingLevel.Warning, exception);
                }
            }
            return result;
        }

        /// <summary>
        /// The mode is not used; each call makes a new context for the unit system.
        /// </summary>
        public ReportUnitsContext GetUnitsContext(ReporterUnitsSystem unitsSystem, PrintOptionsMode mode)
        {
            return new ReportUnitsContext(unitsSystem);
        }

        /// <summary>A missing or unreadable value gives the default.</summary>
        protected int ReadInt(ISettingsProvider provider, int defaultValue, string name)
        {
            // The default is also handed to the provider as text, in the same invariant format
            // that WriteInt uses.
            string defaultText = defaultValue.ToString(CultureInfo.InvariantCulture);
            // A stored "2" gives 2. A stored "abc" or "1.5" fails the integer parse and gives the
            // default. InvariantCulture keeps reading and writing in the same format whatever the
            // user's culture.
            if (provider.TryReadSetting(name, defaultText, out string value)
                && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            return defaultValue;
        }

        protected void WriteInt(ISettingsProvider provider, int value, string name)
        {
            provider.WriteSetting(name, value.ToString(CultureInfo.InvariantCulture));
            // The setting name is also the event's property name; callers pass nameof of the
            // property, so bindings see the right property change.
            OnPropertyChanged(name);
        }

        protected int ReadUserInt(int defaultValue, string name) => ReadInt(UserSettingProvider, defaultValue, name);

        protected void WriteUserInt(int value, string name) => WriteInt(UserSettingProvider, value, name);

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
