/*
 * Drives the wall tables results window: it owns a lazily built explorer and reloads it from the
 * ApplicationContext2 model when a refresh is requested. The report availability checker can start
 * a refresh, because an invalid source reported by it calls BeginRefreshing. BeginRefreshing
 * raises the please-wait flag, which OnRefreshRequested clears on each of its exit paths. The
 * checker's snapshot is retaken when the loader window appears and on each reload. When the view
 * closes, any pending range edit is cancelled before the explorer is told to close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.ViewModels.Reporting;
using Gui.Views;
using ReportGeneration;
using Path = Alphaleonis.Win32.Filesystem.Path;
using Localization = MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization;

namespace App.WallReports
{
    internal sealed class WallResultsViewModel : ResultsMainViewModelCore<WallResultsExplorerViewModel>, INotifyPropertyChanged, IViewModel<IResultsModel>, IViewModel, IResultsExplorerHost, IResultsViewModelHost {

        /// <summary>
        /// Source of the model loaded on refresh and of the display options that decide whether a
        /// refresh may run.
        /// </summary>
        private readonly ApplicationContext2 applicationContext;
        private readonly RangeViewModelFactory rangeViewModelFactory;
        private WallResultsExplorerViewModel explorer;
        private readonly IReportAvailabilityChecker reportAvailabilityChecker;
        private readonly IDialogService dialogService;
        private readonly IMouseAndKeyboardService mouseAndKeyboardService;
        private readonly string regenerateResultsMessage = Strings.StringRegenerateTheTables;

        public WallResultsViewModel(IDependencyResolver dependencyResolver,
                                    IResultsModel view,
                                    ILogger logger,
                                    IFileSystemService fileSystemService,
                                    IReportViewServices reportViewServices,
                                    ExceptionHandlerType exceptionHandler,
                                    ReporterSettings2 reporterSettings,
                                    ApplicationContext2 applicationContext,
                                    FeaturesDescriptor2 featuresDescriptor,
                                    RangeViewModelFactory rangeViewModelFactory,
                                    IReportAvailabilityChecker reportAvailabilityChecker,
                                    IDialogService dialogService,
                                    IMouseAndKeyboardService mouseAndKeyboardService)
            : base(dependencyResolver, view, logger, fileSystemService, reportViewServices, exceptionHandler, reporterSettings, featuresDescriptor) {

            this.applicationContext = applicationContext;
            this.rangeViewModelFactory = rangeViewModelFactory;
            this.IsContentPreserved = false;
            this.OutdatedModelDisplayMode = OutdatedModelDisplayMode.MessageWithButton;
            this.reportAvailabilityChecker = reportAvailabilityChecker;
            this.dialogService = dialogService;
            this.mouseAndKeyboardService = mouseAndKeyboardService;

            // From here on, an invalid-source result from the checker starts a refresh, and
            // closing the view triggers the cleanup in OnViewClosing.
            this.reportAvailabilityChecker.ReportAvailabilityChecked += this.OnReportAvailabilityChecked;
            view.Closing += this.OnViewClosing;
        }

        /// <summary>
        /// Built on first access and reused afterwards; it shares this view model's range view
        /// model factory and dialog service.
        /// </summary>
        public override WallResultsExplorerViewModel Explorer {
            get {
                return this.explorer ?? (this.explorer = new WallResultsExplorerViewModel(FileSystemService, FeaturesDescriptor, ExceptionHandler, (ReporterSettings2)ReporterSettings, this.rangeViewModelFactory, this.dialogService));
            }
        }

        public override string ResultsAreUnavailableOrOutdatedMessaage {
            get { return Strings.StringTablesAreUnavailableOrOutdated; }
        }

        public override string RegenerateResultsMessage {
            get { return this.regenerateResultsMessage; }
        }

        protected override void BeginRefreshing() {
            // The wait flag is raised before the base refresh starts and is cleared in
            // OnRefreshRequested.
            ShowPleaseWaitProgramIsSolving = true;
            base.BeginRefreshing();
        }

        protected override bool CanRefreshResults() {
            var displayOptions = this.applicationContext.DisplayOptions;
            // A refresh needs display options; in update-only mode the view must also be visible,
            // so UpdateOnly true with a Collapsed view gives false, while UpdateOnly false always
            // allows it.
            return displayOptions != null && (!displayOptions.UpdateOnly || View.Visibility != Visibility.Collapsed);
        }

        public override void OnLoaderWindowShown(IGenericLoaderWindow loaderWindow) {
            // Checking is switched on only from this point, after a fresh snapshot, and its
            // results then reach OnReportAvailabilityChecked.
            this.reportAvailabilityChecker.TakeSnapshot();
            this.reportAvailabilityChecker.IsEnabled = true;
            base.OnLoaderWindowShown(loaderWindow);
        }

        protected override void OnRefreshRequested() {
            // Guards against a second load while the explorer is still refreshing: the user is
            // warned and the request is dropped.
            if (Explorer.IsRefreshing) {
                View.BringToFront();
                this.dialogService.Show(this.dialogService.ActiveWindow,
                                        Localization.StringSpResultsIsRefreshingTheView.AppendPeriod(true) + Strings.StringPleaseWaitUntilItFinishes.AppendPeriod(),
                                        Localization.StringSpResults,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation,
                                        MessageBoxResult.OK,
                                        MessageBoxOptions.None);
                // This early return bypasses the finally block below, so the wait flag raised by
                // BeginRefreshing has to be cleared here as well.
                ShowPleaseWaitProgramIsSolving = false;
                return;
            }

            // The finally block clears the wait flag even when loading the model throws.
            try {
                var model = this.applicationContext.Model;
                // The checker's snapshot is retaken for each reload, as it is when the loader
                // window is shown.
                this.reportAvailabilityChecker.TakeSnapshot();
                // The content width is set before LoadModel, so the explorer already has it while
                // the model loads.
                Explorer.SetContentWidth(View.MainContentGridSize.Width);
                Explorer.LoadModel(model);
                // The file name part is appended only when set; a FileName ending in Wall1.wdl
                // gives the tables title plus " - Wall1.wdl", while a blank one leaves the bare
                // tables title.
                this.Title = Strings.StringTables + (string.IsNullOrWhiteSpace(model.GeneralInfo.FileName) ? string.Empty : " - " + Path.GetFileName(model.GeneralInfo.FileName));
            }
            finally {
                ShowPleaseWaitProgramIsSolving = false;
            }
        }

        private void OnViewClosing(object sender, CancelEventArgs e) {
            // Pending range editing is cancelled through Ignore.Exceptions before
            // Explorer.OnClosing runs.
            Ignore.Exceptions<Exception>(this.CancelRangesEdition, null);
            Explorer.OnClosing();
        }

        private void OnReportAvailabilityChecked(object sender, ReportAvailabilityEventArgs e) {
            // Only an invalid source starts a refresh; a valid result leaves the shown tables as
            // they are.
            if (!e.IsSourceValid) {
                this.BeginRefreshing();
            }
        }

        private void CancelRangesEdition() {
            this.mouseAndKeyboardService.CancelEdition(Explorer?.RangesViewModel.View, false);
        }
    }
}
