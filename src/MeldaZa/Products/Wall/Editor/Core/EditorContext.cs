/*
 * Holds the per-editor state and switches the editor's active tool scope. EditorContext keeps the
 * injected services, the render and viewport options, the selection manager and the contour and
 * diagram sets. On first access it builds the WallEditor, with its snapping provider and optional
 * grids, and Dispose tears that editor down. EditorScopesManager owns one instance of each scope
 * and funnels command, message-bus and viewport-switch requests into a single activation path.
 * That path deactivates the previous scope, rewrites the active editor's RenderOptions for the
 * incoming scope type, and then activates the scope, deferring the work to the application thread
 * when a viewport had to be created or has no render context yet.
 */
using EditorContracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using App.Diagrams;
using App.LoadsEditor;
using App.Restraints.Editors;
using devDept.Eyeshot;
using EditorSupport;
using ExecuteScopeBindings;
using Helpers;
using MeldaZa.Products.Wall.Viewports.Rendering;
using CustomEntities;
using Logging2;
using ModelDisplayScopes;
using PlateEditing;
using PointComparison;
using ProjectScope;
using ResultsPanels;
using Runtime.Utilities;
using SelectScopeViewModels;
using StiffenerEditing;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Execute;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Editor.Loads;
using MeldaZa.Products.Wall.Editor.ModelDisplay;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Editor.Project;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Editor.Results;
using MeldaZa.Products.Wall.Editor.Select;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Viewports.API;
using TemplatesScope;
using ViewEvents;
using ViewportState;

namespace MeldaZa.Products.Wall.Editor.Core
{
    internal sealed class EditorContext : NotifyPropertyChangedObjectBase, IDisposable, EditorContext2
    {
        /// <summary>
        /// Handed to the editor through ApplyLoadUpdate when Editor is first built. Unlike
        /// settings, project context, undo manager and rendering context, it is not null-checked.
        /// </summary>
        private readonly IOutdatableAnalysis analyticalModelCalculator;

        /// <summary>
        /// Passed to editor.ApplySupportUpdate during lazy construction and, like the calculator
        /// above, accepted without a null check.
        /// </summary>
        private readonly ISolverController solverResultsService;

        /// <summary>
        /// When true, the lazy Editor getter attaches a drawing grid and an auxiliary grid to every
        /// viewport of the new editor.
        /// </summary>
        private readonly bool addDrawingGrid;

        /// <summary>
        /// Consumed once, as the second WallEditor constructor argument in the Editor getter.
        /// </summary>
        private readonly bool enableViewportHardwareAcceleration;

        /// <summary>
        /// Exposed as-is through GridSegments, so any holder of that property can change the map;
        /// Dispose leaves it untouched.
        /// </summary>
        private readonly IDictionary<GridLineModel, GridLineSegment> gridSegments = new Dictionary<GridLineModel, GridLineSegment>();

        /// <summary>
        /// Stays null until Editor is first read. Dispose checks it for null, so a context that
        /// never built an editor only disposes its selection.
        /// </summary>
        private WallEditor editor;

        /// <summary>
        /// Set only when addDrawingGrid is true and kept so Dispose can release it; the auxiliary
        /// grid created beside it is held in a local and not stored.
        /// </summary>
        private DrawingGridControl drawingGrid;

        private readonly IIntersectionCollections snappingCache;

        private readonly IGeometryHolder modelContext;

        private readonly IWallProjectContext projectContext;

        private readonly IUndoManager undoManager;

        private readonly ISettingsManager settings;

        private readonly SelectionManager selection;

        private WallRenderOptions renderOptions = new WallRenderOptions();

        private readonly ViewportSettings viewportOptions = new ViewportSettings();

        private readonly IContourSet contours = new DeformationSelection();

        private readonly IDiagramSet diagrams = new DiagramSelection();

        public EditorContext(ISettingsManager settings, IWallProjectContext projectContext, IUndoManager undoManager,
            IIntersectionCollections snappingProviderCache, IGeometryHolder modelRenderingContext,
            IOutdatableAnalysis analyticalModelCalculator, ISolverController solverResultsService,
            bool addDrawingGrid, bool enableViewportHardwareAcceleration)
        {
            this.analyticalModelCalculator = analyticalModelCalculator;
            this.solverResultsService = solverResultsService;
            this.addDrawingGrid = addDrawingGrid;
            this.enableViewportHardwareAcceleration = enableViewportHardwareAcceleration;
            snappingCache = snappingProviderCache;
            // The null checks throw ArgumentNullException before the selection manager is created,
            // so a failed construction leaves no selector behind.
            modelContext = modelRenderingContext ?? throw new ArgumentNullException(nameof(modelRenderingContext));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            this.undoManager = undoManager ?? throw new ArgumentNullException(nameof(undoManager));
            // The selector receives this context while the constructor is still running, but every
            // field assigned above is already set by then.
            selection = new SelectionManager(new ObjectsSelector(this));
        }

        public IIntersectionCollections SnappingCache
        {
            get { return snappingCache; }
        }

        public IGeometryHolder ModelContext
        {
            get { return modelContext; }
        }

        public IWallProjectContext ProjectContext
        {
            get { return projectContext; }
        }

        public IUndoManager UndoManager
        {
            get { return undoManager; }
        }

        /// <summary>
        /// Null until the Editor getter first runs, because it is built together with the
        /// WallEditor and needs that instance.
        /// </summary>
        public WallSnappingProvider Snapping { get; private set; }

        public WallEditor Editor
        {
            get
            {
                // Creation runs in this order: editor, snapping provider, project context, then
                // load and support updates, then the optional grids.
                if (editor == null)
                {
                    editor = new WallEditor(true, enableViewportHardwareAcceleration);
                    Snapping = new WallSnappingProvider(SnappingCache, Settings, editor);
                    editor.SetProjectContext(this);
                    editor.ApplyLoadUpdate(analyticalModelCalculator);
                    editor.ApplySupportUpdate(solverResultsService);
                    if (addDrawingGrid)
                    {
                        drawingGrid = new DrawingGridControl(Settings, ProjectContext, this);
                        // For example, with addDrawingGrid true and two viewports, each viewport's
                        // Grids gets the same drawing grid instance, followed by the same
                        // auxiliary grid instance.
                        editor.Viewports.ForEach(delegate(Viewport
                                viewport)
                            {
                                viewport.Grids.Add(drawingGrid);
                            }
                        );
                        var secondaryGrid = new AuxiliaryGrid(Settings, ProjectContext, this);
                        editor.Viewports.ForEach(delegate(Viewport
                                viewport)
                            {
                                viewport.Grids.Add(secondaryGrid);
                            }
                        );
                    }
                }

                // Later reads return the same instance, including after Dispose, because Dispose
                // does not reset the field.
                return editor;
            }
        }

        public IDictionary<GridLineModel, GridLineSegment> GridSegments
        {
            get { return this.gridSegments; }
        }

        /// <summary>
        /// The whole options object can be replaced. The scopes manager reads it through this
        /// property on every scope change, so a new instance is picked up at the next activation.
        /// </summary>
        public WallRenderOptions RenderOptions
        {
            get { return this.renderOptions; }
            set { this.renderOptions = value; }
        }

        public ViewportSettings ViewportOptions
        {
            get { return this.viewportOptions; }
        }
        public ISettingsManager Settings
        {
            get { return this.settings; }
        }

        public SelectionManager Selection
        {
            get { return this.selection; }
        }

        public IContourSet Contours
        {
            get { return this.contours; }
        }

        public IDiagramSet Diagrams
        {
            get { return this.diagrams; }
        }

        private bool isGeneratingScreenshot;
        /// <summary>
        /// A plain flag with no change notification, unlike the ActiveScope and IsAnyScopeActive
        /// properties of the scopes manager.
        /// </summary>
        public bool IsGeneratingScreenshot
        {
            get
            {
                return this.isGeneratingScreenshot;
            }
            set
            {
                this.isGeneratingScreenshot = value;
            }
        }

        private readonly RenderContext2 renderContext = new RenderContext2();

        public RenderContext2 RenderContext
        {
            get { return this.renderContext; }
        }

        public void Dispose()
        {
            // Any exception is logged and swallowed. A failing step skips the steps after it, but
            // nothing escapes Dispose.
            try
            {
                Selection?.Dispose();
                drawingGrid?.Dispose();
                LogService.LogDebug(() => "Dispose editor");

                // Only the active viewport's grids are cleared here. The editor's entities,
                // blocks, labels, layers and materials are emptied before its message filter is
                // removed.
                editor?.ActiveViewport.Grids.Clear();
                editor?.Entities.Clear();
                editor?.Blocks.Clear(true);
                editor?.Labels.Clear();
                editor?.Layers.Clear(true);
                editor?.Materials.Clear();
                editor?.RemoveMessageFilter();
                // Detaches this context and clears the section update before the core renderers
                // are emptied and the editor itself is disposed.
                editor?.SetProjectContext(null);
                editor?.ApplySectionUpdate(null);
                editor?.CoreRenderers.Clear();
                if (editor != null)
                {
                    DisposableExtensions.DisposeSafely(editor, null);
                }
                LogService.LogDebug(() => "Editor disposed".Localize());
            }
            catch (Exception ex)
            {
                LogService.LogError2(ex);
            }
        }

        /// <summary>
        /// Goes through the Editor property, so calling this on a fresh context runs the full lazy
        /// construction first.
        /// </summary>
        public void ApplySectionUpdate(EditorMessage message)
        {
            this.Editor.ApplySectionUpdate(message);
        }
    }

    /// <summary>
    /// Tracks a single ActiveScope. Every activation request, whether it comes from the command,
    /// the message bus or a viewport switch, ends in the private ActivateScope overload.
    /// </summary>
    internal sealed class EditorScopesManager : NotifyPropertyChangedObjectBase, INotifyPropertyChanged,
        IScopesManager
    {
        private readonly IMainWindowViewModel guiController;

        private readonly ILogger logger;

        private readonly ViewportManager viewports;

        private readonly IContextMenuController editorContextMenu;

        /// <summary>
        /// Changed only through the ActiveScope setter, which pushes the value into the context
        /// menu.
        /// </summary>
        private IEditorScope activeScope;

        private bool isAnyScopeActive;

        private readonly ResultsScope results;

        private readonly ExecuteScope execute;

        private readonly GridScope grid;

        private readonly ILoadsEditorScope loads;

        private readonly IProjectEditorScope project;

        private readonly RestraintsScope restraints;

        private readonly ISelectToolScope select;

        private readonly StiffenersScope stiffeners;

        private readonly ITemplatesEditorScope templates;

        private readonly IModelDisplayScope modelDisplay;

        private readonly NodesScope nodes;

        private readonly PlatesScope plates;

        /// <summary>
        /// Only stored and returned; nothing in this class reads it.
        /// </summary>
        private IEditorScope scopeToActivateAtFirstRun;

        /// <summary>
        /// Hands itself to the left-panel error checker, binds the ActivateScope command,
        /// subscribes to viewport and message-bus events, and sets Project as the viewports'
        /// default scope. That last step reads the Project property, which the assignments above
        /// have already set.
        /// </summary>
        public EditorScopesManager(IMainWindowViewModel guiController, ILogger logger,
            ViewportManager viewports,
            IMainCommands commands,
            IWallEditorEvents messageBus,
            IContextMenuController editorContextMenu,
            ResultsScope results,
            ExecuteScope execute,
            GridScope grid,
            ILoadsEditorScope loads,
            IModelDisplayScope modelDisplay,
            NodesScope nodes,
            PlatesScope plates,
            IProjectEditorScope project,
            RestraintsScope restraints,
            ISelectToolScope select,
            StiffenersScope stiffeners,
            ITemplatesEditorScope templates,
            ILeftPanelErrorChecker leftPanelErrorChecker)
        {
            this.guiController = guiController;
            this.logger = logger;
            this.viewports = viewports;
            this.editorContextMenu = editorContextMenu;
            this.results = results;
            this.execute = execute;
            this.grid = grid;
            this.loads = loads;
            this.project = project;
            this.restraints = restraints;
            this.select = select;
            this.stiffeners = stiffeners;
            this.templates = templates;
            this.modelDisplay = modelDisplay;
            this.nodes = nodes;
            this.plates = plates;
            leftPanelErrorChecker.ScopesManager = this;
            commands.ActivateScope.SetCommand(ExecuteActivateScope, CanExecuteActivateScope);
            this.viewports.ActiveViewportChanged += OnActiveViewportChanged;
            this.viewports.ActiveViewportChanging += OnActiveViewportChanging;
            messageBus.ActivateScopeRequested += OnActivateScopeRequested;
            messageBus.EnableSelectionModeRequested += OnEnableSelectionModeRequested;
            this.viewports.DefaultScope = Project;
        }

        public ResultsScope Results
        {
            get { return results; }
        }

        public ExecuteScope Execute
        {
            get { return execute; }
        }

        public GridScope Grid
        {
            get { return grid; }
        }

        public ILoadsEditorScope Loads
        {
            get { return loads; }
        }

        public IProjectEditorScope Project
        {
            get { return project; }
        }

        public RestraintsScope Restraints
        {
            get { return restraints; }
        }

        public ISelectToolScope Select
        {
            get { return select; }
        }

        public StiffenersScope Stiffeners
        {
            get { return stiffeners; }
        }

        public ITemplatesEditorScope Templates
        {
            get { return templates; }
        }

        public IModelDisplayScope ModelDisplay
        {
            get { return modelDisplay; }
        }

        public NodesScope Nodes
        {
            get { return nodes; }
        }

        public PlatesScope Plates
        {
            get { return plates; }
        }

        /// <summary>
        /// Only a real change updates the context menu (also when the new value is null) and raises
        /// the property notification; assigning the current scope again does nothing.
        /// </summary>
        public IEditorScope ActiveScope
        {
            get { return this.activeScope; }
            set
            {
                if (this.activeScope != value)
                {
                    this.activeScope = value;
                    editorContextMenu.SetupScopeMenu(value);
                    RaisePropertyChanged("ActiveScope");
                }
            }
        }

        /// <summary>
        /// ActivateScope sets this true, and only DeactivateScope sets it false, when the scope
        /// being deactivated is the active one.
        /// </summary>
        public bool IsAnyScopeActive
        {
            get { return this.isAnyScopeActive; }
            set
            {
                if (this.isAnyScopeActive == value)
                {
                    return;
                }

                this.isAnyScopeActive = value;
                RaisePropertyChanged("IsAnyScopeActive");
            }
        }

        public IEditorScope ScopeToActivateAtFirstRun
        {
            get { return this.scopeToActivateAtFirstRun; }
            set { this.scopeToActivateAtFirstRun = value; }
        }

        /// <summary>
        /// Resolves the scope by parameter type through GetScope. For unknown or null parameters
        /// that call throws InvalidOperationException rather than returning false.
        /// </summary>
        public bool CanActivateScope(ScopeActivationParameters parameters)
        {
            var scope = GetScope(parameters);
            return scope.CanActivate(parameters);
        }

        public bool CanDeactivateScope(ScopeActivationParameters parameters)
        {
            var scope = GetScope(parameters);
            return scope.CanDeactivate(parameters);
        }

        /// <summary>
        /// Calls ExpandPanelItems on every scope held here, skipping nulls, and then on ActiveScope
        /// as well, so the active scope receives the call a second time when it is one of them.
        /// </summary>
        public void DisposeScopes()
        {
            Results?.ExpandPanelItems();
            Execute?.ExpandPanelItems();
            Grid?.ExpandPanelItems();
            Loads?.ExpandPanelItems();
            Project?.ExpandPanelItems();
            Restraints?.ExpandPanelItems();
            Select?.ExpandPanelItems();
            Stiffeners?.ExpandPanelItems();
            ModelDisplay?.ExpandPanelItems();
            Nodes?.ExpandPanelItems();
            Plates?.ExpandPanelItems();
            Templates?.ExpandPanelItems();
            ActiveScope?.ExpandPanelItems();
        }

        /// <summary>
        /// This parameter-based entry never forces, so asking for the scope that is already active
        /// only takes the same-scope shortcut.
        /// </summary>
        public void ActivateScope(ScopeActivationParameters parameters)
        {
            var scope = GetScope(parameters);
            ActivateScope(scope, parameters, false);
        }

        public void DeactivateScope(ScopeActivationParameters parameters)
        {
            var target = GetScope(parameters);
            DeactivateScope(target);
        }

        /// <summary>
        /// A message-bus request for selection mode becomes a Select scope activation with
        /// SelectScopeActivationParameters(true).
        /// </summary>
        private void OnEnableSelectionModeRequested(object sender, EventArgs e)
        {
            ActivateScope(new SelectScopeActivationParameters(true));
        }

        /// <summary>
        /// Null event args or a null scope are ignored. Otherwise the scope object is activated
        /// unforced and with null parameters.
        /// </summary>
        private void OnActivateScopeRequested(object sender, ScopeEventArgs e)
        {
            if (e?.Scope != null)
            {
                ActivateScope(e.Scope);
            }
        }

        /// <summary>
        /// Deactivating before the switch clears ActiveScope, so the changed handler that follows
        /// finds nothing active.
        /// </summary>
        private void OnActiveViewportChanging(object sender, ViewportChangedEventArgs e)
        {
            DeactivateScope(ActiveScope);
        }

        /// <summary>
        /// Restores the new viewport's own scope, writing Project into its settings when it has
        /// none. The activation is forced, so it runs in full even if that scope equals
        /// ActiveScope.
        /// </summary>
        private void OnActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            var scopeSettings = e.NewViewport?.ScopeSettings;
            if (scopeSettings != null && scopeSettings.ActiveScope == null)
            {
                scopeSettings.ActiveScope = Project;
            }

            void ActivateViewportScope()
            {
                if (scopeSettings?.ActiveScope != null)
                {
                    ActivateScope(scopeSettings.ActiveScope, null, true);
                }
            }

            // If the new viewport's editor has no render context yet, the activation is queued
            // with BeginInvokeOnApplicationThread; otherwise it runs immediately.
            bool shouldGenerateViewport = false;
            if (e.NewViewport is IModelEditorViewport editorViewport)
            {
                shouldGenerateViewport = editorViewport.Editor.renderContext == null;
            }

            if (shouldGenerateViewport)
            {
                LayoutHelper.BeginInvokeOnApplicationThread(() => ActivateViewportScope());
                return;
            }

            ActivateViewportScope();
        }

        /// <summary>
        /// Maps parameter type to scope with sequential is-checks, and the first match wins, so a
        /// subclass of, say, ResultsScopeActivationParameters resolves to Results. Templates has no
        /// entry here and can only be activated by passing the scope object itself.
        /// </summary>
        private IEditorScope GetScope(ScopeActivationParameters parameters)
        {
            if (parameters is ResultsScopeActivationParameters)
            {
                return Results;
            }

            if (parameters is ExecuteScopeActivationParameters)
            {
                return Execute;
            }

            if (parameters is GridScopeActivationParameters)
            {
                return Grid;
            }

            if (parameters is LoadsScopeActivationParameters)
            {
                return Loads;
            }

            if (parameters is ModelDisplayScopeActivationParameters)
            {
                return ModelDisplay;
            }

            if (parameters is NodesScopeActivationParameters)
            {
                return Nodes;
            }

            if (parameters is PlatesScopeActivationParameters)
            {
                return Plates;
            }

            if (parameters is ProjectScopeActivationParameters)
            {
                return Project;
            }

            if (parameters is RestraintsScopeActivationParameters)
            {
                return Restraints;
            }

            if (parameters is SelectScopeActivationParameters)
            {
                return Select;
            }

            if (parameters is StiffenersScopeActivationParameters)
            {
                return Stiffeners;
            }

            // Also reached for null parameters, giving "Unknown scope: " followed by an empty type
            // name.
            throw new InvalidOperationException("Unknown scope: " + parameters?.GetType().FullName);
        }

        /// <summary>
        /// The command is enabled for a scope object, which is asked with null parameters, or for
        /// activation parameters. Anything else, including null, disables it, while unrecognised
        /// parameter types make GetScope throw.
        /// </summary>
        private bool CanExecuteActivateScope(object parameter)
        {
            if (parameter is IEditorScope scope)
            {
                return scope.CanActivate(null);
            }

            if (parameter is ScopeActivationParameters parameters)
            {
                var target = GetScope(parameters);
                return target != null && target.CanActivate(parameters);
            }

            return false;
        }

        /// <summary>
        /// Mirrors the can-execute check; any other parameter type is ignored without error.
        /// </summary>
        private void ExecuteActivateScope(object parameter)
        {
            if (parameter is IEditorScope scope)
            {
                ActivateScope(scope, null, false);
                return;
            }

            if (parameter is ScopeActivationParameters parameters)
            {
                ActivateScope(parameters);
            }
        }

        private void ActivateScope(IEditorScope scope, ScopeActivationParameters parameters, bool force)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            try
            {
                // An unforced request for the active scope skips deactivation and rendering. For
                // the editing scopes listed below it resets the active editor's action mode, and
                // in every case it marks a scope as active and returns.
                if (!force && scope == ActiveScope)
                {
                    if (ActiveScope == Grid ||
                        ActiveScope == Plates ||
                        ActiveScope == Stiffeners ||
                        ActiveScope == Restraints ||
                        ActiveScope == Loads ||
                        ActiveScope == Nodes)
                    {
                        viewports.ActiveEditor?.Editor.ResetActionMode();
                    }

                    IsAnyScopeActive = true;
                    return;
                }

                // When no viewport exists, one is added, and the first render, zoom and activation
                // are deferred to the application thread.
                var generateViewport = false;
                if (viewports.ActiveViewport == null)
                {
                    viewports.AddViewport();
                    generateViewport = true;
                }

                // The viewport records the new scope and gets its header before the old scope is
                // deactivated.
                if (viewports.ActiveViewport != null)
                {
                    // Scopes that affect the current display reset the rendered state in the
                    // active editor's viewport options.
                    if (scope.AffectsCurrentDisplay)
                    {
                        viewports.ActiveEditor?.EditorContext.ViewportOptions.SetRenderedState(false);
                    }

                    viewports.ActiveViewport.ScopeSettings.ActiveScope = scope;
                    UpdateViewportHeader(scope, viewports.ActiveViewport);
                }

                // Deactivates the current scope, which also clears ActiveScope. With force and the
                // same scope, this deactivates that scope and then reactivates it below.
                DeactivateScope(ActiveScope);
                // Runs before Activate so the scope starts with the adjusted flags; the outputs
                // record whether anything was visible before the change.
                PrepareRenderOptions(scope, out var wasExtruded, out var wasMeshShown, out var wasContourOrDiagramShown);
                void PerformFullRefresh()
                {
                    scope.Activate(parameters);
                    // Re-renders only if something was turned off or on. For example, when leaving
                    // a scope with extrusion on, wasExtruded is true and RenderView(true, false,
                    // true) runs after Activate.
                    if (wasExtruded || wasMeshShown || wasContourOrDiagramShown)
                    {
                        viewports.ActiveEditor?.Renderer.RenderView(true, false, true);
                    }
                }

                if (generateViewport)
                {
                    // In the deferred path the queued work renders, zooms to extents and then
                    // activates. The statements after this if/else run first, so ActiveScope is
                    // already set when the scope's Activate executes.
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                    {
                        ((ViewportRenderer)viewports.Renderer).RenderView(false, false, true);
                        viewports.ActiveEditor.Editor.ZoomFitExt(false, true);
                        PerformFullRefresh();
                    });
                }
                else
                {
                    PerformFullRefresh();
                }

                guiController.StatusBar.RefreshCoordinates();
                ActiveScope = scope;
                IsAnyScopeActive = true;
            }
            catch (Exception ex)
            {
                // Logged at Error level and rethrown, so callers still see the failure;
                // ActiveScope can remain null after the deactivation above.
                logger.Log(LoggingLevel.Error, ex);
                throw;
            }
        }

        /// <summary>
        /// Chooses a branch by exact GetType comparison, so a subclass of one of these scope types
        /// falls into the last branch.
        /// </summary>
        private void PrepareRenderOptions(IEditorScope scope, out bool wasExtruded, out bool wasMeshShown, out bool wasContourOrDiagramShown)
        {
            wasExtruded = false;
            wasMeshShown = false;
            wasContourOrDiagramShown = false;
            if (scope.GetType() == typeof(ModelDisplayScope))
            {
                var activeEditor = viewports.ActiveEditor;
                if (activeEditor != null)
                {
                    // For ModelDisplayScope, extrusion is restored from its remembered value and
                    // mesh, contours and diagrams are turned off; wasExtruded stays false.
                    activeEditor.EditorContext.RenderOptions.Extrude =
                        activeEditor.EditorContext.RenderOptions.WasExtrudePreviouslyEnabled;
                    wasMeshShown = activeEditor.EditorContext.RenderOptions.ShowMesh;
                    wasContourOrDiagramShown = activeEditor.EditorContext.RenderOptions.ShowContours ||
                                      activeEditor.EditorContext.RenderOptions.ShowDiagrams;
                    activeEditor.EditorContext.RenderOptions.ShowMesh = false;
                    activeEditor.EditorContext.RenderOptions.ShowContours =
                        false;
                    activeEditor.EditorContext.RenderOptions.ShowDiagrams =
                        false;
                }
            }
            else if (scope.GetType() == typeof(ExecuteScope2))
            {
                // For ExecuteScope2, the mesh is restored from its remembered value and reported,
                // while extrusion, contours and diagrams are turned off.
                var activeEditor = viewports.ActiveEditor;
                if (activeEditor != null)
                {
                    activeEditor.EditorContext.RenderOptions.ShowMesh =
                        activeEditor.EditorContext.RenderOptions.WasMeshPreviouslyEnabled;
                    wasMeshShown = activeEditor.EditorContext.RenderOptions.ShowMesh;
                    wasContourOrDiagramShown = activeEditor.EditorContext.RenderOptions.ShowContours ||
                                      activeEditor.EditorContext.RenderOptions.ShowDiagrams;
                    activeEditor.EditorContext.RenderOptions.Extrude = false;
                    activeEditor.EditorContext.RenderOptions.ShowContours = false;
                    activeEditor.EditorContext.RenderOptions.ShowDiagrams = false;
                }
            }
            else if (scope.GetType() == typeof(ResultsEditorScope))
            {
                // For ResultsEditorScope, contours are restored and extrusion and mesh are turned
                // off. ShowDiagrams is left untouched, so wasContourOrDiagramShown reflects
                // contours only.
                var activeEditor = viewports.ActiveEditor;
                if (activeEditor != null)
                {
                    activeEditor.EditorContext.RenderOptions.ShowContours =
                        activeEditor.EditorContext.RenderOptions.WasContoursPreviouslyEnabled;
                    wasContourOrDiagramShown = activeEditor.EditorContext.RenderOptions.ShowContours;
                    wasMeshShown = activeEditor.EditorContext.RenderOptions.ShowMesh;
                    activeEditor.EditorContext.RenderOptions.Extrude = false;
                    activeEditor.EditorContext.RenderOptions.ShowMesh = false;
                }
            }
            else
            {
                var activeEditor = viewports.ActiveEditor;
                if (activeEditor != null)
                {
                    // Every other scope records and clears all four flags. For example, Extrude
                    // true, ShowMesh false, ShowContours false and ShowDiagrams true give
                    // wasExtruded true, wasMeshShown false and wasContourOrDiagramShown true, with
                    // all four flags ending false.
                    wasExtruded = activeEditor.EditorContext.RenderOptions.Extrude;
                    activeEditor.EditorContext.RenderOptions.Extrude = false;
                    wasMeshShown = activeEditor.EditorContext.RenderOptions.ShowMesh;
                    activeEditor.EditorContext.RenderOptions.ShowMesh = false;
                    wasContourOrDiagramShown = activeEditor.EditorContext.RenderOptions.ShowContours ||
                                      activeEditor.EditorContext.RenderOptions.ShowDiagrams;
                    activeEditor.EditorContext.RenderOptions.ShowContours = false;

                    activeEditor.EditorContext.RenderOptions.ShowDiagrams = false;
                }
            }
        }

        /// <summary>
        /// Deactivation errors are logged as warnings and swallowed, and ActiveScope is still
        /// cleared afterwards, so a scope that throws does not stop the switch.
        /// </summary>
        private void DeactivateScope(IEditorScope scope)
        {
            try
            {
                scope?.Deactivate(null);
                guiController.StatusBar.RefreshCoordinates();
            }
            catch (Exception ex)
            {
                logger.Log(LoggingLevel.Warning, () => "Could not deactivate scope.", ex);
            }

            // With a null scope while nothing is active, null equals null, so ActiveScope is
            // reassigned null and IsAnyScopeActive set to false.
            if (scope == ActiveScope)
            {
                ActiveScope = null;
                IsAnyScopeActive = false;
            }
        }

        private void UpdateViewportHeader(IEditorScope scope, IViewport viewport)
        {
            string text = scope.GetViewportTitle(viewport);
            // A blank or whitespace title leaves the viewport's existing header unchanged.
            if (!string.IsNullOrWhiteSpace(text))
            {
                viewport.Host.Header = text;
            }
        }
    }
}
