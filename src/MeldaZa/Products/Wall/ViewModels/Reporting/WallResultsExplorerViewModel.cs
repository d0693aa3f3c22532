/*
 * Drives a results explorer for wall reports: it holds the current reporting model, a tree of
 * report content options, and a range selector whose selection is written into the model as its
 * results limits. LoadModel takes a new model through a fixed sequence that rebuilds the options,
 * sets the range counts, updates which options are enabled and restores navigation. RefreshOption
 * shows one option in one of two ways. An enabled option with a renderer has its grid pre-rendered
 * on a background task and then rendered on the application thread, under a lock that drops
 * overlapping calls. Any other option only gets a title. ExportContent writes a single option to
 * text, Excel or CSV, and range and settings change events feed back into the view.
 */
using App.Reporting.Tabular;
using App.WallReports;
using CoreUtilities;
using ReportFramework;
using Helpers;
using ReportGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tabular;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Tabular.TelerikGrid;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Utils;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Logger;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.ViewModels.Reporting
{
    /// <summary>
    /// Items, NonHeaderOptions, IsBusy and the navigation members used here are not declared in
    /// this class and so come from ResultsExplorerViewModelBase or above.
    /// </summary>
    internal sealed class WallResultsExplorerViewModel : ResultsExplorerViewModelBase
    {
        private readonly ReporterSettings2 reporterSettings;
        private readonly MeldaZa.CoreAssets.GUI.Framework.Services.IDialogService dialogService;
        /// <summary>
        /// Held from the start of a rendered refresh until its application-thread continuation
        /// finishes. TryAcquire never waits.
        /// </summary>
        private readonly NonBlockingLock refreshLock = new NonBlockingLock();

        /// <summary>
        /// Assigned only in LoadModel and null before the first load. CanExecuteRefresh checks for
        /// null, but ExportContent and RefreshOption dereference it directly.
        /// </summary>
        private MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel currentModel;

        /// <summary>
        /// Cached copy of the setting, so OnSettingsPropertyChanged raises HideInactiveItems only
        /// when the value actually flips.
        /// </summary>
        private bool isHidingInactiveItems;

        /// <summary>
        /// Compared on each load to tell a different file from a reload. A first load without a
        /// file name compares null with null and counts as not new.
        /// </summary>
        private string currentFileName;

        private readonly RangeViewModel rangesViewModel;

        private readonly WallDocumentContentOptions options;

        private readonly ContentItemSet contentItems;

        /// <summary>
        /// One-shot flag, so only the first load forces the top-level nodes open and later loads
        /// keep the user's expansion.
        /// </summary>
        private bool topLevelsExpanded;

        public WallResultsExplorerViewModel(IFileSystemService fileSystemService, FeaturesDescriptor2 featuresDescriptor, ExceptionHandlerType exceptionHandler, ReporterSettings2 reporterSettings, RangeViewModelFactory viewItemsFactory, MeldaZa.CoreAssets.GUI.Framework.Services.IDialogService dialogService) : base(featuresDescriptor, reporterSettings, fileSystemService, exceptionHandler)
        {
            this.reporterSettings = reporterSettings;
            this.dialogService = dialogService;
            SettingsManager.PropertyChanged += OnSettingsPropertyChanged;

            // Seeds the cached value, so the first settings change is compared against the real
            // current state.
            isHidingInactiveItems = SettingsManager.ResultsExplorerHideInactiveItems;

            options = new WallDocumentContentOptions();
            // Must come before the AddRange below, because ContentItems returns this field.
            contentItems = new ContentItemSet(Options);

            Items.AddRange(ContentItems.Project, ContentItems.Definitions, ContentItems.Assignments,
                ContentItems.AnalyticalModel, ContentItems.Results);

            // Builds the lookup of non-header options from the tree before any model exists.
            // InitializeContentItems builds it again on each load.
            CreateOptionsIndex();
            ClearNavigation();

            // Created after ClearNavigation, and RangeChanged is wired here so that range edits
            // rewrite the model limits and re-render the shown option.
            rangesViewModel = viewItemsFactory.CreateWallRangesViewModel(true);
            rangesViewModel.RangeChanged += RangesViewModelOnRangeChanged;
            rangesViewModel.Margin = new Thickness(0, 0, -3, 15);
        }

        public RangeViewModel RangesViewModel => rangesViewModel;

        public override object BottomContent => RangesViewModel.View;

        public WallDocumentContentOptions Options => options;

        internal ContentItemSet ContentItems => contentItems;

        public override bool HideInactiveItems => isHidingInactiveItems;

        protected override ResultsContentOption DefaultOption => ContentItems.ProjectGeneralInformation;

        public bool IsRefreshing { get; private set; }

        /// <summary>
        /// reportingModel must not be null: only the file name reads are null-conditional, and
        /// InitializeGridViewColumns reads Results directly. IsRefreshing stays true until a
        /// refresh continuation or its failure path clears it, so a RangeChanged raised while range
        /// items are being set updates the limits but skips the refresh.
        /// </summary>
        public void LoadModel(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel reportingModel)
        {
            IsRefreshing = true;

            ResetNavigation();
            // Example: the previous file was A and the new model's file is A, so isNewFile is
            // false and the range items and navigation state are kept. If the new file is B, it is
            // true.
            var isNewFile = !string.Equals(currentFileName, reportingModel?.GeneralInfo?.FileName);
            currentFileName = reportingModel?.GeneralInfo?.FileName;
            this.currentModel = reportingModel;

            // Order matters: options and the index are rebuilt first, then range counts and
            // limits, then enabled states, and only then is navigation restored against the new
            // tree.
            InitializeContentItems(reportingModel);
            InitializeGridViewColumns(reportingModel, isNewFile);
            UpdateContentItemVisibility(reportingModel);
            RestoreNavigationState(isNewFile);
            ExpandTopLevels();
            OnModelChanged();
        }

        protected override void ExportContent(ResultsContentOption singleItem, ReportFileFormat reportFormat, string formatPath)
        {
            // Only the path for the requested format is set, so the generator gets exactly one
            // output target.
            ReportSettings reportPath = new ReportSettings { UseSimpleExcelSheetName = true };

            switch (reportFormat)
            {
                // Formats other than Text, Excel and Csv throw before any report is generated.
                default:
                    throw new ArgumentOutOfRangeException();
                case ReportFileFormat.Text:
                    reportPath.TxtReportPath = formatPath;
                    break;
                case ReportFileFormat.Excel:
                    reportPath.XlsReportPath = formatPath;
                    break;
                case ReportFileFormat.Csv:
                    reportPath.CsvReportPath = formatPath;
                    break;
            }

            try
            {
                // Limits apply only for the duration of the export. The finally block turns them
                // off again even if generation throws, so the interactive grids are unaffected.
                currentModel.UseResultsElementAndNodeLimits = true;
                // The cast through object compiles whatever the static type of SettingsManager is,
                // and throws InvalidCastException at run time if the instance is not a
                // ReporterSettings2.
                WallReportGenerator reportGenerator = new WallReportGenerator((ReporterSettings2)(object)SettingsManager, FileSystemService);
                reportGenerator.GenerateReports(currentModel, reportPath, (WallDocumentContentOptions)singleItem.Options);
            }
            finally
            {
                currentModel.UseResultsElementAndNodeLimits = false;
            }
        }

        protected override bool CanExecuteRefresh(object parameter)
        {
            // Refresh needs enabled navigation, a loaded model and a shown option that is enabled
            // and present in the navigation index.
            return IsNavigationEnabled
                   && this.currentModel != null
                   && (ShownContentOption != null)
                   && ShownContentOption.IsEnabled
                   && NavigationIndex.Contains(ShownContentOption);
        }

        protected override string GetFileName()
        {
            return this.currentModel?.GeneralInfo.FileName;
        }

        protected override void RefreshOption(ResultsContentOption singleItem, bool refreshOptions = false)
        {
            // The busy message appears only if the refresh takes longer than 200 ms.
            ShowBusyMessageAfter = TimeSpan.FromMilliseconds(200);

            // Unchecks every option and then checks only the one whose id matches the item's
            // bookmark name, so a later export or document view reflects this single item.
            SetBookmarkAsDefault(singleItem);

            // The rendered path. Disabled items and items without a renderer fall through to the
            // title-only branch below.
            if (singleItem?.Renderer != null && singleItem.IsEnabled)
            {
                // Only one refresh runs at a time. A call made while the lock is held returns at
                // once, with no queuing, and the lock is released in the finally block of the
                // UI continuation, or at once if setup throws before the background task starts.
                if (!refreshLock.TryAcquire())
                    return;

                try
                {
                // Records laps for the pre-generate, prerender and render phases, and is logged at
                // debug level when the refresh ends.
                var benchmark =  new Benchmark($"RefreshResultsOption: {singleItem.Name}");
                ShownContentOption = singleItem;
                IsBusy = true;
                UpdateDocumentReport(singleItem);

                WallDocumentContentOptions option = (WallDocumentContentOptions)singleItem.Options;
                WallTabularReportDefinition tabularReportDefinition =
                    new WallTabularReportDefinition(option, currentModel, false);
                // A refresh is forced when the caller asks for it or the item is the default
                // option. The value is captured here so the application-thread pass renders with
                // the same flag, whatever the prerender pass leaves in it.
                singleItem.Renderer.RequiresRefresh = singleItem.Renderer.RequiresRefresh || refreshOptions ||
                                                      singleItem == DefaultOption;
                singleItem.Renderer.GridRenderer.IsGridSortable = false;
                // Keys the renderer's report definition lookup by the current model's hash code.
                singleItem.Renderer.UpdateTabularReportDefinitionLookup(currentModel.GetHashCode());
                var requiresRefresh = singleItem.Renderer.RequiresRefresh;
                var gridViewColumnRenderer =
                    new TabularGridBuilder(singleItem.Renderer.GridRenderer, tabularReportDefinition, this.reporterSettings)
                    {
                        CriticalItemsOptions = new CriticalItemsOptions { Highlight = false, HighlightColor = System.Windows.Media.Colors.Transparent}
                    };

                // Try to increase performance be partially generating the grid prior to switching to a tab
                SelectedRenderer = singleItem.Renderer;
                // Table generation runs only when a refresh is required, and the prerender pass
                // always runs. Exceptions are logged and not rethrown, so the continuation still
                // runs and releases the lock.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        if (requiresRefresh)
                        {
                            gridViewColumnRenderer.PreGenerateReportTable();
                        }

                        benchmark.RecordLap("Pre-generateReportTable");
                        singleItem.Renderer.GridRenderer.RenderMode = RenderMode.Prerender;
                        singleItem.Renderer.RenderContent(gridViewColumnRenderer);
                        benchmark.RecordLap("Prerender");
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandler.Logger.Log(LoggingLevel.Error, exception);
                    }
                }).ContinueWith(a =>
                {
                    // ContextIdle priority defers the final render until the dispatcher has
                    // finished higher-priority work such as layout and input.
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                        {
                            try
                            {
                                // Restores the captured flag before the real render pass, which
                                // reuses the same builder that the prerender pass filled.
                                singleItem.Renderer.RequiresRefresh = requiresRefresh;
                                singleItem.Renderer.GridRenderer.RenderMode = RenderMode.Render;
                                singleItem.Renderer.RenderContent(gridViewColumnRenderer);

                                TableTitle = singleItem.Renderer.Title;
                                benchmark.RecordLap("Render");
                                // Finds the window hosting the renderer's view, if there is one,
                                // and asks the dialog service to invalidate it.
                                dialogService.InvalidateWindow((singleItem.Renderer.View as DependencyObject)?.ParentOfType<Window>());
                                if (AutoAdjustColumnWidth)
                                {
                                    singleItem.Renderer.AdjustColumnWidth(CurrentAvailableWidth);
                                }

                                RaisePropertyChanged(nameof(ShownContentOption));

                                // Raises the notification once now and once more on a later pass
                                // of the application thread.
                                LayoutHelper.BeginInvokeOnApplicationThread(() => RaisePropertyChanged(nameof(ShownContentOption)));

                            }
                            catch (Exception exception)
                            {
                                ExceptionHandler.Logger.Log(LoggingLevel.Error, exception);
                            }
                            finally
                            {
                                // On the success path, this is the only place that clears
                                // IsRefreshing and IsBusy and releases the lock.
                                IsRefreshing = false;
                                IsBusy = false;

                                ExceptionHandler.Logger.Log(LoggingLevel.Debug, () => benchmark.ToString());
                                refreshLock.Release();
                            }
                        }, DispatcherPriority.ContextIdle
                    );
                });
                }
                catch
                {
                    // Covers failures before the background task is scheduled, where no
                    // continuation would ever release the lock. The exception is rethrown after
                    // cleanup.
                    IsRefreshing = false;
                    IsBusy = false;
                    refreshLock.Release();
                    throw;
                }
            }
            else if (singleItem != null)
            {
                // Title-only path: no grid is rendered, and the existing grid content is cleared.
                // Failures are logged and not rethrown.
                try
                {
                    WallDocumentContentOptions option = (WallDocumentContentOptions)singleItem.Options;
                    WallTabularReportDefinition tabularReportDefinition =
                        new WallTabularReportDefinition(option, currentModel, false);
                    tabularReportDefinition.Build();

                    // Uses the header path of the first header whose bookmark matches the item's
                    // bookmark by ordinal comparison, and falls back to the item's own name.
                    string tableName = tabularReportDefinition.AllHeaders.FirstOrDefault(a => String.Equals(a.Option.BookmarkName, singleItem.DocumentOption.BookmarkName, StringComparison.Ordinal))?.HeaderPath ?? singleItem.Name;

                    singleItem.Renderer?.GridRenderer.ClearContent();
                    ShownContentOption = singleItem;
                    SelectedRenderer = singleItem.Renderer;
                    UpdateDocumentReport(singleItem);
                    TableTitle = tableName;
                }
                catch (Exception exception)
                {
                    ExceptionHandler.Logger.Log(LoggingLevel.Error, exception);
                }
            }
        }

        protected override void SetExpanded(bool isAllOptionsEnabledChanged)
        {
            base.SetExpanded(isAllOptionsEnabledChanged);
            // Mirrors the expansion state onto the range selector, so it opens and closes with the
            // option tree.
            RangesViewModel.IsExpanded = isAllOptionsEnabledChanged;
        }

        private void RangesViewModelOnRangeChanged(object sender, EventArgs args)
        {
            // Limits are written into the model on every change, even when the new range is
            // invalid.
            UpdateResultsLimits(this.currentModel);
            // Re-renders only for a valid range and when no load or refresh is in progress.
            if (RangesViewModel.IsValid && !IsRefreshing)
                RefreshResultsOption();
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            bool hideInactiveItems;
            // Runs on every settings property change, but acts only when the hide-inactive value
            // differs from the cached one.
            if ((hideInactiveItems = SettingsManager.ResultsExplorerHideInactiveItems) != isHidingInactiveItems)
            {
                isHidingInactiveItems = hideInactiveItems;
                RaisePropertyChanged(() => HideInactiveItems);
            }
        }

        private void SetBookmarkAsDefault(ResultsContentOption singleItem)
        {
            if (singleItem?.DocumentOption != null)
            {
                // Clearing all options first ensures that at most one option remains checked
                // afterwards.
                Options.AllOptions.ForEach(a => a.IsChecked = false);
                var selectedOption = Options.FindOptionById(singleItem.DocumentOption.BookmarkName);
                if (selectedOption != null)
                    ReportOptionsHelper.CheckOption(selectedOption);
            }
        }

        private void UpdateResultsLimits(WallReportingModel reportingModel)
        {
            // Range changes can arrive before any model is loaded, so a missing model is ignored.
            if (reportingModel == null)
                return;

            reportingModel.ResultsLimits = RangesViewModel.BuildRangeSelection();
        }

        private void InitializeGridViewColumns(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel reportingModel, bool isNewFile)
        {
            // Without an original analytical model, the range items are set to zero elements,
            // joints and stiffeners.
            AnalyticalModel analyticalModel = reportingModel.Results?.OriginalAnalyticalModel;
            if (analyticalModel != null)
                RangesViewModel.SetRangeItems(analyticalModel.NumberOfElements, analyticalModel.Joints.Count, analyticalModel.StiffenerElements.Count, isNewFile);
            else
                RangesViewModel.SetRangeItems(0, 0, 0, isNewFile);

            UpdateResultsLimits(reportingModel);
        }

        private void InitializeContentItems(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel reportingModel)
        {
            DocumentContentOptionsHelper helper = new DocumentContentOptionsHelper(Options, reportingModel);
            // Load combination options depend on the model, so they are rebuilt before being
            // applied to the content items. The index is then rebuilt because the tree may have
            // changed.
            helper.RebuildLoadCombinationOptions();
            ContentItems.ApplyOptions(reportingModel, Options);
            CreateOptionsIndex();
        }

        private void CreateOptionsIndex()
        {
            // Notifications are suspended so that refilling the index raises one change instead of
            // one per option.
            NonHeaderOptions.SuspendNotifications();
            NonHeaderOptions.Clear();
            // Walks the tree depth-first through ResultsContentOption children only, adding each
            // visited option to the index.
            TreeHelpers.TraverseDepthFirst(Items, a => a.Children.OfType<ResultsContentOption>(), AddResultsItemToLookup);
            NonHeaderOptions.ResumeNotifications();

            RaisePropertyChanged(nameof(SelectedRenderer));
        }

        private void ExpandTopLevels()
        {
            if (this.topLevelsExpanded)
                return;

            this.topLevelsExpanded = true;
            // Top-level groups are both expanded and flagged as expanded. The three result
            // subgroups below only get the flag.
            ContentItems.Project.Expand();
            ContentItems.Project.IsExpanded = true;
            ContentItems.Definitions.Expand();
            ContentItems.Definitions.IsExpanded = true;
            ContentItems.Assignments.Expand();
            ContentItems.Assignments.IsExpanded = true;
            ContentItems.AnalyticalModel.Expand();
            ContentItems.AnalyticalModel.IsExpanded = true;
            ContentItems.Results.Expand();
            ContentItems.Results.IsExpanded = true;
            ContentItems.ResultsEnvelope.IsExpanded = true;
            ContentItems.ResultsService.IsExpanded = true;
            ContentItems.ResultsUltimate.IsExpanded = true;
        }

        private void UpdateContentItemVisibility(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel reportingModel)
        {
            // Enables navigation, lets the helper set each option's state from the model, then
            // reapplies each item's expansion.
            IsNavigationEnabled = true;
            DocumentContentOptionsHelper helper = new DocumentContentOptionsHelper(Options, reportingModel);
            helper.UpdateOptionStates();

            ToggleAllItems(item => item.ApplyExpansion());
        }

        private void ClearNavigation()
        {
            // Checks every item in one pass, then collapses and enables every item in a second
            // pass.
            ToggleAllItems(item => item.IsChecked = true);
            ToggleAllItems(item =>
            {
                item.IsExpanded = false;
                item.IsEnabled = true;
            });
        }

        private void AddResultsItemToLookup(ResultsContentOption resultsContentOption)
        {
            // Header nodes are left out, so NonHeaderOptions holds only options that can be shown
            // or exported.
            if (!resultsContentOption.IsHeader)
                NonHeaderOptions.Add(resultsContentOption);
        }
    }
}
