/*
 * Backs the select toolbar. Each injected editing tool is wrapped in a ToolWrapper, and
 * RefreshSelectionState recomputes each wrapper's IsEnabled from the current selection. Slab
 * selection changes, node selection changes and model changes trigger that refresh. Toggle
 * requests from editor events are mapped to the matching wrapper and activated through
 * ActivateWrapper. Delete requests go through DeleteCommand, which removes the selection inside an
 * undoable action and re-renders; while active, the view model also cancels the move tool when a
 * selection is cleared.
 */
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using EditorContracts;
using SelectScopeViewModels;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Services;
using System;
using System.ComponentModel;
using System.Linq;
using Telerik.Windows.Controls;
using ViewEvents;
using ViewportState;
using WallEditing;

namespace Wall.Editor.MoveTool;

internal sealed class SelectionCommandsViewModel : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, ISelectionCommands
{
    private readonly SolidTool alignVerticallyTool;
    private readonly EditorService editorService;
    private readonly ISettingsManager settings;
    private readonly HorizontalNodesAlignmentTool alignHorizontallyTool;
    private readonly MergeSlabsTool2 mergeTwoOrMoreWallsTool;
    private readonly LineTool splitWallsTool;
    private readonly FaceTool lateralOffsetTool;
    private readonly MoveModelTool moveTool;
    private readonly ModelCopyTool copyTool;
    private readonly MirrorModelTool2 mirrorTool;
    private readonly MeasureTool measureTool;
    private readonly SelectStateInvalidator selectStateInvalidator;

    public SelectionCommandsViewModel(
        ViewportManager viewportManager,
        IWallEditorEvents editorEvents,
        SolidTool alignVerticallyTool,
        EditorService editorService,
        IWallProjectContext projectContext,
        ISettingsManager settings,
        HorizontalNodesAlignmentTool alignHorizontallyTool,
        MergeSlabsTool2 mergeTwoOrMoreWallsTool,
        LineTool splitWallsTool,
        FaceTool lateralOffsetTool,
        IWallSelectTool selectTool,
        MoveModelTool moveTool,
        ModelCopyTool copyTool,
        MirrorModelTool2 mirrorTool,
        MeasureTool measureTool,
        SelectStateInvalidator selectStateInvalidator)
        : base(viewportManager, editorEvents)
    {
        this.alignVerticallyTool = alignVerticallyTool;
        this.editorService = editorService;
        this.settings = settings;
        this.alignHorizontallyTool = alignHorizontallyTool;
        this.mergeTwoOrMoreWallsTool = mergeTwoOrMoreWallsTool;
        this.splitWallsTool = splitWallsTool;
        this.lateralOffsetTool = lateralOffsetTool;
        this.moveTool = moveTool;
        this.copyTool = copyTool;
        this.mirrorTool = mirrorTool;
        this.measureTool = measureTool;
        this.selectStateInvalidator = selectStateInvalidator;

        DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
        ActivateSelectionToolCommand = new DelegateCommand(ActivateWrapper);
        // Tools are cast to IEditorTool for wrapping; RotateWrapper and DeleteWrapper are created
        // empty and carry no tool.
        AlignHorizontallyWrapper = new ToolWrapper((IEditorTool)this.alignHorizontallyTool);
        AlignVerticallyWrapper = new ToolWrapper((IEditorTool)this.alignVerticallyTool);
        MergeWrapper = new ToolWrapper((IEditorTool)this.mergeTwoOrMoreWallsTool);
        SplitWrapper = new ToolWrapper((IEditorTool)this.splitWallsTool);
        OffsetWrapper = new ToolWrapper((IEditorTool)this.lateralOffsetTool);
        SelectWrapper = new ToolWrapper((IEditorTool)selectTool);
        MoveWrapper = new ToolWrapper((IEditorTool)this.moveTool);
        CopyWrapper = new ToolWrapper((IEditorTool)this.copyTool);
        MirrorWrapper = new ToolWrapper((IEditorTool)this.mirrorTool);
        MeasureWrapper = new ToolWrapper((IEditorTool)this.measureTool);

        editorEvents.ToggleToolRequested += OnToggleToolRequested;
        editorEvents.EditorSlabsSelectionChanged += OnSlabsSelectionChanged;
        // Node selection changes share the slab handler, since both only need the toolbar state
        // refreshed.
        editorEvents.EditorNodesSelectionChanged += OnSlabsSelectionChanged;
        editorEvents.DeleteSelectedObjectsRequested += HandleDeleteSelectedObjectsRequested;
        projectContext.ModelChanged += OnModelChanged;
    }

    public ToolWrapper SelectWrapper { get; }
    public ToolWrapper MoveWrapper { get; }
    public ToolWrapper MirrorWrapper { get; }
    public ToolWrapper CopyWrapper { get; }
    public ToolWrapper RotateWrapper { get; } = new();
    public ToolWrapper OffsetWrapper { get; }
    public ToolWrapper MergeWrapper { get; }
    public ToolWrapper SplitWrapper { get; }
    public ToolWrapper AlignVerticallyWrapper { get; }
    public ToolWrapper AlignHorizontallyWrapper { get; }
    public DelegateCommand DeleteCommand { get; }
    /// <summary>
    /// The select toolbar's tool buttons: the parameter is the wrapper of the tool to turn on.
    /// </summary>
    public DelegateCommand ActivateSelectionToolCommand { get; }
    public ToolWrapper DeleteWrapper { get; } = new();
    public ToolWrapper MeasureWrapper { get; }

    public override void OnActivated()
    {
        base.OnActivated();
        RefreshSelectionState();
        ActivateWrapper(SelectWrapper);
        if (Context != null)
        {
            // Unsubscribing first keeps the handler attached only once, even when the view model
            // is activated repeatedly.
            Context.Selection.AnySelectionCleared -= OnAnyObjectSelectionCleared;
            Context.Selection.AnySelectionCleared += OnAnyObjectSelectionCleared;
        }
    }

    public override void OnDeactivated()
    {
        base.OnDeactivated();
        if (Context != null)
            Context.Selection.AnySelectionCleared -= OnAnyObjectSelectionCleared;
    }

    protected override void RefreshSelectionState()
    {
        base.RefreshSelectionState();
        // Move, Delete, Copy and Mirror need any selection at all; Rotate is always off.
        var somethingIsSelected = Context.Selection.HasAnySelection();
        MoveWrapper.IsEnabled = somethingIsSelected;
        RefreshWrapperProperties(MoveWrapper);

        DeleteWrapper.IsEnabled = somethingIsSelected;

        CopyWrapper.IsEnabled = Context.Selection.HasAnySelection();
        RefreshWrapperProperties(CopyWrapper);

        MirrorWrapper.IsEnabled = Context.Selection.HasAnySelection();
        RefreshWrapperProperties(MirrorWrapper);

        RotateWrapper.IsEnabled = false;
        RefreshWrapperProperties(RotateWrapper);

        var anySlabSelected = Context.Selection.Slabs.Any;
        var anyNodeSelected = Context.Selection.State.Nodes.AnySelected;
        var anyStiffenerSelected = Context.Selection.State.LinearObjects.IsAnyStiffenerSelected;
        // The non-short-circuit | evaluates all three flags; both alignment tools turn on when any
        // slab, node or stiffener is selected.
        AlignVerticallyWrapper.IsEnabled = AlignHorizontallyWrapper.IsEnabled = anySlabSelected|anyNodeSelected|anyStiffenerSelected;
        RefreshWrapperProperties(AlignHorizontallyWrapper);
        RefreshWrapperProperties(AlignVerticallyWrapper);

        // Slab count rules: merge needs two or more, offset exactly one, split at least one. With
        // two slabs selected, merge and split are on and offset is off.
        MergeWrapper.IsEnabled = Context.Selection.Slabs.SelectedObjects.Count > 1;
        RefreshWrapperProperties(MergeWrapper);

        OffsetWrapper.IsEnabled = Context.Selection.Slabs.SelectedObjects.Count == 1;
        RefreshWrapperProperties(OffsetWrapper);

        SplitWrapper.IsEnabled = Context.Selection.Slabs.SelectedObjects.Any();
        RefreshWrapperProperties(SplitWrapper);

        // Re-evaluates CanExecuteDeleteCommand so the delete button follows the selection.
        DeleteCommand.InvalidateCanExecute();
    }

    protected override void ActivateWrapper(object item)
    {
        if (item is not ToolWrapper wrapper)
            return;

        // A disabled wrapper is not activated, only refreshed.
        if (!wrapper.IsEnabled)
        {
            wrapper.RefreshAllProperties();
            return;
        }

        // The set handed to ActivateSelectionCommand as enabled. MeasureWrapper is not among them,
        // and the disabled set is empty.
        ToolWrapper[] nowEnabled =
        {
            MoveWrapper,
            SplitWrapper,
            CopyWrapper,
            OffsetWrapper,
            MergeWrapper,
            AlignVerticallyWrapper,
            AlignHorizontallyWrapper,
            MirrorWrapper
        };
        ToolWrapper[] nowDisabled =
        {
        };

        ActivateSelectionCommand(wrapper, nowDisabled, nowEnabled, SelectWrapper);

        if (Array.Find(nowDisabled, x => x == wrapper) != null)
            EditorViewport.Editor.Focus();
    }

    private void OnModelChanged(object obj, EditorSupport.ModelChangedEventArgs ctx)
    {
        // In command-line runs, no toolbar state is refreshed.
        if (settings.RuntimeSettings.IsCommandline)
            return;
        RefreshSelectionState();

        // After an undo or redo, the previously active tool is restored.
        if (ctx.IsUndoRedo) 
            RestoreActiveTool();
    }

    private void OnAnyObjectSelectionCleared(object sender, EventArgs ___)
    {
        // The move tool is cancelled when its button is selected or the tool itself reports
        // enabled.
        if (MoveWrapper.IsSelected || ((IChildWallEditorTool)MoveWrapper.Tool).IsEnabled)
            MoveWrapper.Tool.Cancel();
    }

    private void OnSlabsSelectionChanged(object sender, EventArgs ____)
    {
        //"Update" the properties presented in ribbon.
        RefreshSelectionState();
    }

    private void OnToggleToolRequested(object sender, ViewEvents.ToolEventArgs args)
    {
        // Tools are matched by reference against the injected instances; a tool matching none of
        // them, including the select tool, is ignored.
        if (args.Tool == alignVerticallyTool)
            ActivateWrapper(AlignVerticallyWrapper);
        else if (args.Tool == alignHorizontallyTool)
            ActivateWrapper(AlignHorizontallyWrapper);
        else if (args.Tool == mergeTwoOrMoreWallsTool)
            ActivateWrapper(MergeWrapper);
        else if (args.Tool == lateralOffsetTool)
            ActivateWrapper(OffsetWrapper);
        else if (args.Tool == splitWallsTool)
            ActivateWrapper(SplitWrapper);
        else if (args.Tool == moveTool)
            ActivateWrapper(MoveWrapper);
        else if (args.Tool == copyTool)
            ActivateWrapper(CopyWrapper);
        else if (args.Tool == mirrorTool)
            ActivateWrapper(MirrorWrapper);
        else if (args.Tool == measureTool)
            ActivateWrapper(MeasureWrapper);
    }

    private void HandleDeleteSelectedObjectsRequested(object sender, EventArgs __)
    {
        // Goes through the command, so the same selection check and refresh sequence apply as for
        // the toolbar button.
        DeleteCommand.Execute(null);
    }

    private bool CanExecuteDeleteCommand(object _) => Context.Selection.HasAnySelection();

    private void ExecuteDeleteCommand(object _)
    {

        // Checked again because Execute can be reached directly from
        // HandleDeleteSelectedObjectsRequested without CanExecute.
        if(!Context.Selection.HasAnySelection())
            return;
        
        // Deletion runs as one undoable action; rendering, selection notification and toolbar
        // refresh follow outside it.
        editorService.RunUndoableAction(DeleteSelectedObjects);
        
        ((ViewportRenderer)Viewports.Renderer).RenderView(true, false, true);

        RefreshSelectionState();
        MessageBus.OnEditorSelectionChanged();
        MessageBus.RefreshToolbar();
    }

    private void DeleteSelectedObjects()
    {
        WallModelHelper.RemoveSelectedObjects(Context, selectStateInvalidator);
        // The active tool, if any, is cancelled after the objects are removed, inside the same
        // undoable action.
        ActiveTool?.Tool?.Cancel();
    }
}
