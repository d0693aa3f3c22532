/*
 * Runs the reporter window for a wall reporting model. It reads the model from the application
 * context, passes it to a wall report generator, and keeps a lazily built explorer tree in step
 * with it. The model field is the shared state that says whether a report is loaded. An
 * invalid-source event from the availability checker clears that field, the previews and the
 * explorer, and closing the loader window turns the checker back on. Saving and exporting queue a
 * deferred explorer refresh on the application thread, and a Text preview is withheld when its
 * estimated page count is over a settings limit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using EditorSupport;
using ReportGeneration;
using TextReportInternals;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.GUI;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using MeldaZa.CoreAssets.GUI.Reporter.Core;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.ViewModels.Reporting;
using MeldaZa.CoreAssets;
using Localization = MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization;

namespace App.WallReports
{
    /// <summary>
    /// Adds wall-specific model loading, print margin rules, text-preview limits and explorer
    /// refresh to the shared reporter main view model.
    /// </summary>
    internal sealed class WallReportExplorerViewModel2 : ReporterMainViewModelCore<WallReportExplorerViewModel>, INotifyPropertyChanged, IViewModel<ReporterMainWindow>, IViewModel, IReportHostSettings, IReportViewHost
    {
        /// <summary>
        /// The navigator is cast to ReporterSettings2 to build the report generator, so a navigator
        /// of any other type makes the cast throw. The handlers for checker results and window
        /// closing are attached here and stay attached for the life of the object.
        /// </summary>
        public WallReportExplorerViewModel2(IDependencyResolver resolver, FeaturesDescriptor2 featuresDescriptor, ReporterMainWindow window, ILogger logger, IFileSystemService fileSystemService, IDialogService dialogService, ReportFramework.IReportNavigator navigator, IReportPrintService printService, IReportSettingsStore settingsStore, ApplicationContext2 applicationContext, IReportExportService exportService, ExceptionHandlerType exceptionHandler, global::Reporting.Fonts.IReportOptionsProvider optionsProvider, RangeViewModelFactory explorerSettings, IReportAvailabilityChecker availabilityChecker, ISolverController solverController, IMouseAndKeyboardService mouseAndKeyboardService) : base(resolver, window, logger, fileSystemService, featuresDescriptor, dialogService, navigator, printService, settingsStore, applicationContext, exportService, exceptionHandler, optionsProvider, false)
        {
            this.explorerSettings = explorerSettings;
            OutdatedModelDisplayMode = OutdatedModelDisplayMode.MessageWithButton;
            // This runs before the checker, solver and input services are stored, so any callback
            // made from SetViewModel sees those fields as null.
            base.View.SetViewModel(this);
            this.reportGenerator = new WallReportGenerator2((ReporterSettings2)(object)navigator);
            this.availabilityChecker = availabilityChecker;
            this.solverController = solverController;
            this.mouseAndKeyboardService = mouseAndKeyboardService;
            this.availabilityChecker.ReportAvailabilityChecked += new EventHandler<ReportAvailabilityEventArgs>(this.OnReportAvailabilityChecked);
            window.Closing += new CancelEventHandler(this.OnWindowClosing);
        }

        public override DocumentContentOptionsCore OptionsCore
        {
            get
            {
                return this.Explorer.Options;
            }
        }

        /// <summary>
        /// Built on first read and then reused, so this getter never returns null. Before anyone
        /// else gets the explorer, its print options factory, attachment, selection subscription
        /// and navigation handler are all wired up.
        /// </summary>
        public override WallReportExplorerViewModel Explorer
        {
            get
            {
                if (this.explorer == null)
                {
                    this.explorer = new WallReportExplorerViewModel(base.FeaturesDescriptor, base.ExceptionHandler, base.ApplicationContext, (ReporterSettings2)(object)this.SettingsManager, this.explorerSettings);
                    this.explorer.PrintOptionsFactory = new Func<ReportFramework.ImagePrintOptions>(this.CreatePrintOptions);
                    this.AttachExplorer();
                    this.explorer.SubscribeToSelectionChanges();
                    this.explorer.NavigationRequested += new EventHandler<ReportNavigationEventArgs>(this.OnNavigationRequested);
                }
                return this.explorer;
            }
        }

        protected override ReportFramework.IReportCatalog Reports
        {
            get
            {
                return this.reportGenerator;
            }
        }

        private IApplicationContext Context
        {
            get
            {
                return (IApplicationContext)(object)base.ApplicationContext;
            }
        }

        public override string ReportIsUnavailableOrOutdatedMessaage
        {
            get
            {
                // The message is built once when the object is constructed, not on each read.
                return this.unavailableMessage;
            }
        }

        /// <summary>
        /// Clears the loaded model, takes the checker's snapshot and only then enables the checker.
        /// After that the range editor is turned back on and the base handler runs.
        /// </summary>
        public override void OnLoaderWindowClosed(IGenericLoaderWindow loaderWindow)
        {
            this.model = null;
            this.availabilityChecker.TakeSnapshot();
            this.availabilityChecker.IsEnabled = true;
            this.Explorer.RangesViewModel.IsEnabled = true;
            base.OnLoaderWindowClosed(loaderWindow);
        }

        /// <summary>
        /// Falls back to the user's Personal folder. The model file's directory is used only when a
        /// model is loaded, its file name is not blank, and that directory still exists on disk.
        /// </summary>
        protected override string GetDefaultFolder()
        {
            WallReportingModel wallReportingModel = this.model;
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (wallReportingModel != null && !string.IsNullOrWhiteSpace(wallReportingModel.GeneralInfo.FileName))
            {
                string directoryName = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(wallReportingModel.GeneralInfo.FileName);
                if (base.FileSystemService.DirectoryExists(directoryName))
                {
                    folder = directoryName;
                }
            }
            return folder;
        }

        /// <summary>
        /// Reads this.model without a null check, so it must only be called while a report is
        /// loaded. A blank path, or one with no file name part, gives the localized untitled name.
        /// </summary>
        protected override string GetDefaultFileName()
        {
            if (!string.IsNullOrWhiteSpace(this.model.GeneralInfo.FileName))
            {
                string fileNameWithoutExtension = Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(this.model.GeneralInfo.FileName);
                if (!string.IsNullOrWhiteSpace(fileNameWithoutExtension))
                {
                    return fileNameWithoutExtension;
                }
            }
            return Strings.StringUntitled;
        }

        /// <summary>
        /// Returns null when no model input is loaded or the base options are missing. Callers such
        /// as PopulateReportCatalog may therefore pass null on.
        /// </summary>
        protected override ReportFramework.ImagePrintOptions CreatePrintOptions()
        {
            if (this.model?.Input == null)
            {
                return null;
            }
            ReportFramework.ImagePrintOptions printOptions = this.GetBasePrintOptions();
            if (printOptions == null)
            {
                return null;
            }
            // Default margins for the model's unit system are filled in only when the printer's
            // printable area is undetermined.
            if (printOptions.PrinterStatus == PrintableAreaStatus.Undetermined)
            {
                this.SettingsManager.SetMarginsOnWordPrintOptions(printOptions.Margins, (ReporterUnitsSystem)this.model.Input.ModelInfo.UnitSystem, PrintOptionsMode.Default);
            }
            // The extend flag is true for SI metric models or for any printer whose status is
            // known. So only an imperial model with an undetermined printer passes false.
            PageMarginsSpecification value = printOptions.Margins.ExtendMarginsBeyondPrintableArea(this.model.Input.ModelInfo.UnitSystem == UnitSystem.SIMetric || printOptions.PrinterStatus != PrintableAreaStatus.Undetermined);
            printOptions.Margins.SetMargins(value);
            return printOptions;
        }

        /// <summary>
        /// Restarts the solver and queues an explorer refresh after the base save, while still
        /// returning the base result unchanged.
        /// </summary>
        public override bool OnReportSaving(ReportSaveRequest request)
        {
            bool result = base.OnReportSaving(request);
            this.solverController.StartSolver();
            this.ScheduleExplorerRefresh();
            return result;
        }

        protected override void OnReportExported(ReportFileFormat format, bool isExportOnly, bool openAfterExport)
        {
            base.OnReportExported(format, isExportOnly, openAfterExport);
            this.ScheduleExplorerRefresh();
        }

        /// <summary>
        /// Pushes the current model, the content options and freshly built print options into the
        /// generator. The print options may be null.
        /// </summary>
        protected override void PopulateReportCatalog()
        {
            this.reportGenerator.SetWallModel(this.model);
            this.reportGenerator.SetContentOptions(this.Context.DocumentOptions);
            this.reportGenerator.SetPrintSettings(this.CreatePrintOptions());
        }

        /// <summary>
        /// The title gets " - " and the file name only when the model has a file name. IsDirty
        /// mirrors the update-only display flag.
        /// </summary>
        protected override void LoadUnderlyingModel()
        {
            IApplicationContext context = (IApplicationContext)(object)base.ApplicationContext;
            WallReportingModel model = context.Model;
            DisplayOptionsState displayOptions = context.DisplayOptions;
            this.model = model;
            this.Title = Strings.StringReporter + (string.IsNullOrWhiteSpace(model.GeneralInfo.FileName) ? string.Empty : (" - " + Alphaleonis.Win32.Filesystem.Path.GetFileName(model.GeneralInfo.FileName)));
            this.reportGenerator.SetWallModel(model);
            base.ApplicationContext.IsDirty = displayOptions.UpdateOnly;
            base.ApplicationContext.ShowPleaseWaitProgramIsSolving = false;
            UnitSystem? unitSystem = this.lastUnitSystem;
            // True unless lastUnitSystem has a value equal to the model's unit system. The first
            // load, with lastUnitSystem null, and any later unit change both reset the print
            // options panel, and reloading with the same units leaves it as it is.
            if (!((unitSystem.GetValueOrDefault() == model.UnitSystem) & (unitSystem != null)))
            {
                this.lastUnitSystem = new UnitSystem?(model.UnitSystem);
                InitialPrintOptions initialPrintOptions = this.SettingsManager.CreatePrintOptions((ReporterUnitsSystem)model.UnitSystem, PrintOptionsMode.Default);
                // SI metric models show millimetres, and every other unit system shows inches.
                initialPrintOptions.UnitString = ((model.UnitSystem == UnitSystem.SIMetric) ? Localization.StringMillimeters : Localization.StringInches);
                initialPrintOptions.DialogService = base.DialogService;
                base.OptionsPanelViewModel.View.InitializePrintOptions(initialPrintOptions);
            }
            this.Explorer.LoadReport(model);
        }

        protected override bool HasReportLoaded()
        {
            return this.model != null;
        }

        /// <summary>
        /// Regeneration needs a model in the context and a display mode that is not update-only.
        /// </summary>
        protected override bool CanTriggerReportRegeneration()
        {
            return this.Context.Model != null && !this.Context.DisplayOptions.UpdateOnly;
        }

        /// <summary>
        /// When busy or with nothing loaded, the buttons are only reset. When a report is loaded
        /// but the Text preview limit is exceeded, nothing is saved, because
        /// ExceedsTextPreviewLimit has already set the UI state.
        /// </summary>
        protected override void SaveReport()
        {
            if (!base.IsBusy && this.HasReportLoaded())
            {
                if (!this.ExceedsTextPreviewLimit(base.ApplicationContext.Options.SelectedFileFormat, false))
                {
                    base.SaveReport();
                    return;
                }
            }
            else
            {
                this.SetButtonsToReadyToStartState(false);
            }
        }

        protected override void ExecuteExport(ReportFileFormat format, Action onCompleted, bool isExportOnly, bool openAfterExport)
        {
            // When the catalog accepts the format as a rebar list format, the export completes at
            // once and the base export path is skipped.
            if (this.Reports.SetRebarListFormat(format))
            {
                this.CompleteExport(onCompleted, false, null);
                return;
            }
            // Over the limit, a preview export stops here, while an export-only request goes on to
            // produce the file even though the preview is suppressed.
            if (this.ExceedsTextPreviewLimit(format, isExportOnly) && !isExportOnly)
            {
                return;
            }
            this.UpdateAdditionalBusyMessage();
            base.ExecuteExport(format, onCompleted, isExportOnly, openAfterExport);
        }

        protected override void RefreshReports()
        {
            // Rebar reports are filled and formatted before the limit check, so they are current
            // even when the preview is withheld.
            this.Reports.FillAndFormatRebarReports();
            if (this.ExceedsTextPreviewLimit(base.ApplicationContext.Options.SelectedFileFormat, false))
            {
                return;
            }
            base.RefreshReports();
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Range editing is cancelled through Ignore.Action with Exception as its type argument
            // instead of being called directly.
            Ignore.Action<Exception>(new Action(this.CancelRangeEditing), null);
        }

        /// <summary>
        /// A valid source needs no action. For an invalid one, any report in progress is first
        /// ended through OnReportSaving while this.model is still set. That refresh therefore
        /// captures the old model before the field is cleared below.
        /// </summary>
        private void OnReportAvailabilityChecked(object sender, ReportAvailabilityEventArgs e)
        {
            if (e.IsSourceValid)
            {
                return;
            }
            if (this.Context.IsCurrentlyGeneratingReport || this.IsBusy)
            {
                this.OnReportSaving(new ReportSaveRequest(false));
            }
            base.ApplicationContext.ShowPleaseWaitProgramIsSolving = true;
            base.ApplicationContext.IsDirty = false;
            this.Explorer.RangesViewModel.IsEnabled = false;
            // Both viewers lose their data providers so stale pages are not shown once the model
            // is gone.
            RadPdfViewerHelper.SetPdfDataProvider(base.View.WordAndPdfViewer, null);
            RadPdfViewerHelper.SetPdfDataProvider(base.View.TextViewer, null);
            this.model = null;
            this.Explorer.ClearReportDocument();
            base.ApplicationContext.Options.IsReportFileFormatChangeAllowed = false;
            this.SetButtonsToReadyToStartState(true);
        }

        /// <summary>
        /// The selected path and scroll offset are read before LoadReport rebuilds the tree. If
        /// LoadReport returns false, nothing is restored. A selected path takes priority over the
        /// saved scroll offset.
        /// </summary>
        private void RefreshExplorer(WallReportingModel reportingModel)
        {
            string selectedPath = this.Explorer.SelectedOption?.Path();
            double explorerScrollPosition = base.View.GetExplorerScrollPosition();
            if (!this.Explorer.LoadReport(reportingModel))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(selectedPath))
            {
                base.View.ScrollToTreeViewOffset(explorerScrollPosition);
                return;
            }
            base.View.ScrollToTreeViewPath(selectedPath);
        }

        /// <summary>
        /// The scheduler takes a copy of the current model, so the deferred refresh uses the model
        /// as it was now even if the field is cleared before the dispatcher runs it. Nothing is
        /// queued when no model is loaded.
        /// </summary>
        private void ScheduleExplorerRefresh()
        {
            WallReportExplorerViewModel2.ExplorerRefreshScheduler scheduler = new WallReportExplorerViewModel2.ExplorerRefreshScheduler();
            scheduler.Owner = this;
            scheduler.Model = this.model;
            if (scheduler.Model == null)
            {
                return;
            }
            LayoutHelper.BeginInvokeOnApplicationThread(new Action(scheduler.RunDeferredRefresh));
        }

        private void UpdateAdditionalBusyMessage()
        {
            ReportFileFormat reportFileFormat = base.ApplicationContext.Options.SelectedFileFormat;
            // Only Text, Debug and Pdf outputs get a page estimate, and every other format clears
            // the message.
            if (reportFileFormat != ReportFileFormat.Text && reportFileFormat != ReportFileFormat.Debug && reportFileFormat != ReportFileFormat.Pdf)
            {
                base.ApplicationContext.AdditionalBusyIndicatorMessage = null;
                return;
            }
            int rowsPerPage;
            double pageWidth;
            double pageHeight;
            IReportRenderer.CalculateCollectionMetrics(this.CreatePrintOptions(), out rowsPerPage, out pageWidth, out pageHeight);
            WallModelMetrics wallModelMetrics = new WallModelMetrics(this.model, this.Context.DocumentOptions, rowsPerPage, this.SettingsManager.ReporterSplitLongTables);
            int pageCount = wallModelMetrics.CountPages(reportFileFormat);
            // Rounds to the nearest multiple of five. For example, 37 pages gives 7.4, then 7,
            // shown as "~35 Pages", and 38 pages gives 7.6, then 8, shown as "~40 Pages". One or
            // two pages show "~0 Pages". Since pageCount is an integer, pageCount/5 never lands on
            // a .5 midpoint.
            double roundedPageCount = Math.Round(pageCount / 5.0) * 5.0;
            base.ApplicationContext.AdditionalBusyIndicatorMessage = string.Format("~{0} Pages", roundedPageCount);
        }

        /// <summary>
        /// The no-preview flag is reset on every call, so it reflects only the latest check. Pages
        /// are counted only for Text, and the limit is exceeded only when the count is strictly
        /// greater than the setting.
        /// </summary>
        private bool ExceedsTextPreviewLimit(ReportFileFormat format, bool isExportOnly)
        {
            base.ApplicationContext.ShowNoPreviewAvailableMessage = false;
            if (format == ReportFileFormat.Text)
            {
                int rowsPerPage;
                double pageWidth;
                double pageHeight;
                IReportRenderer.CalculateCollectionMetrics(this.CreatePrintOptions(), out rowsPerPage, out pageWidth, out pageHeight);
                WallModelMetrics wallModelMetrics = new WallModelMetrics(this.model, this.Context.DocumentOptions, rowsPerPage, this.SettingsManager.ReporterSplitLongTables);
                if (wallModelMetrics.CountPages(ReportFileFormat.Text) > ((ReporterSettings2)(object)this.SettingsManager).ReporterMaxNumberOfTextReportPreviewPages)
                {
                    base.ApplicationContext.ShowNoPreviewAvailableMessage = true;
                    // For a preview request, the format change is applied, Text is marked as an
                    // unavailable preview format and the dirty flag is cleared. An export-only
                    // request just shows the message.
                    if (!isExportOnly)
                    {
                        this.ApplyFormatChange();
                        base.ApplicationContext.SetUnavailablePreviewFormat(ReportFileFormat.Text);
                        base.ApplicationContext.IsDirty = false;
                    }
                    // The buttons return to the ready state whenever the limit is exceeded,
                    // whether or not the request was export-only.
                    this.SetButtonsToReadyToStartState(true);
                    return true;
                }
            }
            return false;
        }

        private void CancelRangeEditing()
        {
            // Reading Explorer here builds the explorer if it has never been accessed, even while
            // the window is closing.
            this.mouseAndKeyboardService.CancelEdition(this.Explorer?.RangesViewModel.View, false);
        }

        /// <summary>
        /// Passed unchanged into the explorer when the Explorer getter first builds it.
        /// </summary>
        private readonly RangeViewModelFactory explorerSettings;

        private readonly WallReportGenerator2 reportGenerator;

        /// <summary>
        /// Set only by the Explorer getter; read it through that property so the wiring is in
        /// place.
        /// </summary>
        private WallReportExplorerViewModel explorer;

        /// <summary>
        /// A non-null value means a report is loaded. It is set by LoadUnderlyingModel and cleared
        /// by OnLoaderWindowClosed and by an invalid availability check.
        /// </summary>
        private WallReportingModel model;

        private readonly IReportAvailabilityChecker availabilityChecker;

        private readonly ISolverController solverController;

        private readonly IMouseAndKeyboardService mouseAndKeyboardService;

        /// <summary>
        /// Unit system used for the last print options panel setup; it stays null until the first
        /// load.
        /// </summary>
        private UnitSystem? lastUnitSystem;

        private readonly string unavailableMessage = Strings.StringReportIsUnavailableOrOutdated.AppendInUseDetailsInDebug();

        /// <summary>
        /// Carries the owner and a model copy so that a refresh queued on the dispatcher runs
        /// against the model from the time it was scheduled.
        /// </summary>
        private sealed class ExplorerRefreshScheduler
        {
            internal void RunDeferredRefresh()
            {
                try
                {
                    // The refresh runs through a busy indicator with a 0.75-second delay. The
                    // action delegate is created on first use and cached in RefreshAction.
                    this.Owner.RunWithDelayedBusyIndicator(TimeSpan.FromSeconds(0.75), this.RefreshAction ?? (this.RefreshAction = new Action(this.RefreshExplorerView)));
                }
                catch (Exception)
                {
                }
            }

            internal void RefreshExplorerView()
            {
                this.Owner.RefreshExplorer(this.Model);
            }

            public WallReportExplorerViewModel2 Owner;

            public WallReportingModel Model;

            public Action RefreshAction;
        }
    }
}
