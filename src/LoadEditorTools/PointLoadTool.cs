/*
 * Places point loads on model nodes, either one at a time from a click or a typed dynamic-input
 * coordinate, or on every node inside a dragged screen rectangle. A left press in Idle records the
 * press positions, and moving past the drag threshold switches to Dragging. The overlay draw then
 * turns the press and current screen positions into selectionRectangle. On left release the tool
 * either commits a single point (Idle) or assigns the load to the nodes in that rectangle
 * (Dragging). A single point snaps to a node, then to the structural grid if it is shown, then to
 * the default snap, and a node is created when none exists there. Successful changes run through
 * RunUndoableAction and are followed by a snapping-cache refresh and a redraw of point loads and
 * nodes.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Input;
using App.Diagrams;
using devDept.Eyeshot;
using devDept.Geometry;
using EditorSupport;
using EditorContracts;
using PointLoadContexts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Resources;
using DataPoint = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace LoadEditorTools
{
    internal sealed class PointLoadTool : BaseToolWithCustomCursor, IEditorTool, IPlacementTool, IPointLoadTool
    {
        private readonly ILoadValidator pointLoadContext;
        private readonly ILayerVisibility layerVisibility;
        
        /// <summary>
        /// World position of the left press. Null means no press is pending, and that keeps
        /// HandleMouseMove from entering Dragging.
        /// </summary>
        private Point3D canvasMouseDown;
        /// <summary>
        /// Screen position of the same press, used as the fixed corner of the drag rectangle.
        /// </summary>
        private Point screenMouseDown;
        
        /// <summary>
        /// Last point reported by dynamic input. When it is non-null, the Idle overlay also draws a
        /// line from the previous point to it.
        /// </summary>
        private Point3D dynamicInputMousePosition;

        /// <summary>
        /// Written by HandleDrawOverlay while dragging and read by GetNodesInSelection on release.
        /// It is reset on each left press, so a release with no overlay draw in between finds no
        /// nodes.
        /// </summary>
        private RectangleF selectionRectangle;
        
        private PointLoadPhase pointLoadState;

        private readonly ILoadPanel panel;

        public PointLoadTool(
            ToolServices services,
            ILoadPanel panel,
            IPointLoadContextBase pointLoadEditorContext,
            ILayerVisibility layerVisibility)
            : base(services)
        {
            pointLoadContext = pointLoadEditorContext;
            this.layerVisibility = layerVisibility;
            this.panel = panel ?? throw new System.ArgumentNullException(nameof(panel));
        }

        public ILoadPanel Panel => panel;

        /// <summary>
        /// Null when no load case is selected. LoadCaseSelected also treats an empty or whitespace
        /// case as unselected, and that disables the mouse handlers and the overlay.
        /// </summary>
        private string LoadCase => Services.LoadsContext.SelectedLoadCase?.Case;
        private bool LoadCaseSelected => !string.IsNullOrWhiteSpace(LoadCase);

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
        }

        public override void Cancel()
        {
            base.Cancel();
            ResetPhase();
            dynamicInputMousePosition = null;
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if ((LoadCaseSelected == false) || (ShouldHandleMouseEvent(true) == false) || IsMouseEventHandled(args))
            {
                return;
            }

            if (args.ChangedButton == MouseButton.Left)
            {
                selectionRectangle = default(RectangleF);
                // A press that arrives while still in Dragging only resets the cursor and does not
                // record a new press position.
                if (pointLoadState == PointLoadPhase.Dragging)
                {
                    ResetCustomCursor();
                    return;
                }

                if (pointLoadState == PointLoadPhase.Idle)
                {
                    canvasMouseDown = planePosition;
                    screenMouseDown = screenPosition;
                }
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if ((LoadCaseSelected == false) || (ShouldHandleMouseEvent(true) == false) || IsMouseEventHandled(args))
            {
                return;
            }

            if (args.ChangedButton == MouseButton.Left)
            {
                if (pointLoadState == PointLoadPhase.Idle)
                {
                    // A release that never crossed the drag threshold counts as a click and places
                    // the load at the release position.
                    CommitPoint(planePosition);
                }
                else if ((pointLoadState == PointLoadPhase.Dragging) && ExceedsDragThreshold(canvasMouseDown, planePosition))
                {
                    // Uses the rectangle last drawn in HandleDrawOverlay. A drag whose release
                    // falls back under the threshold assigns nothing, but the phase is still reset
                    // below.
                    var nodes = GetNodesInSelection();
                    // When the rectangle holds no node or the context reports invalid values,
                    // RunUndoableAction is not called, so no undo step is recorded.
                    if (nodes.Any() && pointLoadContext.IsValid)
                    {
                        Services.Editor.RunUndoableAction(() => AssignToNodes(nodes));
                        EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                        InvalidateLoadRenderers();
                    }

                    ResetPhase();
                }

                ResetPhase();
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Mouse movement takes over from typed coordinates, so the dynamic-input point is
            // dropped. HandleDynamicInputCoordinateChange turns ShouldFollowInsertionPoint back
            // on.
            dynamicInputMousePosition = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            if ((LoadCaseSelected == false) || (ShouldHandleMouseEvent(false) == false))
            {
                return;
            }

            if (EditorContext.Settings.DynamicInput.Enabled
                && Editor.DynamicInput.Config.Enabled
                && (Editor.DynamicInput.Config.Active == false)
                && (pointLoadState == PointLoadPhase.Idle))
            {
                SetCommandStatus(Strings.StringSpecifyInsertionPoint, true, false, true);
            }

            if (pointLoadState == PointLoadPhase.Idle)
            {
                // Dragging starts only after a press has been recorded and the pointer has passed
                // ExceedsDragThreshold. Smaller movement keeps the tool in Idle, so the release
                // still counts as a click.
                if ((canvasMouseDown != null) && ExceedsDragThreshold(canvasMouseDown, planePosition))
                {
                    pointLoadState = PointLoadPhase.Dragging;
                }

                Viewports.InvalidateAll();
                return;
            }

            if ((pointLoadState == PointLoadPhase.Dragging) && ExceedsDragThreshold(canvasMouseDown, planePosition))
            {
                Viewports.InvalidateAll();
            }
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            
            if ((LoadCaseSelected == false) || (ShouldHandleMouseEvent(false) == false))
            {
                return;
            }

            // The ortho-locked position only feeds the status-bar coordinates. Placement uses the
            // positions passed to the mouse handlers and snaps them itself in CommitPoint.
            planePosition = ApplyOrthoLock(SnapMode.Default, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            if (pointLoadState == PointLoadPhase.Idle)
            {
                planePosition = ApplyOrthoLock(SnapMode.Default, planePosition);
                Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

                DrawDynamicInputCrosshair(dynamicInputMousePosition);
                
                if (dynamicInputMousePosition != null)
                {
                    DrawLineFromPreviousPoint(dynamicInputMousePosition);
                }
            }
            else if (pointLoadState == PointLoadPhase.Dragging)
            {
                Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
                // The returned rectangle is kept for HandleMouseUp, so the nodes selected match
                // what was last drawn on screen.
                selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(screenMouseDown, screenPosition, Editor, Editor.renderContext, Renderer);
            }
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            // While the context disables keyboard events, the base handler is skipped as well, not
            // just the Escape handling.
            if (pointLoadContext.DisableKeyboardEvents)
            {
                return;
            }

            base.HandleKeyUp(args);
            // Escape clears the selection only in Idle and has no effect here during a drag.
            if (args.Key == Key.Escape && (pointLoadState == PointLoadPhase.Idle))
            {
                Services.MessageBus.ClearSelection();
            }
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = TrySnap(SnapMode.Default, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // CommitPoint returns true on every path, so a committed coordinate is always marked
            // handled, even when no load was placed.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            dynamicInputMousePosition = args.Point;
            Editor.Invalidate();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            dynamicInputMousePosition = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            ResetCustomCursor();
            Cancel();
        }

        public override bool CommitPoint(Point3D point, bool fromCoordinateInput = false)
        {
            // Snapping to an existing node comes first (see SnapToModel). If that returns null,
            // the default snap is tried, and then the raw point is used.
            var insertionPoint = SnapToModel(point);

            // Invalid load values end the commit before anything is placed, and Cancel is not
            // called on this path.
            if (pointLoadContext.IsValid == false)
            {
                return true;
            }

            if (insertionPoint == null)
            {
                insertionPoint = TrySnap(SnapMode.Default, point) ?? point;
            }

            // When the undoable action reports false, the tool cancels without refreshing the
            // snapping cache or redrawing loads.
            if (Services.Editor.RunUndoableAction(() => TryPlaceLoad(insertionPoint)) == false)
            {
                Cancel();
                return true;
            }

            // The cache is rebuilt after a successful placement because TryPlaceLoad may have
            // added a node to the model.
            EditorContext.SnappingCache.UpdateFromModelArgs(Project);
            Cancel();
            InvalidateLoadRenderers();
            return true;
        }

        public override void OnActivated()
        {
            base.OnActivated();
            if (EditorContext.Settings.DynamicInput.Enabled)
            {
                SetCommandStatus(Strings.StringSpecifyInsertionPoint, true, false, true);
            }
        }

        public override void HandleChangedState()
        {
            base.HandleChangedState();
            // Any external state change discards a pending press or drag and redraws everything.
            canvasMouseDown = null;
            pointLoadState = PointLoadPhase.Idle;
            Renderer.DrawAll();
        }

        private void ResetPhase()
        {
            canvasMouseDown = null;
            pointLoadState = PointLoadPhase.Idle;
        }

        private NodeModel[] GetNodesInSelection()
        {
            return Project.Model.Nodes.Where(IsNodeInSelection).ToArray();
        }

        /// <summary>
        /// Returns the context's CanAssignToSelection result for the given nodes. TryPlaceLoad
        /// folds that result into its changed flag.
        /// </summary>
        private bool AssignToNodes(params NodeModel[] nodes)
        {
            return pointLoadContext.CanAssignToSelection(nodes);
        }

        private void InvalidateLoadRenderers()
        {
            // Point loads and nodes are re-rendered together in one scope, since a placement can
            // add a node as well as a load.
            using (Renderer.BeginRenderScope())
            {
                Renderer.PointLoadsRenderer.Render();
                Renderer.NodesRenderer.Render();
                Renderer.DrawAll();
            }
        }

        private Point3D SnapToModel(Point3D point)
        {
            // Snapping tries an existing node first, then the structural grid. When an active
            // viewport hides the grid, grid snapping is skipped and null is returned; with no
            // active viewport the grid snap is still tried.
            var snappedPoint = EditorContext.Snapping.SnapToNodes(point);
            if (snappedPoint != null)
            {
                return snappedPoint;
            }

            if ((ActiveViewport != null) && (ActiveViewport.EditorContext.RenderOptions.ShowGrid == false))
            {
                return null;
            }

            return EditorContext.Snapping.SnapToStructuralGrid(point);
        }

        private PointF ToScreen(DataPoint location)
        {
            // Node locations hold only X and Y, so they are wrapped in a Point3D before
            // projection. The result is narrowed to float for RectangleF.Contains.
            var screenPoint = Editor.WorldToScreen(new Point3D(location.X, location.Y));
            return new PointF((float)screenPoint.X, (float)screenPoint.Y);
        }

        private bool IsNodeInSelection(NodeModel node)
        {
            return selectionRectangle.Contains(ToScreen(node.Location));
        }

        private bool TryPlaceLoad(Point3D point)
        {
            var changed = false;
            var node = WallModelHelper.FindNodeAt(Project.Model, point);
            if (node == null)
            {
                // A missing node is created only when the context has some nonzero load and layer
                // 1 is visible. Otherwise the placement returns false and nothing changes.
                if (pointLoadContext.HasNonZeroAnyLoad() && layerVisibility.IsLayerVisible(1))
                {
                    node = Project.Model.CreateNode();
                    node.Location = new DataPoint(point.X, point.Y);
                    Project.Model.Nodes.Add(node);
                    changed = true;
                }
                else
                {
                    return false;
                }
            }

            // The non-short-circuit | makes the assignment always run. For example, a newly
            // created node (changed = true) whose assignment returns false still yields true.
            changed = AssignToNodes(node) | changed;
            // A failed extents check returns false even after a node was added or loads were
            // assigned.
            if (Services.ExtentsValidation.Validate(true, true) == false)
            {
                return false;
            }

            return changed;
        }

        /// <summary>
        /// Idle covers both the state with no press and a press still under the drag threshold.
        /// Dragging lasts until the left release or a reset.
        /// </summary>
        private enum PointLoadPhase
        {
            Idle = 0,
            Dragging = 1,
        }
    }
}
