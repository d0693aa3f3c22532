/*
 * Lets the user click or drag-select linear objects in the editor and apply the restraint model's
 * selected definitions to them, then re-render nodes and restraints. A left press records a start
 * point; mouse moves switch the tool from Idle to Dragging once the drag threshold is passed.
 * While Idle it highlights the object under the cursor. While Dragging the overlay pass draws and
 * stores the selection rectangle that the mouse-up later reads. On release, the picked objects,
 * possibly merged with the previous pick, are sent to the model and kept as the pending selection
 * for the next click.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Resources;
using EditorSupport;
using App.Restraints.Editors;
using App.Diagrams;
using StiffenerEditing;
using EditorContracts;

namespace RestraintTools
{
    internal sealed class LinearObjectPlacementTool : BaseToolWithCustomCursor, IEditorTool, IRestraintToolCollection
    {
        private readonly IRestraintModel restraintModel;
        /// <summary>
        /// World position of the last left press while Idle; null means no press is pending, so
        /// mouse moves cannot start a drag.
        /// </summary>
        private Point3D dragStartPoint;
        /// <summary>
        /// Screen corner that the drag rectangle is drawn from in the overlay pass.
        /// </summary>
        private Point dragStartScreenPoint;
        private Point3D dynamicInputPoint;
        /// <summary>
        /// Screen-space drag rectangle, set only while drawing the overlay in the Dragging state
        /// and read on mouse-up to find the enclosed objects; a mouse press resets it to empty.
        /// </summary>
        private RectangleF selectionRectangle;
        private LinearObjectPlacementTool.InteractionState state;
        private readonly ILayerVisibility layerVisibility;
        /// <summary>
        /// Objects applied by the last mouse-up; the next selection may be merged with them.
        /// </summary>
        private readonly LinearObjectPlacementTool.SelectionSet pendingSelection = new LinearObjectPlacementTool.SelectionSet();
        /// <summary>
        /// Objects under the cursor on the last mouse move; rebuilt on every move and drawn as
        /// hover highlights.
        /// </summary>
        private readonly LinearObjectPlacementTool.SelectionSet hoverSelection = new LinearObjectPlacementTool.SelectionSet();

        public LinearObjectPlacementTool(ToolServices editor, IRestraintModel support, ILayerVisibility supportsProvider)
            : base(editor)
        {
            restraintModel = support;
            layerVisibility = supportsProvider;
            // Re-shows dynamic input when the selected support or spring definition changes.
            support.PropertyChanged += Support_PropertyChanged;
        }

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
        }

        public override void Cancel()
        {
            base.Cancel();
            ResetToolState();
            dynamicInputPoint = null;
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // Only unpanned left-button presses that the base tool lets through are handled.
            if (!ShouldHandleMouseEvent(true) || IsPanning(args) || args.ChangedButton != MouseButton.Left)
                return;

            selectionRectangle = default(RectangleF);

            // A press during a drag ends it without applying anything.
            if (state == LinearObjectPlacementTool.InteractionState.Dragging)
            {
                Cancel();
                return;
            }

            if (state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                dragStartPoint = planePosition;
                dragStartScreenPoint = screenPosition;
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);

            // The commit counts as handled because CommitPoint returns true.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;

            base.HandleDynamicInputCoordinateChange(args);

            dynamicInputPoint = args.Point;

            Editor.Invalidate();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            if (EditorContext.Settings.DynamicInput.Enabled)
            {
                InitializeDynamicInput();
            }

            // Springs are hidden while the tool is active; OnDeactivated turns them back on.
            this.restraintModel.ShowSpring = false;
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            dynamicInputPoint = null;

            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            Cancel();

            Cancel();

            this.restraintModel.ShowSpring = true;
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if (!ShouldHandleMouseEvent(true) || IsPanning(args) || args.ChangedButton != MouseButton.Left)
                return;

            // A click picks at most one object under the point, and a drag picks every object
            // inside the stored rectangle.
            var result = state == LinearObjectPlacementTool.InteractionState.Idle ? GetSupportLinearObjectAtPosition(planePosition) : GetSpringLinearObjectsWithinCursorArea();
            var supportResult = new LinearObjectPlacementTool.SelectionSet();

            // An empty pick in the Idle state is passed to CommitPoint and nothing is applied; an
            // empty rectangle still goes through AddOrRemoveSupports.
            if (!result.HasItems() && state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                CommitPoint(planePosition);
            }
            else
            {
                // When IsSubtractiveSelection is true, the new pick is combined with the pending
                // one by MergeSupportsToAdd before it is applied.
                supportResult = IsSubtractiveSelection() ? MergeSupportsToAdd(pendingSelection, result) : result;

                AddOrRemoveSupports(supportResult);
            }

            dragStartPoint = null;
            ResetToolState();
            pendingSelection.Clear();
            // The pending selection is replaced, not extended, with what was just applied; an
            // empty click therefore clears it.
            pendingSelection.Merge(supportResult);
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // Mouse movement takes over from keyboard coordinate input, so the typed point and its
            // highlight are dropped.
            dynamicInputPoint = null;

            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            hoverSelection.Clear();

            if (!ShouldHandleMouseEvent(false))
                return;

            if (EditorContext.Settings.DynamicInput.Enabled && Editor.DynamicInput.Config.Enabled && !Editor.DynamicInput.Config.Active && state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                InitializeDynamicInput();
            }

            if (state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                // Dragging starts only after a press recorded a start point and the cursor has
                // moved far enough from it.
                if (dragStartPoint != null && ExceedsDragThreshold(dragStartPoint, planePosition))
                {
                    state = LinearObjectPlacementTool.InteractionState.Dragging;
                }

                GetOverlappingSupportsToAdd(planePosition);

                // Coordinate input boxes are hidden while an object is under the cursor, so a
                // click there picks the object.
                Editor.DynamicInput.Config.ShowInputBoxes = !hoverSelection.LinearObjects.Any();

                Viewports.RefreshAll();
            }
            else if (state == LinearObjectPlacementTool.InteractionState.Dragging && ExceedsDragThreshold(dragStartPoint, planePosition))
            {
                Editor.DynamicInput.Config.ShowInputBoxes = true;

                Viewports.RefreshAll();
            }
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            if (planePosition == null || !ShouldHandleMouseEvent(false))
                return;

            if (state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                // The snapped position is only shown in the status bar; hover picking uses the
                // unsnapped position in HandleMouseMove.
                planePosition = SnapPoint(SnapMode.AtEndPointOrMidPointOrIntersectionOrNearest, planePosition);

                Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

                HighlightClosestLinearObject(dynamicInputPoint);

                HighlightOverlappingSupportsToAdd(hoverSelection);

                if (dynamicInputPoint != null)
                {
                    DrawPoint(dynamicInputPoint);
                }
            }
            else if (state == LinearObjectPlacementTool.InteractionState.Dragging)
            {
                Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

                // The returned rectangle is stored for the next mouse-up, so releasing the mouse
                // only sees the rectangle from the last overlay draw.
                selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(dragStartScreenPoint, screenPosition, Editor, Editor.renderContext, Renderer);
            }
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = SnapPoint(SnapMode.AtEndPointOrMidPointOrIntersectionOrNearest, args.InputPoint);

            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            base.HandleKeyUp(args);

            if (args.Key == System.Windows.Input.Key.Escape && state == LinearObjectPlacementTool.InteractionState.Idle)
            {
                // Escape clears the selection only when no drag is in progress.
                Services.MessageBus.ClearSelection();
            }
        }

        public override bool CommitPoint(Point3D position, bool updateEditedObjectIfNewPointIsAdded = false)
        {
            // Points are never placed by this tool; the method only reports them as handled.
            return true;
        }

        public override void HandleChangedState()
        {
            base.HandleChangedState();

            // Any change of editor state drops a pending press or drag and redraws.
            dragStartPoint = null;
            state = LinearObjectPlacementTool.InteractionState.Idle;
            Renderer.UpdateAll();
        }

        private void Support_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSupportDefinition" || e.PropertyName == "SelectedSpringDefinition")
            {
                // Dynamic input is rebuilt only while this tool is active and dynamic input is
                // enabled.
                if (Editor.DynamicInput.Config.Enabled && IsActive)
                {
                    InitializeDynamicInput();
                    Editor.Invalidate();
                }
            }
        }

        private void InitializeDynamicInput()
        {
            ShowDynamicInput(Strings.StringSpecifyStiffener, true, true, false);
        }

        private void HighlightOverlappingSupportsToAdd(LinearObjectPlacementTool.SelectionSet result)
        {
            if (!result.HasItems())
                return;

            // Draws every object in the set in hover style; nothing is drawn for an empty set.
            StiffenerGeometryHelper.DrawStiffeners(this.EditorContext, result.LinearObjects, HighlightMode.Hover, null);
        }

        /// <summary>
        /// Highlights the member under the given point (nothing when the point is null or no
        /// member is there).
        /// </summary>
        private void HighlightClosestLinearObject(Point3D position)
        {
            var linearObject = position == null ? null : GetLinearObject(position);
            if (linearObject != null)
            {
                StiffenerGeometryHelper.DrawStiffeners(this.EditorContext, new List<LinearObjectModel> { linearObject }, HighlightMode.Hover, null);
            }
        }

        private void ResetToolState()
        {
            dragStartPoint = null;
            state = LinearObjectPlacementTool.InteractionState.Idle;
        }

        private LinearObjectModel GetLinearObject(Point3D position)
        {
            // Hit testing is done in screen space, so the pick tolerance follows the zoom level.
            var cursorScreenPosition = Editor.WorldToScreen(position);

            // The first object in model order that contains the point wins when several overlap.
            return Project.Model.LinearObjects.FirstOrDefault(l => StiffenerGeometryHelper.IsPointInStiffener(EditorContext, l, cursorScreenPosition));
        }

        private LinearObjectPlacementTool.SelectionSet GetSupportLinearObjectAtPosition(Point3D position)
        {
            var result = new LinearObjectPlacementTool.SelectionSet();
            // Linear objects cannot be picked while the model's SupportsNodes flag is set; the set
            // is returned empty.
            if (this.restraintModel.SupportsNodes)
            {
                return result;
            }

            // Clicks snap to end points, mid points and intersections but, unlike the overlay, not
            // to the nearest point.
            position = SnapPoint(SnapMode.AtEndPointOrMidPointOrIntersection, position);

            var linearObject = GetLinearObject(position);

            if (linearObject != null)
            {
                result.Add(linearObject);
            }

            return result;
        }

        private void GetOverlappingSupportsToAdd(Point3D position)
        {
            this.hoverSelection.Clear();

            // Builds the hover set in place, so hoverSelection holds at most one object after a
            // move.
            this.hoverSelection.Merge(GetSupportLinearObjectAtPosition(position));
        }

        private LinearObjectPlacementTool.SelectionSet GetSpringLinearObjectsWithinCursorArea()
        {
            var nodeWithinArea = Project.Model.Nodes
                .Where(n => this.selectionRectangle.Contains(ConvertWorldToPixelLocation(n.Location))).ToList();

            // An object counts only when both its start and end points project inside the
            // rectangle; one that crosses the edge is left out.
            var linearObjectWithinArea = Project.Model.LinearObjects
                .Where(l => this.selectionRectangle.Contains(ConvertWorldToPixelLocation(l.StartPoint)) && this.selectionRectangle.Contains(ConvertWorldToPixelLocation(l.EndPoint))).ToList();

            var result = new LinearObjectPlacementTool.SelectionSet();

            result.LinearObjects.AddRange(linearObjectWithinArea);

            return result;
        }

        private LinearObjectPlacementTool.SelectionSet MergeSupportsToAdd(LinearObjectPlacementTool.SelectionSet first, LinearObjectPlacementTool.SelectionSet second)
        {
            // Objects in both sets are found first, so the result depends on how many objects the
            // new pick holds.
            var intersectingSupports = first.LinearObjects.Intersect(second.LinearObjects).ToList();

            var result = new LinearObjectPlacementTool.SelectionSet();

            var nonIntersectingSupports = second.LinearObjects.Except(intersectingSupports).ToList();

            // For pending {A,B} and a single pick {B}, the result is {A}, so B is toggled off; a
            // single pick {C} gives {A,B,C}. For a multi-object pick {B,C}, shared objects stay,
            // giving {A,B,C}.
            var addResult = second.LinearObjects.Count == 1
                ? first.LinearObjects.Except(intersectingSupports).Concat(nonIntersectingSupports)
                : first.LinearObjects.Concat(nonIntersectingSupports);

            result.LinearObjects.AddRange(addResult);

            return result;
        }

        private void AddOrRemoveRestraints()
        {
            // The node and restraint renderers redraw inside one render scope, so the updated
            // definitions show together.
            using (Renderer.BeginRenderScope())
            {
                Renderer.NodesRenderer.Render();
                Renderer.RestraintsRenderer.Render();
                Renderer.UpdateAll();
            }
        }

        private PointF ConvertWorldToPixelLocation(MeldaZa.CoreAssets.Infrastructure.Data.Point location)
        {
            // Only X and Y are projected; the location's Z is not used.
            var screenPoint = Editor.WorldToScreen(new Point3D(location.X, location.Y));

            return new PointF((float)screenPoint.X, (float)screenPoint.Y);
        }

        private void AddOrRemoveSupports(LinearObjectPlacementTool.SelectionSet support)
        {
            ((IRestraintModelWriter)restraintModel).ApplyDefinitions(new List<NodeModel>(), support.LinearObjects, true, true, () =>
             {
                 WallModelHelper.ApplyDefinitionChanges(Project);
             });

            AddOrRemoveRestraints();
        }

        /// <summary>
        /// Holds the objects picked by one click or drag; Merge appends without removing
        /// duplicates.
        /// </summary>
        private sealed class SelectionSet
        {
            private readonly List<LinearObjectModel> linearObjects = new List<LinearObjectModel>();
            /// <summary>
            /// Cleared together with the objects but not filled by any member of the set.
            /// </summary>
            private readonly List<Point3D> points = new List<Point3D>();

            public List<LinearObjectModel> LinearObjects
            {
                get { return this.linearObjects; }
            }

            public List<Point3D> Points
            {
                get { return this.points; }
            }

            public void Clear()
            {
                LinearObjects.Clear();
                Points.Clear();
            }

            public void Add(LinearObjectModel linearObject)
            {
                LinearObjects.Add(linearObject);
            }

            public void Merge(LinearObjectPlacementTool.SelectionSet result)
            {
                LinearObjects.AddRange(result.LinearObjects);
            }

            public bool HasItems()
            {
                // Only linear objects count, so a set holding just points reports no items.
                return this.LinearObjects.Any();
            }
        }

        /// <summary>
        /// Idle covers hover, click and a pressed-but-unmoved mouse; Dragging lasts from the
        /// threshold crossing until mouse-up, Cancel or a state change.
        /// </summary>
        private enum InteractionState
        {
            Idle = 0,
            Dragging = 1
        }
    }
}
