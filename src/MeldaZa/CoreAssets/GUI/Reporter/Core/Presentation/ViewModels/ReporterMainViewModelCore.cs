using System;
using System.Diagnostics;
using System.IO;
using App.WallReports;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Generation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering;
using MeldaZa.CoreAssets.Logger;
using ReportGeneration;
using ReportOutput;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Fixed;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels
{
    /// <summary>
    /// The report viewer window: the content tree of the report, the file format, and the saving of
    /// the report. The derived class loads the model and fills the report catalog.
    /// </summary>
    internal abstract class ReporterMainViewModelCore<TExplorer> : NotifyPropertyChangedObjectBase
        where TExplorer : ReportExplorerViewModelBase
    {
        private string title;
        private bool isBusy;
        private bool isRebuilding;

        protected ReporterMainViewModelCore(IDependencyResolver resolver, ReporterMainWindow window, ILogger logger, IFileSystemService fileSystemService,
            FeaturesDescriptor2 featuresDescriptor, IDialogService dialogService, ReportFramework.IReportNavigator navigator, IReportPrintService printService,
            IReportSettingsStore settingsStore, ApplicationContext2 applicationContext, IReportExportService exportService,
            ExceptionHandlerType exceptionHandler, global::Reporting.Fonts.IReportOptionsProvider optionsProvider, bool isStandalone)
        {
            View = window ?? throw new ArgumentNullException(nameof(window));
            FileSystemService = fileSystemService;
            FeaturesDescriptor = featuresDescriptor;
            DialogService = dialogService;
            SettingsManager = (ReporterSettings2)navigator;
            PrintService = printService;
            ApplicationContext = applicationContext ?? throw new ArgumentNullException(nameof(applicationContext));
            OptionsPanelViewModel = exportService;
            ExceptionHandler = exceptionHandler;
            OptionsProvider = optionsProvider;

            SaveCommand = new DelegateCommand(_ => SaveReport(), _ => !IsBusy && HasReportLoaded());
            RegenerateCommand = new DelegateCommand(_ => OutdatedReportRebuildRequested?.Invoke(this, EventArgs.Empty));
            SettingsCommand = new DelegateCommand(_ => PrintService?.ShowSettings(View));
            ApplicationContext.Options.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ReportOutputOptions.SelectedFileFormat))
                {
                    RequestRebuild();
                }
            };
            exportService.View.PageSetupChanged += (sender, e) => RequestRebuild();
        }

        /// <summary>Raised when the user asks to make the outdated report again.</summary>
        public event EventHandler OutdatedReportRebuildRequested;

        /// <summary>Raised when a report was made.</summary>
        public event EventHandler ReportGenerated;

        public ReporterMainWindow View { get; }

        public string ViewTitle => Title;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (SetProperty(ref isBusy, value))
                {
                    SaveCommand?.InvalidateCanExecute();
                }
            }
        }

        public OutdatedModelDisplayMode OutdatedModelDisplayMode { get; set; }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand RegenerateCommand { get; }

        public DelegateCommand SettingsCommand { get; }

        public IReportExportService OptionsPanelViewModel { get; }

        public FeaturesDescriptor2 FeaturesDescriptor { get; }

        public ApplicationContext2 ApplicationContext { get; }

        public ReporterSettings2 SettingsManager { get; }

        public abstract DocumentContentOptionsCore OptionsCore { get; }

        public abstract TExplorer Explorer { get; }

        public virtual string ReportIsUnavailableOrOutdatedMessaage => string.Empty;

        protected IFileSystemService FileSystemService { get; }

        protected IDialogService DialogService { get; }

        protected IReportPrintService PrintService { get; }

        protected ExceptionHandlerType ExceptionHandler { get; }

        protected global::Reporting.Fonts.IReportOptionsProvider OptionsProvider { get; }

        protected abstract ReportFramework.IReportCatalog Reports { get; }

        /// <summary>Loads the current model into the report and shows the window.</summary>
        public virtual void OnLoaderWindowClosed(IGenericLoaderWindow loaderWindow)
        {
            loaderWindow?.Close();
            isRebuilding = true;
            try
            {
                if (ApplicationContext.Model != null)
                {
                    LoadUnderlyingModel();
                    if (CanTriggerReportRegeneration())
                    {
                        RefreshReports();
                    }
                }
                SaveCommand.InvalidateCanExecute();
            }
            catch (Exception exception)
            {
                ExceptionHandler.ShowMessageBox(exception);
            }
            finally
            {
                isRebuilding = false;
            }
            Activate();
        }

        public bool IsCurrentlyRebuilding() => isRebuilding;

        /// <summary>True while the shown report matches the current model.</summary>
        public bool HasMessagesToBeUpdated() => HasReportLoaded() && !ApplicationContext.IsDirty && !ApplicationContext.ShowPleaseWaitProgramIsSolving;

        public void Activate()
        {
            View.Show();
            View.Activate();
        }

        /// <summary>Ends the report work in progress; hides the window when the request asks so.</summary>
        public virtual bool OnReportSaving(ReportSaveRequest request)
        {
            IsBusy = false;
            ApplicationContext.IsCurrentlyGeneratingReport = false;
            ApplicationContext.AdditionalBusyIndicatorMessage = null;
            if (request != null && request.HideWindow)
            {
                View.Hide();
            }
            return true;
        }

        protected abstract string GetDefaultFolder();

        protected abstract string GetDefaultFileName();

        protected abstract ReportFramework.ImagePrintOptions CreatePrintOptions();

        /// <summary>Gives the report catalog the model, the options and the print settings.</summary>
        protected abstract void PopulateReportCatalog();

        protected abstract void LoadUnderlyingModel();

        protected abstract bool HasReportLoaded();

        protected abstract bool CanTriggerReportRegeneration();

        /// <summary>The report was written to a file.</summary>
        protected virtual void OnReportExported(ReportFileFormat format, bool isExportOnly, bool openAfterExport)
        {
        }

        /// <summary>Saves the report in the selected format.</summary>
        protected virtual void SaveReport()
        {
            ExecuteExport(ApplicationContext.Options.SelectedFileFormat, null, true, true);
        }

        /// <summary>Asks for a file and writes the report of the format into it.</summary>
        protected virtual void ExecuteExport(ReportFileFormat format, Action onCompleted, bool isExportOnly, bool openAfterExport)
        {
            string path = FileSystemService.ExecuteFileSaveDialog(SaveOptionsFactory.CreateSaveOptions(GetDefaultFolder(), GetDefaultFileName(), format, format));
            if (string.IsNullOrWhiteSpace(path))
            {
                CompleteExport(onCompleted, false, null);
                return;
            }

            IsBusy = true;
            ApplicationContext.IsCurrentlyGeneratingReport = true;
            try
            {
                PopulateReportCatalog();
                // The checked sections may have changed since the last save, so the report is made
                // again from the current options.
                ((IReportGenerator)Reports).ResetGeneration();
                ((ProjectReportsGeneratorCore)Reports).Generate(format);
                using (Stream stream = FileSystemService.OpenWrite(path))
                {
                    ((IReportGenerator)Reports).WriteReport(format, stream);
                }
                CompleteExport(onCompleted, true, path);
                OnReportExported(format, isExportOnly, openAfterExport);
                if (openAfterExport)
                {
                    Process.Start(path);
                }
            }
            catch (Exception exception)
            {
                CompleteExport(onCompleted, false, null);
                ExceptionHandler.ShowMessageBox(exception);
            }
            finally
            {
                IsBusy = false;
                ApplicationContext.IsCurrentlyGeneratingReport = false;
            }
        }

        /// <summary>Ends an export: the buttons are ready again and the caller is told.</summary>
        protected void CompleteExport(Action onCompleted, bool succeeded, string path)
        {
            SetButtonsToReadyToStartState(!succeeded);
            onCompleted?.Invoke();
        }

        /// <summary>
        /// Makes the report of the selected format again from the current options and shows its
        /// PDF (Word and PDF) or its PDF preview (text) in the matching viewer. Excel and CSV have
        /// no preview.
        /// </summary>
        protected virtual void RefreshReports()
        {
            PopulateReportCatalog();
            ((IReportGenerator)Reports).ResetGeneration();
            ApplyFormatChange();
            ReportFileFormat format = ApplicationContext.Options.SelectedFileFormat;
            var generator = (ProjectReportsGeneratorCore)Reports;
            generator.Generate(format);
            var report = generator.GetCurrentReport(format);
            Stream pdf = format == ReportFileFormat.Text ? report.DisplayContent : report.ReportContent;
            if (pdf != null && (format == ReportFileFormat.Text || ReportFileFormats.IsDocumentFormat(format)))
            {
                // The viewer gets its own copy: the generator's buffers are reset by the next
                // generation (a save makes the report again).
                var preview = new MemoryStream();
                pdf.Position = 0;
                pdf.CopyTo(preview);
                preview.Position = 0;
                (format == ReportFileFormat.Text ? View.TextViewer : View.WordAndPdfViewer).SetDocumentSource(new FixedDocumentStreamSource(preview));
            }
            ApplicationContext.IsDirty = false;
            ApplicationContext.Options.IsReportFileFormatChangeAllowed = true;
            ReportGenerated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The print options of the model's unit system on the paper and orientation chosen in the
        /// print options panel, with the chosen report font.
        /// </summary>
        protected ReportFramework.ImagePrintOptions GetBasePrintOptions()
        {
            var model = ApplicationContext.Model;
            if (model == null)
            {
                return null;
            }
            var unitsSystem = (ReporterUnitsSystem)model.UnitSystem;
            ReportFramework.ImagePrintOptions printOptions = OptionsPanelViewModel.View.PrintOptions.ApplyPageTo(
                SettingsManager.GetUnitsContext(unitsSystem, PrintOptionsMode.Default).CreatePrintOptions(unitsSystem == ReporterUnitsSystem.USCustomary));
            if (OptionsProvider != null)
            {
                printOptions.FontInfo = OptionsProvider.GetFontSet(SettingsManager.ReportFontSize);
            }
            return printOptions;
        }

        /// <summary>
        /// A change of the file format or of the page marks the shown report outdated and asks for
        /// it again, as Regenerate does. A change while the report is being made (the explorer
        /// picks another format) needs no request: that report takes it.
        /// </summary>
        private void RequestRebuild()
        {
            if (HasReportLoaded() && !isRebuilding)
            {
                ApplicationContext.IsDirty = true;
                OutdatedReportRebuildRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Enables (true) or disables the buttons that start a report.</summary>
        protected void SetButtonsToReadyToStartState(bool isReady)
        {
            SaveCommand.InvalidateCanExecute();
        }

        /// <summary>Clears the previews after the file format changed.</summary>
        protected void ApplyFormatChange()
        {
            RadPdfViewerHelper.SetPdfDataProvider(View.WordAndPdfViewer, null);
            RadPdfViewerHelper.SetPdfDataProvider(View.TextViewer, null);
        }

        /// <summary>Runs the action; the busy indicator shows only when it takes longer than the delay.</summary>
        protected void RunWithDelayedBusyIndicator(TimeSpan delay, Action action)
        {
            bool isDone = false;
            LayoutHelper.DelayOperation(delay, () =>
            {
                if (!isDone)
                {
                    IsBusy = true;
                }
            });
            try
            {
                action();
            }
            finally
            {
                isDone = true;
                IsBusy = false;
            }
        }

        /// <summary>A change of the chosen sections marks the report as outdated.</summary>
        protected void AttachExplorer()
        {
            Explorer.DocumentContentReset += (sender, e) => ApplicationContext.IsDirty = true;
        }

        /// <summary>Shows the section the explorer asks for.</summary>
        protected virtual void OnNavigationRequested(object sender, ReportNavigationEventArgs e)
        {
            View.ScrollToTreeViewPath(e.Path);
        }
    }
}
