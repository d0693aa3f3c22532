/*
 * Routes each editor input event first to the base tool, then to a multi-tool manager that holds a
 * select-objects tool as its primary and vertex-move, slab-edge-offset and stiffener-modify tools
 * as its other children. The constructor registers six child tools with the base class and passes
 * the same instances into the manager's children, so both paths work on shared tool objects.
 * Key-up reaches the base only while no manager child is working. The Delete key is handled here
 * and not forwarded: with a selection, it removes objects inside an undoable action and then
 * refreshes. Any undo-manager property change rebuilds the manager's vertex caches.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using CustomEntities;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using EditorSupport;
using EditorContracts;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Editor.Select.Tools.Select;
using MeldaZa.Products.Wall.Model;
using Wall.Editor.MoveTool;

namespace WallEditing;

/// <summary>
/// Default selection tool.
/// </summary>
internal sealed class SelectWallTool : BaseToolWithChildren, IEditorTool, IWallSelectTool
{
    /// <summary>
    /// Kept for the delete path; the same instance is also handed to the select-objects child.
    /// </summary>
    private readonly SelectStateInvalidator selectStateInvalidator;

    private readonly MultiToolManager multiToolManager;

    public SelectWallTool(
        ToolServices toolServices,
        MergeSlabsTool2 mergeSlabsTool,
        LineTool lineTool,
        FaceTool faceTool,
        SolidTool solidTool,
        HorizontalNodesAlignmentTool horizontalNodesAlignmentTool,
        MirrorModelTool2 mirrorModelTool,
        ModelCopyTool modelCopyTool,
        MoveModelTool moveModelTool,
        SelectStateInvalidator selectStateInvalidator,
        ClipboardService viewSettings,
        ILayerVisibility layerVisibility) : base(toolServices)
    {
        this.selectStateInvalidator = selectStateInvalidator;

        // These go to the base class's child list; the move tool also feeds every manager child
        // built below.
        ChildTools.AddRange<IChildWallEditorTool>(moveModelTool, mergeSlabsTool, lineTool, faceTool, solidTool, horizontalNodesAlignmentTool);
        SelectObjectsToolImpl selectObjectsTool = new(toolServices, mergeSlabsTool, lineTool, faceTool, solidTool, horizontalNodesAlignmentTool, modelCopyTool, moveModelTool, mirrorModelTool, selectStateInvalidator, viewSettings, layerVisibility);
        OffsetSlabEdgeToolImpl offsetSlabEdgeTool = new(toolServices, moveModelTool);
        ModifyStiffenerToolImpl modifyStiffenerTool = new(toolServices, moveModelTool);
        MoveVertexToolImpl moveVertexTool = new(toolServices, moveModelTool);
        // The select-objects tool is passed on its own, and the other three children are passed as
        // a separate array.
        multiToolManager = new(selectObjectsTool, new IMultiToolChild[] { moveVertexTool, offsetSlabEdgeTool, modifyStiffenerTool });

        // Fires on every property change of the undo manager, so any undo or redo leads to a cache
        // rebuild through HandleUndoRedoActions.
        Services.UndoManager.PropertyChanged += HandleUndoRedoActions;
    }

    public override void Cancel()
    {
        base.Cancel();
        // The base class is cancelled before the manager, the same base-then-manager order the
        // other handlers use.
        multiToolManager.Cancel();
    }

    public override void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
    {
        base.HandleDrawOverlay(data, screenPosition, planePosition);
        multiToolManager.HandleDrawOverlay(data, screenPosition, planePosition);
    }

    public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseDown(args, screenPosition, planePosition);
        multiToolManager.HandleMouseDown(args, screenPosition, planePosition);
    }

    public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseMove(args, screenPosition, planePosition);
        multiToolManager.HandleMouseMove(args, screenPosition, planePosition);
    }

    public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseUp(args, screenPosition, planePosition);
        multiToolManager.HandleMouseUp(args, screenPosition, planePosition);
    }

    public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
    {
        base.HandleDynamicInputCoordinateCommited(args);
        multiToolManager.HandleDynamicInputCoordinateCommited(args);
    }

    public override void HandleKeyUp(KeyEventArgs args)
    {
        // Checked before the base class runs, so a child in mid-operation keeps the base from
        // acting on the key, while the manager still receives it below.
        bool isChildWorking = multiToolManager.AnyChildWorking();

        if (!isChildWorking)
        {
            base.HandleKeyUp(args);
        }

        multiToolManager.HandleKeyUp(args);
    }

    public override void HandleChangedState()
    {
        base.HandleChangedState();
        multiToolManager.NotifyStateChanged();
    }

    public override void HandleKeyDown(KeyEventArgs args)
    {
        // The base class sees every key-down, Delete included, before the branch below.
        base.HandleKeyDown(args);

        // Delete never reaches the manager; every other key is forwarded to it.
        if (args.Key == Key.Delete)
        {
            // With nothing selected, Delete does nothing and nothing is queued for undo.
            if (!EditorContext.Selection.HasAnySelection())
            {
                return;
            }
            // Removal and the follow-up refresh run together inside one undoable action.
            Services.Editor.RunUndoableAction(HandleDeleteButtonClick);
        }
        else
        {
            multiToolManager.HandleKeyDown(args);
        }
    }

    public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
    {
        base.HandleDynamicInputCoordinateSnapRequested(args);
        multiToolManager.HandleDynamicInputCoordinateSnapRequested(args);
    }

    public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
    {
        base.HandleDynamicInputCoordinateChange(args);
        multiToolManager.HandleDynamicInputCoordinateChange(args);
    }

    public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
    {
        base.HandleDynamicInputCoordinateValidation(args);
        multiToolManager.HandleDynamicInputCoordinateValidation(args);
    }

    public override void OnActivated()
    {
        base.OnActivated();
        multiToolManager.ActivateChildren();
    }

    public override void OnDeactivated()
    {
        base.OnDeactivated();
        multiToolManager.DeactivateChildren();
    }

    private void HandleUndoRedoActions(object sender, PropertyChangedEventArgs e)
    {
        // The event arguments are ignored, so any property name triggers a full rebuild of every
        // child's vertex cache.
        multiToolManager.RebuildAllVertexCaches();
    }

    private void HandleDeleteButtonClick()
    {
        WallModelHelper.RemoveSelectedObjects(EditorContext, selectStateInvalidator);

        // Runs after removal so the base and manager are reset once the objects are gone.
        Cancel();

        // The analytical model is rebuilt and the selection change is announced only after
        // removal; the view is re-rendered last.
        Services.MessageBus.RebuildAnalyticalModel();
        Services.MessageBus.OnEditorSelectionChanged();
        ((ViewportRenderer)Renderer).RenderView(true, false, true);
    }
}
