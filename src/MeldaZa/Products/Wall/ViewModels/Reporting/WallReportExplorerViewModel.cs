/*
 * Drives the report explorer for wall models: it holds the tree of report sections a user can
 * switch on or off, the element-range panel, and which output formats can be chosen. LoadReport is
 * the main entry point; it caches the model, refreshes ranges, screenshots and content nodes,
 * applies the model's option states and then rebuilds navigation, in that order. Range edits,
 * settings changes, application option changes and throttled selection changes all feed back into
 * UpdateDeveloperHelp or UpdateCommandsCanExecute. These estimate report size from the cached
 * model and turn Word, PDF or Excel off when a configured limit is exceeded.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using App.WallReports;
using ReportFramework;
using Records;
using ReportGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Utils;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using TextReportInternals;

namespace MeldaZa.Products.Wall.ViewModels.Reporting
{
    internal sealed class WallReportExplorerViewModel : ReportExplorerViewModelBase
    {
        private readonly ApplicationContext2 applicationContext;
        private readonly ReporterSettings2 reporterSettings;
        /// <summary>
        /// Local copy of the reporter setting, so HideInactiveItems raises a change only when the
        /// setting's value really differs.
        /// </summary>
        private bool hideInactiveItems;
        /// <summary>
        /// Last model passed to LoadReport; range changes and size estimates work on it, and while
        /// it is null no size estimate is made.
        /// </summary>
        private WallReportingModel reportingModelCache;
        private string previousModelFileName;
        private IDisposable resultMessagesChangedChangedDisposable;
        /// <summary>
        /// Stays true until the first LoadReport finishes, so the first load neither resets the
        /// explorer configuration nor skips the saved-or-default visibility choice in
        /// UpdateNavigationMenu.
        /// </summary>
        private bool isInitializing = true;
        private readonly RangeViewModel rangesViewModel;
        private readonly ReportContentVisibilityTree contentItems;
        private Func<ImagePrintOptions> printOptionsFactory;

        internal WallReportExplorerViewModel(FeaturesDescriptor2 featuresDescriptor,
            ExceptionHandlerType exceptionHandler, ApplicationContext2 applicationContext,
            ReporterSettings2 reporterSettings,
            RangeViewModelFactory viewItemsFactory) : base(featuresDescriptor, exceptionHandler, applicationContext,
            reporterSettings)
        {
            this.applicationContext = applicationContext;
            this.reporterSettings = reporterSettings;
            // The content tree is built over the same document options object that Options
            // exposes, so toggling a node and reading Options see the same state.
            contentItems = new ReportContentVisibilityTree(Options);

            SetUpProducts();

            // Runs with its default argument, so every node is first collapsed and enabled before
            // the fixed expansion states are applied.
            SetDefaultVisibilityOptions();

            applicationContext.Options.PropertyChanged += OnApplicationOptionsPropertyChanged;

            reporterSettings.PropertyChanged += OnSettingsPropertyChanged;
            hideInactiveItems = reporterSettings.ReporterExplorerHideInactiveItems;

            rangesViewModel = viewItemsFactory.CreateWallRangesViewModel(false);
            RangesViewModel.Margin = new Thickness(-3.0, 0.0, 0.0, 15.0);
            // Any range edit recomputes the model's reporter limits and the format limits through
            // OnResetDocumentContent.
            RangesViewModel.RangeChanged += OnRangesViewModelChange;

            contentItems.Results.PropertyChanged += OnResultsPropertyChanged;
        }

        public RangeViewModel RangesViewModel => rangesViewModel;
        public override object BottomContent => RangesViewModel.View;

        public WallDocumentContentOptions Options => applicationContext.DocumentOptions;
        internal ReportContentVisibilityTree ContentItems => contentItems;

        public override bool HideInactiveItems => hideInactiveItems;

        /// <summary>
        /// Writes straight through to the shared document options rather than keeping a local copy.
        /// </summary>
        public override bool SplitLongTables
        {
            get => Options.SplitLongTables;
            set => Options.SplitLongTables = value;
        }

        public Func<ImagePrintOptions> PrintOptionsFactory
        {
            get => printOptionsFactory;
            internal set => printOptionsFactory = value;
        }

        /// <summary>
        /// Throttle waits until selection changes have been quiet for 500 ms and then emits once,
        /// so a burst of clicks triggers one size estimate. The value arrives on a timer thread,
        /// which is why the update is posted back to the application thread.
        /// </summary>
        internal void SubscribeToSelectionChanges()
        {
            resultMessagesChangedChangedDisposable = Observable
                .FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                    handler => SelectionChanged += handler,
                    handler => SelectionChanged -= handler)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(e => LayoutHelper.BeginInvokeOnApplicationThread(UpdateDeveloperHelp));
        }

        public void ApplyReportingModel(WallReportingModel model)
        {
            // Option states are refreshed from this model before navigation parents are cleared
            // and navigation options recomputed, so the navigation reflects the new states.
            var helper = new DocumentContentOptionsHelper(Options, model);
            helper.UpdateOptionStates();
            RecurseChildren(c => c.ClearNavigationParents());
            UpdateNavigationOptions();
            UpdatePrintOptionsCommand();
        }

        public bool LoadReport(WallReportingModel model)
        {
            // A model counts as new when its file name differs from the previous one; two models
            // without a file name compare equal and count as the same model.
            var isNewModel = !string.Equals(previousModelFileName, model?.GeneralInfo?.FileName);
            previousModelFileName = model?.GeneralInfo?.FileName;

            // The first load keeps whatever configuration the explorer starts with; only a switch
            // to a different file after that resets it.
            if (isNewModel && !isInitializing)
            {
                ResetExplorerConfiguration();
            }

            IsNavigationEnabled = true;
            reportingModelCache = model;
            // Ranges are set before content items are built so that ReporterLimits on the model is
            // filled in before the tree is populated. The model is cached first because the size
            // estimate and limits code read the cache.
            UpdateRangesViewModel(model, isNewModel);
            UpdateScreenshootsOptions(model);
            bool hasContent;
            UpdateContentItems(model, out hasContent);
            ApplyReportingModel(model);
            UpdateCommandsCanExecute();
            UpdateNavigationMenu(model);
            isInitializing = false;
            UpdateDeveloperHelp();
            UpdateNavigationOptions();
            return hasContent;
        }
        
        protected override void RaiseExplorerExpandedChanged(bool value)
        {
            base.RaiseExplorerExpandedChanged(value);
            // The range panel opens and closes together with the explorer.
            RangesViewModel.IsExpanded = value;
        }

        protected override void OnResetDocumentContent()
        {
            // Limits are recomputed from the cached model, not from a parameter, so a range edit
            // takes effect without reloading the report.
            UpdateReporterLimits(reportingModelCache);
            UpdateDeveloperHelp();
            base.OnResetDocumentContent();
        }

        private void OnResultsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDeveloperHelp();
        }

        private void OnRangesViewModelChange(object sender, EventArgs e)
        {
            OnResetDocumentContent();
        }

        /// <summary>
        /// Reacts to any settings property change but raises HideInactiveItems only when that
        /// particular value has changed.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var evaluatedHideInactive = reporterSettings.ReporterExplorerHideInactiveItems;
            if (evaluatedHideInactive != hideInactiveItems)
            {
                hideInactiveItems = evaluatedHideInactive;
                RaisePropertyChanged(() => HideInactiveItems);
            }
        }

        private void OnApplicationOptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCommandsCanExecute();
        }

        private void UpdateDeveloperHelp()
        {
            // Skipped while an explorer configuration is loading, while events are suppressed, or
            // before any model is loaded, so no estimate runs on half-applied state.
            if (!IsLoadingExplorerConfiguration && IsRaisingEvents && reportingModelCache != null)
            {
                try
                {
                    var printOptions = PrintOptionsFactory();
                    // A factory that returns null means no print layout is available yet, and the
                    // format flags are left as they are.
                    if (printOptions == null)
                        return;
                    int fontSize;
                    double leftMargin, rightMargin;
                    // Only the derived font size is used below; it changes how many rows fit on a
                    // page and so the page count.
                    IReportRenderer.FromPrintOptions(printOptions, out fontSize, out leftMargin, out rightMargin);
                    var metrics = new WallModelMetrics(reportingModelCache, Options, fontSize,
                        reporterSettings.ReporterSplitLongTables);
                    var pagesCount = metrics.CountPages(ReportFileFormat.Pdf);
                    var rowsCount = metrics.CountItems();
                    // For example, with a page limit of 200 and an estimate of 250 PDF pages, Word
                    // and PDF are disabled; with 250 rows and an Excel limit of 1000, Excel stays
                    // enabled.
                    var isFormatForEnabled = pagesCount <= reporterSettings.ReporterMaxNumberOfWordAndPdfPages;
                    var isRowsCountEnabled = rowsCount <= reporterSettings.ReporterMaxNumberOfExcelRows;
                    applicationContext.Options.IsWordFormatEnabled = isFormatForEnabled;
                    applicationContext.Options.IsPdfFormatEnabled = isFormatForEnabled;
                    applicationContext.Options.IsExcelFormatEnabled = isRowsCountEnabled;
                    /*
                     * disable Pdf & Word if is disabled
                     */
                    if (!isFormatForEnabled && ReportFileFormats.IsDocumentFormat(applicationContext.Options.SelectedFileFormat))
                        applicationContext.Options.SelectedFileFormat = ReportFileFormat.Text;
                    /* 
                     * disable Excel if is disabled
                     */
                    if (!isRowsCountEnabled && ReportFileFormats.IsSpreadSheetFormat(applicationContext.Options.SelectedFileFormat))
                        applicationContext.Options.SelectedFileFormat = ReportFileFormat.Csv;

                    DevelopmentHelper.ExecutesOnDevelopmentMachine();
                }
                catch (Exception ex)
                {
                    // Any failure during the estimate is shown to the user instead of propagating
                    // out of the event or dispatcher callback.
                    ExceptionHandler.ShowMessageBox(ex);
                }
            }
        }

        private void UpdateNavigationMenu(WallReportingModel model)
        {
            if (isInitializing)
            {
                // On the first load the saved explorer configuration is used if the user chose to
                // keep it; otherwise the fixed defaults are set without collapsing every node.
                if (reporterSettings.KeepReporterExplorerConfiguration)
                {
                    SetExplorerConfigurationVisibility();
                }
                else
                {
                    SetDefaultVisibilityOptions(false);
                }
            }
            else
            {
                SetExplorerConfigurationVisibility();
                // On later loads the saved configuration is applied only to the children of the
                // service and ultimate results sections.
                var options = ContentItems.ResultsService.Children.Union(ContentItems.ResultsUltimate.Children);
                ExplorerConfigurationHelper.ApplyExplorerConfiguration(reporterSettings.ReporterExplorerConfiguration, options);
            }

            previousModelFileName = model.GeneralInfo.FileName;
        }

        private void UpdateRangesViewModel(WallReportingModel model, bool isNewModel)
        {
            // Without an original analytical model all three ranges get zero items, so the panel
            // still gets refreshed with the new-model flag.
            var limits = model.Results?.OriginalAnalyticalModel;
            if (limits != null)
            {
                RangesViewModel.SetRangeItems(limits.NumberOfElements, limits.Joints.Count,
                    limits.StiffenerElements.Count,
                    isNewModel
                );
            }
            else
            {
                RangesViewModel.SetRangeItems(0, 0, 0, isNewModel);
            }

            UpdateReporterLimits(model);
        }

        private void UpdateReporterLimits(WallReportingModel model)
        {
            if (model == null)
                return;
            // The default selection is items 1 to 100 of plate elements, nodes and stiffener
            // elements; it is replaced by the user's selection only when the range panel reports
            // valid input, so invalid input falls back to these defaults.
            model.ReporterLimits = new ElementRanges
            {
                PlateElementsFrom = 1,
                PlateElementsTo = 100,
                NodesFrom = 1,
                NodesTo = 100,
                StiffenerElementsFrom = 1,
                StiffenerElementsTo = 100
            };
            if (RangesViewModel.IsValid)
                model.ReporterLimits = RangesViewModel.BuildRangeSelection();
        }

        private void UpdateContentItems(WallReportingModel model, out bool hasContent)
        {
            ResetVisibitilyOptions();
            // Load combination options are rebuilt from the model before ApplyOptions, so the tree
            // is filled against this model's combinations; hasContent is whatever ApplyOptions
            // reports.
            var helper = new DocumentContentOptionsHelper(Options, model);
            helper.RebuildLoadCombinationOptions();
            hasContent = contentItems.ApplyOptions(model, Options);
            // This runs again from LoadReport, so navigation is updated twice on every load;
            // LoadReport clears isInitializing only after the second call.
            UpdateNavigationMenu(model);
            helper.UpdateOptionStates();
            RestoreVisibilityOptions();
        }

        private void UpdateScreenshootsOptions(WallReportingModel model)
        {
            // Counter captured by the local function, giving keys SP_SCR_B_0, SP_SCR_B_1 and so on
            // in model order; it restarts at 0 on each call.
            var screenshotIndex = 0;

            void AddScreenshotOption(ReporterImageData im)
            {
                // The created option is not kept here, so it reaches Options.Screenshoots.Children
                // only through what its constructor does with the parent passed in.
                new WallScreenshotOption(im, Options.Screenshoots,
                    $"SP_SCR_B_{screenshotIndex++}");
            }

            // Both screenshot lists are cleared first so screenshots from a previous model do not
            // remain.
            Options.Screenshoots.Children.Clear();
            model.Screenshots.ForEach(AddScreenshotOption);

            ContentItems.Screenshoots.Children.Clear();
            if (Options.Screenshoots.Children.Any())
            {
                // Notifications are suspended while the nodes are added, so listeners see one
                // change rather than one per screenshot.
                ContentItems.Screenshoots.Children.SuspendNotifications();
                Options.Screenshoots.Children.ForEach(r =>
                    ContentItems.AddContentItemInfo(r, ((WallScreenshotOption) r).Image.Title,
                        ContentItems.Screenshoots, false));
                ContentItems.Screenshoots.Children.ResumeNotifications();
            }
        }

        private void UpdateCommandsCanExecute()
        {
            var selectedFileFormat = applicationContext.Options.SelectedFileFormat;
            // Cover is available for document or PDF formats, Contents for document or spreadsheet
            // formats, and Screenshots only for document formats when there is at least one
            // screenshot and a model is loaded.
            ContentItems.Cover.IsEnabled = ReportFileFormats.IsDocumentFormat(selectedFileFormat) || ReportFileFormats.IsPdfFormat(selectedFileFormat);
            ContentItems.Contents.IsEnabled = ReportFileFormats.IsDocumentFormat(selectedFileFormat) ||
                                              ReportFileFormats.IsSpreadSheetFormat(selectedFileFormat);

            ContentItems.Screenshoots.IsEnabled = ReportFileFormats.IsDocumentFormat(selectedFileFormat) &&
                                                  ContentItems.Screenshoots.Children.Any() && reportingModelCache != null;

            Options.CoverContents.ResetNavigationOptions();
            ContentItems.ResultsServicePlateInternalForces.ClearNavigationParents();

            // Navigation parents are cleared across the tree after the enabled flags change, so
            // stale links to disabled nodes are dropped.
            RecurseChildren(child => child.ClearNavigationParents());
        }

        private void SetDefaultVisibilityOptions(bool resetDefault = true)
        {
            // With resetDefault false, only the fixed expansion states below are set and the
            // enabled flags are left untouched.
            if (resetDefault)
                RecurseChildren(child =>
                {
                    child.IsExpanded = false;
                    child.IsEnabled = true;
                });
            ContentItems.CoverContents.IsExpanded = true;
            ContentItems.ProjectSolverOptions.IsExpanded = true;
            ContentItems.Definitions.IsExpanded = true;
            ContentItems.DefinitionsGrid.IsExpanded = false;
            ContentItems.DefinitionsObjects.IsExpanded = false;
            ContentItems.DefinitionsProperties.IsExpanded = false;
            ContentItems.DefinitionsRestraints.IsExpanded = false;
            ContentItems.DefinitionsLoadsCases.IsExpanded = false;
            ContentItems.Assignments.IsExpanded = true;
            ContentItems.AnalyticalModel.IsExpanded = false;
            ContentItems.Results.IsExpanded = false;
            ContentItems.Screenshoots.IsExpanded = true;
            ContentItems.Results.RecursiveResetVisibilityOptions(false, false, true);
            ContentItems.AnalyticalModel.RecursiveResetVisibilityOptions(false, false, true);
        }

        private void SetUpProducts()
        {
            // Top-level sections are added in this order; the constructor calls this before the
            // default visibility is applied.
            Items.AddRange(new ReportContentVisibilityOption[]
            {
                ContentItems.CoverContents,
                ContentItems.Project,
                ContentItems.Definitions,
                ContentItems.Assignments,
                ContentItems.AnalyticalModel,
                ContentItems.Results,
                ContentItems.Screenshoots
            });
        }

        private void UpdatePrintOptionsCommand()
        {
            // The solver messages option is switched off every time a model is applied, after
            // UpdateOptionStates, so it stays off whatever that method decided.
            Options.ResultsSolverMessages.IsEnabled = false;
        }
    }
}
