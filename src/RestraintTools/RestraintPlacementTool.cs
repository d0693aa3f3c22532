/*
 * Editor tool that places restraints (support or spring definitions) on wall model nodes. Mouse
 * input drives a two-state machine: in Pick a left click on a node assigns to it, and a click on
 * empty space commits a snapped point, which may create a new node. Dragging past the threshold
 * switches to WindowSelect, where the rectangle drawn during the overlay pass gathers the nodes it
 * contains. Dynamic input can commit points typed by the user through the same CommitPoint path.
 * After each assignment, the nodes used are kept in _selection, so the next pick can toggle them
 * out when subtractive selection is on.
 */
using App.Diagrams;
using App.Restraints.Editors;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using EditorSupport;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RestraintTools
{
    internal sealed class RestraintPlacementTool : BaseToolWithCustomCursor, IEditorTool, IRestraintPlacementTool
    {
        private readonly IRestraintModel jointSelectionViewModel;
        /// <summary>
        /// Screen and plane position of the left-button press in Pick mode; null _startPoint means
        /// no drag is in progress.
        /// </summary>
        private Point3D _startPoint;
        private System.Drawing.Point _startScreenPosition;
        private Point3D _currentPoint;
        /// <summary>
        /// Filled only while drawing the WindowSelect overlay and reset on each left press; the
        /// mouse-up rectangle selection reads it.
        /// </summary>
        private System.Drawing.RectangleF _selectionRectangle;
        private PlacementMode _selectionState;
        private readonly ILayerVisibility _layerVisibility;
        /// <summary>
        /// Nodes from the last assignment, used as the base for subtractive selection.
        /// </summary>
        private readonly NodeSelection _selection = new NodeSelection();
        /// <summary>
        /// Node under the cursor, rebuilt on every mouse move and drawn as a highlight in Pick
        /// mode.
        /// </summary>
        private readonly NodeSelection _hoverSelection = new NodeSelection();

        public RestraintPlacementTool(ToolServices services, IRestraintModel wallScopeViewModel, ILayerVisibility layerVisibility) : base(services)
        {
            this.jointSelectionViewModel = wallScopeViewModel;
            _layerVisibility = layerVisibility;
            // Selecting another support or spring definition re-prompts dynamic input while the
            // tool is active.
            wallScopeViewModel.PropertyChanged += WallScopeViewModel_PropertyChanged;
        }

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
        }

        public override void Cancel()
        {
            base.Cancel();
            ResetState();
            _currentPoint = null;
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if (ShouldHandleMouseEvent(true) && !IsPanning(args) && args.ChangedButton == MouseButton.Left) {
                _selectionRectangle = default;
                // A press while still in WindowSelect resets to Pick instead of starting a new
                // pick.
                if (_selectionState == PlacementMode.WindowSelect) {
                    Cancel();
                } else if (_selectionState == PlacementMode.Pick) {
                    _startPoint = planePosition;
                    _startScreenPosition = screenPosition;
                }
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Typed coordinates go through CommitPoint, and its result tells dynamic input whether
            // the point was consumed.
            args.Handled = CommitPoint(args.Point, isDynamicInputActivation: true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            // Stored so the overlay pass draws the point and crosshair at the typed coordinate.
            _currentPoint = args.Point;
            Editor.Invalidate();
        }

        public override void OnActivated()
        {
            base.OnActivated();
            if (EditorContext.Settings.DynamicInput.Enabled) {
                PromptForInsertionPoint();
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            _currentPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            Cancel();
            Cancel();
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if (ShouldHandleMouseEvent(true) && !IsPanning(args) && args.ChangedButton == MouseButton.Left)
            {
                // Pick uses the node under the release point; WindowSelect uses the nodes inside
                // _selectionRectangle.
                NodeSelection tempSelection = _selectionState == PlacementMode.Pick ? GetSelectionForPoint(planePosition) : GetSelectionFromRectangle();
                NodeSelection substractiveSelection = new NodeSelection();
                // A click on empty space commits a point; any hit, or any window result, even an
                // empty one, goes to assignment.
                if (!tempSelection.HasNodes() && _selectionState == PlacementMode.Pick) {
                    CommitPoint(planePosition);
                } else {
                    // Example: _selection {A,B} and a single click on B give {A}, toggling B off;
                    // a window picking {B,C} gives {A,B,C}.
                    substractiveSelection = IsSubtractiveSelection() ? CalculateSubtractiveSelection(_selection, tempSelection) : tempSelection;
                    AssignRestraintTo(substractiveSelection);
                }
                _startPoint = null;
                ResetState();
                _selection.Clear();
                // After a CommitPoint path substractiveSelection is still empty, so _selection
                // ends up cleared.
                _selection.AddNodesFrom(substractiveSelection);
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Cleared on every move so mouse movement replaces a point set earlier by dynamic
            // input.
            _currentPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            _hoverSelection.Clear();

            if (!ShouldHandleMouseEvent(false)) {
                return;
            }

            // Reopens the insertion point prompt when dynamic input is enabled but not yet active.
            if (EditorContext.Settings.DynamicInput.Enabled && Editor.DynamicInput.Config.Enabled && !Editor.DynamicInput.Config.Active && _selectionState == PlacementMode.Pick) {
                PromptForInsertionPoint();
            }

            if (_selectionState == PlacementMode.Pick) {
                // A drag that starts at a pressed point and moves past the threshold turns the
                // pick into a window selection.
                if (!(_startPoint is null) && ExceedsDragThreshold(_startPoint, planePosition)) {
                    _selectionState = PlacementMode.WindowSelect;
                }

                CalculateHoverSelection(planePosition);
                Viewports.InvalidateActiveViewport();
            } else if (_selectionState == PlacementMode.WindowSelect && ExceedsDragThreshold(_startPoint, planePosition)) {
                Editor.DynamicInput.Config.ShowInputBoxes = true;
                Viewports.InvalidateActiveViewport();
            }
        }
        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            if (!(planePosition is null) && ShouldHandleMouseEvent(false)) {
                if (_selectionState == PlacementMode.Pick) {
                    // draw highlight
                    planePosition = SnapPoint(SnapMode.EntityLines, planePosition);
                    Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
                    DrawPoint(_currentPoint);
                    DrawHoverSelection();
                    if (_currentPoint != null) {
                        DrawDynamicInputCrosshair(_currentPoint);
                    }
                } else if (_selectionState == PlacementMode.WindowSelect) {
                    // selection rectangle render.
                    Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
                    // The drawn rectangle is kept as the screen-space area for
                    // GetSelectionFromRectangle.
                    _selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(_startScreenPosition, screenPosition, Editor, Editor.renderContext, Renderer);
                }
            }
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            // Typed input snaps to project points, unlike the entity-line snap used for the
            // cursor.
            args.SnappedPoint = SnapPoint(SnapMode.ProjectPoints, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }


        public override void HandleKeyUp(System.Windows.Input.KeyEventArgs args)
        {
            base.HandleKeyUp(args);
            if (args.Key == Key.Escape && _selectionState == PlacementMode.Pick) {
                Services.MessageBus.ClearSelection();
            }
        }


        /// <summary>
        /// Returns true, doing nothing, when neither a support nor a spring definition is selected.
        /// Otherwise a node at the point is used directly; failing that, the point is snapped in
        /// turn to nodes, the structural grid, entity lines and finally the raw position, and
        /// recorded as a point.
        /// </summary>
        public override bool CommitPoint(Point3D planePosition, bool isDynamicInputActivation = false)
        {
            NodeSelection selection = GetSelectionForPoint(planePosition);
            if (!selection.HasNodes()) {
                Point3D snappedPoint = Snap(planePosition);
                if (snappedPoint == null) {
                    snappedPoint = SnapPoint(SnapMode.EntityLines, planePosition) ?? planePosition;
                }
                selection.Points.Add(snappedPoint);
            }

            if ((jointSelectionViewModel.SelectedSupportDefinition != null) || (jointSelectionViewModel.SelectedSpringDefinition != null)) {

                if (selection.HasNodes() || selection.Points.Any()) {
                    // Inside one undoable action, each recorded point is resolved to an existing
                    // node or a newly created one, then restraints are assigned.
                    if (Services.Editor.RunUndoableAction(() => {
                        foreach (Point3D point in selection.Points) {
                            NodeModel node = WallModelHelper.FindNodeAt(Project.Model, point);
                            if (node is null) {
                                // No node is created when IsLayerVisible(1) reports false; the
                                // action then returns false and nothing is assigned.
                                if (!_layerVisibility.IsLayerVisible(1)) {
                                    return false;
                                }
                                node = Project.Model.CreateNode();
                                node.Location = new Point(point.X, point.Y);
                                Project.Model.Nodes.Add(node);
                            }
                            selection.AddNode(node);
                        }

                        // Newly created nodes are added to the snapping cache so later snaps can
                        // find them.
                        EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                        AssignRestraintTo(selection);
                        return true;
                    })) {
                        // Either outcome resets the tool to Pick with no pending start point.
                        Cancel();
                        return true;
                    } else {
                        Cancel();
                        return false;
                    }
                }
            }
            return true;
        }

        public override void HandleChangedState()
        {
            base.HandleChangedState();
            _startPoint = null;
            _selectionState = PlacementMode.Pick;
            // Any editor state change drops a pending drag and returns to Pick.
            Renderer.DrawAll();
        }

        private void WallScopeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IRestraintModel.SelectedSupportDefinition) || e.PropertyName == nameof(IRestraintModel.SelectedSpringDefinition)) {
                // Only prompts when dynamic input is enabled and this tool is the active one.
                if (Editor.DynamicInput.Config.Enabled && IsActive) {
                    PromptForInsertionPoint();
                    Editor.Invalidate();
                }
            }
        }

        private void PromptForInsertionPoint()
        {
            ShowDynamicInput(MeldaZa.CoreAssets.Localizer.Strings.StringSpecifyInsertionPoint, true, false, true);
        }

        private void DrawHoverSelection()
        {
            if (!_hoverSelection.HasNodes()) {
                return;
            }

            foreach (NodeModel node in _hoverSelection.Nodes) {
                DrawPoint(node.Point);
            }
        }

        private void ResetState()
        {
            _startPoint = null;
            _selectionState = PlacementMode.Pick;
        }

        private NodeSelection GetSelectionForPoint(Point3D planePosition)
        {
            var selection = new NodeSelection();
            // An empty selection is returned when the restraint model does not accept nodes, so
            // clicks then fall through to CommitPoint.
            if (jointSelectionViewModel.SupportsNodes) {
                NodeModel node = SnapForNode(planePosition);

                if (node != null) {
                    selection.AddNode(node);
                }
            }
            return selection;
        }

        private void CalculateHoverSelection(Point3D planePosition)
        {
            _hoverSelection.Clear();
            _hoverSelection.AddNodesFrom(GetSelectionForPoint(planePosition));
        }

        private NodeSelection GetSelectionFromRectangle()
        {
            // Node locations are projected to screen space because the rectangle is in screen
            // coordinates.
            List<NodeModel> relevantNodes = Project.Model.Nodes.Where(x => _selectionRectangle.Contains(WorldToScreen(x.Location))).ToList();

            var selection = new NodeSelection();
            selection.Nodes.AddRange(relevantNodes);
            return selection;
        }

        /// <summary>
        /// Combines the current selection with a new one.
        /// </summary>
        /// <returns>The first selection with the nodes of the second added; a single node that is already selected is removed instead.</returns>
        private NodeSelection CalculateSubtractiveSelection(NodeSelection first, NodeSelection second)
        {
            List<NodeModel> commonNodes = first.Nodes.Intersect(second.Nodes).ToList();
            IEnumerable<NodeModel> newNodes = second.Nodes.Except(commonNodes);
            // Only a single-node second selection removes nodes already present; a larger one
            // never removes any.
            IEnumerable<NodeModel> nodes = second.Nodes.Count == 1 ? first.Nodes.Except(commonNodes).Concat(newNodes) : first.Nodes.Concat(newNodes);
            NodeSelection selection = new NodeSelection();
            selection.Nodes.AddRange(nodes);
            return selection;
        }

        private Point3D Snap(Point3D point)
        {
            // Nodes take priority; the structural grid is used only when there is no active
            // viewport or its grid is shown, otherwise null is returned.
            var result = EditorContext.Snapping.SnapToNodes(point);
            if (result != null) {
                return result;
            }

            if (ActiveViewport != null && !ActiveViewport.EditorContext.RenderOptions.ShowGrid) {
                return null;
            }

            return EditorContext.Snapping.SnapToStructuralGrid(point);
        }

        private NodeModel SnapForNode(Point3D planePosition) {
            var result = EditorContext.Snapping.SnapToNodes(planePosition);
            if (result != null) {
                // The snapped position must match an actual model node; a snap result with no node
                // there gives null.
                var possibleNode = WallModelHelper.FindNodeAt(Project.Model, result);
                if (possibleNode != null) {
                    return possibleNode;
                }
            }
            return null;
        }
        private void CancelRubberBandSelection()
        {
            // Rerenders nodes and restraints in one render scope so newly assigned restraints show
            // and the rubber band is cleared.
            using (Renderer.BeginRenderScope()) {
                Renderer.NodesRenderer.Render();
                Renderer.RestraintsRenderer.Render();
                Renderer.DrawAll();
            }
        }

        private System.Drawing.PointF WorldToScreen(Point point)
        {
            // Z is dropped, and the projected screen coordinates are narrowed to float for the
            // rectangle test.
            Point3D screenPoint = Editor.WorldToScreen(new Point3D(point.X, point.Y));
            return new System.Drawing.PointF((float)screenPoint.X, (float)screenPoint.Y);
        }

        private void AssignRestraintTo(NodeSelection selection)
        {
            ((IRestraintModelWriter)jointSelectionViewModel).ApplyDefinitions(selection.Nodes, new List<LinearObjectModel>(), true, applyToSupports: true, RestraintRemoveIfExisited);
            CancelRubberBandSelection();
        }

        private void RestraintRemoveIfExisited() {
            WallModelHelper.ApplyDefinitionChanges(Project);
        }

        /// <summary>
        /// Holds nodes plus raw points; CommitPoint turns the points into nodes, and AddNodesFrom
        /// copies nodes only, never points.
        /// </summary>
        private sealed class NodeSelection
        {
            private readonly List<NodeModel> _nodes = new List<NodeModel>();
            private readonly List<Point3D> _points = new List<Point3D>();

            public List<NodeModel> Nodes => _nodes;

            public List<Point3D> Points => _points;

            public void Clear()
            {
                Nodes.Clear();
                Points.Clear();
            }

            public void AddNode(NodeModel node)
            {
                Nodes.Add(node);
            }

            public void AddNodesFrom(NodeSelection other)
            {
                Nodes.AddRange(other.Nodes);
            }

            public bool HasNodes()
            {
                return Nodes.Any();
            }
        }

        private enum PlacementMode
        {
            Pick,
            WindowSelect
        }
    }
}
