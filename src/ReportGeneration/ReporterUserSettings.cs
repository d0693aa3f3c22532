/*
 * Supplies the reporter's limit settings, each read from and written to the user settings provider
 * and keyed by its property name. Every getter passes a fallback value. Some fallbacks are larger
 * in a 64-bit process and smaller in a 32-bit one, and the check happens on each read.
 * Construction only forwards the logger and both providers to the base class.
 */
namespace ReportGeneration {
  using System;
  using System.ComponentModel;
  using MeldaZa.CoreAssets.GUI.Reporter.Core.Application;
  using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
  using MeldaZa.CoreAssets.Logger;
  using MeldaZa.CoreAssets.Storage.Settings;

  internal sealed class ReporterUserSettings : ReporterSettings2, INotifyPropertyChanged, ReportFramework.IReportNavigator {
    /// <summary>
    /// This field is never assigned, so the default font size is its type's default value.
    /// </summary>
    private readonly ReportFontSizes defaultReporterFontSize;
    private readonly bool defaultKeepReporterExplorerConfiguration = true;

    public ReporterUserSettings(ILogger logger, ISettingsProvider systemSettingProvider, ISettingsProvider userSettingProvider) : base(logger, systemSettingProvider, userSettingProvider) {}
    protected override ReportFontSizes DefaultReporterFontSize => this.defaultReporterFontSize;
    protected override bool DefaultKeepReporterExplorerConfiguration => this.defaultKeepReporterExplorerConfiguration;

    public override int ReporterMaxNumberOfTextReportPreviewPages {
      // Because the key comes from nameof, renaming the property changes the stored key, and a
      // value saved under the old name would no longer be read.
      get => this.ReadInt(this.UserSettingProvider, 1000, nameof(ReporterMaxNumberOfTextReportPreviewPages));
      set => this.WriteInt(this.UserSettingProvider, value, nameof(ReporterMaxNumberOfTextReportPreviewPages));
    }

    public override int ReporterMaxNumberOfLazyRowsToKeep {
      // The fallback is 10000 in a 64-bit process and 2500 in a 32-bit one, so the same missing
      // setting gives different values depending on bitness.
      get => this.ReadInt(this.UserSettingProvider, Environment.Is64BitProcess ? 10000 : 2500, nameof(ReporterMaxNumberOfLazyRowsToKeep));
      set => this.WriteInt(this.UserSettingProvider, value, nameof(ReporterMaxNumberOfLazyRowsToKeep));
    }

    public override int MaxContoursCacheInMegaBytes {
      // The fallback cache size in megabytes follows the same bitness rule, giving 250 in a 64-bit
      // process and 100 in a 32-bit one.
      get => this.ReadInt(this.UserSettingProvider, Environment.Is64BitProcess ? 250 : 100, nameof(MaxContoursCacheInMegaBytes));
      set => this.WriteInt(this.UserSettingProvider, value, nameof(MaxContoursCacheInMegaBytes));
    }

    public override int ReporterMaxNumberOfWordAndPdfPages {
      get => this.ReadInt(this.UserSettingProvider, 500, nameof(ReporterMaxNumberOfWordAndPdfPages));
      set => this.WriteInt(this.UserSettingProvider, value, nameof(ReporterMaxNumberOfWordAndPdfPages));
    }

    public override int ReporterMaxNumberOfExcelRows {
      // For example, a 32-bit process falls back to 200000 rows.
      get => this.ReadInt(this.UserSettingProvider, Environment.Is64BitProcess ? 500000 : 200000, nameof(ReporterMaxNumberOfExcelRows));
      set => this.WriteInt(this.UserSettingProvider, value, nameof(ReporterMaxNumberOfExcelRows));
    }

    public override int CommandlineReportMaxNumberOfNodes {
      // The three command-line limits go through ReadUserInt and WriteUserInt instead of passing
      // UserSettingProvider directly, and each falls back to 100.
      get => this.ReadUserInt(100, nameof(CommandlineReportMaxNumberOfNodes));
      set => this.WriteUserInt(value, nameof(CommandlineReportMaxNumberOfNodes));
    }

    public override int CommandlineReportMaxNumberOfPlateElements {
      get => this.ReadUserInt(100, nameof(CommandlineReportMaxNumberOfPlateElements));
      set => this.WriteUserInt(value, nameof(CommandlineReportMaxNumberOfPlateElements));
    }

    public override int CommandlineReportMaxNumberOfStiffenerElements {
      get => this.ReadUserInt(100, nameof(CommandlineReportMaxNumberOfStiffenerElements));
      set => this.WriteUserInt(value, nameof(CommandlineReportMaxNumberOfStiffenerElements));
    }
  }
}
