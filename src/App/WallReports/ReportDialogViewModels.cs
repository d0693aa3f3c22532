/*
 * Binds report settings to settings windows, and runs the print / export dialog of a single view.
 * The settings dialogs make the shared settings object their window's data context and show the
 * window modally over a given owner. For one view, ShowReport builds print options from the
 * settings for the request's unit system, loads them into the options panel, shows the window
 * modally and returns the user's choice with the panel's edits applied. While the dialog is open,
 * its commands use the generator, request and print options stored by ShowReport, so ShowReport
 * must run before any of them.
 */
using System;
using System.IO;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;
using MeldaZa.CoreAssets.Logger;
using EditorSupport;
using ReportGeneration;
using ReportOutput;
using Telerik.Windows.Controls;

namespace App.WallReports
{
    /// <summary>A settings dialog of the report windows; it edits the report settings directly.</summary>
    internal abstract class ReportSettingsDialog
    {
        private readonly Window window;

        /// <summary>
        /// The settings object itself becomes the window's data context, so bindings in the window
        /// change it in place and nothing here copies it or undoes edits.
        /// </summary>
        protected ReportSettingsDialog(Window window, ReporterSettings2 settings)
        {
            this.window = window ?? throw new ArgumentNullException(nameof(window));
            window.DataContext = settings;
        }

        /// <summary>
        /// The owner is set on each call, so the same window can be shown over different owners;
        /// ShowDialog blocks until the window is closed.
        /// </summary>
        public void ShowSettings(Window owner)
        {
            window.Owner = owner;
            window.ShowDialog();
        }
    }

    /// <summary>The settings dialog of the report viewer.</summary>
    internal sealed class SettingsViewModel : ReportSettingsDialog, IReportPrintService
    {
        public SettingsViewModel(IDependencyResolver resolver, ReporterSettingsWindow window, ILogger logger, ReporterSettings2 settings, FeaturesDescriptor2 featuresDescriptor, ICommandFactory commandFactory)
            : base(window, settings)
        {
        }
    }

    /// <summary>The settings dialog of the results tables.</summary>
    internal sealed class ResultsSettingsViewModel : ReportSettingsDialog, IReportViewServices
    {
        public ResultsSettingsViewModel(IDependencyResolver resolver, FeaturesDescriptor2 featuresDescriptor, ResultsSettingsWindow window, ILogger logger, ReporterSettings2 settings)
            : base(window, settings)
        {
        }
    }

    /// <summary>The print options panel of the report viewer.</summary>
    internal sealed class OptionsPanelViewModel : IReportExportService
    {
        public OptionsPanelViewModel(IDependencyResolver resolver, OptionsPanelView view, ILogger logger, ApplicationContext2 applicationContext)
        {
            View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public OptionsPanelView View { get; }
    }

    /// <summary>
    /// The print / export dialog of one view: adds the view to the report or saves it as a PDF page
    /// with the report header.
    /// </summary>
    internal abstract class GraphicalReporterViewModel : NotifyPropertyChangedObjectBase, IViewModel<GraphicalReporterWindow>
    {
        protected GraphicalReporterViewModel(GraphicalReporterWindow view)
        {
            View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public GraphicalReporterWindow View { get; }

        public string ViewTitle => Title;

        public string Title { get; protected set; }

        /// <summary>Shows the dialog for the view of the request; returns what the user chose.</summary>
        public abstract ReportResponse ShowReport(CoverPageReportGenerator generator, ReportRequest request);
    }

    /// <summary>The print / export dialog of a view of the wall model.</summary>
    internal sealed class GraphicalReporter : GraphicalReporterViewModel
    {
        private readonly ReporterSettings2 settings;
        private readonly IFileSystemService fileSystemService;
        private readonly ExceptionHandlerType exceptionHandler;
        /// <summary>
        /// These four fields are set on each ShowReport call and then read by the commands while
        /// the dialog is open.
        /// </summary>
        private CoverPageReportGenerator generator;
        private ReportRequest request;
        private ReportFramework.ImagePrintOptions printOptions;
        private GraphicalReporterResultActionType resultAction;

        public GraphicalReporter(IDependencyResolver resolver, GraphicalReporterWindow view, ILogger logger, IWallProjectContext projectContext, ReporterSettings2 settings,
            IFileSystemService fileSystemService, ExceptionHandlerType exceptionHandler, IDialogService dialogService, IApplicationInfoProvider applicationInfoProvider)
            : base(view)
        {
            this.settings = settings;
            this.fileSystemService = fileSystemService;
            this.exceptionHandler = exceptionHandler;
            Title = "Print";
            // The choice is recorded before the window closes, so ShowReport reads AddToReport
            // once ShowDialog returns.
            AddToReportCommand = new DelegateCommand(_ =>
            {
                resultAction = GraphicalReporterResultActionType.AddToReport;
                View.Close();
            });
            SavePdfCommand = new DelegateCommand(_ => SavePdf());
            PrintCommand = new DelegateCommand(_ => Print());
            Options = new PrintOptionsViewModel(settings, ReportFontSizeInfoProvider.Instance, logger, dialogService);
            // Closing this way leaves resultAction at the None that ShowReport set.
            CloseCommand = new DelegateCommand(_ => View.Close());
            view.SetViewModel(this);
        }

        public DelegateCommand AddToReportCommand { get; }

        public DelegateCommand SavePdfCommand { get; }

        public DelegateCommand PrintCommand { get; }

        /// <summary>The printer, paper, orientation and margins the view is printed or saved with.</summary>
        public PrintOptionsViewModel Options { get; }

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// Null before any request, or when the request's image data is not ReporterImageData.
        /// </summary>
        public string ImageTitle => (request?.ImageData as ReporterImageData)?.Title;

        public string FilePath => request?.FilePath;

        public override ReportResponse ShowReport(CoverPageReportGenerator generator, ReportRequest request)
        {
            this.generator = generator;
            this.request = request ?? throw new ArgumentNullException(nameof(request));
            // Reset on every call, so an AddToReport from an earlier showing does not carry over.
            resultAction = GraphicalReporterResultActionType.None;
            // The options are rebuilt from the settings on each call: page setup for the request's
            // unit system, the font of the settings' report font size, and then the margins.
            printOptions = settings.GetUnitsContext(request.UnitSystem, PrintOptionsMode.Default).CreatePrintOptions(false);
            printOptions.FontInfo = ReportFontSizeInfoProvider.Instance.Get(settings.ReportFontSize);
            settings.SetMarginsOnWordPrintOptions(printOptions.Margins, request.UnitSystem, PrintOptionsMode.Default);
            // The flag is true only for US customary units.
            Options.Load(printOptions, request.UnitSystem == ReporterUnitsSystem.USCustomary);
            // Both values depend on the request just stored, so bound controls are told to read
            // them again.
            RaisePropertyChanged(nameof(ImageTitle));
            RaisePropertyChanged(nameof(FilePath));

            View.Owner = request.WindowOwner as Window;
            View.ShowDialog();

            // The panel's edits are applied even when the user closed without choosing an action.
            return new ReportResponse { ResultAction = resultAction, PrintOptions = Options.ApplyTo(printOptions) };
        }

        private void SavePdf()
        {
            // For a FilePath of reports\wall.docx, the save dialog opens in reports with the name
            // wall; with a blank FilePath, the folder is null and the image title is used as the
            // name.
            string folder = string.IsNullOrWhiteSpace(request.FilePath) ? null : Path.GetDirectoryName(request.FilePath);
            string name = string.IsNullOrWhiteSpace(request.FilePath) ? ImageTitle : Path.GetFileNameWithoutExtension(request.FilePath);
            string path = fileSystemService.ExecuteFileSaveDialog(SaveOptionsFactory.CreateSaveOptions(folder, name, ReportFileFormat.Pdf, ReportFileFormat.Pdf));
            // A null or blank path ends here, and nothing is generated.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            // Errors from generating or writing are shown by the exception handler and do not
            // leave the command, so the dialog stays open.
            try
            {
                // The page is generated anew on each save with the panel's current options, so
                // edits made since the dialog opened are used.
                ReportResult result = generator.GenerateDocument(request, Options.ApplyTo(printOptions));
                // The using block closes the file stream even if the copy throws.
                using (Stream stream = fileSystemService.OpenWrite(path))
                {
                    result.PdfReport.CopyTo(stream);
                }
            }
            catch (Exception exception)
            {
                exceptionHandler.ShowMessageBox(exception);
            }
        }

        /// <summary>Prints the view's page on the chosen printer.</summary>
        private void Print()
        {
            try
            {
                // As when saving, the page is generated again with the current options, and the
                // printer settings come from the panel.
                ReportResult result = generator.GenerateDocument(request, Options.ApplyTo(printOptions));
                result.Document.Print(Options.GetPrinterSettings());
            }
            catch (Exception exception)
            {
                exceptionHandler.ShowMessageBox(exception);
            }
        }
    }
}
