/*
 * Drives the select tool panel: it follows the active viewport's editor context, lazily builds the
 * node, slab and stiffener properties editors in select mode, and maps ProjectSettings values to
 * toolbar tool wrappers. It can also replace the selection with every object of one kind. The
 * constructor subscribes to model changes, viewport changes, completed restraint edits, tool
 * activation and select tool activation requests. The handlers refresh bound properties, drop
 * selected items invalidated by undo or redo, redraw nodes and restraints, and forward tools.
 * OnActivated and OnDeactivated switch the toolbar, display options and the three editors
 * together.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace SelectScopeViewModels
{
    internal sealed class SelectToolViewModel : App.Diagrams.ScopeBase<SelectToolView>, INotifyPropertyChanged, App.Diagrams.IScopeViewModel<SelectToolView>, WallInfrastructure.IViewHost<SelectToolView>, EditorContracts.IPanelViewModel, ISelectToolViewModel
    {
        private readonly PointLoadContexts.ILoadValidator loadValidator;
        private readonly LinearLoadEditing.ILinearLoadValidatable linearLoadValidatable;
        private readonly App.Restraints.Editors.RestraintsEditionService restraintsEditionService;
        private readonly SelectStateInvalidator selectStateInvalidator;
        private readonly App.Diagrams.AreaLoadEditorContext areaLoadEditorContext;
        private readonly Gui.Wall.Selection.IValidatable areaLoadValidatable;
        /// <summary>
        /// Written through the EditorContext setter, which OnActiveViewportChanged calls on every
        /// viewport switch.
        /// </summary>
        private App.Diagrams.EditorContext2 editorContext;
        /// <summary>
        /// The three editor fields start null and are filled by their property getters on first
        /// read.
        /// </summary>
        private MeldaZa.Products.Wall.Editor.Nodes.NodesPropertiesEditorViewModel nodesPropertiesEditor;
        private MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel slabPropertiesEditor;
        private MeldaZa.Products.Wall.Editor.Stiffeners.StiffenersPropertiesEditorViewModel stiffenersPropertiesEditor;
        private readonly Wall.Editor.MoveTool.ISelectionCommands toolbar;
        private readonly ISelectScopeDisplayOptions displayOptions;
        private readonly App.Restraints.Editors.RestraintsEditorContext restraintsEditorContext;
        /// <summary>
        /// Stores every dependency and subscribes the event handlers; the three properties editors
        /// are not built here but on first use.
        /// </summary>
        public SelectToolViewModel(Lazy<SelectToolView> view, EditorServices.IServiceContainer services, Wall.Editor.MoveTool.ISelectionCommands toolbar, ISelectScopeDisplayOptions displayOptions, PointLoadContexts.ILoadValidator loadValidator, LinearLoadEditing.ILinearLoadValidatable linearLoadValidatable, App.Restraints.Editors.RestraintsEditionService restraintsEditionService, SelectStateInvalidator selectStateInvalidator, App.Diagrams.AreaLoadEditorContext areaLoadEditorContext, Gui.Wall.Selection.IValidatable areaLoadValidatable, App.Restraints.Editors.RestraintsEditorContext restraintsEditorContext) : base(view, services)
        {
            this.loadValidator = loadValidator;
            this.linearLoadValidatable = linearLoadValidatable;
            this.restraintsEditionService = restraintsEditionService;
            this.selectStateInvalidator = selectStateInvalidator;
            this.areaLoadEditorContext = areaLoadEditorContext;
            this.areaLoadValidatable = areaLoadValidatable;
            this.restraintsEditorContext = restraintsEditorContext;
            this.toolbar = toolbar;
            this.displayOptions = displayOptions;
            // OnModelChanged runs for every model change, undo and redo included.
            Project.ModelChanged += new EventHandler<EditorSupport.ModelChangedEventArgs>(this.OnModelChanged);
            Services.Viewports.ActiveViewportChanged += new EventHandler<MeldaZa.Products.Wall.Viewports.API.ViewportChangedEventArgs>(this.OnActiveViewportChanged);
            restraintsEditionService.EditionCompleted += new EventHandler(this.OnRestraintsEditionCompleted);
            // Any tool activated on the toolbar first commits a pending edit in this panel.
            Toolbar.ToolActivated += new EventHandler<EditorContracts.ToolActivatedEventArgs>(this.OnToolActivated);
            // Requests from the message bus go through ActivateTool, so Delete runs immediately
            // and unmapped settings are ignored.
            Services.MessageBus.SelectToolActivationRequested += new EventHandler<EditorSupport.ToolEventArgs>(this.OnSelectToolActivationRequested);
        }
        public Wall.Editor.MoveTool.ISelectionCommands Toolbar
        {
            get
            {
                return this.toolbar;
            }
        }
        public ISelectScopeDisplayOptions DisplayOptions
        {
            get
            {
                return this.displayOptions;
            }
        }
        /// <summary>
        /// Null whenever the active viewport is not a model editor viewport; readers check for
        /// null before use.
        /// </summary>
        public App.Diagrams.EditorContext2 EditorContext
        {
            get
            {
                return this.editorContext;
            }
            set
            {
                this.SetProperty<App.Diagrams.EditorContext2>(ref this.editorContext, value, "EditorContext");
            }
        }
        public MeldaZa.Products.Wall.Editor.Nodes.NodesPropertiesEditorViewModel NodesPropertiesEditor
        {
            get
            {
                SelectToolViewModel owner = this;
                MeldaZa.Products.Wall.Editor.Nodes.NodesPropertiesEditorViewModel editor = this.nodesPropertiesEditor;
                // The first read builds the editor with the whole view and marks it as in select
                // mode; later reads return the cached instance, so IsInSelectMode is set only
                // once.
                if (editor == null)
                {
                    editor = new MeldaZa.Products.Wall.Editor.Nodes.NodesPropertiesEditorViewModel(this.Services, this.loadValidator, this.restraintsEditorContext, this.selectStateInvalidator, this.View);
                    editor.IsInSelectMode = true;
                }
                MeldaZa.Products.Wall.Editor.Nodes.NodesPropertiesEditorViewModel result = editor;
                owner.nodesPropertiesEditor = editor;
                return result;
            }
        }
        public MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel SlabPropertiesEditor
        {
            get
            {
                SelectToolViewModel owner = this;
                MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel editor = this.slabPropertiesEditor;
                if (editor == null)
                {
                    // Unlike the nodes editor, this one is bound to the slab editor control inside
                    // the view, so View must exist before the first read.
                    editor = new MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel(this.Services, this.areaLoadEditorContext, this.areaLoadValidatable, this.View.SlabPropertiesEditor);
                    editor.IsInSelectMode = true;
                }
                MeldaZa.Products.Wall.Editor.Plates.PlatePropertiesEditorViewModel result = editor;
                owner.slabPropertiesEditor = editor;
                return result;
            }
        }
        public MeldaZa.Products.Wall.Editor.Stiffeners.StiffenersPropertiesEditorViewModel StiffenersPropertiesEditor
        {
            get
            {
                SelectToolViewModel owner = this;
                MeldaZa.Products.Wall.Editor.Stiffeners.StiffenersPropertiesEditorViewModel editor = this.stiffenersPropertiesEditor;
                if (editor == null)
                {
                    // Built on the view's stiffeners editor control; the same create-once caching
                    // applies.
                    editor = new MeldaZa.Products.Wall.Editor.Stiffeners.StiffenersPropertiesEditorViewModel(this.Services, this.View.StiffenersPropertiesEditor, true, this.linearLoadValidatable, this.restraintsEditionService);
                    editor.IsInSelectMode = true;
                }
                MeldaZa.Products.Wall.Editor.Stiffeners.StiffenersPropertiesEditorViewModel result = editor;
                owner.stiffenersPropertiesEditor = editor;
                return result;
            }
        }
        protected override void OnViewInitialized(SelectToolView view)
        {
            base.OnViewInitialized(view);
            // Combo box subscriptions wait for the view's Loaded event.
            this.View.Loaded += new RoutedEventHandler(this.OnViewLoaded);
        }
        public override void OnActivated()
        {
            // The view is created first because the three editor getters below read View or its
            // child controls.
            this.EnsureViewCreated();
            // Clears the application title, which MoveTool2 sets to its point prompts.
            this.Services.GuiController.SetApplicationTitle(string.Empty);
            this.IsActive = true;
            this.Toolbar.OnActivated();
            this.DisplayOptions.OnActivated();
            this.NodesPropertiesEditor.ActivateSelectMode();
            this.SlabPropertiesEditor.Activate();
            this.StiffenersPropertiesEditor.Activate();
            this.SetActiveViewportRegularDisplay();
            // Applies after SetActiveViewportRegularDisplay so the select scope display options
            // take effect last; skipped if EditorContext is null.
            if (this.EditorContext != null)
            {
                Wall.Editor.DisplayOptions.DisplayOptionApplier.ApplyScopeOptions(this.EditorContext.RenderOptions, this.Services.Renderer, MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.Select, true);
            }
        }
        public override void OnDeactivated()
        {
            // Commits or cancels any edit in the view before the selection is cleared below.
            this.Services.MouseAndKeyboard.CommitOrCancelEdition(this.View, true);
            this.EnsureViewCreated();
            // TryClearSelection reports whether anything was cleared, and viewports refresh only
            // then; a null EditorContext yields false, so nothing refreshes.
            if (this.EditorContext?.Selection.TryClearSelection() ?? false)
            {
                SelectToolHelper.RefreshViewports(this.Services, this.selectStateInvalidator);
            }
            // IsActive turns false before the editors deactivate, so restraint edits completed
            // from then on no longer redraw here.
            this.IsActive = false;
            this.Toolbar.OnDeactivated();
            this.NodesPropertiesEditor.DeactivateSelectMode();
            this.SlabPropertiesEditor.Deactivate();
            this.StiffenersPropertiesEditor.Deactivate();
        }
        public void ActivateTool(ProjectSettings tool)
        {
            // Delete executes at once instead of activating the delete wrapper; GetToolWrapper's
            // Delete case is still used by IsToolEnabled.
            if (tool == ProjectSettings.Delete)
            {
                this.Toolbar.DeleteCommand.Execute(null);
                return;
            }
            App.Diagrams.ToolWrapper wrapper = this.GetToolWrapper(tool);
            // Settings without a wrapper, such as All, are ignored.
            if (wrapper != null)
            {
                this.Toolbar.ActivateTool(wrapper);
            }
        }
        public bool IsToolEnabled(ProjectSettings tool)
        {
            App.Diagrams.ToolWrapper wrapper = this.GetToolWrapper(tool);
            // Unmapped settings report disabled.
            return wrapper?.IsEnabled ?? false;
        }
        /// <summary>
        /// Selects every object of the kind in the model instead of the current selection; All
        /// takes the select-all (Ctrl+A) path.
        /// </summary>
        public void SwitchToScope(ProjectSettings scope)
        {
            // With no model editor viewport there is no selection to change, so nothing happens
            // and no refresh runs.
            MeldaZa.Products.Wall.Editor.Select.Core.SelectionManager selection = this.EditorContext?.Selection;
            if (selection == null)
            {
                return;
            }
            if (scope == ProjectSettings.All)
            {
                selection.SelectFromSelector();
            }
            else
            {
                // The current selection is cleared first so the result holds only objects of the
                // chosen kind.
                selection.TryClearSelection();
                selection.ApplySelection(MeldaZa.Products.Wall.Editor.Select.Core.ObjectsSelector.CreateSelection(this.Project.Model, scope));
            }
            // Both paths end with a full viewport refresh and load editor synchronization.
            SelectToolHelper.RefreshViewports(this.Services, this.selectStateInvalidator);
        }
        /// <summary>
        /// True when the model holds an object of the kind.
        /// </summary>
        public bool CanSwitchToScope(ProjectSettings scope)
        {
            // Builds the same selection SwitchToScope would apply, taken from the project model,
            // so it answers even without an active editor context.
            return MeldaZa.Products.Wall.Editor.Select.Core.ObjectsSelector.CreateSelection(this.Project.Model, scope).HasAnyItems();
        }
        private void OnSelectToolActivationRequested(object sender, EditorSupport.ToolEventArgs e)
        {
            this.ActivateTool(e.Tool);
        }
        private void OnToolActivated(object sender, EditorContracts.ToolActivatedEventArgs e)
        {
            this.CommitPendingEdit();
        }
        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            this.View.StiffenersPropertiesEditor.SubscribeComboBoxes();
        }
        private void OnRestraintsEditionCompleted(object sender, EventArgs e)
        {
            // Restraint edits completed while this panel is inactive are ignored here.
            if (this.IsActive)
            {
                // Nodes and restraints are redrawn inside one render scope before the editor is
                // invalidated.
                using (((CustomEntities.ViewportRenderer)this.Services.Renderer).BeginRenderScope())
                {
                    this.Services.Renderer.NodesRenderer.Render();
                    this.Services.Renderer.RestraintsRenderer.Render();
                    ((CustomEntities.ViewportRenderer)this.Services.Renderer).InvalidateEditor();
                }
            }
        }
        private void OnModelChanged(object sender, EditorSupport.ModelChangedEventArgs e)
        {
            // All bound properties are refreshed for any model change; the selection pruning below
            // runs only for undo and redo.
            this.RefreshAllProperties();
            if (e.IsUndoRedo && this.EditorContext != null)
            {
                // Each RemoveInvalid call drops selected items of one kind and returns true when
                // it removed any. Its notification fires only then, and all three checks run
                // independently.
                if (this.EditorContext.Selection.Nodes.RemoveInvalid())
                {
                    this.Services.MessageBus.OnEditorNodesSelectionChanged();
                }
                if (this.EditorContext.Selection.LinearObjects.RemoveInvalid())
                {
                    this.Services.MessageBus.InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs.Default);
                }
                if (this.EditorContext.Selection.Slabs.RemoveInvalid())
                {
                    this.Services.MessageBus.RefreshToolbar();
                }
            }
        }
        private void OnActiveViewportChanged(object sender, MeldaZa.Products.Wall.Viewports.API.ViewportChangedEventArgs e)
        {
            // The as cast yields null for viewports that are not model editors, so EditorContext
            // becomes null and the selection methods above return early.
            this.EditorContext = (e.NewViewport as MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport)?.EditorContext;
        }
        private App.Diagrams.ToolWrapper GetToolWrapper(ProjectSettings tool)
        {
            // Settings not listed return null, which ActivateTool ignores and IsToolEnabled
            // reports as disabled.
            switch (tool)
            {
            default:
                return null;
            case ProjectSettings.Move:
                return this.Toolbar.MoveWrapper;
            case ProjectSettings.Copy:
                return this.Toolbar.CopyWrapper;
            case ProjectSettings.Mirror:
                return this.Toolbar.MirrorWrapper;
            case ProjectSettings.Merge:
                return this.Toolbar.MergeWrapper;
            case ProjectSettings.Offset:
                return this.Toolbar.OffsetWrapper;
            case ProjectSettings.Split:
                return this.Toolbar.SplitWrapper;
            case ProjectSettings.AlignVertically:
                return this.Toolbar.AlignVerticallyWrapper;
            case ProjectSettings.AlignHorizontally:
                return this.Toolbar.AlignHorizontallyWrapper;
            case ProjectSettings.Delete:
                return this.Toolbar.DeleteWrapper;
            case ProjectSettings.Select:
                return this.Toolbar.SelectWrapper;
            }
        }
    }
}
