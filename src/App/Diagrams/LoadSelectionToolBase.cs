using System;
using EditorSupport;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Viewports.API;
using ViewportState;

namespace App.Diagrams;

/// <summary>
/// Base of the toolbars and scopes that hold a set of tool wrappers of which at most one is
/// active. Activating a wrapper raises <see cref="ToolActivated"/>; the viewport's scope then
/// hands the wrapped tool to the editor.
/// </summary>
internal abstract class LoadSelectionToolBase : NotifyPropertyChangedObjectBase, IActivatableTool
{
    protected LoadSelectionToolBase(ViewportManager viewports, IWallEditorEvents messageBus)
    {
        Viewports = viewports;
        MessageBus = messageBus;
    }

    public event EventHandler<ToolActivatedEventArgs> ToolActivated;

    protected ViewportManager Viewports { get; }

    protected IWallEditorEvents MessageBus { get; }

    /// <summary>The active model editor viewport, or null.</summary>
    protected IModelEditorViewport EditorViewport => Viewports.ActiveEditor;

    /// <summary>The editor context of the active model editor viewport, or null.</summary>
    protected EditorContext2 Context => EditorViewport?.EditorContext;

    public ToolWrapper ActiveTool { get; private set; }

    /// <summary>True between OnActivated and OnDeactivated.</summary>
    public bool IsActive { get; private set; }

    /// <summary>True while the active tool is a select tool (the tools with child tools).</summary>
    public bool IsInSelectMode => ActiveTool?.Tool is BaseToolWithChildren;

    /// <summary>Makes the wrapper the active tool (null: none) and raises ToolActivated.</summary>
    public void ActivateTool(ToolWrapper tool)
    {
        if (ActiveTool != null && ActiveTool != tool)
        {
            ActiveTool.IsSelected = false;
        }

        ActiveTool = tool;
        if (tool != null)
        {
            tool.IsSelected = true;
        }

        NotifyToolActivated();
        RaisePropertyChanged(nameof(ActiveTool));
    }

    public virtual void OnActivated()
    {
        IsActive = true;
        RestoreActiveTool();
    }

    public virtual void OnDeactivated()
    {
        IsActive = false;
        // The editor lets go of this toolbar's tool; the next scope hands over its own.
        if (ActiveTool?.Tool != null && Context?.Editor?.ActiveTool == ActiveTool.Tool)
        {
            HandToEditor(null);
        }
    }

    /// <summary>Brings back the tool that was active; derived scopes pick their remembered tool.</summary>
    public virtual void RestoreActiveTool()
    {
        if (ActiveTool != null)
        {
            NotifyToolActivated();
        }
    }

    /// <summary>
    /// Command handler of the tool buttons: a click on the active tool turns it off (when the UI
    /// may do so), a click on another tool activates it.
    /// </summary>
    protected virtual void ActivateWrapper(object parameter)
    {
        if (parameter is not ToolWrapper wrapper)
        {
            return;
        }

        if (wrapper == ActiveTool)
        {
            if (wrapper.CanDeactivateFromUI)
            {
                ActivateTool(null);
            }

            return;
        }

        ActivateTool(wrapper);
    }

    /// <summary>
    /// Activates a selection command; a click on the active command goes back to the fallback
    /// (select) tool. The commands listed as now enabled or disabled keep the states the
    /// selection gave them.
    /// </summary>
    protected void ActivateSelectionCommand(ToolWrapper wrapper, ToolWrapper[] nowDisabled, ToolWrapper[] nowEnabled, ToolWrapper fallback)
    {
        ActivateTool(wrapper == ActiveTool ? fallback : wrapper);
    }

    /// <summary>Updates the wrappers' enabled and visible states from the selection.</summary>
    protected virtual void RefreshSelectionState()
    {
    }

    /// <summary>Tells the toolbar that the wrapper's state changed.</summary>
    protected void RefreshWrapperProperties(ToolWrapper wrapper)
    {
        wrapper?.RefreshAllProperties();
    }

    protected void NotifyToolActivated(ToolActivatedEventArgs args = null)
    {
        args ??= new ToolActivatedEventArgs(ActiveTool);
        // The editor gets the scope's active tool; the args may name a toggled child tool (grid
        // move) that the active tool drives itself.
        HandToEditor(ActiveTool?.Tool);
        ToolActivated?.Invoke(this, args);
    }

    /// <summary>Makes the tool the active editor's tool; the tool it replaces is deactivated.</summary>
    private void HandToEditor(IEditorTool tool)
    {
        var editor = Context?.Editor;
        if (editor == null || editor.ActiveTool == tool)
        {
            return;
        }

        (editor.ActiveTool as EditorToolBase)?.OnDeactivated();
        // A selection command (move, copy, mirror...) starts when enabled and stops when disabled.
        if (editor.ActiveTool is IChildWallEditorTool previousCommand)
        {
            previousCommand.IsEnabled = false;
        }

        editor.ActiveTool = tool;
        (tool as EditorToolBase)?.OnActivated();
        if (tool is IChildWallEditorTool command)
        {
            command.IsEnabled = true;
        }
    }
}
