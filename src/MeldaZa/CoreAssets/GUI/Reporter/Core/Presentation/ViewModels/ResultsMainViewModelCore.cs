using System;
using System.IO;
using System.Windows;
using App.WallReports;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.Logger;
using ReportGeneration;
using ReportOutput;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels
{
    /// <summary>
    /// The results tables window: loads the tables of the current model into the explorer and saves
    /// the shown table to a file. The derived class loads the model.
    /// </summary>
    internal abstract class ResultsMainViewModelCore<TExplorer> : NotifyPropertyChangedObjectBase
        where TExplorer : ResultsExplorerViewModelBase
    {
        private string title;
        private bool showPleaseWaitProgramIsSolving;
        private bool isWindowShowing;

        protected ResultsMainViewModelCore(IDependencyResolver resolver, IResultsModel view, ILogger logger, IFileSystemService fileSystemService,
            IReportViewServices reportViewServices, ExceptionHandlerType exceptionHandler, ReporterSettings2 reporterSettings, FeaturesDescriptor2 featuresDescriptor)
        {
            View = view ?? throw new ArgumentNullException(nameof(view));
            FileSystemService = fileSystemService;
            ReportViewServices = reportViewServices;
            ExceptionHandler = exceptionHandler;
            ReporterSettings = reporterSettings;
            FeaturesDescriptor = featuresDescriptor;

            ExportCommand = new DelegateCommand(_ => ExportShownTable());
            RegenerateCommand = new DelegateCommand(_ => OutdatedReportRebuildRequested?.Invoke(this, EventArgs.Empty));
            SettingsCommand = new DelegateCommand(_ => ReportViewServices?.ShowSettings(View as Window));
            if (view is ResultsMainWindow window)
            {
                window.SelectedTableChanged += (sender, e) => Explorer.ShowOption(e.NewValue as ResultsContentOption);
            }
        }

        /// <summary>Raised when the user asks to make the outdated tables again.</summary>
        public event EventHandler OutdatedReportRebuildRequested;

        public IResultsModel View { get; }

        public string ViewTitle => Title;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>The tables cannot be shown because the model is being solved or is outdated.</summary>
        public bool ShowPleaseWaitProgramIsSolving
        {
            get => showPleaseWaitProgramIsSolving;
            set => SetProperty(ref showPleaseWaitProgramIsSolving, value);
        }

        /// <summary>The shown table is kept while the tables are loaded again.</summary>
        public bool IsContentPreserved { get; set; }

        public OutdatedModelDisplayMode OutdatedModelDisplayMode { get; set; }

        public DelegateCommand ExportCommand { get; }

        public DelegateCommand RegenerateCommand { get; }

        public DelegateCommand SettingsCommand { get; }

        public FeaturesDescriptor2 FeaturesDescriptor { get; }

        public ReporterSettings2 ReporterSettings { get; }

        public abstract TExplorer Explorer { get; }

        public abstract string ResultsAreUnavailableOrOutdatedMessaage { get; }

        public virtual string RegenerateResultsMessage => string.Empty;

        protected IFileSystemService FileSystemService { get; }

        protected IReportViewServices ReportViewServices { get; }

        protected ExceptionHandlerType ExceptionHandler { get; }

        /// <summary>Shows the window and loads the tables of the current model.</summary>
        public virtual void OnLoaderWindowShown(IGenericLoaderWindow loaderWindow)
        {
            loaderWindow?.Close();
            // The view is bound on first show, once the derived view model is fully built.
            if (View.ViewModel == null)
            {
                View.SetViewModel((IViewModel)this);
            }
            View.Show();
            View.BringToFront();
            isWindowShowing = true;
            BeginRefreshing();
            isWindowShowing = false;
        }

        /// <summary>
        /// Loads the tables again when they can be. In MessageWithButton mode only a showing of the
        /// window loads them; a refresh the availability check asks for leaves the outdated message
        /// and its Regenerate button up.
        /// </summary>
        protected virtual void BeginRefreshing()
        {
            if (!CanRefreshResults() || (OutdatedModelDisplayMode == OutdatedModelDisplayMode.MessageWithButton && !isWindowShowing))
            {
                return;
            }
            try
            {
                OnRefreshRequested();
            }
            catch (Exception exception)
            {
                ExceptionHandler.ShowMessageBox(exception);
            }
        }

        protected abstract bool CanRefreshResults();

        protected abstract void OnRefreshRequested();

        /// <summary>Asks for a file and saves the shown table into it as text, Excel or CSV.</summary>
        private void ExportShownTable()
        {
            string path = FileSystemService.ExecuteFileSaveDialog(SaveOptionsFactory.CreateSaveOptions(null, "Results", ReportFileFormat.Excel, ReportFileFormat.Text, ReportFileFormat.Csv));
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            string extension = Path.GetExtension(path).ToLowerInvariant();
            ReportFileFormat format = extension == ".txt" ? ReportFileFormat.Text : extension == ".csv" ? ReportFileFormat.Csv : ReportFileFormat.Excel;
            try
            {
                Explorer.ExportShownContent(format, path);
            }
            catch (Exception exception)
            {
                ExceptionHandler.ShowMessageBox(exception);
            }
        }
    }
}
