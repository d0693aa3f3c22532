/*
 * Runs the select tool as a small state machine with three states: Idle, RectangleSelecting and
 * MovingSelection. Child tools get each mouse, key and dynamic-input event first through the base
 * Try* calls, and this tool acts only when they do not take it. A left press on an already
 * selected hovered object, without Ctrl, starts a drag: it records the start point and switches
 * dynamic input to relative mode. Any other left press starts a rubber-band rectangle. Mouse moves
 * rebuild the hover results, the overlay draws hover highlights or the drag ghosts, and mouse up
 * either commits the rectangle or applies the rounded translation. Ctrl+A, C, V and X select all,
 * copy, paste at the cursor and cut, and the undo and selection-cleared handlers are attached on
 * activation and removed on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using EditorSupport;
using EditorContracts;
using Palettes;
using SelectScopeViewModels;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using Wall.Editor.MoveTool;
using WallEditing;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select;

internal sealed class SelectObjectsToolImpl : BaseToolWithChildren, IEditorTool, IMultiToolChild
{
    /// <summary>
    /// Screen rectangle returned by the last overlay draw; HandleMouseMove hit-tests against it, so
    /// the rectangle selection lags one overlay pass behind the cursor.
    /// </summary>
    private System.Drawing.RectangleF _drawRect = new System.Drawing.RectangleF(0, 0, 0, 0);
    private ToolState _state;
    /// <summary>
    /// Set only when a rectangle gesture starts and reset on mouse up or state change; the overlay
    /// draws the rectangle only while this is set and the state is RectangleSelecting.
    /// </summary>
    private bool _isOrtho;
    private System.Drawing.Point _startPosition;
    /// <summary>
    /// Updated on every mouse move, before any handling check, so the rectangle corner follows the
    /// cursor even while a child tool takes the event.
    /// </summary>
    private System.Drawing.Point _endPosition;
    /// <summary>
    /// Snapped plane point of the last left press; the rectangle hit test in HandleMouseMove is
    /// skipped while this is null.
    /// </summary>
    private Point3D _startPointSnappedTo;
    /// <summary>
    /// Last cursor position with Z dropped, used as the paste target for Ctrl+V.
    /// </summary>
    private Point3D _currentMousePosition;
    private Point3D _translationStartPoint;
    /// <summary>
    /// Translation vector is this minus _translationStartPoint; both are set before
    /// ApplyTranslation runs.
    /// </summary>
    private Point3D _translationEndPoint;
    /// <summary>
    /// Raw snapped press point, used as the origin for the tolerance test and for ortho snapping;
    /// it moves to LastInputPoint once a drag goes beyond the tolerance.
    /// </summary>
    private Point3D _translationStartPointBeforeOrtho;
    private readonly SelectStateInvalidator _contextsSelectStateInvalidator;
    private readonly ClipboardService _clipboardService;
    private readonly ILayerVisibility _matsLimitsService;
    private readonly ModelCopyTool _copyModelTool;
    
    public SelectObjectsToolImpl(
        ToolServices services,
        MergeSlabsTool2 mergeSlabsTool,
        LineTool splitSlabsTool,
        FaceTool offsetSlabsTool,
        SolidTool verticalNodesAlignmentTool,
        HorizontalNodesAlignmentTool horizontalNodesAlignmentTool,
        ModelCopyTool copyModelTool,
        MoveModelTool moveModelTool,
        MirrorModelTool2 mirrorModelTool,
        SelectStateInvalidator contextsSelectStateInvalidator,
        ClipboardService clipboardService,
        ILayerVisibility matsLimitsService) : base(services)
    {
        _contextsSelectStateInvalidator = contextsSelectStateInvalidator;
        // Registers the child tools; IsWorking looks for an enabled one among them, and the copy
        // tool is also kept in a field for pasting.
        ChildTools.AddRange(new IChildWallEditorTool[]
        {
            moveModelTool,
            copyModelTool,
            mergeSlabsTool,
            splitSlabsTool,
            offsetSlabsTool,
            verticalNodesAlignmentTool,
            horizontalNodesAlignmentTool,
            mirrorModelTool,
        });
        _copyModelTool = copyModelTool;
        _clipboardService = clipboardService;
        _matsLimitsService = matsLimitsService;
    }

    /// <summary>
    /// Reports busy while a drag or rectangle is in progress or while any child tool is enabled.
    /// </summary>
    public bool IsWorking =>
        _state != ToolState.Idle ||
        ChildTools.Any(tool => tool.IsEnabled);
    
    protected ModelCopyTool CopyModelTool => _copyModelTool;

    #region BaseEditorTool methods

    public override void Cancel()
    {
        base.Cancel();

        // A child that takes the cancel wins, and this tool's gesture state and selection are left
        // as they are.
        if (TryCancelChild()) return;

        // The state before the reset decides the effect: a cancel during a drag or rectangle only
        // ends that gesture, and a cancel from Idle goes on to refresh the selection views.
        var lastState = _state;
        _state = ToolState.Idle;
        CancelTranslation();

        if (lastState == ToolState.Idle)
        {
            if (Selection.HasAnySelection())
            {
                ClearSelection();
            }

            TryCancelChild();
        }
        
        Editor.Invalidate();
    }

    public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleDrawOverlay(data, screenPosition, planePosition);
        if (!ShouldHandleMouseEvent(false)) return;

        // Ghosts are drawn only while dragging a selection that needs them, and only once the
        // cursor is beyond the snap tolerance from the press origin; smaller moves show the normal
        // hover highlights.
        bool isGhost = _state == ToolState.MovingSelection && Selection.MustBeUsedGhosts() &&
                       IsMustDoOrtho(_translationStartPointBeforeOrtho, planePosition, Services.SettingsManager.OrthoEnabled);
        var driver = isGhost ? SnapMode.GhostDraw : SnapMode.Default;

        if (TryDrawOverlay(data, screenPosition, planePosition))
        {
            return;
        }

        // OrthoOrSnap passes the origin only in MovingSelection, so outside a drag this is plain
        // snapping.
        planePosition = OrthoOrSnap(driver, planePosition, _translationStartPointBeforeOrtho);

        Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

        if (isGhost)
        {
            // Planar offset from the grab point, e.g. start (2,3) and cursor (5,7) give (3,4) for
            // the ghost markers.
            var translationVector = new Point3D(planePosition.X - _translationStartPoint.X, planePosition.Y - _translationStartPoint.Y);
            MatsModelDisplayHelper.DrawSelectionMarkers(EditorContext, translationVector);
            DrawDashLine(_translationStartPoint, planePosition);
            SnapPointOrtho(driver, planePosition, _translationStartPointBeforeOrtho);
        }
        else
        {
            // A highlight is drawn only when exactly one object of that kind is hovered; several
            // hovered nodes, slabs or stiffeners draw nothing.
            if (Selection.Nodes.Hovered.Count == 1)
            {
                int size = LoadRenderExtensions.NodePixelSize(EditorContext.RenderContext);
                DrawNode(Selection.Nodes.Hovered.Last().Point, DrawingConstants.SelectedNodeColor, size);
            }

            if (Selection.Slabs.Hovered.Count == 1)
            {
                var hoveredSlab = Selection.Slabs.Hovered.Last();
                var plateOutline = WallPlatesHelper.GetShapeOutlinePoints(Services.SettingsManager, hoveredSlab, null);
                WallPlatesHelper.RenderPlateOutlines(plateOutline,EditorContext,HighlightMode.Hovered,hoveredSlab.Assignments.PlateType);
            }

            if (Selection.LinearObjects.Hovered.Count == 1)
            {
                StiffenerGeometryHelper.DrawStiffeners(EditorContext, Selection.LinearObjects.Hovered, HighlightMode.Hovered, null);
            }
        }

        if (_isOrtho && _state == ToolState.RectangleSelecting)
        {
            // Draws the rubber band and keeps its bounds for the next mouse-move hit test.
            _drawRect = RectangleSelectionHelper.DrawSelectionRectangle(_startPosition, _endPosition, Editor, Editor.renderContext, Renderer);
        }

        // Snapping exclusions stay in place only while ghosts are being drawn; every other frame
        // restores them.
        if (!isGhost)
        {
            RestoreSnapSettings();
        }
    }

    public override void HandleMouseDown(System.Windows.Input.MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseDown(args, screenPosition, planePosition);
        if (TryMouseDown(args, screenPosition, planePosition))
        {
            return;
        }

        // Only left presses that no child took start a gesture; other buttons are marked handled
        // by PreprocessMouseButton.
        if (!PreprocessMouseButton(args) && ShouldHandleMouseEvent(true) && args.ChangedButton == System.Windows.Input.MouseButton.Left)
        {
            // Ctrl forces default snapping, because a Ctrl press never starts a drag.
            var driver = !IsControlPressed() && Selection.MustBeUsedGhosts() ? SnapMode.GhostDraw : SnapMode.Default;

            planePosition = OrthoOrSnap(driver, planePosition, _translationStartPointBeforeOrtho);
            _startPointSnappedTo = planePosition;

            // Ghost movement is enabled on every left press, before it is known whether this press
            // drags or selects.
            TryBeginToMoveInGhostMode();

            // A drag starts only when the last hovered node, stiffener or slab is already selected
            // and Ctrl is not held.
            if (IsTranslationAffectedModel() && !IsControlPressed())
            {
                _translationStartPointBeforeOrtho = planePosition;
                _state = ToolState.MovingSelection;
                // Grab point taken from the hovered object by GetTranslationPoint and used as the
                // anchor for dynamic input and for the translation vector.
                _translationStartPoint = GetTranslationPoint(planePosition);
                BeginTranslation(_translationStartPoint, false);

                if (!IsControlPressed())
                {
                    // Takes the grabbed object out of the hover lists, or commits the hover as a
                    // selection when none was grabbed.
                    PushTranslationPoint();
                }
            }
            else
            {
                _state = ToolState.RectangleSelecting;
                _isOrtho = true;
                _startPosition = screenPosition;
                RectangleSelectionHelper.DrawSelectionRectangle(_startPosition, _endPosition, Editor, Editor.renderContext, Renderer);

                // Without Ctrl the new rectangle replaces the current selection; with Ctrl it adds
                // to it.
                if (!IsControlPressed())
                {
                    Selection.TryClearSelection();
                }
            }
        }
    }

    public override void HandleMouseMove(System.Windows.Input.MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseMove(args, screenPosition, planePosition);
        _endPosition = screenPosition;
        _currentMousePosition = new Point3D(planePosition.X, planePosition.Y);

        if (!ShouldHandleMouseEvent(false)) return;
        if (TryMouseMove(args, screenPosition, planePosition))
        {
            return;
        }

        planePosition = new Point3D(planePosition.X, planePosition.Y);
        // Hover results are rebuilt from scratch on each move, so stale hovers never build up.
        Selection.ResetAllManagers();

        if (_state == ToolState.Idle)
        {
            // In Idle the hover is a single point hit test with nothing excluded.
            var tempSelectRes = Selection.Selector.SelectAtPoint(planePosition, new HashSet<NodeModel>());
            Selection.AddNodesByResult(tempSelectRes);
            ((ViewportRenderer)Renderer).InvalidateEditor();
        }
        else if (_state == ToolState.RectangleSelecting && _startPointSnappedTo != null)
        {
            // Holding Ctrl during a rectangle drops any pending translation on the selection.
            if (IsControlPressed())
            {
                Selection.CancelTranslation();
            }

            var from = Selection.Selector.SelectInRectangle(_drawRect);
            Selection.AddNodesByResult(from);
            ((ViewportRenderer)Renderer).InvalidateEditor();
        }
        else if (_state == ToolState.MovingSelection &&
                 IsMustDoOrtho(_translationStartPointBeforeOrtho, planePosition, Services.SettingsManager.OrthoEnabled))
        {
            _translationStartPointBeforeOrtho = LastInputPoint;

            // With dynamic input on, the viewports are not redrawn here.
            if (!EditorContext.Settings.DynamicInput.Enabled)
            {
                Viewports.Redraw();
            }

            Services.GuiController.SetApplicationTitle(Strings.StringSpecifyTranslation);
        }
    }

    public override void HandleMouseUp(System.Windows.Input.MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
    {
        base.HandleMouseUp(args, screenPosition, planePosition);
        if (ShouldHandleMouseEvent(true) && args.ChangedButton == System.Windows.Input.MouseButton.Left)
        {
            if (TryMouseUp(args, screenPosition, planePosition))
            {
                return;
            }

            if (_state == ToolState.RectangleSelecting)
            {
                SelectByArea();
            }
            else if (_state == ToolState.MovingSelection && Selection.MustBeUsedGhosts())
            {
                if (IsMustDoOrtho(_translationStartPointBeforeOrtho, planePosition, Services.SettingsManager.OrthoEnabled))
                {
                    planePosition = OrthoOrSnap(SnapMode.GhostDraw, planePosition, _translationStartPointBeforeOrtho);
                    _translationEndPoint = planePosition;
                    ApplyTranslation();
                }
                else
                {
                    ((ViewportRenderer)Renderer).InvalidateEditor();
                }

                CancelTranslation();
            }

            // Every left release that no child took ends in Idle with the rectangle flag cleared.
            _isOrtho = false;
            _state = ToolState.Idle;

            return;
        }
    }

    public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
    {
        base.HandleDynamicInputCoordinateCommited(args);
        // A coordinate typed during a drag is applied as the exact end point, without snapping,
        // and ends the drag.
        if (TryCommitDynamicInput(args) || _state != ToolState.MovingSelection) return;

        _translationEndPoint = args.Point;
        ApplyTranslation();
        CancelTranslation();
        _state = ToolState.Idle;
        args.Handled = true;
    }

    public override void HandleKeyUp(System.Windows.Input.KeyEventArgs args)
    {
        if (TryKeyUp(args)) return;

        base.HandleKeyUp(args);
        // Delete asks the message bus to clear definitions once the child tools and base have seen
        // the key.
        if (args.Key == System.Windows.Input.Key.Delete)
        {
            Services.MessageBus.ClearDefinitions();
        }
    }
    public override void HandleChangedState()
    {
        base.HandleChangedState();
        // Any outside state change drops the current gesture.
        _state = ToolState.Idle;
        _isOrtho = false;
    }
    public override void HandleKeyDown(System.Windows.Input.KeyEventArgs args)
    {
        base.HandleKeyDown(args);

        if (TryKeyDown(args))
        {
            return;
        }

        // The shortcuts are checked one after another, not as alternatives, so each combination is
        // tested on every key press.
        if (IsControlPressed() && args.Key == System.Windows.Input.Key.A)
        {
            SelectAllItemsInModel();
        }

        if (IsControlPressed() && args.Key == System.Windows.Input.Key.C)
        {
            CopySelection();
        }

        if (IsControlPressed() && args.Key == System.Windows.Input.Key.V)
        {
            PasteSelection(_currentMousePosition);
        }

        if (IsControlPressed() && args.Key == System.Windows.Input.Key.X)
        {
            // Cut copies and then deletes, and only when something is selected; the deletion goes
            // through the undoable action.
            if (EditorContext.Selection.HasAnySelection())
            {
                CopySelection();
                DeleteSelection();
            }
        }
    }


    public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
    {
        if (TrySnapDynamicInput(args))
        {
            return;
        }

        // Same snap mode choice as a mouse press, but no origin is passed, so typed coordinates
        // are never held to ortho here.
        var driver = !IsControlPressed() && Selection.MustBeUsedGhosts() ? SnapMode.GhostDraw : SnapMode.Default;
        args.SnappedPoint =
            OrthoOrSnap(driver, args.InputPoint);

        base.HandleDynamicInputCoordinateSnapRequested(args);
    }

    public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
    {
        if (OnDynamicInputCoordinateChanged(args)) return;

        base.HandleDynamicInputCoordinateChange(args);
    }

    public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
    {
        if (TryValidateDynamicInput(args)) return;

        base.HandleDynamicInputCoordinateValidation(args);
    }

    public override void OnActivated()
    {
        base.OnActivated();
        _state = ToolState.Idle;
        // Unsubscribing first keeps each handler attached once across repeated activations.
        UnsubscribeEvents();
        SubscribeToEvents();
    }

    public override void OnDeactivated()
    {
        base.OnDeactivated();
        // Ends any gesture first; from Idle this also refreshes the selection views.
        Cancel();
        TryDeactivateChild();
        UnsubscribeEvents();
    }

    #endregion
    public void Reset()
    {
    }

    /// <summary>
    /// Returns false for the left button and for the right button in Idle; any other button is
    /// marked handled and returns true.
    /// </summary>
    private bool PreprocessMouseButton(System.Windows.Input.MouseButtonEventArgs args)
    {
        if (args.ChangedButton == System.Windows.Input.MouseButton.Right && _state == ToolState.Idle)
        {
            return false;
        }

        args.Handled = args.ChangedButton != System.Windows.Input.MouseButton.Left;
        return args.Handled;
    }

    private void UndoManagerOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Any undo manager property change drops the dynamic dimension overlays.
        ActiveViewport?.Renderer.DynamicDimensionsRenderer.ClearEntities();
    }

    private void SelectionOnSelectionCleared(object sender, EventArgs e)
    {
        ActiveViewport?.Renderer.DynamicDimensionsRenderer.ClearEntities();
        ClearSelection();
    }

    private void DeleteSelection()
    {
        if (!EditorContext.Selection.HasAnySelection())
        {
            return;
        }

        // Removal runs inside an undoable action, and RemoveSelection also cancels the tool,
        // before the view is rendered again and the analytical model rebuilt.
        Services.Editor.RunUndoableAction(RemoveSelection);
        ((ViewportRenderer)Viewports.Renderer).RenderView(true, false, true);
        Services.MessageBus.RebuildAnalyticalModel();
    }
    
    private void CopySelection()
    {
        // Nothing is copied when nodes, slabs and stiffeners are all unselected, so the clipboard
        // keeps its earlier contents.
        if (Selection.Nodes.Empty && Selection.Slabs.Empty && Selection.LinearObjects.Empty)
        {
            return;
        }

        // The clipboard is replaced, not added to.
        _clipboardService.ClearItems();
        _clipboardService.DoCopy(Selection);
    }
    
    private void PasteSelection(Point3D to)
    {
        if (_clipboardService.ContainsAnyItem && to != null)
        {
            // Duplicate nodes count once when checked against IsLayerVisible.
            var nodesCount = _clipboardService.Nodes.Distinct().Count();
            // Paste is abandoned if IsLayerVisible rejects the node count or IsLayerLocked rejects
            // the stiffener count.
            if (!_matsLimitsService.IsLayerVisible(nodesCount))
            {
                return;
            }
            
            if (!_matsLimitsService.IsLayerLocked(_clipboardService.Stiffeners.Count))
            {
                return;
            }
            
            // Objects are copied from the clipboard bounds center to the cursor point.
            var from = _clipboardService.GetBoundsCenter();
            CopyModelTool.CopyObjects(from, to, _clipboardService.Nodes, _clipboardService.Stiffeners, _clipboardService.Slabs, true);
        }
    }

    /// <summary>
    /// Priority is node, then stiffener, then slab. A vertical stiffener keeps its own X and takes
    /// the cursor Y, and a horizontal one the reverse, so the grab point stays on the line. A slab
    /// uses the raw cursor, and null is returned when nothing is hovered.
    /// </summary>
    private Point3D GetTranslationPoint(Point3D planePosition)
    {
        var nodes = Selection.Nodes.Hovered.LastOrDefault();
        var slabs = Selection.Slabs.Hovered.LastOrDefault();
        var lineObjects = Selection.LinearObjects.Hovered.LastOrDefault();
        if (nodes != null)
        {
            return Converter.ConvertD3D(nodes.Location, 0d);
        }

        if (lineObjects != null)
        {
            if (lineObjects.IsVertical())
            {
                return new Point3D(lineObjects.StartPoint.X,planePosition.Y);
            }
            
            if (lineObjects.IsHorizontal())
            {
                return new Point3D(planePosition.X,lineObjects.StartPoint.Y);
            }

            return Converter.ConvertD3D(lineObjects.Center, 0d);
        }

        if (slabs != null)
        {
            return planePosition;
        }

        return null;
    }

    private void ApplyTranslation()
    {
        // Commits the left panel scope before the model changes.
        Services.LeftPanelErrorsChecker.CommitActiveScope();

        // e.g. start (1,1) and end (4,5) give (3,4), which ConvertI2D converts and
        // NtsGeometryHelper rounds before the move.
        var translationPointData = _translationEndPoint - _translationStartPoint;
        var translationPoint = NtsGeometryHelper.RoundCoordinate(Converter.ConvertI2D(translationPointData));

        // Definition changes are applied before the objects move.
        WallModelHelper.ApplyDefinitionChanges(Project);

        DoTranslation(translationPoint);

        _state = ToolState.Idle;
        
        Services.GuiController.SetApplicationTitle(string.Empty);
    }

    private void DoTranslation(Point translationPoint)
    {
        // ToList copies each selected collection at call time for the move helper.
        MoveObjectsHelper.MoveObjects(
            EditorContext,
            Services.Editor,
            Services.ExtentsValidation,
            Selection.Nodes.SelectedObjects.ToList(),
            Selection.LinearObjects.SelectedObjects.ToList(),
            Selection.Slabs.SelectedObjects.ToList(),
            translationPoint);
        
        WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
        
        RedrawData();

        Services.MessageBus.RefreshToolbar();
        Services.MessageBus.OnEditorNodesSelectionChanged();

        // Excluded types are cleared only after the move and redraw.
        Selection.ClearExcludedTypes();
    }

    /// <summary>
    /// Redraw order: prepare renderers, restore snapping exclusions, rebuild, draw, render
    /// stiffeners extruded, then invalidate.
    /// </summary>
    private void RedrawData()
    {
        ((ViewportRenderer)Renderer).PrepareAllRenderers();
        EditorContext.SnappingCache.ClearDisabledIntersections();
        Renderer.RebuildAll();
        Services.Renderer.DrawAll();
        ((ViewportRenderer)Renderer).RenderExtruded(RenderMode.StiffenersOnly); 
        ((ViewportRenderer)Services.Renderer).InvalidateEditor();
    }

    private void PushTranslationPoint()
    {
        // For each kind, finds the selected object matching the first hovered one, if any.
        var existedNode = GetTranslationPointByPriority(Selection.Nodes);
        var existedLinearObject = GetTranslationPointByPriority(Selection.LinearObjects);
        var existedSlab = GetTranslationPointByPriority(Selection.Slabs);

        var isPasteToViewPoint = existedNode == null && existedLinearObject == null && existedSlab == null;

        if (existedNode != null)
        {
            Selection.Nodes.RemoveFromHovered(new[] { existedNode });
        }

        if (existedLinearObject != null)
        {
            Selection.LinearObjects.RemoveFromHovered(new[] { existedLinearObject });
        }

        if (existedSlab != null)
        {
            Selection.Slabs.RemoveFromHovered(new[] { existedSlab });
        }

        // When no grabbed object is found, the hover is committed as a selection instead.
        if (isPasteToViewPoint)
        {
            SelectByArea();
        }
    }

    /// <summary>
    /// Returns the selected object equal to the first hovered one, or default when nothing is
    /// hovered or the hovered object is not selected.
    /// </summary>
    private T0 GetTranslationPointByPriority<T0>(ObjectsSelectionManager<T0> selectionManager)
    {
        var hovered = selectionManager.Hovered.FirstOrDefault();
        return hovered == null ? default : selectionManager.SelectedObjects.FirstOrDefault(o => o.Equals(hovered));
    }
    
    private void TryBeginToMoveInGhostMode()
    {
        Selection.EnableGhostMovement();
    }

    /// <summary>
    /// Commits the active scope, refreshes the viewports through the state invalidator and redraws;
    /// it does not remove selected objects itself.
    /// </summary>
    private void ClearSelection()
    {
        Services.LeftPanelErrorsChecker.CommitActiveScope();
        SelectToolHelper.RefreshViewports(Services, _contextsSelectStateInvalidator);

        Services.Renderer.DrawAll();
    }

    private void SelectByArea()
    {
        // Snapshot taken before the hover is committed, so slabs dropped from the selection can be
        // found.
        var slabs = Selection.Slabs.SelectedObjects.ToList();
        Selection.SelectHovered(IsControlPressed(), _state == ToolState.RectangleSelecting);

        // e.g. selected {A,B} before and {B,C} after leaves A, whose temporary shape assignment is
        // removed.
        var removedSlabs = slabs.Except(Selection.Slabs.SelectedObjects);

        foreach (var slab in removedSlabs)
        {
            Project.TemporaryAssignments.ShapeAssignments.Remove(slab);
        }

        ClearSelection();
    }

    /// <summary>
    /// True when the last hovered stiffener, node or slab is also selected.
    /// </summary>
    private bool IsTranslationAffectedModel()
    {
        var last = Selection.LinearObjects.Hovered.LastOrDefault();
        var lastNode = Selection.Nodes.Hovered.LastOrDefault();
        var lastSlab = Selection.Slabs.Hovered.LastOrDefault();

        return Selection.LinearObjects.SelectedObjects.Contains(last) ||
               Selection.Nodes.SelectedObjects.Contains(lastNode) ||
               Selection.Slabs.SelectedObjects.Contains(lastSlab);
    }

    private void SubscribeToEvents()
    {
        // Removing before adding keeps a single subscription even if this runs twice.
        Services.UndoManager.PropertyChanged -= UndoManagerOnPropertyChanged;
        Services.UndoManager.PropertyChanged += UndoManagerOnPropertyChanged;

        Selection.AnySelectionCleared -= SelectionOnSelectionCleared;
        Selection.AnySelectionCleared += SelectionOnSelectionCleared;
    }

    private void UnsubscribeEvents()
    {
        Services.UndoManager.PropertyChanged -= UndoManagerOnPropertyChanged;
        Selection.AnySelectionCleared -= SelectionOnSelectionCleared;
    }

    private void SelectAllItemsInModel()
    {
        Selection.SelectFromSelector();
        ClearSelection();
    }

    private void RemoveSelection()
    {
        WallModelHelper.RemoveSelectedObjects(EditorContext, _contextsSelectStateInvalidator);
        Cancel();
    }
    
    /// <summary>
    /// Masks the Control flag, so Ctrl with Shift or Alt still counts.
    /// </summary>
    private static bool IsControlPressed()
    {
        return (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control;
    }

    /// <summary>
    /// True once the cursor is further than the snap tolerance from the drag origin.
    /// </summary>
    private bool IsMustDoOrtho(Point3D origin, Point3D position, bool orthoEnabled)
    {
        return IsBeyondTolerance(origin, position, EditorContext.Snapping.GetSnapTolerance());
    }

    /// <summary>
    /// Snaps the point; during a drag with ortho on it is kept on the axes through the origin.
    /// </summary>
    private Point3D OrthoOrSnap(SnapMode snapMode, Point3D position, Point3D origin = null)
    {
        // Outside MovingSelection the origin is dropped, so rectangle selection and idle hover
        // only snap.
        return SelectionEditToolBase.SnapWithOrtho(EditorContext, Services.SettingsManager, snapMode, position, _state == ToolState.MovingSelection ? origin : null);
    }

    private void SnapPointOrtho(SnapMode snapMode, Point3D position, Point3D origin)
    {
        // Draws the snapped point as a fixed 7-pixel marker.
        DrawNode(OrthoOrSnap(snapMode, position, origin), DrawingConstants.NewColor, 7);
    }

    /// <summary>
    /// Gives the snapping back the intersections it left out while the selection was dragged.
    /// </summary>
    private void RestoreSnapSettings()
    {
        EditorContext?.SnappingCache.ClearDisabledIntersections();
    }

    private void BeginTranslation(Point3D startPoint, bool fromDynamicInput)
    {
        // Dynamic input is anchored at the grab point and switched to relative mode for the length
        // of the drag.
        Editor.DynamicInput.Config.LastInputPoint = startPoint;
        Editor.DynamicInput.Config.Mode = DynamicInputMode.Relative;
    }

    /// <summary>
    /// Null checks let this run when Selection or Editor is absent; it returns dynamic input to
    /// regular mode and restores the snapping exclusions.
    /// </summary>
    private void CancelTranslation()
    {
        Selection?.CancelTranslation();
        if (Editor != null)
        {
            Editor.DynamicInput.Config.Mode = DynamicInputMode.Regular;
        }

        RestoreSnapSettings();
    }

    private void DrawDashLine(Point3D start, Point3D end)
    {
        SelectionEditToolBase.DrawDashLine(Editor, start, end);
    }

    private void DrawNode(Point3D point, System.Drawing.Color color, int size)
    {
        SelectionEditToolBase.DrawPoints(Editor, new[] { point }, color, size);
    }

    /// <summary>
    /// Idle is the resting state; RectangleSelecting and MovingSelection exist only between a left
    /// press and its release or commit.
    /// </summary>
    private enum ToolState
    {
        Idle = 0,
        RectangleSelecting = 1,
        MovingSelection = 2,
    }
}
