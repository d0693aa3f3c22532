using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using EditorSupport;
using ReportGeneration;
using Reporting.Fonts;

namespace App.WallReports;

/// <summary>
/// A service used as the common context for reporter and tables dialogs.
/// </summary>
internal sealed class ReporterPresenter : IReporterRunner
{
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger _logger;
    private readonly IFileSystemService _fileSystemService;
    private readonly IDialogService _dialogService;
    private readonly ReporterSettings2 _reporterSettings;
    private readonly IReportSettingsStore _commands;
    private readonly ApplicationContext2 _applicationContext;
    private readonly ExceptionHandlerType _exceptionHandler;
    private readonly FeaturesDescriptor2 _featuresDescriptor;
    private readonly IApplicationInfoProvider _applicationInfoProvider;
    /// <summary>
    /// A private container for the dialogs created here; only the two instances registered in the
    /// constructor live in it.
    /// </summary>
    private readonly DependencyResolver _services = new DependencyResolver();
    private readonly IReportOptionsProvider _fontSizeInfoProvider;
    private readonly Lazy<IReportHostSettings> _reporter;
    private readonly Lazy<IResultsExplorerHost> _results;
    private readonly Lazy<GraphicalReporterViewModel> _graphicalReporter;
    private readonly ReporterDataProvider2 _reporterDataProvider;
    private readonly RangeViewModelFactory _viewItemsFactory;
    private readonly IWallProjectContext _projectContext;
    private readonly ISettingsManager _settingsManager;
    private readonly ISolverController _solverController;
    private readonly IReportAvailabilityChecker _reporterAvailabilityChecker;
    private readonly IReportAvailabilityChecker _resultsAvailabilityChecker;
    private readonly IMouseAndKeyboardService _mouseAndKeyboardService;
    /// <summary>
    /// Snapshot of the screenshots and settings taken when the report was last built.
    /// HasSettingsChanged compares the current state against it.
    /// </summary>
    private readonly List<ReporterImageData> _cachedImages = new List<ReporterImageData>();
    /// <summary>
    /// Null until the first checkpoint, and HasSettingsChanged reports a change while it is null.
    /// </summary>
    private ReporterSettings? _cachedReporterSettings;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ReporterPresenter" /> class
    /// with the specified services that will allow interaction with the enclosing application object.
    /// </summary>
    /// <param name="featuresDescriptor">The features descriptor.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="fileSystemService">The file system service.</param>
    /// <param name="dialogService">The dialog service.</param>
    /// <param name="reporterSettings">The reporter settings.</param>
    /// <param name="commands">The reporter commands.</param>
    /// <param name="applicationContext">The application context.</param>
    /// <param name="exceptionHandler">The unhandled exception handler.</param>
    /// <param name="fontSizeInfoProvider">The font size info provider.</param>
    /// <param name="applicationInfoProvider">The application information provider.</param>
    /// <param name="commandFactory">The factory used to create commands.</param>
    /// <param name="reporterDataProvider">The reporter data provider.</param>
    /// <param name="viewItemsFactory">The factory used to create view items.</param>
    /// <param name="availabilityChecker">The checker of the report availability.</param>
    /// <param name="projectContext">The project context.</param>
    /// <param name="settingsManager">The settings manager.</param>
    /// <param name="solverController">The solver controller.</param>
    /// <param name="editorEvents">The editor events.</param>
    /// <param name="mouseAndKeyboardService">Using this service the logic layer can communicate with the GUI layer and ask it about the key and mouse buttons states.</param>
    public ReporterPresenter(
        FeaturesDescriptor2 featuresDescriptor,
        ILogger logger,
        IFileSystemService fileSystemService,
        IDialogService dialogService,
        ReporterSettings2 reporterSettings,
        IReportSettingsStore commands,
        ApplicationContext2 applicationContext,
        ExceptionHandlerType exceptionHandler,
        IReportOptionsProvider fontSizeInfoProvider,
        IApplicationInfoProvider applicationInfoProvider,
        ICommandFactory commandFactory,
        ReporterDataProvider2 reporterDataProvider,
        RangeViewModelFactory viewItemsFactory,
        IReportAvailabilityChecker availabilityChecker,
        IWallProjectContext projectContext,
        ISettingsManager settingsManager,
        ISolverController solverController,
        IWallEditorEvents editorEvents,
        IMouseAndKeyboardService mouseAndKeyboardService
    )
    {
        _applicationInfoProvider = applicationInfoProvider ?? throw new System.ArgumentNullException(nameof(applicationInfoProvider));
        _featuresDescriptor = featuresDescriptor ?? throw new System.ArgumentNullException(nameof(featuresDescriptor));
        _logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
        _fileSystemService = fileSystemService ?? throw new System.ArgumentNullException(nameof(fileSystemService));
        _dialogService = dialogService ?? throw new System.ArgumentNullException(nameof(dialogService));
        _reporterSettings = reporterSettings ?? throw new System.ArgumentNullException(nameof(reporterSettings));
        _commands = commands ?? throw new System.ArgumentNullException(nameof(commands));
        _applicationContext = applicationContext ?? throw new System.ArgumentNullException(nameof(applicationContext));
        _exceptionHandler = exceptionHandler ?? throw new System.ArgumentNullException(nameof(exceptionHandler));
        _fontSizeInfoProvider = fontSizeInfoProvider ?? throw new System.ArgumentNullException(nameof(fontSizeInfoProvider));
        _commandFactory = commandFactory ?? throw new System.ArgumentNullException(nameof(commandFactory));
        _reporterDataProvider = reporterDataProvider ?? throw new System.ArgumentNullException(nameof(reporterDataProvider));
        _viewItemsFactory = viewItemsFactory;
        _projectContext = projectContext;
        _settingsManager = settingsManager;
        _solverController = solverController;
        _mouseAndKeyboardService = mouseAndKeyboardService;
        // Each dialog gets its own clone, so enabling or disabling availability in one dialog does
        // not affect the other.
        _reporterAvailabilityChecker = availabilityChecker.CreateChild();
        _resultsAvailabilityChecker = availabilityChecker.CreateChild();
        // The original is enabled only after both clones are taken, so moving this line above them
        // changes what state they are cloned from.
        availabilityChecker.IsEnabled = true;
        _services.RegisterInstance2<IApplicationInfoProvider>(applicationInfoProvider);
        _services.RegisterInstance2<ICommandFactory>(commandFactory);
        // The dialogs are built on first access to Value, once per presenter. IsValueCreated lets
        // the close and hide paths skip windows that were never opened.
        _reporter = new Lazy<IReportHostSettings>(CreateReporterDialog, LazyThreadSafetyMode.ExecutionAndPublication);
        _results = new Lazy<IResultsExplorerHost>(CreateResultsDialog, LazyThreadSafetyMode.ExecutionAndPublication);
        _graphicalReporter = new Lazy<GraphicalReporterViewModel>(CreateGraphicalReporter, LazyThreadSafetyMode.ExecutionAndPublication);
        // The reporter is rebuilt on editor setting changes only when HasSettingsChanged agrees
        // and the reporter is visible.
        editorEvents.SettingsChanged += SettingsChangedHandler;
    }

    /// <summary>
    /// Gets the value indicating whether the reporter view is active.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the reporter view is active; otherwise, <see langword="false"/>.
    /// </value>
    private bool IsReporterActive
    {
        // IsValueCreated is tested first so that reading this property never creates the window.
        get { return _reporter.IsValueCreated && _reporter.Value.View.Visibility is Visibility.Visible; }
    }

    /// <summary>
    /// Gets the value indicating whether the tables view is active.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the tables view is active; otherwise, <see langword="false"/>.
    /// </value>
    private bool IsTablesActive
    {
        get { return _results.IsValueCreated && _results.Value.View.Visibility is Visibility.Visible; }
    }

    /// <inheritdoc />
    public ReportResponse OpenViewReportManager(ReportRequest request)
    {
        return _graphicalReporter.Value.ShowReport(new CoverPageReportGenerator(), request);
    }

    /// <inheritdoc />
    public void StartReporterApplication()
    {
        // The guard keeps hiding from building a dialog that was never shown.
        if (_reporter.IsValueCreated)
        {
            _reporter.Value.OnReportSaving(new ReportSaveRequest(true));
        }
    }

    /// <inheritdoc />
    public void RunAsync()
    {
        // Reading Value here creates the reporter on first use. The method returns early during a
        // rebuild so a second rebuild is not started on top of it.
        if (_reporter.Value.IsCurrentlyRebuilding())
            return;
        
        // The explicit open and refresh paths load data with false. The change-driven paths
        // (UpdateReporterGridAsync, SetSolvingVisibility) pass true.
        _reporterDataProvider.SaveCurrentModel(false);
        var reporterWindow = _reporter.Value;
        // The window is only brought to front when it is visible, HasMessagesToBeUpdated returns
        // true and the settings match the checkpoint. Any other case rebuilds.
        bool isUpToDate = (reporterWindow.View.Visibility is Visibility.Visible) && reporterWindow.HasMessagesToBeUpdated() && !HasSettingsChanged();
        if (isUpToDate)
        {
            reporterWindow.Activate();
            return;
        }
        // Here the checkpoint is taken before the rebuild starts. The change-driven paths take it
        // afterwards, and ReportGenerated takes another one.
        SaveCheckpoint();
        reporterWindow.OnLoaderWindowClosed(null);
    }

    /// <inheritdoc />
    public void RunResultsAsync()
    {
        _reporterDataProvider.SaveCurrentModel(false);
        _results.Value.OnLoaderWindowShown(null);
    }

    /// <inheritdoc />
    public void UpdateReporterGridAsync()
    {
        // Unlike RunAsync, this never creates the dialog and does nothing while it is
        // hidden.
        if (!IsReporterActive)
            return;
        
        if (_reporter.Value.IsCurrentlyRebuilding())
            return;
        
        _reporterDataProvider.SaveCurrentModel(true);
        _reporter.Value.OnLoaderWindowClosed(null);
        SaveCheckpoint();
    }

    /// <inheritdoc />
    public void SetSolvingVisibility()
    {
        if (!IsReporterActive && !IsTablesActive)
            return;
        
        // A rebuild in progress in a visible reporter also blocks refreshing the tables.
        if (IsReporterActive && _reporter.Value.IsCurrentlyRebuilding())
            return;
        
        _reporterDataProvider.SaveCurrentModel(true);
        if (IsTablesActive)
        {
            _results.Value.OnLoaderWindowShown(null);
        }
        if (IsReporterActive)
        {
            _reporter.Value.OnLoaderWindowClosed(null);
        }
        // The checkpoint is saved even when only the tables were refreshed.
        SaveCheckpoint();
    }

    /// <inheritdoc />
    public void CloseTables()
    {
        // Closing never creates a window. After Close the Lazy still holds the same instance, so a
        // later Value returns it instead of a new window.
        if (_results.IsValueCreated)
        {
            Ignore.Run<Exception>(() => _results.Value.View.Close(), null);
        }
    }

    /// <inheritdoc />
    public void CloseReporter()
    {
        if (_reporter.IsValueCreated)
        {
            Ignore.Run<Exception>(() => _reporter.Value.View.Close(), null);
        }
    }

    /// <inheritdoc />
    public void ResetReporter()
    {
        // The tables are closed first, then the reporter.
        CloseTables();
        CloseReporter();
    }

    /// <summary>
    /// Handles the change of the settings and updates the report if necessary.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The specific event arguments.</param>
    private void SettingsChangedHandler(object sender, EventArgs e)
    {
        if (HasSettingsChanged())
        {
            UpdateReporterGridAsync();
        }
    }

    /// <summary>
    /// Handles the request to rebuild the outdated tables.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The specific event arguments.</param>
    private void HandleOutdatedReportRebuildRequest(object sender, EventArgs e)
    {
        // The refresh is queued through LayoutHelper rather than run inside the view model's
        // event.
        LayoutHelper.BeginInvokeOnApplicationThread(RunResultsAsync);
    }

    /// <summary>
    /// Handles the request to rebuild the outdated report.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The specific event arguments.</param>
    private void HandleReportGenerationRequest(object sender, EventArgs e)
    {
        LayoutHelper.BeginInvokeOnApplicationThread(RunAsync);
    }

    /// <summary>
    /// Handles the generation of the report.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The specific event arguments.</param>
    private void DocumentCreatedHandler(object sender, EventArgs e)
    {
        SaveCheckpoint();
    }

    /// <summary>
    /// Saves the current settings as a checkpoint and caches the displayed reporter resources.
    /// </summary>
    private void SaveCheckpoint()
    {
        // Cleared before refilling so the cache holds exactly the current screenshots, not an
        // accumulation.
        _cachedImages.Clear();
        _cachedImages.AddRange(_reporterDataProvider.Screenshots);
        // Cloned so that later edits to the live settings can be detected by CompareTo.
        _cachedReporterSettings = _settingsManager.ReporterSettings.Clone();
    }

    /// <summary>
    /// Checks whether the results have to be recalculated or not.
    /// </summary>
    private bool HasSettingsChanged()
    {
        // The count check catches added or removed screenshots. The containment check catches
        // replacements: with 3 cached and 3 current where one differs, All fails. Order is
        // ignored.
        if (_cachedImages.Count != _reporterDataProvider.Screenshots.Count || !_cachedImages.All(HasImage))
        {
            return true;
        }
        // A missing checkpoint, or any non-zero CompareTo result, counts as changed.
        if (_cachedReporterSettings != null && _cachedReporterSettings.CompareTo(_settingsManager.ReporterSettings) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Constructs the graphical reporter.
    /// </summary>
    /// <returns>The <see cref="GraphicalReporterViewModel"/> object.</returns>
    private GraphicalReporterViewModel CreateGraphicalReporter()
    {
        GraphicalReporterViewModel viewModel = new GraphicalReporter(_services, new GraphicalReporterWindow(), _logger, _projectContext, _reporterSettings, _fileSystemService, _exceptionHandler, _dialogService, _applicationInfoProvider);
        return viewModel;
    }

    private IResultsExplorerHost CreateResultsDialog()
    {
        ResultsSettingsViewModel settingsViewModel = new ResultsSettingsViewModel(_services, _featuresDescriptor, new ResultsSettingsWindow(), _logger, _reporterSettings);
        WallResultsViewModel viewModel = new WallResultsViewModel(_services, new ResultsMainWindow(), _logger, _fileSystemService, settingsViewModel, _exceptionHandler, _reporterSettings, _applicationContext, _featuresDescriptor, _viewItemsFactory, _resultsAvailabilityChecker, _dialogService, _mouseAndKeyboardService);
        // The factory runs once per presenter, so this handler is attached only once.
        viewModel.OutdatedReportRebuildRequested += HandleOutdatedReportRebuildRequest;
        return viewModel;
    }

    /// <summary>
    /// Construct the reporter dialog.
    /// </summary>
    /// <returns>The <see cref="IReportHostSettings"/> object.</returns>
    private IReportHostSettings CreateReporterDialog()
    {
        IReportPrintService settingsViewModel = new SettingsViewModel(_services, new ReporterSettingsWindow(), _logger, _reporterSettings, _featuresDescriptor, _commandFactory);
        OptionsPanelViewModel leftPanelViewModel = new OptionsPanelViewModel(_services, new OptionsPanelView(), _logger, _applicationContext);
        WallReportExplorerViewModel2 viewModel = new WallReportExplorerViewModel2(_services, _featuresDescriptor, new ReporterMainWindow(), _logger, _fileSystemService, _dialogService, _reporterSettings, settingsViewModel, _commands, _applicationContext, leftPanelViewModel, _exceptionHandler, _fontSizeInfoProvider, _viewItemsFactory, _reporterAvailabilityChecker, _solverController, _mouseAndKeyboardService);
        // Both handlers are attached once, because the Lazy builds this dialog only once.
        viewModel.OutdatedReportRebuildRequested += HandleReportGenerationRequest;
        viewModel.ReportGenerated += DocumentCreatedHandler;
        return viewModel;
    }
    
    /// <summary>
    /// Checks whether specified resource is contained in cached reporter resources.
    /// </summary>
    /// <param name="image">The image resource.</param>
    private bool HasImage(ReporterImageData image)
    {
        return _reporterDataProvider.Screenshots.Contains(image);
    }
}
