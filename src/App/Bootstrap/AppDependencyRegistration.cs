/*
 * Registers the wall editor's services, views, view models, validators and tools with the
 * dependency resolver it inherits, then passes the resolved application context to the license
 * activator. RegisterAll is the single entry point and runs the group methods in a fixed order.
 * Each group pairs a contract type with an implementation type through SetActivationMode, or a
 * view contract with a view through SetViewFor, with a few direct instance registrations and one
 * lazy factory mixed in. RegisterServices is the only group that builds objects eagerly: the
 * settings provider, the settings manager, the undo manager and the reporter settings. The
 * command-line flag from the constructor is the only state held between construction and
 * registration, and it ends up on the settings manager's runtime settings.
 */
using System;
using App.AreaLoadEditing;
using App.Diagrams;
using App.GridLines;
using App.LoadsEditor;
using App.NodeTools;
using App.Restraints.Editors;
using App.UnitDisplay;
using App.WallModelValidation;
using App.WallReports;
using WallInfrastructure;
using CommandlineSupport;
using ConcreteValidation;
using ContourViews;
using Data.Validation;
using DiagramKinds;
using DraftingSettingsViewModels;
using DraftingSettingsViews;
using EditorContracts;
using EditorSupport;
using Exceptions;
using ExecuteScopeBindings;
using GridLinesEditorViewModels;
using IconResources;
using ImportExportCommands;
using Interaction;
using LegacyImport;
using LinearAreaLoads;
using LinearLoadEditing;
using LoadEditorTools;
using Logging2;
using Logging;
using MainShell;
using ModelDisplayScopes;
using ModelDisplayToolbars;
using NodesEditing;
using Panels;
using PlateEditing;
using SlabTools;
using PointingTools;
using PointLoadContexts;
using LoadCaseSelection;
using ProjectScope;
using Prompts;
using ReportGeneration;
using Reporting.Fonts;
using RestraintTools;
using ResultsPanels;
using SelectScopeViewModels;
using EditorServices;
using Settings;
using SettingsViews;
using Shell;
using ShellContracts;
using ShellViews;
using StiffenerEditing;
using StiffenerTools;
using StorageAccess;
using TemplatesScope;
using TemplateViews;
using Toolbars;
using Gui.Input;
using UnitsSettingsViews;
using MeldaZa.Products.Wall.Model.Validation.Core;
using ValidatorLocation;
using ViewportState;
using Wall.Context;
using Wall.Editor.DisplayOptions;
using Wall.Editor.MoveTool;
using Wall.SettingsPanels;
using WallAnalysis.Presentation;
using WallDefinitions;
using WallEditing;
using WallImportExport;
using WallStorage;
using WallValidation;
using WallViews;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.SystemCommands;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Logger.Logging;
using MeldaZa.CoreAssets.Storage.File.Settings;
using MeldaZa.CoreAssets.Storage.Settings;
using MeldaZa.CoreAssets.Units.UnitSets;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall;
using MeldaZa.Products.Wall.CommandLine;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core.UI;
using MeldaZa.Products.Wall.Editor.Execute;
using MeldaZa.Products.Wall.Editor.Execute.SolverProcessingWindow;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Editor.Grid.Generator;
using MeldaZa.Products.Wall.Editor.Grid.Tools;
using MeldaZa.Products.Wall.Editor.Loads;
using MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad;
using MeldaZa.Products.Wall.Editor.Loads.LinearLoad;
using MeldaZa.Products.Wall.Editor.Loads.PointLoad;
using MeldaZa.Products.Wall.Editor.Loads.Tools;
using MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Editor.Plates.Tools;
using MeldaZa.Products.Wall.Editor.Project;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Editor.Results;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Editor.Results.Tools;
using MeldaZa.Products.Wall.Editor.Select;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Editor.Select.Tools.Select;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.Editor.Templates;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Reporting;
using MeldaZa.Products.Wall.StartPage;
using MeldaZa.Products.Wall.ViewModels;
using MeldaZa.Products.Wall.ViewModels.Definitions;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.ViewModels.Reporting;
using MeldaZa.Products.Wall.ViewModels.Settings;
using MeldaZa.Products.Wall.ViewModels.StatusBar;
using MeldaZa.Products.Wall.ViewModels.Templates;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Views;
using MeldaZa.Products.Wall.Views.Definitions;
using MeldaZa.Products.Wall.Views.LegacyImport;
using MeldaZa.Products.Wall.Views.Settings;
using MeldaZa.Products.Wall.Views.StatusBar;
using ModelDisplay = MeldaZa.Products.Wall.Editor.ModelDisplay;
using ValidationApi = MeldaZa.Products.Wall.Model.Validation.API;

namespace App.Bootstrap
{
    /// <summary>
    /// Construct it with the command-line flag and call RegisterAll before resolving anything. The
    /// group methods are private, so RegisterAll is the only way to run them from outside.
    /// </summary>
    internal sealed class AppDependencyRegistration : DependencyResolverBase
    {
        /// <summary>
        /// Joined onto the per-user settings directory in CreateSettingsProvider. The provider
        /// built from that path backs both the application settings and the reporter settings.
        /// </summary>
        private const string SettingsFileName = "settings.xml";
        /// <summary>
        /// Set only in the constructor. RegisterServices copies it to
        /// RuntimeSettings.IsCommandline, so code that resolves ISettingsManager can tell a
        /// command-line run from a GUI run.
        /// </summary>
        private readonly bool _isCommandline;


        public AppDependencyRegistration(bool runCommandline)
        {
            _isCommandline = runCommandline;
        }

        /// <summary>
        /// The final license call resolves ApplicationContext2, which only RegisterReporting maps,
        /// so that call must stay after every group. A second call to RegisterAll would build a new
        /// settings manager, undo manager and reporter settings and register them again.
        /// </summary>
        public void RegisterAll()
        {
            RegisterServices();
            RegisterShell();
            RegisterValidators();
            RegisterEditorScopes();
            RegisterPlateTools();
            RegisterSettingsPanelsAndLoads();
            RegisterRestraints();
            RegisterSettingsWindow();
            RegisterReporting();
            RegisterDraftingSettings();
            RegisterSelectTools();
            RegisterTemplates();
            // Runs after every group has registered, so ApplicationContext2 (mapped to
            // WallApplicationContext in RegisterReporting) and anything it depends on can be
            // built. Moving it earlier would resolve against an incomplete container.
            SoftwareActivatorProxy.Instance.FillLicenseData(Resolve<ApplicationContext2>());
        }

        /// <summary>
        /// Builds the shared objects first and registers them as instances, then maps the core
        /// service contracts to implementation types.
        /// </summary>
        private void RegisterServices()
        {
            // One provider instance backs both the settings manager and the reporter settings
            // below, so both use the same file. If the settings folder could not be prepared, this
            // is the NullSettingsProvider fallback.
            var settingsProvider = CreateSettingsProvider();

            // The same provider is passed as both of the last two arguments.
            var settingsManager = new WallSettingsManager(LogService.Instance,
                                                          settingsProvider,
                                                          settingsProvider);
            // Set right after construction and before the manager is registered, so the mode is in
            // place for anything that later resolves ISettingsManager.
            settingsManager.RuntimeSettings.IsCommandline = _isCommandline;

            // The lambdas capture the settings manager rather than a copy of the flag. Each call
            // therefore reads the current setting, and a later change is picked up without
            // registering again.
            EditorHardwareAccelerationHelper.TopViewport.IsHardwareAccelerationEnabledProvider = 
                () => settingsManager.EnableViewportHardwareAcceleration;
            EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabledProvider = 
                () => settingsManager.EnableBackgroundViewportHardwareAcceleration;

            // One undo manager is shared. The same instance goes on the static
            // UndoManagerProvider2 and is registered as IUndoManager, so code reaching it either
            // way works on one undo history.
            var undoManager = new DefaultUndoManager();

            UndoManagerProvider2.UndoManager = undoManager;

            // Built on the same provider as the settings manager.
            var settingsRepository = new ReporterUserSettings(LogService.Instance, settingsProvider, settingsProvider);
            // Initialized before it is registered as ReporterSettings2, so anything resolving that
            // type gets an already initialized object.
            settingsRepository.InitializeAllSettings();

            UnitSymbolProvider.Instance.NetStandard20Compat_BehaviourToMirrorCSharp9Change();

            SetActivationMode<InitialPathProvider, WallInitialPathProvider>();

            // These hand the resolver objects built above rather than types. ILogger here is the
            // LogService instance that also went into both settings objects.
            Register<IUndoManager>(undoManager);
            Register<ILogger>(LogService.Instance);
            Register<ISettingsManager>(settingsManager);
            Register<ReporterSettings2>(settingsRepository);
            // Templates are located from the relative folder name Templates. How that name is
            // resolved to a full path is left to TemplatePathResolver.
            Register<TemplateLocatorBase>(new TemplatePathResolver("Templates"));

            SetActivationMode<IWallStorageTransformer, WallUnitsApplier>();

            SetActivationMode<IFileSystemService, FileSystemService>();
            SetActivationMode<IDialogService, DialogService>();
            SetActivationMode<IApplicationInfoProvider, ApplicationInfoProvider>();
            SetActivationMode<ISystemCommandsProvider, SystemCommandsProvider>();
            SetActivationMode<INotificationService, NotificationService>();
            SetActivationMode<IErrorsHandlingService, ErrorsHandlingService>();
            SetActivationMode<ICommandFactory, DefaultCommandFactory>();
            SetActivationMode<ILayoutService, LayoutService>();
            SetActivationMode<ApplicationFacade, LocalizationProvider>();
            SetActivationMode<ILocalizationFacade, DefaultLocalization>();
            SetActivationMode<IStorageProvider, StorageProvider>();
            // This is the EditorSupport model factory. Templates later use WallStorageModelFactory
            // for their base model, which is a different type.
            SetActivationMode<IStorageModelFactory, EditorSupport.WallModelFactory>();
            SetActivationMode<IProjectController, ProjectController>();
            SetActivationMode<IScopesManager, EditorScopesManager>();
            SetActivationMode<IServiceContainer, Panels.EditorContext2>();
            SetActivationMode<IMainCommands, CommandsManager>();
            SetActivationMode<IShapeGeometryStore, GeometryRenderingContext>();
            SetActivationMode<IGeometryHolder, GeometryHolder>();
            SetActivationMode<EditorService, UndoableOperationRunner>();
            SetActivationMode<IWallEditorEvents, WallEditorEventHub>();
            SetActivationMode<ISolverController, ContoursCache>();
            SetActivationMode<IAnalyticalScopeGuard, DetectionScopeSettings>();
            SetActivationMode<IMainWindowViewModel, ApplicationGuiController>();
            SetActivationMode<IUnitSystemSettings, UnitSystemEditionContext>();
            SetActivationMode<IUnitConversionService, UnitsService>();
            SetActivationMode<IWallProjectContext, WallModelStore>();
            SetActivationMode<IChangeTracker, UndoChangeTracker>();
            SetActivationMode<IIntersectionCollections, SnappingProviderCache>();
            SetActivationMode<IDefinitionFactory, DefaultDefinitionsProvider>();
            SetActivationMode<IWindowProvider, WindowResolver>();
            SetActivationMode<IMouseAndKeyboardService, MouseAndKeyboardService>();
            SetActivationMode<IOutdatableAnalysis, OutdatedTracker>();
            // LoggerBase maps to NullLogSink, while ILogger above is the LogService instance.
            // These two contracts are separate registrations and do not share an implementation.
            SetActivationMode<LoggerBase, NullLogSink>();
            SetActivationMode<ViewportManager, ViewportsManager>();
            SetActivationMode<IOverlayFactory, ViewportOverlayFactory>();
            SetActivationMode<IValidatorSet, ValidatorSet>();
            SetActivationMode<StorageModelConverter, WallModelConverter>();
            SetActivationMode<ToolServices, WallEditorContext>();
            // Registered against its own type so it can be requested by its concrete class.
            SetActivationMode<WallTools.ToolsContext, WallTools.ToolsContext>();
            SetActivationMode<ClipboardService, ModelClipboardService>();
            SetActivationMode<IDefinitionsContext, WallDefinitionsContext>();
            SetActivationMode<LoadsContext2, LoadCaseSelectionViewModel>();
            SetActivationMode<IEditorLifecycle, LoadCaseSelectionHandler>();
            SetActivationMode<ImportExportFactory, TransferOperationFactory>();
            SetActivationMode<CommandBase, ImportExportHandler>();
            // The command-line executor is mapped whether or not _isCommandline is set. The flag
            // reaches only the settings manager's runtime settings.
            SetActivationMode<IExecutionHost, CommandlineExecutor>();
            SetActivationMode<IBoundsValidator, ViewportBoundsValidator>();
            SetActivationMode<IContextualHelpUrlBuilder, WallContextualHelpUrlBuilder>();
            SetActivationMode<IContextualHelpService, ContextualHelpService>();
        }

        /// <summary>
        /// Supplies the ApplicationContext2 mapping, which RegisterAll resolves at the end for the
        /// license data, along with the reporter's presenter, data provider, settings store and
        /// exception handler.
        /// </summary>
        private void RegisterReporting()
        {
            SetActivationMode<IReporterRunner, ReporterPresenter>();
            SetActivationMode<RangeViewModelFactory, ViewItemsFactory>();
            SetActivationMode<ReporterDataProvider2, ReporterDataProvider>();
            SetActivationMode<ApplicationContext2, WallApplicationContext>();
            SetActivationMode<IReportSettingsStore, ReportSettingsStore>();
            SetActivationMode<FeaturesDescriptor2, WallFeaturesDescriptor>();
            SetActivationMode<ExceptionHandlerType, ReportExceptionHandler>();
            SetActivationMode<IReportOptionsProvider, ReportFontSizeInfoProvider>();
            SetActivationMode<IReportAvailabilityChecker, ReportAvailabilityChecker>();
        }

        /// <summary>
        /// Each of the five drafting-settings pages gets one view mapping and one view-model
        /// mapping. The two blocks list the pages in the same order.
        /// </summary>
        private void RegisterDraftingSettings()
        {
            SetViewFor<IDraftingSettingsCoordinatesView, DraftingSettingsCoordinatesView>();
            SetViewFor<IDraftingSettingsDrawingGridView, DraftingSettingsDrawingGridView>();
            SetViewFor<IDraftingSettingsDynamicInputView, DraftingSettingsDynamicInputView>();
            SetViewFor<IDraftingSettingsObjectSnapView, DraftingSettingsObjectSnapView>();
            SetViewFor<IDraftingSettingsSnapView, DraftingSettingsSnapView>();
            SetActivationMode<IDraftingSettingsCoordinatesViewModel, DraftingSettingsCoordinatesViewModel>();
            SetActivationMode<IDraftingSettingsDrawingGridViewModel, DraftingSettingsDrawingGridViewModel>();
            SetActivationMode<IDraftingSettingsDynamicInputViewModel, DraftingSettingsDynamicInputViewModel>();
            SetActivationMode<IDraftingSettingsObjectSnapViewModel, DraftingSettingsObjectSnapViewModel>();
            SetActivationMode<IDraftingSettingsSnapViewModel, DraftingSettingsSnapViewModel>();
        }

        /// <summary>
        /// Mostly pairs of a view-model mapping and a view mapping for each window or panel. The
        /// main window is the exception: it is registered through a factory delegate instead of a
        /// type pair.
        /// </summary>
        private void RegisterShell()
        {
            SetActivationMode<LegacyImportWindow, LegacyImportViewModel>();
            SetViewFor<ProjectModel, LegacyImportWindowView>();
            SetActivationMode<ProjectHistory, RecentProjectsManager>();
            SetActivationMode<IContextMenuController, EditorContextMenu>();
            SetActivationMode<MainWindowViewModel2, MainWindowViewModel>();
            // CreateMainWindow is passed as a delegate rather than an instance, so MainWindow is
            // not constructed during registration. By the time the factory runs, RegisterServices
            // has already registered the ISettingsManager it needs.
            RegisterLazyFactory<IMainWindowDocking>(CreateMainWindow);
            SetActivationMode<IRibbonPanelContentViewModel, RibbonPanelContentViewModel>();
            SetViewFor<IAboutWindowView, AboutWindow>();
            SetActivationMode<IRibbonViewModel, ShellViewModel>();
            SetViewFor<IRibbonView, RibbonView>();
            SetActivationMode<IToolBarViewModel, ToolBarViewModel>();
            SetViewFor<IStatusBarView, StatusBarView>();
            SetActivationMode<IStatusBarViewModel, StatusBarHostViewModel>();
            SetViewFor<IProjectsScopesMenuView, StartPageView>();
            SetActivationMode<IStartPageViewModel, StartPageViewModel>();
            SetActivationMode<IAnimatedIconResourcesProvider, AnimatedIconResourcesProvider>();
            SetViewFor<IEditorView, EditorLeftPanelView>();
            SetActivationMode<IEditorLeftPanel, EditorLeftPanelViewModel>();
            SetActivationMode<DefinitionsViewModel, DefinitionsWindowViewModel>();
            SetViewFor<IDefinitionsView, DefinitionsWindow>();
            SetActivationMode<IPanelCommands2, PlatePanelViewModel>();
            SetViewFor<IPlatePanelView, PlatePanelView>();
            SetActivationMode<IPanelLifecycle, StiffenerPanelViewModel>();
            SetViewFor<StiffenerPanelView2, StiffenerPanelView>();
            SetActivationMode<IPanelValidation, PlateDesignCriteriaPanelViewModel>();
            SetViewFor<PlateDesignCriteriaPanelView2, PlateDesignCriteriaPanelView>();
            SetActivationMode<IReinforcementDefinitionPanel, ReinforcementPanelViewModel>();
            SetViewFor<IReinforcementPanel, ReinforcementPanelView>();
            SetActivationMode<IStiffenerCrackingCoefficientPanel, StiffenerCrackingCoefficientPanelViewModel>();
            SetViewFor<StiffenerCrackingCoefficientPanel, StiffenerCrackingCoefficientPanelView>();
            SetActivationMode<ISupportsPanel, SupportsPanelViewModel>();
            SetViewFor<ISupportsPanelView, SupportsPanelView>();
            SetActivationMode<ISpringDefinitionPanel, SpringPanelViewModel>();
            SetViewFor<ISpringPanel, SpringPanelView>();
            SetActivationMode<IConcretePanel, ConcretePanelViewModel>();
            SetViewFor<ConcretePanelView2, ConcretePanelView>();
            SetActivationMode<IPanelCommands, PlateCrackingCoefficientPanelViewModel>();
            SetViewFor<PlateCrackingCoefficientView, PlateCrackingCoefficientPanelView>();
            SetActivationMode<IDefinitionViewModel, LoadCasePanelViewModel>();
            SetViewFor<DefinitionEditorArgs, LoadCasePanelView>();
            SetActivationMode<ICommitableData, ServiceLoadCombinationPanelViewModel>();
            SetViewFor<ILoadCombinationPanelView, ServiceLoadCombinationPanelView>();
            SetActivationMode<IUltimateLoadCombinationPanel, UltimateLoadCombinationPanelViewModel>();
            SetViewFor<IDefinitionView2, UltimateLoadCombinationPanelView>();
            SetActivationMode<IStiffenerDesignCriteriaPanel, StiffenerDesignCriteriaPanelViewModel>();
            SetViewFor<StiffenerDesignCriteriaPanelView2, StiffenerDesignCriteriaPanelView>();
            SetActivationMode<CustomPromptFactory, PromptFactory>();
        }

        /// <summary>
        /// Maps each definition kind (grid lines, load cases and coefficients, load combinations,
        /// reinforcement, springs, design criteria, concrete, cracking coefficients, plates,
        /// stiffeners) to its validation rule type, after exposing the container to
        /// ValidatorLocator.
        /// </summary>
        private void RegisterValidators()
        {
            // Gives the static locator this resolver's container before any validator mapping is
            // added, so validators looked up through ValidatorLocator come from the same container
            // as everything else.
            ValidatorLocator.Container = Container;

            SetActivationMode<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.IWallLimits, WallLimits>();

            SetActivationMode<GridLineRules, GridLineValidator>();

            SetActivationMode<ILoadCaseValidator, LoadCaseValidationRule>();

            SetActivationMode<LoadCaseCoefficientDto, LoadCaseCoefficientValidationRule>();

            SetActivationMode<ILoadCombinationValidator, LoadCombinationValidationRule>();

            SetActivationMode<ViewModelKind, ViewModelKindValidator>();

            SetActivationMode<IReinforcementValidator, ReinforcementValidationRule>();

            SetActivationMode<ISpringValidator, SpringValidationRule>();

            SetActivationMode<ValidationApi.IPlateDesignCriteriaValidator, PlateDesignCriteriaValidationRule>();

            SetActivationMode<ConcreteDefinitionValidator, ConcreteValidationRule>();

            SetActivationMode<IPlateCrackingCoefficientValidator, PlateCrackingCoefficientValidationRule>();

            SetActivationMode<ValidationApi.IStiffenerDesignCriteriaValidator, StiffenerDesignCriteriaValidationRule>();

            SetActivationMode<IPlateValidator, PlateDefinitionValidationRule>();

            SetActivationMode<IStiffenerCrackingCoefficientValidator, StiffenerCrackingCoefficientValidationRule>();

            SetActivationMode<ValidationApi.IStiffenerDefinitionValidator, StiffenerDefinitionValidator>();
        }

        /// <summary>
        /// Six slab tool contracts, each mapped to its own tool class, plus the slab toolbar.
        /// </summary>
        private void RegisterPlateTools()
        {
            SetActivationMode<IPolygonSlabTool, AddPolygonSlabTool>();
            SetActivationMode<IRectangleToolHost, AddRectangleSlabTool>();
            SetActivationMode<IToggleableTool, AddSlabCircleByDiameterTool>();
            SetActivationMode<ICircleByRadiusSlabTool, AddSlabCircleByRadiusTool>();
            SetActivationMode<ICircleByThreePointsSlabTool, AddSlabCircleByThreePointsTool>();
            SetActivationMode<ICircleSlabTool, AddSlabCircleTool>();
            SetActivationMode<ToolbarControl, SlabToolbar>();
        }

        /// <summary>
        /// Settings pages and load editing. Each settings page pairs a panel view model with a view
        /// keyed on a settings item or data type. Each load kind (point, linear, uniform area,
        /// linear area) gets editor contexts, a panel view model, a view and a tool contract.
        /// </summary>
        private void RegisterSettingsPanelsAndLoads()
        {
            SetActivationMode<IGridLinesPanel, GridLinesPanel>();
            SetViewFor<GridLinesSettingsItem, ColorsGridPanelView>();
            SetActivationMode<IObjectsPanel, ObjectsPanel>();
            SetViewFor<ObjectsSettingsItem, ColorsObjectsPanelView>();
            SetActivationMode<IStartupPanelViewModel, EngineeringStartupDefaultsPanelViewModel>();
            SetViewFor<SettingsPanelView, EngineeringStartupDefaultsPanelView>();
            SetActivationMode<IUnitsPanelViewModel, EngineeringUnitsAndPrecisionsPanelViewModel>();
            SetViewFor<UnitsPanelView, EngineeringUnitsAndPrecisionsPanelView>();
            SetActivationMode<IGridsSettingsPanel, GridsSettingsPanel>();
            SetViewFor<GridsSettingsData, GeneralGridsSettingsPanelView>();
            SetActivationMode<IGeneralViewSettingsPanel, GeneralViewSettingsPanel>();
            SetViewFor<GeneralViewSettingsData, GeneralOptionsPanelView>();
            SetActivationMode<IReporterSettingsPanel, ReporterSettingsPanel>();
            SetViewFor<ReporterSettingsData, GeneralReportsPanelView>();
            // Point loads: editor context, load context, panel view model and panel view, in that
            // order. The tool follows further down with the other load tools.
            SetActivationMode<ILoadValidator, PointLoadEditorContext>();
            SetActivationMode<IPointLoadContextBase, PointLoadContext>();
            SetActivationMode<ILoadPanel, PointLoadsViewModel>();
            SetViewFor<IPointLoadsView, PointLoadPanelView>();
            SetActivationMode<ILinearLoadValidatable, LinearLoadEditorContext>();
            SetActivationMode<ILinearLoadEditor, LinearLoadContext>();
            SetActivationMode<ILinearLoadPanel, LinearLoadsViewModel>();
            SetViewFor<LinearLoadsView, LinearLoadPanelView>();
            SetActivationMode<AreaLoadEditorContext, UniformAreaLoadEditorContext>();
            SetActivationMode<UniformAreaLoadSettings, ValidatedAreaLoadEditorContext>();
            SetActivationMode<IAreaLoadPanel, UniformAreaLoadPropertiesViewModel>();
            SetViewFor<IAssignUniformAreaLoadPopup, UniformAreaLoadPanelView>();
            SetActivationMode<ILinearAreaLoadPanel, LinearAreaLoadsViewModel>();
            SetViewFor<ILinearAreaLoadsView, LinearAreaLoadPanelView>();
            // Linear area loads have a second view for the properties editor, in addition to the
            // panel view above.
            SetViewFor<ILinearAreaLoadPropertiesEditor, LinearAreaLoadPropertiesEditor>();
            SetActivationMode<Gui.Wall.Selection.IValidatable, LinearAreaLoadEditorContext>();
            SetActivationMode<IAreaLoadEditor, Gui.Wall.Selection.LinearAreaLoadContext>();
            // LoadTypeSelectorTool is the load tool host. The four tool contracts after it cover
            // the four load kinds.
            SetActivationMode<ILoadToolHost, LoadTypeSelectorTool>();
            SetActivationMode<IPointLoadTool, PointLoadTool>();
            SetActivationMode<ILineLoadTool, StiffenerTool>();
            SetActivationMode<IUniformAreaLoadTool, UniformAreaLoadTool>();
            SetActivationMode<ILinearAreaLoadTool, LinearAreaLoadTool>();
        }

        /// <summary>
        /// Maps the settings window and its view, plus the diagram-colors settings page, which is
        /// registered here rather than with the other settings pages.
        /// </summary>
        private void RegisterSettingsWindow()
        {
            SetActivationMode<ISettingsWindowViewModel, SettingsWindowViewModel>();
            SetViewFor<SettingsOperation, SettingsWindow>();
            SetActivationMode<ILayerVisibility, LimitValidator>();
            SetActivationMode<IDiagramColorsPanel, DiagramColorsPanel>();
            SetViewFor<DiagramsSettingsItem, DiagramsColorsPanelView>();
        }

        /// <summary>
        /// CombinedRestraintsEditor backs both IRestraintModel and IEditorContext, and
        /// LinearRestraintsEditor backs both ILinearRestraintsEditor and RestraintsEditionService.
        /// Whether each pair shares one instance depends on how the resolver activates these
        /// mappings.
        /// </summary>
        private void RegisterRestraints()
        {
            SetActivationMode<IRestraintModel, CombinedRestraintsEditor>();
            SetActivationMode<ILinearRestraintsEditor, LinearRestraintsEditor>();
            SetActivationMode<RestraintsEditionService, LinearRestraintsEditor>();
            SetActivationMode<IEditorContext, CombinedRestraintsEditor>();
            SetActivationMode<RestraintsEditorContext, NodalRestraintsEditor>();
            SetActivationMode<IRestraintScope, RestraintScopeViewModel>();
            SetActivationMode<IRestraintToolCollection, LinearObjectPlacementTool>();
            SetActivationMode<IRestraintPlacementTool, RestraintPlacementTool>();
        }

        /// <summary>
        /// Each editor scope (results, execute, grid lines, loads, model display, nodes, plates,
        /// project, restraints, stiffeners) gets a scope type, a panel view model and a panel view.
        /// Tools, toolbars and sub-views are added where that scope has them.
        /// </summary>
        private void RegisterEditorScopes()
        {
            SetActivationMode<SelectStateInvalidator, SelectionSynchronizer>();
            SetActivationMode<DisplayOptionsViewModelFactory2, DisplayOptionsViewModelFactory>();
            SetActivationMode<ILeftPanelErrorChecker, ScopeCommitController>();
            SetActivationMode<IEditorScopeContext, EditorScopeContext>();
            SetActivationMode<IContourTreeView, ContoursPanelViewModel>();
            SetActivationMode<ResultsScope, ResultsEditorScope>();
            SetViewFor<ResultsScope2, ResultsEditorScopePanelView>();
            SetActivationMode<IResultsPanelsView, ResultsPanelsViewModel>();
            SetViewFor<IContoursPanelView, ContoursPanelView>();
            SetActivationMode<IResultsToolbar, ResultsToolbar>();
            SetActivationMode<IContoursPointingTool, ContoursPointingTool>();
            SetActivationMode<IDiagramsPanel, DiagramsPanelViewModel>();
            SetActivationMode<IDiagramsPointingTool, DiagramSnapTool>();
            SetViewFor<IDiagramsPanelView, DiagramsPanelView>();
            // The solver processing window's view and view model sit with the execute scope's
            // registrations.
            SetViewFor<ISolverProcessingWindowView, SolverProcessingWindowView>();
            SetActivationMode<ISolverProcessingWindow, AnalysisProgressViewModel>();
            SetActivationMode<IScopeCommandSource, ExecuteEditorScopePanelViewModel>();
            SetActivationMode<ExecuteScope, ExecuteScope2>();
            SetViewFor<IPanelViewHost, ExecuteEditorScopePanelView>();
            SetActivationMode<EditorToolbar, PointingToolController>();
            SetActivationMode<ScopePanelViewModel, GridLinesEditorMainViewModel>();
            SetActivationMode<GridScope, GridEditorPanel>();
            SetViewFor<IGridLinesEditorMainView, GridEditorScopePanelView>();
            SetViewFor<IGridLinesEditorHorizontalView, GridLinesEditorHorizontalView>();
            SetViewFor<IGridLinesEditorVerticalView, GridLinesEditorVerticalView>();
            SetActivationMode<IGridLinesEditorHorizontalViewModel, GridLinesEditorVerticalViewModel>();
            SetActivationMode<IGridLinesEditorVerticalViewModel, VerticalGridLinesEditorViewModel>();
            SetActivationMode<IGridLineRibbonViewModel, GridLineRibbonViewModel>();
            SetViewFor<IGridEditorScopeToolbarView, GridEditorScopeToolbarView>();
            SetActivationMode<IGridLineTool, GridLinePlacementTool>();
            SetActivationMode<MoveGridLineTool2, MoveGridLineTool>();
            SetActivationMode<IGridToolOptions, SelectGridLineTool>();
            SetViewFor<IGridGeneratorView, GridGeneratorView>();
            SetActivationMode<IGridGeneratorViewModel, GridGeneratorViewModel>();
            SetActivationMode<ILoadsPanelViewModel, LoadsPanelViewModel>();
            SetActivationMode<ILoadsEditorScope, LoadsEditorScope>();
            SetViewFor<ILoadsPanelView, LoadsEditorScopePanelView>();
            SetActivationMode<IModelDisplayPanelViewModel, ModelDisplayPanelViewModel>();
            SetActivationMode<IModelDisplayScope, ModelDisplayScope>();
            // ModelDisplay is the namespace alias declared in the using list, used here to pick
            // this panel view.
            SetViewFor<IModelDisplayView, ModelDisplay.ModelDisplayEditorScopePanelView>();
            SetActivationMode<IModelDisplayToolbar, ToolbarPointingHandler>();
            SetActivationMode<INodesScopePanelViewModel, AddNodesPanelViewModel>();
            SetActivationMode<NodesScope, NodesEditorScope>();
            SetViewFor<NodesEditor, NodesEditorScopePanelView>();
            SetActivationMode<NodesToolbar, NodeToolsViewModel>();
            SetActivationMode<INodeTool, NodePlacementScope>();
            SetActivationMode<ILinearNodesTool, LinearMultipleNodesTool>();
            SetActivationMode<ICircularNodesTool, CircularMultipleNodesTool>();
            SetActivationMode<IPlatesViewModel, PlatesScopeViewModel>();
            SetActivationMode<PlatesScope, PlatesScope2>();
            SetViewFor<PlatesView, PlatesEditorScopePanelView>();
            SetActivationMode<IProjectEditorPanel, ProjectEditorScopePanelViewModel>();
            SetActivationMode<IProjectEditorScope, ProjectEditorScope>();
            SetActivationMode<IToolbarManager, PointingInteraction>();
            SetViewFor<IProjectEditorScopePanel, ProjectEditorScopePanelView>();
            SetViewFor<IProjectDisplayOptionsView, ProjectScopeDisplayOptionsView>();
            SetActivationMode<IDisplayOptions, ProjectDisplayOptionsViewModel>();
            SetActivationMode<IRestraintsPanelViewModel, RestraintsPanelViewModel>();
            SetActivationMode<RestraintsScope, RestraintsEditorScope>();
            SetViewFor<RestraintsPanelView, RestraintsEditorScopePanelView>();
            SetActivationMode<IStiffenerEditorViewModel, StiffenerEditorViewModel>();
            SetActivationMode<StiffenersScope, StiffenersEditorScope>();
            SetViewFor<IStiffenerEditorView, StiffenersEditorScopePanelView>();
            SetActivationMode<IScopeToolSet, StiffenerToolViewModel>();
            // StiffenerToolViewModel is registered both as IScopeToolSet and as itself, so it can
            // be requested by either type.
            SetActivationMode<StiffenerToolViewModel, StiffenerToolViewModel>();
            SetActivationMode<IStiffenerTool, SolidStiffenerTool>();
            SetActivationMode<IStiffenerDefinitionEditor, StiffenerTools.StiffenerDefinitionEditor>();
        }

        /// <summary>
        /// The select scope's panel, view model, scope and display options, plus the model editing
        /// tools registered for it.
        /// </summary>
        private void RegisterSelectTools()
        {
            SetViewFor<SelectToolView, SelectEditorScopePanelView>();
            SetActivationMode<ISelectToolViewModel, SelectToolViewModel>();
            SetActivationMode<ISelectToolScope, SelectToolScope>();
            SetActivationMode<IWallSelectTool, SelectWallTool>();
            SetActivationMode<ISelectionCommands, SelectionCommandsViewModel>();
            SetActivationMode<MergeSlabsTool2, MergeSlabsTool>();
            SetActivationMode<LineTool, SplitSlabsTool>();
            SetActivationMode<FaceTool, FaceSelectionTool>();
            SetActivationMode<MoveModelTool, MoveObjectsTool>();
            SetActivationMode<ModelCopyTool, MoveTool2>();
            SetActivationMode<MirrorModelTool2, MirrorModelTool>();
            SetActivationMode<SolidTool, VerticalAlignmentTool>();
            SetActivationMode<HorizontalNodesAlignmentTool, HorizontalAlignmentTool>();
            SetActivationMode<MeasureTool, MeasureDistanceTool>();
            SetActivationMode<ISelectScopeDisplayOptions, SelectScopeDisplayOptionsViewModel>();
            SetViewFor<ISelectScopeDisplayOptionsViewHost, SelectScopeDisplayOptionsView>();
            SetViewFor<ISelectScopeToolbarView, SelectScopeToolbarView>();
            SetActivationMode<IPlateTracingTool, PlateTracingTool>();
        }

        /// <summary>
        /// Templates scope, its panel, the template actions and service, and the template selector
        /// window.
        /// </summary>
        private void RegisterTemplates()
        {
            SetActivationMode<ITemplatesEditorScope, TemplatesEditorScope>();
            SetActivationMode<ITemplatesScopeView, TemplatesEditorScopePanelViewModel>();
            SetViewFor<ITemplatesPanelView, TemplatesEditorScopePanelView>();
            SetActivationMode<TemplateActionsBase, TemplateActionsHandler>();
            // Templates take their base model from WallStorageModelFactory, which is a different
            // type from the EditorSupport.WallModelFactory registered as IStorageModelFactory in
            // RegisterServices.
            SetActivationMode<IBaseTemplateModelProvider, WallStorageModelFactory>();
            SetActivationMode<ITemplatesService, TemplatesService>();
            SetActivationMode<ITemplateSelector, TemplateSelectorViewModel>();
            SetViewFor<ITemplateSelectorView, TemplateSelectorWindow>();
        }

        /// <summary>
        /// Returns an XML-file settings provider under
        /// ApplicationData\MeldaZa\bridaTix\settings.xml. If preparing that location throws
        /// DefaultWarningException, the error is logged and a NullSettingsProvider is returned, so
        /// startup continues without a settings file.
        /// </summary>
        private ISettingsProvider CreateSettingsProvider()
        {
            try
            {
                // Starts from the per-user roaming application-data folder returned by
                // Environment.GetFolderPath and adds two fixed subfolders.
                var path = Alphaleonis.Win32.Filesystem.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MeldaZa", "bridaTix");

                // The dictionary store is passed to the XML provider as its ISettingsCache.
                ISettingsCache serializerFactory = new DictionarySettingsStore();

                // Makes sure the folder exists before the provider is built on a file path inside
                // it.
                DirectoryHelper.EnsureDirectoryExists(path);

                return new XMLSettingsProvider(Alphaleonis.Win32.Filesystem.Path.Combine(path, SettingsFileName), serializerFactory);
            }
            catch (DefaultWarningException ex)
            {
                // Only DefaultWarningException is caught here; any other exception leaves this
                // method, and RegisterAll stops inside RegisterServices. The error goes to
                // LastChanceLogger because this method runs before RegisterServices registers
                // ILogger.
                LastChanceLogger.Instance.Log(LoggingLevel.Error, ex);

                return new NullSettingsProvider();
            }
        }

        private IMainWindowDocking CreateMainWindow()
        {
            // ISettingsManager is resolved when the factory runs, not when it is registered.
            return new MainWindow(Resolve<ISettingsManager>());
        }
    }
}
