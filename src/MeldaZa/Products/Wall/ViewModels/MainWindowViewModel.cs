/*
 * Main window view model for the wall editor. It binds the ribbon, quick access and editor context
 * menu commands to handlers, keeps the window title in step with the project file name and its
 * modified state, and rebuilds editor state whenever a project is loaded or an undo snapshot is
 * restored. Loads arrive from the message bus or from RestoreState and go into OnProjectLoaded,
 * which records each viewport's load-case filter. QueueApplyModel then runs ApplyModel, either at
 * once or on the application thread, and afterwards runs ApplyUnitChange for internal changes or
 * ActivateScopeAndRefresh for fresh loads. Report and print commands take PNG screenshots of the
 * active model editor viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Alphaleonis.Win32.Filesystem;
using App.Diagrams;
using App.WallReports;
using CustomEntities;
using Data.Validation;
using EditorSupport;
using Helpers;
using Panels;
using Records;
using Runtime.Utilities;
using SelectScopeViewModels;
using Shell;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.IO;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.ViewModels.Templates;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core.UI;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Editor.Project;
using MeldaZa.Products.Wall.Editor.Select;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.StartPage;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.ViewModels.Settings;
using ViewportState;
using Wall.SettingsPanels;
using WallDefinitions;
using WallInfrastructure;
using ProjectFileTypes;
using EditorServices;
using EditorContracts;
using MainShell;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// Registered as the undo manager's memento owner in the constructor, so every undo step is a
    /// full-model snapshot from SaveState that is rebuilt through RestoreState.
    /// </summary>
    internal sealed class MainWindowViewModel : 
        ViewModel2<IMainWindowDocking>,
        IViewHost<IMainWindowDocking>,
        System.ComponentModel.INotifyPropertyChanged,
        MainWindowViewModel2,
        IMementoOwner
    {
        #region Private fields

        /// <summary>
        /// Shared by the Undo and Redo handlers. TryAcquire does not wait, so a request that
        /// arrives while another undo or redo holds the lock is dropped rather than queued.
        /// </summary>
        private readonly NonBlockingLock _nonBlockingLoadLock = new NonBlockingLock();

        private readonly IProjectController _inputStorageManager;
        private readonly IChangeTracker _projectChangesTracker;
        private readonly ISolverController _solverResultsService;
        private readonly ISettingsWindowViewModel _settingsWindowViewModel;
        private readonly IUnitConversionService _unitsChangeHelper;
        private readonly ReporterDataProvider2 _reporterDataProvider;
        private readonly IReporterRunner _reporterRunner;
        private readonly IContextMenuController _editorContextMenu;
        private readonly DefinitionsViewModel _definitionsWindow;
        private readonly IOutdatableAnalysis _analyticalModelCalculator;
        private readonly IEditorLifecycle _loadsService;
        /// <summary>
        /// Loader window handed in by SetLoaderWindow. Activation of the main window closes it and
        /// clears the field.
        /// </summary>
        private IGenericLoaderWindow? _loaderWindow;
        /// <summary>
        /// Set once closing goes ahead. From then on OnDockingStateChanding ignores pane close
        /// events, so panes torn down during shutdown are not reported to the viewport service.
        /// </summary>
        private bool _isLastChangeFromSelfNotification;
        private readonly IStatusBarViewModel _statusBar;
        private readonly IRibbonViewModel _ribbon;
        private readonly IStartPageViewModel _startPage;
        private readonly IEditorLeftPanel _editorLeftPanel;
        private readonly IScopesManager _editorScopesManager;

        /// <summary>
        /// Starts true so the settings and definitions commands stay ignored until ApplyModel
        /// finishes the first load and sets it false.
        /// </summary>
        private bool _isLoading = true;

        #endregion


        #region Constructors

        /// <summary>
        /// Stores the dependencies, attaches the logger extension, makes this instance the undo
        /// memento owner and subscribes to service events. Wiring that needs the view itself waits
        /// for OnViewInitialized.
        /// </summary>
        public MainWindowViewModel(
            Lazy<IMainWindowDocking> view,
            IServiceContainer services,
            IStatusBarViewModel statusBar,
            IRibbonViewModel ribbon,
            IStartPageViewModel startPage,
            IProjectController inputStorageManager,
            IChangeTracker projectChangesTracker,
            IEditorLeftPanel editorLeftPanel,
            ISolverController solverResultsService,
            IOverlayFactory? viewportOverlayFactory,
            ISettingsWindowViewModel settingsWindowViewModel,
            IUnitConversionService unitsChangeHelper,
            ReporterDataProvider2 reporterDataProvider,
            IReporterRunner reporterRunner,
            IContextMenuController editorContextMenu,
            LoggerBase loggerExtension,
            DefinitionsViewModel definitionsWindow,
            IOutdatableAnalysis analyticalModelCalculator,
            IScopesManager editorScopesManager,
            IEditorLifecycle loadsService,
            TemplateActionsBase templateActionsHandler)
            : base(view, services)
        {
            _inputStorageManager = inputStorageManager;
            _projectChangesTracker = projectChangesTracker;
            _solverResultsService = solverResultsService;
            _settingsWindowViewModel = settingsWindowViewModel;
            _unitsChangeHelper = unitsChangeHelper;
            _reporterDataProvider = reporterDataProvider;
            _reporterRunner = reporterRunner;
            _editorContextMenu = editorContextMenu;
            _definitionsWindow = definitionsWindow;
            _analyticalModelCalculator = analyticalModelCalculator;
            _loadsService = loadsService;

            (Services.Logger as global::Levels.Log4NetLogger)?.AddExtension((global::Internal.ILogSink)loggerExtension);

            // With this as owner, undo and redo swap whole models through SaveState and
            // RestoreState instead of replaying single edits.
            services.UndoManager.Owner = this;

            // Window level features which are not toggeable should be initialized
            services.Viewports.OverlayFactory = viewportOverlayFactory;

            _statusBar = statusBar;
            _ribbon = ribbon;
            _startPage = startPage;
            _editorLeftPanel = editorLeftPanel;
            _editorScopesManager = editorScopesManager;

            // Raised before a load starts. OnProjectLoading closes the backstage and the startup
            // page.
            _inputStorageManager.LoadingProject += OnProjectLoading;
            // Main entry for models coming from file or from a new project. The handler passes the
            // event's IsNewProject through as forceReload.
            Services.MessageBus.ProjectLoaded += OnProjectLoadedOnMessageBus;
            EditorLeftPanel.PropertyChanged += OnEditorLeftPanelPropertyChanged;

            // Changes to undo manager state, such as its enabled flag, only need the commands
            // requeried so Undo and Redo buttons update.
            Services.UndoManager.PropertyChanged += OnUndoManagerPropertyChanged;
            Services.UndoManager.UndoStackChanged += OnUndoStackChanged;

            // A change in the modified state or in the project context only recomputes the window
            // title.
            _projectChangesTracker.PropertyChanged += OnProjectChangesTrackerPropertyChanged;
            Services.GuiController.PropertyChanged += OnGuiStateChanged;
            Services.ProjectContext.PropertyChanged += OnProjectContextPropertyChanged;

            // The template selector command is handled by the injected handler, not by this class.
            Services.Commands.OpenTemplatesSelector.SetCommand(templateActionsHandler.HandleOpenTemplatesSelector);
        }

        #endregion


        #region Public properties

        /// <summary>
        /// The backing fields are assigned only in the constructor.
        /// </summary>
        public IStatusBarViewModel? StatusBar => _statusBar;

        public IRibbonViewModel? Ribbon => _ribbon;

        public IStartPageViewModel? StartPage => _startPage;

        public IEditorLeftPanel EditorLeftPanel => _editorLeftPanel;

        public IScopesManager EditorScopesManager => _editorScopesManager;

        /// <summary>
        /// Refreshes the title, then stores the loader before showing the view, so the Activated
        /// event raised by Show can find and close it.
        /// </summary>
        public void SetLoaderWindow(IGenericLoaderWindow loader)
        {
            OnGuiStateChanged();

            _loaderWindow = loader;
            View.Show();
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// Runs once the view exists. Commands are registered here rather than in the constructor
        /// because RegisterGlobalCommand binds them on View.
        /// </summary>
        protected override void OnViewInitialized(IMainWindowDocking view)
        {
            base.OnViewInitialized(view);

            view.Activated += OnWindowActivated;
            view.Closing += OnWindowClosing;

            Services.Viewports.Docking = view.Docking;

            Services.Viewports.Docking = View.Docking;
            // Panes keep their sizes both while docked and while floating.
            View.Docking.RetainPaneSizeMode = Telerik.Windows.Controls.Docking.RetainSizeMode.DockingAndFloating;
            View.KeyDown += OnViewKeyDown;

            View.Docking.Close += OnDockingStateChanding;
            view.Activated += OnLoaderWindowClosed;
            view.DropOccured += OnViewDropOccured;

            // The loads service stays inactive until ApplyModel has put a model in place and calls
            // Activate.
            _loadsService.Deactivate();

            InitializeCommands();
            InitializeViewCommands();
            InitializeEditorContextMenuCommands();
        }

        /// <summary>
        /// Refreshes the service command objects and asks WPF to requery CanExecute. Several event
        /// handlers call this only to update button enablement.
        /// </summary>
        protected override void OnViewReady()
        {
            base.OnViewReady();

            Services.Commands.RefreshCommands();
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion


        #region Command initialization

        #region View commands

        /// <summary>
        /// Part of the RibbonView initializing only the Quick Access commands.
        /// </summary>
        private void InitializeViewCommands()
        {
            // WPF routed commands for the quick access bar and shortcuts use the same handlers and
            // CanExecute checks as the Services.Commands objects below. A null check means always
            // enabled.
            RegisterGlobalCommand(ApplicationCommands.Undo, HandleUndoCommand, CanExecuteUndoCommand);
            RegisterGlobalCommand(ApplicationCommands.Redo, HandleRedoCommand, CanExecuteRedoCommand);
            RegisterGlobalCommand(ApplicationCommands.Save, HandleSaveCommand, CanExecuteOperationsLoadButtonsCommand);
            RegisterGlobalCommand(ApplicationCommands.SaveAs, HandleSaveAsCommand, CanExecuteOperationsLoadButtonsCommand);
            RegisterGlobalCommand(ApplicationCommands.New, HandleNewCommand, null);
            RegisterGlobalCommand(ApplicationCommands.Open, HandleOpenCommand, null);
            RegisterGlobalCommand(ApplicationCommands.Close, HandleCloseCommand, null);
            RegisterGlobalCommand(ApplicationCommands.Print, HandlePrint, CanExecuteDiagramsButtonsCommand);
            RegisterGlobalCommand(AppCommands.AddToReportCommand, HandleAddToReportCommand, CanExecuteAddToReportCommand);
        }

        /// <summary>
        /// Binds the application command objects used by the ribbon. Open, New and Close have no
        /// CanExecute and are always available.
        /// </summary>
        private void InitializeCommands()
        {
            Services.Commands.Undo.SetCommand(HandleUndoCommand, CanExecuteUndoCommand);
            Services.Commands.Redo.SetCommand(HandleRedoCommand, CanExecuteRedoCommand);
            Services.Commands.Save.SetCommand(HandleSaveCommand, CanExecuteOperationsLoadButtonsCommand);
            Services.Commands.Open.SetCommand(HandleOpenCommand);
            Services.Commands.OpenExamples.SetCommand(HandleOpenExamplesCommand);
            Services.Commands.New.SetCommand(HandleNewCommand);
            Services.Commands.SaveAs.SetCommand(HandleSaveAsCommand, CanExecuteOperationsLoadButtonsCommand);
            Services.Commands.Close.SetCommand(HandleCloseCommand);
            Services.Commands.OpenSettings.SetCommand(HandleOpenSettingsCommand);
            Services.Commands.OpenDefinitions.SetCommand(HandleOpenDefinitionsCommand);
            Services.Commands.OpenDefinitionsWithParameters.SetCommand(HandleOpenDefinitionsWithParametersCommand);
            Services.Commands.AddToReport.SetCommand(HandleAddToReportCommand, CanExecuteAddToReportCommand);
            Services.Commands.PrintExport.SetCommand(HandlePrint, CanExecuteDiagramsButtonsCommand);
            Services.Commands.OpenReporter.SetCommand(ExecuteOpenReporterCommand, CanExecuteOpenReporterCommand);
            Services.Commands.OpenResults.SetCommand(ExecuteOpenResultsCommand, CanExecuteOpenResultsCommand);
            Services.Commands.CleanReport.SetCommand(ExecuteCleanReportCommand);
            Services.Commands.ChangeUnitSystem.SetCommand(ExecuteChangeUnitSystemCommand);
        }

        /// <summary>
        /// Ignored while loading or while Escape is held. A DefinitionKind arg opens that panel
        /// with no item, and a DefinitionItem arg is used as given. Any other arg, null included,
        /// opens the default kind.
        /// </summary>
        private void HandleOpenDefinitionsWithParametersCommand(object? arg)
        {
            if (IsLoading || Keyboard.IsKeyDown(Key.Escape)) return;

            var parameters = new DefinitionItem
            {
                DefinitionType = default
            };

            switch (arg)
            {
                case DefinitionKind definitionType:
                    parameters.DefinitionType = definitionType;
                    break;
                case DefinitionItem loadCaseParameters:
                    parameters = loadCaseParameters;
                    break;
            }

            // Commit any in progress edit in control or application
            Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();

            _definitionsWindow.ShowPanel(parameters.DefinitionType, parameters.Item);
        }

        private void HandleOpenDefinitionsCommand(object? arg)
        {
            HandleOpenDefinitionsWithParametersCommand(arg);
        }

        /// <summary>
        /// Only a SettingsPanelType arg selects a panel; anything else passes null. Opening is
        /// queued on the application thread after the owner is set.
        /// </summary>
        private void HandleOpenSettingsCommand(object? arg)
        {
            if (IsLoading || Keyboard.IsKeyDown(Key.Escape)) return;

            var type = default(SettingsPanelType?);
            if (arg is SettingsPanelType _type) type = _type;

            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                _settingsWindowViewModel.View.SetOwner(View);
                _settingsWindowViewModel.OpenPanel(type);
            });
        }

        /// <summary>
        /// SaveModel commits pending edits and definition changes before the file is written. The
        /// title is rebuilt afterwards so the modified marker reflects the save.
        /// </summary>
        private void HandleSaveCommand(object? arg)
        {
            SaveModel();
            _inputStorageManager.SaveProject();

            OnGuiStateChanged();
        }

        /// <summary>
        /// Builds the title from the project file name, falling back to the imported file's name
        /// and then to the untitled string. A marker is appended while the tracker has changes. For
        /// example, with no project name, an imported plan.dxf and pending changes, the title is
        /// the application name, then " - plan.dxf (Modified)".
        /// </summary>
        private void OnGuiStateChanged()
        {
            var viewTitle = Project.CurrentProjectFileName;
            if (string.IsNullOrWhiteSpace(viewTitle) && !string.IsNullOrWhiteSpace(Project.CurrentlyImportedFilePath))
            {
                viewTitle = Path.GetFileName(Project.CurrentlyImportedFilePath);

            }

            if (string.IsNullOrWhiteSpace(viewTitle)) viewTitle = Strings.StringUntitled;

            Services.GuiController.ApplicationTitle = $"{Services.ApplicationInfo.ApplicationName} - " +
                                                      $"{viewTitle}" +
                                                      $"{(_projectChangesTracker.HasChanges ? $" ({Strings.StringModified})" : string.Empty)}";
        }

        /// <summary>
        /// Goes through View.Close so OnWindowClosing can ask whether to discard changes.
        /// </summary>
        private void HandleCloseCommand(object? arg)
        {
            View.Close();
        }

        /// <summary>
        /// Pending edits are committed into the current model before the controller creates a new
        /// project.
        /// </summary>
        private void HandleNewCommand(object? arg)
        {
            SaveModel();
            _inputStorageManager.CreateNewProject(null);
        }

        private void HandleSaveAsCommand(object? arg)
        {
            SaveModel();
            _inputStorageManager.SaveProjectAs();
            OnGuiStateChanged();
        }

        private void HandleOpenCommand(object? arg)
        {
            SaveModel();
            _inputStorageManager.OpenProjectWithDialog(null);
        }

        /// <summary>
        /// Opens the file dialog in an Examples folder under the process's current working
        /// directory.
        /// </summary>
        private void HandleOpenExamplesCommand(object? arg)
        {
            var examplesPath = Directory.GetCurrentDirectory();
            _inputStorageManager.OpenProjectWithDialog(Path.Combine(examplesPath, "Examples"));
        }

        private bool CanExecuteOpenReporterCommand(object? arg)
        {
            return true;
        }

        /// <summary>
        /// Commits edits so the reporter sees the current model. A failure thrown by the call is
        /// passed to the error handler instead of propagating out of the command.
        /// </summary>
        private void ExecuteOpenReporterCommand(object? obj)
        {
            try
            {
                SaveModel();
                _reporterRunner.RunAsync();
            }
            catch (Exception e)
            {
                Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringCouldNotOpenSpReporter.UnderlineHotKeys(), e,
                    new OperationSourceInfo(Services.ApplicationInfo.ApplicationName));
            }
        }

        private bool CanExecuteOpenResultsCommand(object? arg)
        {
            return true;
        }

        private void ExecuteOpenResultsCommand(object? obj)
        {
            try
            {
                SaveModel();
                _reporterRunner.RunResultsAsync();
            }
            catch (Exception e)
            {
                Services.ErrorsHandler.HandleUnexpectedException(
                    "Could not open spResults".UnderlineHotKeys(), e,
                    new OperationSourceInfo(Services.ApplicationInfo.ApplicationName));
            }
        }

        /// <summary>
        /// arg has to be a UnitSystem. Any other non-null value makes the cast throw.
        /// </summary>
        private void ExecuteChangeUnitSystemCommand(object? arg)
        {
            _unitsChangeHelper.ApplyUnits((UnitSystem)arg, null);
        }

        /// <summary>
        /// Returns null unless the active viewport is a model editor. Before exporting, it sets the
        /// label size to the reporter label font size times labelsCoefMultiplier, rounded up, and
        /// scales restraint size by restraintsMultiplier. The callback given to ExportToPng
        /// restores both. For example, a font size of 9 and a multiplier of 1.5 give ceil(13.5) =
        /// 14.
        /// </summary>
        private byte[]? ExtractScreenshot(System.Drawing.Size screenshotSize, double labelsCoefMultiplier = 1, double restraintsMultiplier = 1)
        {
            var viewport = Services.Viewports.ActiveViewport;
            if (viewport is not IModelEditorViewport modelEditorViewport) return null;

            // Captured before any change so both the restore callback and the catch can put it
            // back.
            var prevRestraintsSize = modelEditorViewport.EditorContext.RenderOptions.RestraintsSize;

            try
            {
                // The screenshot flag is raised only for multipliers above 1, and the finally
                // block always clears it.
                if (labelsCoefMultiplier > 1)
                {
                    modelEditorViewport.EditorContext.IsGeneratingScreenshot = true;
                }

                // Previous label size, restored by the export callback.
                var labelsCoefficient = Services.SettingsManager.GeneralSettings.LabelsSize;

                Services.SettingsManager.GeneralSettings.LabelsSize =
                    (int)Math.Ceiling(1 * Services.SettingsManager.ReporterSettings.LabelFontSize *
                                      labelsCoefMultiplier);
                // Multiplies the current size, so a multiplier of 1 leaves restraints unchanged.
                modelEditorViewport.EditorContext.RenderOptions.RestraintsSize *= restraintsMultiplier;
                // Invalidated so the enlarged labels and restraints are drawn before export.
                modelEditorViewport.Editor.Invalidate();

                return modelEditorViewport.Editor.ExportToPng(new System.Drawing.Size(screenshotSize.Width, screenshotSize.Height),
                    () =>
                    {
                        Services.SettingsManager.GeneralSettings.LabelsSize = labelsCoefficient;
                        modelEditorViewport.EditorContext.RenderOptions.RestraintsSize = prevRestraintsSize;
                        modelEditorViewport.Editor.Invalidate();
                    }, true);
            }
            catch
            {
                modelEditorViewport.EditorContext.RenderOptions.RestraintsSize = prevRestraintsSize;
                modelEditorViewport.Editor.Invalidate();
                throw;
            }
            finally
            {
                modelEditorViewport.EditorContext.IsGeneratingScreenshot = false;
            }
        }

        /// <summary>
        /// Enabled only when the active viewport is a model editor that holds entities and does not
        /// hold only fake entities.
        /// </summary>
        private bool CanExecuteAddToReportCommand(object? _)
        {
            if (Services.Viewports.ActiveViewport is not IModelEditorViewport modelEditorViewport)
                return false;

            var hasData = modelEditorViewport.Editor.Entities.Any() && !modelEditorViewport.Editor.ViewportHasOnlyFakeEntities();
            return hasData;
        }

        private bool CanExecuteDiagramsButtonsCommand(object? _)
        {
            if (Services.Viewports.ActiveViewport is not IModelEditorViewport modelEditorViewport)
                return false;

            var hasData = modelEditorViewport.Editor.Entities.Any() && !modelEditorViewport.Editor.ViewportHasOnlyFakeEntities();
            return hasData;
        }

        /// <summary>
        /// Refuses while the viewport is in Overlay display mode and shows the outdated-data
        /// message instead. Otherwise it takes a screenshot at the default diagram size, adds it
        /// with its caption to the reporter screenshots, refreshes the reporter grid and confirms
        /// in a short dialog.
        /// </summary>
        private void HandleAddToReportCommand(object? _)
        {
            if (Services.Viewports.ActiveViewport is not IModelEditorViewport modelEditorViewport)
                return;

            if (modelEditorViewport.Host.DisplayMode ==
                ViewportDisplayMode.Overlay)
            {
                Services.DialogService.Show(
                    DialogService.ActiveWindow,$"{Strings.StringCouldNotAddToReporter.UnderlineHotKeys(true)}{Strings.StringTheDataIsOutdated.UnderlineHotKeys()}",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            try
            {
                // Both multipliers are 1, so labels take the reporter label font size and
                // restraints keep their size.
                var screenshot = ExtractScreenshot(DiagramImageSettings.DrawingDiagramImageSize, 1, 1);

                if (screenshot == null) return;

                // Obtain report title from diagram
                var diagram = BackgroundDiagramsGenerator.BuildCaption(modelEditorViewport.EditorContext,
                    modelEditorViewport.ScopeSettings.ActiveScope.GetViewportTitle(
                        modelEditorViewport));

                // Title is the caption's first line. For "Moments\r\nLoad case 1" the split yields
                // "Moments", "" and "Load case 1", so the title is "Moments". A null caption gives
                // a null title.
                var title = diagram?.Split('\r', '\n').FirstOrDefault()?.Trim();

                _reporterDataProvider.Screenshots.Add(new ReporterImageData(screenshot, title)
                {
                    Diagram = diagram,
                    Project = Project.Model.ModelInfo.Project,
                    OriginIndicatorData = BackgroundDiagramsGenerator.RenderHomeView(modelEditorViewport.EditorContext)
                });
                _reporterRunner.UpdateReporterGridAsync();

                var owner = View as Window;
                DialogService.Show(TimeSpan.FromSeconds(1), owner, Strings.StringDiagramAddedToReport.UnderlineHotKeys(),
                    Services.ApplicationInfo.ApplicationName,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }
            catch (Exception e)
            {
                Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringAnUnknownErrorOccrued.UnderlineHotKeys(), e,
                    new OperationSourceInfo(Services.ApplicationInfo.ApplicationName));
            }
        }

        /// <summary>
        /// Empties the collected report screenshots and refreshes the reporter grid to match.
        /// </summary>
        private void ExecuteCleanReportCommand(object? _)
        {
            try
            {
                _reporterDataProvider.Screenshots.Clear();
                _reporterRunner.UpdateReporterGridAsync();
            }
            catch (Exception e)
            {
                Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringAnUnknownErrorOccrued.UnderlineHotKeys(), e,
                    new OperationSourceInfo(Services.ApplicationInfo.ApplicationName));
            }
        }

        /// <summary>
        /// Same Overlay refusal as add-to-report. Rather than an image, it hands the report manager
        /// a WallReporterImage that holds the local ExctractScreenshots function and a home-view
        /// renderer, so images are produced by that object at the size it requests.
        /// </summary>
        private void HandlePrint(object? obj)
        {
            if (Services.Viewports.ActiveViewport is not IModelEditorViewport modelEditorViewport)
                return;

            if (modelEditorViewport.Host.DisplayMode ==
                ViewportDisplayMode.Overlay)
            {
                Services.DialogService.Show(
                    DialogService.ActiveWindow,$"{Strings.StringCouldNotPrint.UnderlineHotKeys(true)}{Strings.StringTheDataIsOutdated.UnderlineHotKeys()}",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // An arg that is not a CommandExecutionMode falls back to the enum's default value.
            var printCommandExecutionMode = obj is CommandExecutionMode mode ? mode : default;

            // Captured by the local function, which overwrites it with GetExportSize on each call,
            // so a later call feeds in the previous result.
            var bitmapSize = DiagramImageSettings.DrawingDiagramImageSize;

            try
            {
                // Obtain report title from diagram
                var diagram = BackgroundDiagramsGenerator.BuildCaption(modelEditorViewport.EditorContext,
                    modelEditorViewport.ScopeSettings.ActiveScope.GetViewportTitle(
                        modelEditorViewport));

                var title = diagram?.Split('\r', '\n').FirstOrDefault()?.Trim();

                var printDataArgs = new WallReporterImage(Services.ErrorsHandler, ExctractScreenshots,
                    () => BackgroundDiagramsGenerator.RenderHomeView(modelEditorViewport.EditorContext))
                {
                    Project = Project.Model.ModelInfo.Project,
                    Diagram = diagram,
                    Title = title
                };

                var viewReporterResult = _reporterDataProvider.CreateGeneralInfo();

                // The Async mode queues opening on the application thread so the current command
                // returns first.
                if (printCommandExecutionMode == CommandExecutionMode.Async)
                {
                    LayoutHelper.BeginInvokeOnApplicationThread(() => OpenViewReportManager(printDataArgs, viewReporterResult));
                }
                else
                {
                    OpenViewReportManager(printDataArgs, viewReporterResult);
                }
            }
            catch (Exception e)
            {
                Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringCouldNotOpenSpResults.UnderlineHotKeys(), e,
                    new OperationSourceInfo(Services.ApplicationInfo.ApplicationName));
            }

            return;

            // Lets the editor adjust the export size, then derives a scale between the requested
            // size and that export size. The scale is used as the restraints multiplier, and
            // labels use DiagramImageSettings.LabelsCoefficient.
            byte[]? ExctractScreenshots(MeldaZa.CoreAssets.Infrastructure.Data.Size requestedSize)
            {
                bitmapSize = modelEditorViewport.Editor.GetExportSize(bitmapSize);
                var multiplier = DiagramImageSettings.GetDiagramScale(
                    requestedSize,
                    new System.Windows.Size(bitmapSize.Width, bitmapSize.Height)
                );

                return ExtractScreenshot(bitmapSize,
                    DiagramImageSettings.LabelsCoefficient,
                    multiplier);
            }
        }

        /// <summary>
        /// Prefers the loaded file path and uses the imported path when the loaded path is blank.
        /// The model's unit system is cast to the reporter's unit enum.
        /// </summary>
        private void OpenViewReportManager(WallReporterImage printDataArgs, LicenseInfo viewReporterResult)
        {
            var printResult = _reporterRunner.OpenViewReportManager(new ReportRequest
            {
                FilePath = string.IsNullOrWhiteSpace(Project.CurrentlyLoadedFilePath) ? Project.CurrentlyImportedFilePath : Project.CurrentlyLoadedFilePath, 
                WindowOwner = View,
                ImageData = printDataArgs,
                UnitSystem = (ReporterUnitsSystem)Project.Model.ModelInfo.UnitSystem,
                ProductInfo = $"{Strings.StringMeldaZa_UPPER} - {viewReporterResult.ProductAndVersion}",
                LicenseInfo = string.Format(MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization.StringLicensedTo0LicenseID1, viewReporterResult.LicenseeName, viewReporterResult.LicenseId)
            });

            // A null result or any action other than AddToReport leaves the image unused.
            // Otherwise the print options the user chose are stored on it before it is queued.
            if (printResult is { ResultAction: GraphicalReporterResultActionType.AddToReport })
            {
                printDataArgs.PrintOptions = printResult.PrintOptions;
                _reporterDataProvider.Screenshots.Add(printDataArgs);

                _reporterRunner.UpdateReporterGridAsync();
            }
        }

        #endregion

        #region Editor context menu commands

        /// <summary>
        /// Reuses the ribbon handlers and CanExecute checks, so context menu items enable and
        /// disable the same way as their ribbon counterparts.
        /// </summary>
        private void InitializeEditorContextMenuCommands()
        {
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.Select,
                HandleSelectCommand, CanExecuteSelectCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.Undo,
                HandleUndoCommand, CanExecuteUndoCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.Redo,
                HandleRedoCommand, CanExecuteRedoCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.MovePlateToTop,
                HandleMovePlateToTopCommand, CanExecuteMovePlateToTopCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.MovePlateUp,
                HandleMovePlateUpCommand, CanExecuteMovePlateUpCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.MovePlateDown,
                HandleMovePlateDownCommand, CanExecuteMovePlateDownCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.MovePlateToBottom,
                HandleMovePlateToBottomCommand, CanExecuteMovePlateToBottomCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectAll,
                HandleSelectAllCommand, CanExecuteSelectAllCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectNodes,
                HandleSelectNodesCommand, CanExecuteSelectNodesCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectOpenings,
                HandleSelectOpeningsCommand, CanExecuteSelectOpeningsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectPlates,
                HandleSelectPlatesCommand, CanExecuteSelectPlatesCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectRestraints,
                HandleSelectRestraintsCommand, CanExecuteSelectRestraintsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectPointLoads,
                HandleSelectPointLoadsCommand, CanExecuteSelectPointLoadsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectLineLoads,
                HandleSelectLineLoadsCommand, CanExecuteSelectLineLoadsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectPressures,
                HandleSelectPressuresCommand, CanExecuteSelectPressuresCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.SelectAreaLoads,
                HandleSelectAreaLoadsCommand, CanExecuteSelectAreaLoadsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.AddToReport,
                HandleAddToReportCommand, CanExecuteAddToReportCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.Print,
                HandlePrint, CanExecuteDiagramsButtonsCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.Redo,
                HandleRedoCommand, CanExecuteRedoCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.UndockGrid,
                HandleUndockGridCommand, CanExecuteUndockGridCommand);
            _editorContextMenu.SetupCommand(EditorContextMenuCommands.DockGrid,
                HandleDockGridCommand, CanExecuteDockGridCommand);  
        }

        /// <summary>
        /// Delegates to the grid scope of the scopes manager.
        /// </summary>
        private void SwitchGridToolDockingState(FloatingToolDockingState dockingState)
        {
            _editorScopesManager.Grid.SwitchToolDockingState(dockingState);
        }

        private bool CanSwitchGridToolDockingState(FloatingToolDockingState dockingState)
        {
            return _editorScopesManager.Grid.CanSwitchToolDockingState(dockingState);
        }

        /// <summary>
        /// Delegates to the select scope, which switches to the filter for the given
        /// ProjectSettings value.
        /// </summary>
        private void SwitchSelectScope(ProjectSettings scope)
        {
            _editorScopesManager.Select.SwitchToScope(scope);
        }

        private bool CanSwitchSelectScope(ProjectSettings scope)
        {
            return _editorScopesManager.Select.CanSwitchToScope(scope);
        }
        
        /// <summary>
        /// CanExecute for the Save and SaveAs commands.
        /// </summary>
        private bool CanExecuteOperationsLoadButtonsCommand(object? _)
        {
            // Save and Save As are disabled while the template tab is visible.
            return !Services.GuiController.IsTemplateTabVisible;
        }

        /// <summary>
        /// Activates the select scope with default activation parameters.
        /// </summary>
        private void HandleSelectCommand(object? _)
        {
            _editorScopesManager.ActivateScope(new SelectScopeActivationParameters());
        }

        private bool CanExecuteSelectCommand(object? _)
        {
            // Reference comparison: disabled only when the select scope instance itself is already
            // active.
            return !ReferenceEquals(_editorScopesManager.ActiveScope, _editorScopesManager.Select);
        }

        #region Plates

        /// <summary>
        /// All four plate commands act on the active editor's selection. To Top and Up share the
        /// raise check, and Down and Bottom share the lower check.
        /// </summary>
        private void HandleMovePlateToTopCommand(object? _)
        {
            WallPlatesHelper.MoveSelectedPlateToTop(Services.Viewports.ActiveEditor.EditorContext, Services.Editor, Services.Renderer);
        }

        private bool CanExecuteMovePlateToTopCommand(object? _)
        {
            return WallPlatesHelper.CanRaiseSelectedPlateOrder(Services.Viewports.ActiveEditor.EditorContext);
        }

        private void HandleMovePlateUpCommand(object? _)
        {
            WallPlatesHelper.MoveSelectedPlateUp(Services.Viewports.ActiveEditor.EditorContext, Services.Renderer, Services.Editor);
        }

        private bool CanExecuteMovePlateUpCommand(object? _)
        {
            return WallPlatesHelper.CanRaiseSelectedPlateOrder(Services.Viewports.ActiveEditor.EditorContext);
        }
        
        private void HandleMovePlateDownCommand(object? _)
        {
            WallPlatesHelper.MoveSelectedPlateDown(Services.Viewports.ActiveEditor.EditorContext, Services.Renderer, Services.Editor);
        }

        private bool CanExecuteMovePlateDownCommand(object? _)
        {
            return WallPlatesHelper.CanLowerSelectedPlateOrder(Services.Viewports.ActiveEditor.EditorContext);
        }

        private void HandleMovePlateToBottomCommand(object? _)
        {
            WallPlatesHelper.MoveSelectedPlateToBottom(Services.Viewports.ActiveEditor.EditorContext, Services.Renderer, Services.Editor);
        }

        private bool CanExecuteMovePlateToBottomCommand(object? _)
        {
            return WallPlatesHelper.CanLowerSelectedPlateOrder(Services.Viewports.ActiveEditor.EditorContext);
        }

        #endregion

        #region Selection

        /// <summary>
        /// Each selection command switches the select scope to one ProjectSettings filter, and its
        /// CanExecute asks the scope whether that switch is allowed.
        /// </summary>
        private void HandleSelectAllCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.All);
        }

        private bool CanExecuteSelectAllCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.All);
        }

        private void HandleSelectNodesCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.Nodes);
        }

        private bool CanExecuteSelectNodesCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.Nodes);
        }

        private void HandleSelectOpeningsCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.Openings);
        }

        private bool CanExecuteSelectOpeningsCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.Openings);
        }

        private void HandleSelectPlatesCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.Plates);
        }

        private bool CanExecuteSelectPlatesCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.Plates);
        }

        private void HandleSelectRestraintsCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.Restraints);
        }

        private bool CanExecuteSelectRestraintsCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.Restraints);
        }

        private void HandleSelectPointLoadsCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.PointLoads);
        }

        private bool CanExecuteSelectPointLoadsCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.PointLoads);
        }

        private void HandleSelectLineLoadsCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.LineLoads);
        }

        private bool CanExecuteSelectLineLoadsCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.LineLoads);
        }

        private void HandleSelectPressuresCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.Pressures);
        }

        private bool CanExecuteSelectPressuresCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.Pressures);
        }

        private void HandleSelectAreaLoadsCommand(object? _)
        {
            SwitchSelectScope(ProjectSettings.AreaLoads);
        }

        private bool CanExecuteSelectAreaLoadsCommand(object? _)
        {
            return CanSwitchSelectScope(ProjectSettings.AreaLoads);
        }

        /// <summary>
        /// Undock makes the grid tool float and Dock docks it again. Each is enabled by the grid
        /// scope's own check for that target state.
        /// </summary>
        private void HandleUndockGridCommand(object? _)
        {
            SwitchGridToolDockingState(FloatingToolDockingState.Floating);
        }

        private bool CanExecuteUndockGridCommand(object? _)
        {
            return CanSwitchGridToolDockingState(FloatingToolDockingState.Floating);
        }

        private void HandleDockGridCommand(object? _)
        {
            SwitchGridToolDockingState(FloatingToolDockingState.Docked);
        }

        private bool CanExecuteDockGridCommand(object? _)
        {
            return CanSwitchGridToolDockingState(FloatingToolDockingState.Docked);
        }

        #endregion

        #region Undo/Redo commands

        /// <summary>
        /// Requires an enabled undo manager with something to redo and a closed backstage. The undo
        /// check mirrors this with CanUndo.
        /// </summary>
        private bool CanExecuteRedoCommand(object? _)
        {
            return UndoManager.IsEnabled && UndoManager.CanRedo && !Services.GuiController.IsBackstageOpen;
        }

        private bool CanExecuteUndoCommand(object? _)
        {
            return UndoManager.IsEnabled && UndoManager.CanUndo && !Services.GuiController.IsBackstageOpen;
        }

        /// <summary>
        /// After taking the lock, CanExecute is invalidated and evaluated again because state may
        /// have changed since the button was enabled. SaveModel commits edits before the manager
        /// restores a snapshot through RestoreState. The early return inside try still releases the
        /// lock through finally.
        /// </summary>
        private void HandleRedoCommand(object? arg)
        {
            if (_nonBlockingLoadLock.TryAcquire())
            {
                try
                {
                    Services.Commands.Redo.InvalidateCanExecute();

                    if (!Services.Commands.Redo.CanExecute(arg)) return;

                    SaveModel();
                    Services.UndoManager.Redo();
                }
                catch (Exception e)
                {
                    Services.ErrorsHandler.HandleUnexpectedException(
                        Strings.StringAnErrorOccurredWhileExecutingRedo.UnderlineHotKeys(),
                        e,
                        Strings.StringUndoManager);
                }
                finally
                {
                    _nonBlockingLoadLock.Release();
                }
            }
        }

        /// <summary>
        /// Same lock, recheck and commit sequence as redo. Errors are reported under the undo
        /// manager source instead of escaping the command.
        /// </summary>
        private void HandleUndoCommand(object? arg)
        {
            if (_nonBlockingLoadLock.TryAcquire())
            {
                try
                {
                    Services.Commands.Undo.InvalidateCanExecute();

                    if (!Services.Commands.Undo.CanExecute(arg)) return;

                    SaveModel();
                    Services.UndoManager.Undo(UndoManagerFlags.EnableRedo);
                }
                catch (Exception e)
                {
                    Services.ErrorsHandler.HandleUnexpectedException(
                        Strings.StringAnErrorOccurredWhileExecutingUndo.UnderlineHotKeys(),
                        e,
                        Strings.StringUndoManager);
                }
                finally
                {
                    _nonBlockingLoadLock.Release();
                }
            }
        }

        #endregion Undo/Redo commands

        #endregion Editor context menu commands

        #endregion Command initialization

        #region Private methods

        #region Project Changes Notifications

        /// <summary>
        /// Undo manager state changes only need command enablement refreshed.
        /// </summary>
        private void OnUndoManagerPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnViewReady();
        }
        private void OnUndoStackChanged(object? sender, ActionsStackChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }
        
        #endregion

        #region General

        private void OnProjectContextPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnGuiStateChanged();
        }

        /// <summary>
        /// Requeries commands on any controller change, and stops the startup animation when the
        /// controller's IsLoading property changes.
        /// </summary>
        private void OnGuiStateChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnViewReady();

            if (e.PropertyName == nameof(Services.GuiController.IsLoading))
            {
                View.StopInitAnimation();
            }
        }

        private void OnProjectChangesTrackerPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnGuiStateChanged();
        }

        /// <summary>
        /// Ignored while any modal window or message box is open. Only file drops are handled, and
        /// a drop that passes validation loads its single file.
        /// </summary>
        private void OnViewDropOccured(object? sender, DragEventArgs e)
        {
            if (CheckMessageBoxIsOpen()) return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (fileNames != null && ValidateDragDropFileNames(fileNames))
                {
                    _inputStorageManager.LoadFile(fileNames[0], true);
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the field before closing, so an event raised while the loader closes finds
        /// nothing left to close.
        /// </summary>
        private void OnLoaderWindowClosed(object? sender, EventArgs e)
        {
            var loaderWindow = _loaderWindow;
            _loaderWindow = null;
            loaderWindow?.Close();
        }

        private void OnViewKeyDown(object? sender, KeyEventArgs e)
        {
            // Escape closes the backstage only while it is open and this window is active.
            if(e.Key == Key.Escape && Services.GuiController.IsBackstageOpen && View.IsActive){

                Services.GuiController.IsBackstageOpen = false;
            }
        }

        private void OnEditorLeftPanelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The left column follows whether the panel currently has visible content.
            View.UpdateLeftColumn(EditorLeftPanel.IsContentVisible);
        }

        private void OnProjectLoadedOnMessageBus(object? sender, ViewEvents.ModelChangedEventArgs e)
        {
            // Events without a model are ignored. The event's IsNewProject flag becomes
            // forceReload, and no undo flags are passed.
            if (e.Model is null) return;

            OnProjectLoaded(new WallModel(e.Model), e.IsInternalChange, e.IsNewProject, UndoManagerFlags.None);
        }

        /// <summary>
        /// Closes the backstage, and maximizes the window only if the startup page was open, which
        /// is read before it is cleared.
        /// </summary>
        private void OnProjectLoading(object? sender, EventArgs e)
        {
            Services.GuiController.IsBackstageOpen = false;
            Services.GuiController.CloseBackstage();

            var isStartupPageOpen = Services.GuiController.IsStartupPageOpen;
            Services.GuiController.IsStartupPageOpen = false;

            if (isStartupPageOpen)
            {
                View.WindowState = WindowState.Maximized;
            }
        }

        private void OnWindowClosing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the application is not already exiting, closing is cancelled unless the
            // controller confirms that changes can be discarded. A null answer counts as no.
            if (!Services.SystemCommands.IsExiting) e.Cancel = !_inputStorageManager.CanDiscardChanges().GetValueOrDefault();
        
            if (e.Cancel == false)
            {
                // The flag is set before shutdown so the docking close events that follow are
                // ignored.
                _isLastChangeFromSelfNotification = true;
                Services.SystemCommands.CloseApplication(0);
            }
        }

        private void OnWindowActivated(object? sender, EventArgs e)
        {
            // The first activation after the loader was set closes it.
            _loaderWindow?.Close();
            _loaderWindow = null;
        }

        private void OnDockingStateChanding(object? sender, Telerik.Windows.Controls.Docking.StateChangeEventArgs e)
        {
            // Each pane closed through docking is reported to the viewport service, except during
            // shutdown.
            if (_isLastChangeFromSelfNotification) return;
            foreach (var pane in e.Panes)
            {
                Services.Viewports.OnViewportDocking(pane);
            }
        }

        #endregion

        #region Common command methods

        /// <summary>
        /// Wraps a handler in a CommandBinding on the view. A null canExecute leaves the command
        /// always enabled.
        /// </summary>
        private void RegisterGlobalCommand(ICommand command, Action<object?> handleCommand,
            Func<object?, bool>? canExecute = null)
        {
            var commandBinding = new CommandBinding(command, 
                (_, args) => handleCommand(args.Parameter),
                (_, args) => args.CanExecute = canExecute == null || canExecute(args.Parameter));
            View.RegisterGlobalCommand(commandBinding);
        }

        /// <summary>
        /// Enable/disable Ribbon buttons when windows are opened.
        /// </summary>
        private bool CheckMessageBoxIsOpen()
        {
            // True when a modal window or a message box is open.
            return WindowHelper.IsAnyModalWindowOpen() || DialogService.IsAnyMessageBoxOpen;
        }

        /// <summary>
        /// Rejects drops of more than one file. The extension is taken without its dot and compared
        /// case-insensitively with the current and the old data file extensions, so an upper-case
        /// extension still passes.
        /// </summary>
        private bool ValidateDragDropFileNames(string[] fileNames)
        {
            if (fileNames.Length > 1)
            {
                DialogService.Show(DialogService.ActiveWindow,"Multiple file drop unsupported.", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            var fileExtension = Path.GetExtension(fileNames[0]).TrimStart('.');
            if (!string.Equals(fileExtension, FileExtensionInfo.FileExtensionDataFile, StringComparison.OrdinalIgnoreCase) 
                && !string.Equals(fileExtension, FileExtensionInfo.FileExtensionDataFileOld, StringComparison.OrdinalIgnoreCase))
            {
                DialogService.Show(DialogService.ActiveWindow,"Unsupported file format.", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raises the changing and changed notifications only when the value actually changes.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading != value)
                {
                    RaisePropertyChanging(nameof(IsLoading));
                    _isLoading = value;
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        /// <summary>
        /// Each snapshot holds the whole model converted to its storage form.
        /// </summary>
        public IMemento SaveState()
        {
            var saveModel = Project.Model.ToStorageModel();
            var memento = new WallModelMemento(saveModel);
            
            return memento;

        }

        /// <summary>
        /// Mementos of any other type are ignored. The snapshot is rebuilt into a WallModel and
        /// loaded as an internal change without forceReload, so ApplyModel keeps scope settings,
        /// solver state and undo history.
        /// </summary>
        public void RestoreState(IMemento memento, UndoManagerFlags flags)
        {
            if (memento is not WallModelMemento castMemento) return;

            var model = new WallModel(castMemento.Model);

            var isInternalChange = true;
            OnProjectLoaded(model, isInternalChange, false, flags);
        }

        #endregion

        #region Project change notification

        private void PrepareNewModelsForContexts()
        {
            // Renderers are reset before the context receives the new model.
            Services.Renderer.ResetAll();
        }

        /// <summary>
        /// The completed callback runs in finally, so follow-up work happens even if ApplyModel
        /// throws or returns early. When deferred, both the apply and the callback run later on the
        /// application thread.
        /// </summary>
        private void QueueApplyModel(
            WallModel newModel,
            Dictionary<IModelEditorViewport, string> viewPortFilterLoadCases,
            bool isInternalChange,
            bool forceReload,
            bool deferred,
            UndoManagerFlags undoFlags,
            Action? completed)
        {
            void ApplyAndComplete()
            {
                try
                {
                    ApplyModel(newModel, viewPortFilterLoadCases, isInternalChange, forceReload, undoFlags);
                }
                finally
                {
                    completed?.Invoke();
                }
            }

            if (deferred)
            {
                LayoutHelper.BeginInvokeOnApplicationThread(ApplyAndComplete);
                return;
            }

            ApplyAndComplete();
        }
        
        /// <summary>
        /// Runs with analytical change detection disabled. It replaces the model, reloads
        /// definitions and assignments, rounds coordinates, resets geometry, refreshes caches and
        /// drafting settings, resets viewport load-case filters and, for fresh loads, resets scope,
        /// solver, undo and reporter state.
        /// </summary>
        private void ApplyModel(
            WallModel newModel,
            Dictionary<IModelEditorViewport, string> viewPortFilterLoadCases,
            bool isInternalChange,
            bool forceReload,
            UndoManagerFlags undoFlags)
        {
            using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
            {
                PrepareNewModelsForContexts();

                // If the context refuses the model, nothing else is applied and the loading flags
                // stay as they were.
                if (!Services.ProjectContext.TryReplaceModel(newModel, isInternalChange))
                    return;

                Services.DefaultDefinitions.LoadWallModel(Project.Model);

                Services.ProjectContext.TemporaryAssignments.ApplyAssignments(Project.Model, true);
                
                WallModelHelper.RoundAllCoordinates(Project);

                WallModelHelper.ResetGeometryState(Services.ProjectContext.Model, Services.Renderer);

                Services.SnappingCache.UpdateFromModelArgs(Project);

                var newDraftingSettings = Project.Model;

                // Immediate undo steps keep the collected screenshots and skip the outdated-state
                // refresh.
                if (!undoFlags.HasFlag(UndoManagerFlags.ImmediateUndo))
                {
                    _reporterDataProvider.Screenshots.Clear();
                    Services.AnalyticalModelCalculator.RefreshOutdatedState();
                }

                Services.GuiController.StatusBar.ClearCoordinates();

                // Per-project drafting settings stored in the model replace the current grid,
                // dynamic input, snapping and status bar settings.
                Services.SettingsManager.DrawingGrid = newDraftingSettings.DraftingSettings.DrawingGridSettings;
                Services.SettingsManager.DynamicInput = newDraftingSettings.DraftingSettings.DynamicInputSettings;
                Services.SettingsManager.SnappingSettings = newDraftingSettings.DraftingSettings.SnappingSettings;
                Services.SettingsManager.StatusBar = newDraftingSettings.DraftingSettings.StatusBarSettings;

                Services.MouseAndKeyboard.ClearCache();

                // Refresh element for selection since old one might have been removed in other editors
                Services.SnappingCache.UpdateFromModelArgs(Project);

                // On internal changes an active grid-lines editor is re-activated so its view
                // model picks up the new model.
                if (isInternalChange)
                {
                    if (_editorScopesManager.ActiveScope?.PanelViewModel is GridLinesEditorViewModels.GridLinesEditorMainViewModel gridScopeViewModel)
                    {
                        gridScopeViewModel.OnActivated();
                    }
                }
        
                // Apply options to fresh model forcefully
                var activeLoadCase = newModel.LoadCaseDefinitions.FirstOrDefault();
                // A fresh load filters every viewport to the first load case. An internal change
                // restores each viewport's recorded filter, or the first case when none was
                // recorded. The active viewport is then limited to a case that exists in the new
                // model: with LC3 recorded and only LC1 and LC2 left, it falls back to LC1.
                foreach (var modelEditorViewport in Services.Viewports.Viewports.OfType<IModelEditorViewport>())
                {
                    var filterLoadCase = !isInternalChange
                                             ? activeLoadCase?.Case
                                             : viewPortFilterLoadCases.GetValue(modelEditorViewport) ?? activeLoadCase?.Case;
                
                    modelEditorViewport.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter = filterLoadCase;

                    var selectedLoadCase = newModel.LoadCaseDefinitions.FirstOrDefault(x => x.Case == filterLoadCase) ??
                                           newModel.LoadCaseDefinitions.FirstOrDefault();

                    if (modelEditorViewport.IsActive)
                    {
                        modelEditorViewport.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter = selectedLoadCase?.Case;
                    }
                }

                // The loads service is activated only now that the new model is in place.
                _loadsService.Activate();
                
                foreach (var modelEditorViewport in Services.Viewports.Viewports.OfType<IModelEditorViewport>())
                {
                    modelEditorViewport.EditorContext.Selection.State.UpdateSelection();

                    // Fresh loads reset any editor still in an action mode, while internal changes
                    // keep the user's current action.
                    if (isInternalChange || modelEditorViewport.Editor.ActionMode == devDept.Eyeshot.actionType.None) continue;
                    modelEditorViewport.Editor.ResetActionMode();
                }

                Services.Viewports.RefreshActiveViewports();
                Services.GuiController.StatusBar.UpdateCoordinates(null);

                Services.RenderingContext.Geometry.Refresh();

                // Fresh loads and forced reloads reset each viewport's scope settings, mark
                // analysis outdated, clear undo history and reporter state, then try to read
                // results already stored next to the file.
                if (!isInternalChange || forceReload)
                {
                    foreach (var viewport in Services.Viewports.Viewports)
                    {
                        viewport.ScopeSettings.ResetToDefault();
                    }

                    Services.AnalyticalModelCalculator.MarkOutdated();

                    _solverResultsService.StartSolver();

                    UndoManager.Clear();
                    _solverResultsService.StartSolver();
                    _reporterDataProvider.Screenshots.Clear();
                    _reporterRunner.ResetReporter();

                    LoadExistingAnalysisResults();
                }

                // Title refresh and clearing of both loading flags come last, after every viewport
                // is updated.
                OnGuiStateChanged();
                IsLoading = false;
                Services.GuiController.IsLoading = false;
            }
        }

        /// <summary>
        /// Runs only when the loaded file exists on disk and its results directory exists. Results
        /// are applied and the state set to Solved only when the solver reports the model solved.
        /// Any exception restarts the solver and is logged as a warning, not shown to the user.
        /// </summary>
        private void LoadExistingAnalysisResults()
        {
            try
            {
                var path = Project.CurrentlyLoadedFilePath;
                if (string.IsNullOrWhiteSpace(path) || !FileSystem.FileExists(path)) return;

                var analysisModelDirectory = SolverExecutor.GetResultsDirectory(path);
                if (!FileSystem.DirectoryExists(analysisModelDirectory)) return;

                var solverExecutor = new SolverExecutor(null, TokenCancellationSignal.None, FileSystem);
                var solvedAnalyticalModel = solverExecutor.ExecuteSolver(Project.Model.ToStorageModel(), analysisModelDirectory);
                
                if (solvedAnalyticalModel?.IsSolved == true)
                {
                    _solverResultsService.SetResults(solvedAnalyticalModel);
                    _solverResultsService.State = SolverState.Solved;
                    _analyticalModelCalculator.AnalyticalModel = solvedAnalyticalModel.OriginalAnalyticalModel;
                }
            }
            catch (Exception e)
            {
                _solverResultsService.StartSolver();
                Logger.Log(LoggingLevel.Warning, () => "Failed to read existing results".UnderlineHotKeys(), e);
            }
        }

        /// <summary>
        /// Starts the chain of queued redraw passes defined at the end of the class.
        /// </summary>
        private void ScheduleRendererRefreshes()
        {
            BeginRefresh(RedrawFirstPass);
        }

        /// <summary>
        /// Waits for renderer initializers first, then records each model editor viewport's
        /// non-empty load-case filter so ApplyModel can restore it. IsChangingModelExtended stays
        /// true until ApplyUnitChange or ActivateScopeAndRefresh clears it.
        /// </summary>
        private void OnProjectLoaded(WallModel newModel,
            bool isInternalChange,
            bool forceReload,
            UndoManagerFlags undoFlags)
        {
            EyeshotInitializer.Instance.WaitForInitializers();

            var viewPortFilterLoadCases = Services.Viewports.Viewports
                .OfType<IModelEditorViewport>()
                .OrderByDescending(x => x.IsActive)
                .Where(x => !string.IsNullOrWhiteSpace(x.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter))
                .ToDictionary(x => x, x => x.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter);

            Services.ProjectContext.IsChangingModelExtended = true;

            var needsNewViewports = false;

            if (isInternalChange)
            {
                // Internal changes rebuild viewports only when there are none or the first is a
                // FixedViewport. Rebuilt viewports make the apply deferred.
                if (Services.Viewports.Viewports.Count <= 0 || Services.Viewports.Viewports.FirstOrDefault() is FixedViewport)
                {
                    Services.Viewports.ResetViewports();
                    needsNewViewports = true;
                }

                // Read from the outgoing model before replacement, so ApplyUnitChange can convert
                // from the previous length unit.
                var lengthUnit = Services.ProjectContext.Model.Units.DimensionStructure;
                QueueApplyModel(newModel, viewPortFilterLoadCases, true, forceReload, needsNewViewports, undoFlags,
                    () => ApplyUnitChange(newModel, lengthUnit));
                return;
            }

            // A fresh load keeps the layout only when there is exactly one viewport, it is not a
            // FixedViewport and its pane is not floating.
            if (Services.Viewports.Viewports.Count != 1 ||
                Services.Viewports.Viewports.FirstOrDefault() is FixedViewport ||
                Services.Viewports.ActiveViewport.Host.Pane.IsFloating)
            {
                Services.Viewports.ResetViewports();
                needsNewViewports = true;
            }

            // Scopes are disposed before the model changes and activated again in
            // ActivateScopeAndRefresh.
            _editorScopesManager.DisposeScopes();
            QueueApplyModel(newModel, viewPortFilterLoadCases, false, forceReload, needsNewViewports, undoFlags,
                () => ActivateScopeAndRefresh(newModel, needsNewViewports));
        }

        /// <summary>
        /// Dynamic input is turned off on the editors that had it enabled, and those editors are
        /// remembered while renderers are rebuilt. When the length conversion succeeds, restraints
        /// and point loads are rendered again. Only the remembered editors are re-enabled, after
        /// the queued refresh.
        /// </summary>
        private void ApplyUnitChange(WallModel model, LengthUnit lengthUnit)
        {
            Services.ProjectContext.IsChangingModelExtended = false;

            var disabledViewports = SetActiveViewportsDynamicInputState(
                Services.Viewports.Viewports.OfType<IModelEditorViewport>(), false);

            Services.Renderer.PrepareAllRenderers();
            ((ViewportRenderer)Services.Renderer).RenderView(true, false, true);
            Services.Renderer.DynamicDimensionsRenderer.Update();

            if (_unitsChangeHelper.TryConvertLength(model.ModelInfo.UnitSystem, model.Units, lengthUnit))
            {
                Services.Renderer.RestraintsRenderer.Render();
                Services.Renderer.PointLoadsRenderer.Render();
            }

            BeginRefresh(() => SetActiveViewportsDynamicInputState(disabledViewports, true));
            HandleProjectLoaded();
        }

        /// <summary>
        /// Activates the default project scope and returns every viewport to Regular display mode,
        /// which lifts the Overlay block on report and print. Render options are reset before
        /// finishing, deferred when viewports were rebuilt.
        /// </summary>
        private void ActivateScopeAndRefresh(WallModel newModel, bool needsNewViewports)
        {
            _editorScopesManager.ActivateScope(ProjectScopeActivationParameters.Default);
            Services.Viewports.Viewports.ForEach(x => x.Host.DisplayMode = ViewportDisplayMode.Regular);

            UpdateSettingsWindow(newModel);

            Services.ProjectContext.IsChangingModelExtended = false;
            RunNowOrDeferred(needsNewViewports, () => FinishNewProject(needsNewViewports));
        }

        /// <summary>
        /// Renderers are synced only when the existing viewports were kept.
        /// </summary>
        private void FinishNewProject(bool needsNewViewports)
        {
            Services.Renderer.PrepareAllRenderers();
            Services.Viewports.ActiveEditor?.Editor.InitializeBeforeNewProjectLoad();

            if (!needsNewViewports)
            {
                Services.Renderer.SyncAll();
            }

            ((ViewportRenderer)Services.Renderer).RenderView(true, false, true);
            Services.Renderer.DynamicDimensionsRenderer.Update();

            ScheduleRendererRefreshes();
            HandleProjectLoaded();
        }

        /// <summary>
        /// Runs the action at once, or queues it on the application thread when deferred is true.
        /// </summary>
        private void RunNowOrDeferred(bool deferred, Action action)
        {
            if (deferred)
            {
                LayoutHelper.BeginInvokeOnApplicationThread(action);
                return;
            }

            action();
        }

        #region Settings

        private void UpdateSettingsWindow(WallModel inputData)
        {
            // Does nothing without an active editor context.
            if (Services.Viewports.ActiveEditor?.EditorContext == null) return;

            var renderOptions = new WallRenderOptions();

            var prevRenderOptions = Services.Viewports.ActiveEditor.EditorContext.RenderOptions;
            // Copies a fresh WallRenderOptions onto the active editor's options, which resets them
            // to defaults in place. The filter is then set to the new model's first load case, or
            // null when it has none.
            renderOptions.CopyValuesTo(prevRenderOptions);
            
            var testNewLoadCase = inputData.LoadCaseDefinitions.FirstOrDefault();
            prevRenderOptions.NodesLoadCasePointLoadColorFilter = testNewLoadCase?.Case;
        }

        #endregion

        #region Window closing

        /// <summary>
        /// Commits or cancels any in-progress edit, then applies pending definition changes to the
        /// project. Save, New, Open, undo, redo and the reporter commands call it first.
        /// </summary>
        private void SaveModel()
        {
            Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
            WallModelHelper.ApplyDefinitionChanges(Project);
        }

        #endregion

        #region Called when project is loaded

        private void HandleProjectLoaded()
        {
        }

        /// <summary>
        /// Queues a full renderer refresh and a command requery on the application thread, then
        /// runs the callback on that same turn.
        /// </summary>
        private void BeginRefresh(Action? callback)
        {
            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                Services.Renderer.RefreshAll();
                OnViewReady();
                callback?.Invoke();
            });
        }

        /// <summary>
        /// With false, disables dynamic input on each editor that has it enabled, clears its draw
        /// location and returns those editors. With true, enables every editor passed in and
        /// returns an empty list. Passing the list from a false call to a true call restores only
        /// the editors that were switched off.
        /// </summary>
        private List<IModelEditorViewport> SetActiveViewportsDynamicInputState(
            IEnumerable<IModelEditorViewport> viewportsWithEditors, bool viewportsSwitched)
        {
            var cache = new List<IModelEditorViewport>();

            foreach (var viewportWithEditor in viewportsWithEditors)
            {
                if (!viewportsSwitched)
                {
                    if (!viewportWithEditor.Editor.DynamicInput.Config.Enabled) continue;

                    viewportWithEditor.Editor.DynamicInput.DrawLocation = null;
                    viewportWithEditor.Editor.DynamicInput.Config.Enabled = false;

                    cache.Add(viewportWithEditor);
                    continue;
                }

                viewportWithEditor.Editor.DynamicInput.Config.Enabled = true;
            }

            return cache;
        }

        /// <summary>
        /// One redraw of all renderers.
        /// </summary>
        private void RedrawRenderer()
        {
            Services.Renderer.DrawAll();
        }

        /// <summary>
        /// Together with the next passes, the chain gives four refresh-and-redraw rounds, each on
        /// its own queued turn of the application thread.
        /// </summary>
        private void RedrawFirstPass()
        {
            RedrawRenderer();
            BeginRefresh(RedrawSecondPass);
        }

        private void RedrawSecondPass()
        {
            RedrawRenderer();
            BeginRefresh(RedrawThirdPass);
        }

        private void RedrawThirdPass()
        {
            RedrawRenderer();
            BeginRefresh(RedrawRenderer);
        }

        #endregion

        #endregion

        #endregion
    }
}
