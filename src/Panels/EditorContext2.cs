using System;
using App.Diagrams;
using CustomEntities;
using Data.Validation;
using EditorSupport;
using LoadCaseSelection;
using EditorServices;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.SystemCommands;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.Services;
using ViewportState;
using WallTools;
using WallValidation;

namespace Panels
{
    /// <summary>
    ///     General context of the application. It contains mainly shared service instances,
    ///     such as the project context that is used to manage the current project.
    /// </summary>
    internal class EditorContext2 : NotifyPropertyChangedObjectBase, IServiceContainer
    {
        #region Dependencies

        /// <summary>
        /// These members cannot be null after construction, because the constructor throws
        /// ArgumentNullException for each of them; the four fields from the left panel checker
        /// onward are not checked and may be null.
        /// </summary>
        private readonly ViewportManager _viewports;
        private readonly IIntersectionCollections _snappingCache;
        private readonly IValidatorSet _validators;
        private readonly StorageModelConverter _storageModelConverter;
        private readonly IGeometryHolder _renderingContext;
        private readonly IMouseAndKeyboardService _mouseAndKeyboard;
        private readonly EditorService _editor;
        private readonly IOutdatableAnalysis _analyticalModelCalculator;
        private readonly IDefinitionFactory _defaultDefinitions;
        private readonly IAnalyticalScopeGuard _undoManagerScopeService;

        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;
        private readonly IFileSystemService _fileSystemService;
        private readonly IUndoManager _undoManager;
        private readonly IErrorsHandlingService _errorsHandler;
        private readonly ICommandFactory _commandFactory;
        private readonly IMainCommands _commands;
        private readonly ISystemCommandsProvider _systemCommands;
        private readonly IApplicationInfoProvider _applicationInfo;
        private readonly INotificationService _notificationService;
        private readonly ILayoutService _layoutService;
        private readonly IMainWindowViewModel _guiController;
        private readonly IWallEditorEvents _messageBus;
        private readonly ISettingsManager _settingsManager;
        private readonly IWallProjectContext _projectContext;
        private readonly IWindowProvider _windowLocator;
        private readonly ILeftPanelErrorChecker _leftPanelErrorsChecker;
        private readonly IBoundsValidator _extentsValidation;
        private readonly ToolsContext _toolsContext;
        private readonly LoadsContext2 _loadsContext;

        public EditorContext2(ILogger logger, IDialogService dialogService, IFileSystemService fileSystemService,
            IUndoManager undoManager, IErrorsHandlingService errorsHandler, ICommandFactory commandFactory,
            IMainCommands commandsManager,
            ISystemCommandsProvider systemCommandsProvider, IApplicationInfoProvider applicationInfo,
            INotificationService notificationService, ILayoutService layoutService, IMainWindowViewModel guiController,
            IWallEditorEvents messageBus, ISettingsManager settingsManager, IWallProjectContext projectContext,
            IWindowProvider windowLocator, ViewportManager viewports, IIntersectionCollections snappingCache,
            IValidatorSet validators, StorageModelConverter converter, IGeometryHolder renderingContext,
            IMouseAndKeyboardService mouseAndKeyboard, EditorService editorService, 
            IOutdatableAnalysis analyticalModelCalculator, IDefinitionFactory defaultDefinitions,
            IAnalyticalScopeGuard undoManagerScopeService, ILeftPanelErrorChecker leftPanelErrorsChecker, 
            IBoundsValidator wallExtentsValidation, ToolsContext toolsContext, LoadsContext2 loadsContext)
        {
            // Null checks run in a fixed order, so when several arguments are missing the
            // exception names the first one checked here, not the first one in the parameter list.
            _viewports = viewports ?? throw new ArgumentNullException(nameof(viewports));
            _snappingCache = snappingCache ?? throw new ArgumentNullException(nameof(snappingCache));
            _validators = validators ?? throw new ArgumentNullException(nameof(validators));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _fileSystemService = fileSystemService ?? throw new ArgumentNullException(nameof(fileSystemService));
            _undoManager = undoManager ?? throw new ArgumentNullException(nameof(undoManager));
            _errorsHandler = errorsHandler ?? throw new ArgumentNullException(nameof(errorsHandler));
            _commandFactory = commandFactory ?? throw new ArgumentNullException(nameof(commandFactory));
            _commands = commandsManager ?? throw new ArgumentNullException(nameof(commandsManager));
            _systemCommands = systemCommandsProvider ?? throw new ArgumentNullException(nameof(systemCommandsProvider));
            _applicationInfo = applicationInfo ?? throw new ArgumentNullException(nameof(applicationInfo));
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _layoutService = layoutService ?? throw new ArgumentNullException(nameof(layoutService));
            _guiController = guiController ?? throw new ArgumentNullException(nameof(guiController));
            _messageBus = messageBus ?? throw new ArgumentNullException(nameof(messageBus));
            _settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));
            _projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            _windowLocator = windowLocator ?? throw new ArgumentNullException(nameof(windowLocator));
            _storageModelConverter = converter ?? throw new ArgumentNullException(nameof(converter));
            _renderingContext = renderingContext ?? throw new ArgumentNullException(nameof(renderingContext));
            _mouseAndKeyboard = mouseAndKeyboard ?? throw new ArgumentNullException(nameof(mouseAndKeyboard));
            _editor = editorService ?? throw new ArgumentNullException(nameof(editorService));
            _analyticalModelCalculator = analyticalModelCalculator ?? throw new ArgumentNullException(nameof(analyticalModelCalculator));
            _defaultDefinitions = defaultDefinitions ?? throw new ArgumentNullException(nameof(defaultDefinitions));
            _undoManagerScopeService = undoManagerScopeService ?? throw new ArgumentNullException(nameof(undoManagerScopeService));
            // These last four dependencies are stored without a null check, so their properties
            // can return null and callers must allow for that.
            _leftPanelErrorsChecker = leftPanelErrorsChecker;
            _extentsValidation = wallExtentsValidation;
            _toolsContext = toolsContext;
            _loadsContext = loadsContext;
        }

        /// <summary>
        ///     Provides access to the viewports managements.
        ///     Viewports Manager controls rendering and manipulation of the 3D wall geometry.
        /// </summary>
        public ViewportManager Viewports
        {
            get { return _viewports; }
        }

        /// <summary>
        /// Returns the same shared instance that was injected; every consumer of this context sees
        /// one snapshot cache rather than a copy.
        /// </summary>
        public IIntersectionCollections SnappingCache
        {
            get { return _snappingCache; }
        }

        /// <summary>
        /// The validator set handed in at construction; it is never replaced, so validators
        /// registered on it remain visible to every panel.
        /// </summary>
        public IValidatorSet Validators
        {
            get { return _validators; }
        }

        /// <summary>
        ///     Provides methods for converting wall objects between 
        ///     the application layer model and storage model.
        /// </summary>
        public StorageModelConverter StorageModelConverter
        {
            get { return _storageModelConverter; }
        }

        /// <summary>
        ///     Provides access to the rendering context.
        /// </summary>
        public IGeometryHolder RenderingContext
        {
            get { return _renderingContext; }
        }

        public IMouseAndKeyboardService MouseAndKeyboard
        {
            get { return _mouseAndKeyboard; }
        }

        /// <summary>
        /// Exposed as the concrete EditorService type rather than an interface, so consumers depend
        /// on that class directly.
        /// </summary>
        public EditorService Editor
        {
            get { return _editor; }
        }

        public IOutdatableAnalysis AnalyticalModelCalculator
        {
            get { return _analyticalModelCalculator; }
        }

        public IDefinitionFactory DefaultDefinitions
        {
            get { return _defaultDefinitions; }
        }

        /// <summary>
        /// The scope guard injected as undoManagerScopeService; its name comes from the constructor
        /// parameter, not from any link to UndoManager shown here.
        /// </summary>
        public IAnalyticalScopeGuard UndoManagerScopeService
        {
            get { return _undoManagerScopeService; }
        }

        /// <summary>
        ///     Gets the storage for the application's logging.
        /// </summary>
        public ILogger Logger
        {
            get { return _logger; }
        }

        /// <summary>
        ///     Gets the service that is used to show dialogs and implements the classic
        ///     MVVM dialog views and windows.
        /// </summary>
        public IDialogService DialogService
        {
            get { return _dialogService; }
        }

        /// <summary>
        ///     Gets the service that is used to provider the application with file system services.
        /// </summary>
        public IFileSystemService FileSystemService
        {
            get { return _fileSystemService; }
        }

        /// <summary>
        ///     Gets the undo stack service that is used to implement the undo/redo
        ///     functionality in the application.
        /// </summary>
        public IUndoManager UndoManager
        {
            get { return _undoManager; }
        }

        /// <summary>
        ///     Service that is used for showing validation errors.
        /// </summary>
        public IErrorsHandlingService ErrorsHandler
        {
            get { return _errorsHandler; }
        }

        /// <summary>
        ///     Gets the factory for creating instances of critical commands.
        /// </summary>
        public ICommandFactory CommandFactory
        {
            get { return _commandFactory; }
        }

        /// <summary>
        /// The commands object passed in as commandsManager.
        /// </summary>
        public IMainCommands Commands
        {
            get { return _commands; }
        }

        /// <summary>
        ///     Provides access to commands shared by many applications.
        /// </summary>
        public ISystemCommandsProvider SystemCommands
        {
            get { return _systemCommands; }
        }

        /// <summary>
        ///     Provides access to application's info, such as product name and company name.
        /// </summary>
        public IApplicationInfoProvider ApplicationInfo
        {
            get { return _applicationInfo; }
        }

        /// <summary>
        ///     Gets the service that used for creating popup toast notifications at the right bottom corner
        ///     of the performing window.
        /// </summary>
        public INotificationService NotificationService
        {
            get { return _notificationService; }
        }

        /// <summary>
        ///     Provides uniform access to all the others WPF windows and views in the application.
        /// </summary>
        public ILayoutService LayoutService
        {
            get { return _layoutService; }
        }

        /// <summary>
        ///     Gets the view model of the main window of the application.
        /// </summary>
        public IMainWindowViewModel GuiController
        {
            get { return _guiController; }
        }

        /// <summary>
        ///     Provides access to the editor events of the wall project.
        /// </summary>
        public IWallEditorEvents MessageBus
        {
            get { return _messageBus; }
        }

        /// <summary>
        ///     Gets the service that manages application's settings.
        /// </summary>
        public ISettingsManager SettingsManager
        {
            get { return _settingsManager; }
        }

        /// <summary>
        ///     Gets the context of the actual project.
        /// </summary>
        public IWallProjectContext ProjectContext
        {
            get { return _projectContext; }
        }

        /// <summary>
        ///     Gets service that is used for finding windows.
        /// </summary>
        public IWindowProvider WindowLocator
        {
            get { return _windowLocator; }
        }

        /// <summary>
        ///     Provides uniform access to underlying 3D rendering transformations.
        /// </summary>
        public IRenderTarget Renderer
        {
            // Not a stored field: each read goes through Viewports, so it always reflects
            // whichever renderer the viewport manager currently holds.
            get { return Viewports.Renderer; }
        }

        /// <summary>
        /// May be null, because the constructor stores this dependency without a null check.
        /// </summary>
        public ILeftPanelErrorChecker LeftPanelErrorsChecker
        {
            get { return _leftPanelErrorsChecker; }
        }

        /// <summary>
        /// May be null; injected as wallExtentsValidation and stored without a null check.
        /// </summary>
        public IBoundsValidator ExtentsValidation
        {
            get { return _extentsValidation; }
        }

        /// <summary>
        /// May be null; stored without a null check.
        /// </summary>
        public ToolsContext ToolsContext
        {
            get { return _toolsContext; }
        }

        /// <summary>
        /// May be null; stored without a null check.
        /// </summary>
        public LoadsContext2 LoadsContext
        {
            get { return _loadsContext; }
        }

        #endregion
    }
}
