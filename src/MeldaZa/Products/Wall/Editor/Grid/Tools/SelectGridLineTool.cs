/*
 * Runs the grid-line selection tool of the wall editor. It hovers the nearest grid line, selects
 * lines by click, Ctrl-click or marquee rectangle, and drags a selection along its axis. A small
 * state machine (Idle, LineSelected, Marquee) links the handlers: mouse down picks the state,
 * mouse move updates hover, marquee hits or the drag readout, overlay drawing previews the moved
 * lines and the rectangle, and mouse up either commits the move as one undoable action or turns
 * the marquee hits into the selection. Every handler first gives the inherited Try* calls a chance
 * and returns early when they report the event handled. Grid bounds used for hover tests are
 * cached and rebuilt on each press.
 */
using App.Diagrams;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using GeometryCalculations;
using Helpers;
using EditorContracts;
using Palettes;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Point = System.Drawing.Point;

namespace MeldaZa.Products.Wall.Editor.Grid.Tools
{
    /// <summary>
    /// Delete removes the selected lines and Ctrl+A selects all of them; selection changes are
    /// published on the message bus so other views stay in step.
    /// </summary>
    internal sealed class SelectGridLineTool : BaseToolWithChildren, IEditorTool, IGridToolOptions
    {
        /// <summary>
        /// Idle means hovering only, LineSelected means a press on the selected line with a drag
        /// pending, and Marquee means a rectangle selection is in progress.
        /// </summary>
        private enum SelectState
        {
            Idle,
            LineSelected,
            Marquee
        }

        /// <summary>
        /// Plane position of the last left press, passed to dynamic input while dragging.
        /// </summary>
        private Point3D dragStart;
        /// <summary>
        /// True from a marquee press until its release; the overlay draws the rectangle only while
        /// it is set.
        /// </summary>
        private bool selecting;
        private Point SelectingStart;
        /// <summary>
        /// Screen corners of the marquee; the end corner is updated on every mouse move, whatever
        /// the state.
        /// </summary>
        private Point SelectingEnd;
        /// <summary>
        /// Plane point where a line was last hovered in Idle; its coordinate across the line
        /// anchors the base of the translation line drawn in the overlay.
        /// </summary>
        private Point3D selectionStartPoint;
        /// <summary>
        /// Screen rectangle from the most recent draw; the marquee hit test in mouse move uses it,
        /// so hits follow the last drawn frame.
        /// </summary>
        private System.Drawing.RectangleF selectionRect;
        private SelectState state = SelectState.Idle;
        /// <summary>
        /// Selection snapshot taken at press; during a Ctrl marquee it is reselected on each move
        /// so the rectangle adds to it, and without Ctrl it is cleared so the rectangle replaces
        /// the selection.
        /// </summary>
        private List<GridLineModel> dragObjects = new List<GridLineModel>();
        /// <summary>
        /// Cached hover bounds; null means GetGridBoundaries rebuilds them on next use.
        /// </summary>
        private BoundingBoxData GridBounds;

        public SelectGridLineTool(
            ToolServices services,
            MoveGridLineTool2 moveGridLineTool)
            : base(services)
        {
            // The move tool is registered as a child so the inherited Try* calls can route events
            // to it.
            ChildTools.Add(moveGridLineTool);
        }


        private GridSelectionManager GridSelection => EditorContext.Selection.Grid;

        /// <summary>
        /// True only when there is a selection and every selected line is horizontal; an empty
        /// selection yields false.
        /// </summary>
        private bool IsHorizontalActive => GridSelection.SelectedObjects.Any() && GridSelection.SelectedObjects.All(a => a.IsHorizontal);

        /// <summary>
        /// The setter acts only on a real change, and entering Idle always hides dynamic input so
        /// no stale translation box remains.
        /// </summary>
        private SelectState State
        {
            get => state;
            set
            {
                if (state != value)
                {
                    state = value;
                    if (state == SelectState.Idle)
                    {
                        HideDynamicInput();
                    }
                }
            }
        }


        /// <summary>
        /// Aborts any drag or marquee, restores the last selection for the current direction, drops
        /// cached bounds and republishes the selection.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            if (EditorContext.Selection.Grid.SelectedObjects.Any())
            {
                // The direction is read before ReapplyLastSelection, and the reapply is skipped
                // when nothing is selected.
                var isHorizontalActive = EditorContext.Selection.Grid.SelectedObjects.All(a => a.IsHorizontal);
                EditorContext.Selection.Grid.ReapplyLastSelection(isHorizontalActive);
            }

            GridBounds = null;
            State = SelectState.Idle;
            if (EditorContext.Selection.Grid.HasSelection())
            {
                ActiveViewport?.Renderer.Grid.RefreshGrid();
            }

            HideDynamicInput();
            TryCancelChild();
            // The message bus receives the selection as it stands after the reapply, keeping other
            // views in step.
            Services.MessageBus.SelectGridLines(EditorContext.Selection.Grid.SelectedObjects.ToList());
            Renderer.RefreshAll();
        }

        /// <summary>
        /// Inherited snapping gets the first chance; otherwise typed coordinates use Distance
        /// snapping, the same mode a drag uses.
        /// </summary>
        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            if (TrySnapDynamicInput(args))
            {
                return;
            }

            args.SnappedPoint = SnapPoint(SnapMode.Distance, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        /// <summary>
        /// Commits a drag or finishes a marquee on left release; other buttons are ignored.
        /// </summary>
        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            if (args.ChangedButton == MouseButton.Left && HandledMouseEvent(true))
            {
                //Left button
                if (TryMouseUp(args, screenPosition, planePosition))
                {
                    return;
                }

                // The release point is snapped the same way as during the drag, so the committed
                // distance matches the preview.
                planePosition = SnapPoint(SnapMode.Distance, planePosition);

                // The last selected line is the reference; for example, a horizontal line at
                // Location 3000 released at Y 3500 gives a distance of 500, applied to every
                // selected line.
                var hover = GetModelToDrag();
                if (State == SelectState.LineSelected && hover != null && IsOneDirection())
                {
                    var displacement = hover.IsHorizontal ? planePosition.Y : planePosition.X;
                    var distance = displacement - hover.Location;

                    // The move is applied only when the release position differs from the line
                    // location and passes the same tolerance test that mouse move and the overlay
                    // use; otherwise only a redraw happens.
                    if (!CoordinateComparer.DoubleEquals(displacement, hover.Location)
                    && IsSameAsSnappedPosition(displacement, hover.Location, EditorContext.Snapping.GetSnapTolerance()))
                    {
                        // Unselected lines of the same orientation are checked against every moved
                        // location within 0.01: moving a line at 3000 by 500 onto an unselected
                        // line at 3500.005 aborts the move and returns to Idle.
                        var enumerable = Project.Model.GridLines;
                        var set = HashHelpers.ToOrderedSet(enumerable);
                        set.ExceptWith(EditorContext.Selection.Grid.SelectedObjects);
                        if (set.Any(a => EditorContext.Selection.Grid.SelectedObjects.Any(g => a.IsHorizontal == g.IsHorizontal && Math.Abs(a.Location - (g.Location + distance)) <= 0.01)))
                        {
                            State = SelectState.Idle;
                            return;
                        }

                        // Pending edits elsewhere in the application are committed first so they
                        // are not folded into the undoable move.
                        Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
                        // Location changes, line reordering, extents validation and the snapping
                        // cache update all run in one undoable action; if it reports failure, the
                        // state goes to Idle and the grid is not reset.
                        if (!Services.Editor.RunUndoableAction(() =>
                        {
                            foreach (var model in EditorContext.Selection.Grid.SelectedObjects)
                            {
                                model.Location += distance;
                                WallModelHelper.AddGridLine(EditorContext.ProjectContext.Model, model, true);
                            }

                            // Lines of the dragged direction are reordered after their locations
                            // change.
                            WallGridHelper.UpdateGridLineOrder(EditorContext.ProjectContext.Model, hover.IsHorizontal);
                            Services.ExtentsValidation.Validate(true, true);
                            EditorContext.SnappingCache.UpdateFromModelArgs(Project);

                            return true;
                        }))
                        {
                            State = SelectState.Idle;
                            return;
                        }
                        // Rendered segments are rebuilt from the new locations before the redraw.
                        Renderer.Grid.ResetGrid();
                        Renderer.RefreshAll();
                    }
                    else
                    {
                        Renderer.RefreshAll();
                    }
                    State = SelectState.Idle;
                }
                else if (State == SelectState.Marquee)
                {
                    // On marquee release, the lines hovered by the last mouse move become the
                    // selection.
                    SelectHoveredObjectWithOrderedArc();
                    selecting = false;
                    State = SelectState.Idle;
                }
            }
        }

        /// <summary>
        /// Decides on a left press whether it starts a drag of the selected lines or a marquee.
        /// </summary>
        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            if (!TryMouseDown(args, screenPosition, planePosition))
            {
                if (args.ChangedButton == MouseButton.Left &&
                    HandledMouseEvent(true) && !IsMouseDownSkipped(args))
                {
                    // Bounds are rebuilt on every press so hover tests match the current segments.
                    CreateGridBoundaries();

                    this.dragStart = planePosition;
                    this.dragObjects = EditorContext.Selection.Grid.SelectedObjects.ToList();
                    // Without Ctrl, pressing on a hovered line that is already selected goes
                    // through Select instead of SelectHoveredObjectWithOrderedArc. That method
                    // would clear the selection whenever the hovered line is not the first
                    // selected one.
                    if (!IsActiveControlKeyDown())
                    {
                        if (EditorContext.Selection.Grid.SelectedObjects.Contains(EditorContext.Selection.Grid.Hovered.FirstOrDefault()))
                        {
                            EditorContext.Selection.Grid.Select(EditorContext.Selection.Grid.Hovered.First(), true);
                        }
                        else
                        {
                            SelectHoveredObjectWithOrderedArc();
                        }
                    }

                    var model = GetModelToDrag();
                    // A drag can start only when the last selected line agrees with
                    // IsHorizontalActive, that is, when every selected line shares its direction;
                    // Ctrl presses always start a marquee.
                    if (model != null && !IsActiveControlKeyDown() && model.IsHorizontal == IsHorizontalActive)
                    {
                        var displacement = model.IsHorizontal ? planePosition.Y : planePosition.X;
                        // LineSelected needs a selection and a press position that fails
                        // IsSameAsSnappedPosition against the line location; otherwise the state
                        // drops to Idle.
                        State = EditorContext.Selection.Grid.SelectedObjects.Any()
                                && !IsSameAsSnappedPosition(model.Location, displacement, EditorContext.Snapping.GetSnapTolerance())
                            ? SelectState.LineSelected
                            : SelectState.Idle;
                    }
                    else
                    {
                        State = SelectState.Marquee;
                        selecting = true;
                        SelectingStart = screenPosition;
                        // SelectingEnd still holds the last move position, so the first rectangle
                        // spans from that point to the press until the next move.
                        selectionRect = RectangleSelectionHelper.DrawSelectionRectangle(SelectingStart, SelectingEnd, Editor, Editor.renderContext, Renderer);
                        if (!IsActiveControlKeyDown())
                        {
                            dragObjects.Clear();
                        }
                        EditorContext.Selection.Grid.ReapplyLastSelection(IsHorizontalActive);
                    }

                    // Dynamic input is based on the line itself, with only the axis across the
                    // line editable: a horizontal line at Location 3000 gets base (0, 3000) and
                    // only Y enabled.
                    if (State == SelectState.LineSelected && IsOneDirection() && model is not null)
                    {
                        var p = model.IsHorizontal ? new Point3D(0, model.Location) : new Point3D(model.Location, 0);
                        LastInputPoint = p;
                        ShowDynamicInput(Strings.StringSpecifyTranslation, false, true, true);
                        Editor.DynamicInput.Config.XValue.Enabled = !model.IsHorizontal;
                        Editor.DynamicInput.Config.YValue.Enabled = model.IsHorizontal;
                        // Hover is cleared so only the drag preview marks the moving lines.
                        EditorContext.Selection.Grid.Hovered.Clear();

                        Renderer.RefreshAll();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Updates hover in Idle, the drag readout in LineSelected and the hit set in Marquee.
        /// </summary>
        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // The marquee end corner is stored before any early return, so the rectangle follows
            // the cursor even when the event is handled elsewhere.
            SelectingEnd = screenPosition;
            if (TryMouseMove(args, screenPosition, planePosition))
            {
                return;
            }

            if (!HandledMouseEvent(false))
            {
                return;
            }

            // Idle snaps to end points for hovering; drag and marquee snap by distance.
            planePosition = SnapPoint(State == SelectState.Idle ? SnapMode.EndPoint : SnapMode.Distance, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
            if (State == SelectState.LineSelected)
            {
                //Dragging
                if (IsOneDirection())
                {
                    Editor.DynamicInput.Config.Active = true;
                    var hover = GetModelToDrag();
                    if (hover == null)
                    {
                        return;
                    }

                    var displacement = hover.IsHorizontal ? planePosition.Y : planePosition.X;
                    // The dynamic input is fed the press point only when the tolerance test fails
                    // for the snapped cursor against the line location.
                    if (!IsSameAsSnappedPosition(hover.Location, displacement, EditorContext.Snapping.GetSnapTolerance()))
                    {
                        Editor.DynamicInput.HandleEditorMousePositionChanged(
                            dragStart);
                    }

                    Renderer.RefreshAll();
                    return;
                }
            }
            else if (State == SelectState.Idle)
            {
                // The previous hover set is kept before clearing so a line already hovered wins
                // ties: with candidates [V, H] and H hovered before, OrderByDescending puts H
                // first.
                var nearestObjects = EditorContext.Selection.Grid.Hovered.ToHashSet();
                EditorContext.Selection.Grid.Hovered.Clear();
                var gridLinesInsideSegmentSelection = GetGridLinesInsideSegmentSelection(planePosition);
                var gridToSelect = gridLinesInsideSegmentSelection
                                   .OrderByDescending(nearestObjects.Contains)
                                   .FirstOrDefault();
                if (gridToSelect != null)
                {
                    // Hover is allowed when nothing is selected or the selection has one
                    // direction; with Ctrl and a selection, the candidate must match the first
                    // selected line's direction, so Ctrl-click cannot mix directions.
                    var isOneDirection = !GridSelection.Any || IsOneDirection();
                    if (GridSelection.Any && IsActiveControlKeyDown())
                    {
                        isOneDirection = GridSelection.SelectedObjects[0].IsHorizontal == gridToSelect.IsHorizontal;
                    }

                    if (isOneDirection)
                    {
                        selectionStartPoint = planePosition;
                        EditorContext.Selection.Grid.Hovered.Add(gridToSelect);
                    }
                }

                Renderer.RefreshAll();
            }
            else // State == SelectState.Marquee
            {
                // With Ctrl held, the press-time selection is reselected on each move so the
                // rectangle adds to it.
                if (IsActiveControlKeyDown())
                {
                    EditorContext.Selection.Grid.Select(dragObjects, true);
                }

                EditorContext.Selection.Grid.Hovered.Clear();
                List<GridLineModel> gridInsideSelection = new List<GridLineModel>();

                // A line counts as inside only when both screen ends of its rendered segment fall
                // inside the rectangle.
                foreach (var gridLine in EditorContext.ProjectContext.Model.GridLines)
                {
                    var renderedGrid = Renderer.Grid.GetSegment(gridLine);
                    if (renderedGrid is null) { return; }

                    var gridPoints = Editor.GetSegmentEnds(renderedGrid);
                    if (gridPoints is null) { return; }

                    if (selectionRect.Contains((float)gridPoints.Item1.X, (float)gridPoints.Item1.Y) &&
                        selectionRect.Contains((float)gridPoints.Item2.X, (float)gridPoints.Item2.Y))
                    {
                        gridInsideSelection.Add(gridLine);
                    }
                }

                // Mixed directions are discarded unless the rectangle covers every grid line: 3
                // horizontal and 1 vertical of 10 lines hovers nothing, while all 10 hovers all of
                // them.
                var directions = gridInsideSelection.Select(a => a.IsHorizontal).Distinct().ToList();
                if (directions.Count == 2 && gridInsideSelection.Count != EditorContext.ProjectContext.Model.GridLines.Count)
                {
                    gridInsideSelection.Clear();
                }
                EditorContext.Selection.Grid.Hovered.AddRange(gridInsideSelection);
            }
        }

        /// <summary>
        /// Draws the drag preview and the marquee rectangle over the scene.
        /// </summary>
        public override void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (!HandledMouseEvent(false))
            {
                return;
            }

            if (TryDrawOverlay(data, screenPosition, planePosition))
            {
                return;
            }

            // The last selected line is the preview reference, the same line that mouse up uses.
            var model = GridSelection.SelectedObjects.LastOrDefault();
            planePosition = SnapOverlayPoint(State == SelectState.Idle ? SnapMode.EndPoint : SnapMode.Distance, planePosition);
            if (State == SelectState.LineSelected && model != null && IsOneDirection())
            {
                var displacement = model.IsHorizontal ? planePosition.Y : planePosition.X;
                // The preview is drawn only under the same tolerance outcome that makes mouse up
                // apply the move.
                if (!IsSameAsSnappedPosition(model.Location, displacement, EditorContext.Snapping.GetSnapTolerance()))
                {
                    return;
                }

                var distance = displacement - model.Location;
                // The base point lies on the reference line at the hover start's coordinate along
                // that line.
                var desphazamientoSnap = model.IsHorizontal ? new Point3D(selectionStartPoint.X, model.Location) : new Point3D(model.Location, selectionStartPoint.Y);
                var gridList = EditorContext.Selection.Grid.SelectedObjects.ToList();
                // Each selected line is drawn at its shifted location using the rendered segment
                // looked up for the shifted model.
                for (int i = 0; i < gridList.Count; i++)
                {
                    GridLineModel originalModel = gridList[i];
                    var newGrid = (GridLineModel)originalModel.ModelCopy();
                    newGrid.Location = newGrid.Location + distance;

                    var gridSegment = Renderer.Grid.GetSegment(newGrid);
                    if (gridSegment is null) { return; }
                    var gridPoints = Editor.GetSegmentEnds(gridSegment);
                    if (gridPoints is null) { return; }

                    Editor.renderContext.SetColorWireframe(DrawingConstants.DragLineColor, false);
                    Editor.renderContext.SetLineSizeExt(2f);
                    Editor.renderContext.DrawLine(gridPoints.Item1, gridPoints.Item2);
                }

                // Draws the translation from the base point to the cursor, labelled with the same
                // distance applied on release.
                DrawBaseAndTranslationLine(desphazamientoSnap, planePosition, distance);
            }
            if (selecting && State == SelectState.Marquee)
            {
                // The rectangle is redrawn each pass and stored for the hit test in mouse move.
                selectionRect = RectangleSelectionHelper.DrawSelectionRectangle(SelectingStart, SelectingEnd, Editor, Editor.renderContext, Renderer);
            }
        }

        /// <summary>
        /// Handles Delete for the selected lines and Escape for clearing the selection.
        /// </summary>
        public override void HandleKeyUp(KeyEventArgs args)
        {
            // Read before any other handling so the Escape check sees the selection as it was when
            // the key arrived.
            var selectionAny = EditorContext.Selection.Grid.Any;
            if (TryKeyUp(args))
            {
                return;
            }

            // Deletion goes through WallGridHelper; the snapping cache and rendered grid are then
            // refreshed so no snap or segment refers to removed lines.
            if (args.Key == Key.Delete && EditorContext.Selection.Grid.SelectedObjects.Any())
            {
                var gridsToDelete = EditorContext.Selection.Grid.SelectedObjects.ToList();
                WallGridHelper.DeleteGridLines(EditorContext, Services.MessageBus, Services.Editor, gridsToDelete);
                EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                HideDynamicInput();
                Renderer.Grid.ResetGrid();
                Renderer.RefreshAll();
                return;
            }

            base.HandleKeyUp(args);
            if (args.Key == Key.Escape)
            {
                // ClearSelection is sent only if the grid selection was empty when the key
                // arrived.
                if (!selectionAny)
                {
                    Services.MessageBus.ClearSelection();
                }
            }
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            if (TryKeyDown(args)) { return; }

            // Ctrl+A selects every grid line before the base handler runs.
            if (IsActiveControlKeyDown() &&
                args.Key == Key.A)
            {
                SelectAll();
            }

            base.HandleKeyDown(args);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateChange(args);
            // The base handler runs first, then the inherited coordinate handling.
            OnDynamicInputCoordinateChanged(args);
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            TryCommitDynamicInput(args);
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);
            TryValidateDynamicInput(args);
        }

        /// <summary>
        /// When the base skips a press, a non-empty grid selection is published as empty; the flag
        /// is read before the base call can change anything.
        /// </summary>
        protected override bool IsMouseDownSkipped(MouseButtonEventArgs a)
        {
            var anySelected = EditorContext.Selection.Grid.SelectedObjects.Any();
            if (base.IsMouseDownSkipped(a))
            {
                if (anySelected)
                {
                    Services.MessageBus.SelectGridLines(new List<GridLineModel>());
                }
                return true;
            }
            return false;
        }

        #region Activation / Deactivation
        /// <summary>
        /// Clears the selection before Cancel runs, so Cancel skips the reapply and publishes an
        /// empty list.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Services.MessageBus.IsSelectToolEnabled = false;
            EditorContext.Selection.Grid.ClearSelection(true);
            Viewports.Renderer.Grid.RefreshGrid();
            TryDeactivateChild();
            // Cancel runs last so its cleanup sees the selection already cleared and the child
            // already deactivated.
            Cancel();
        }

        /// <summary>
        /// Restores the last selection for the current direction and publishes it.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            Services.MessageBus.IsSelectToolEnabled = true;
            Services.MessageBus.UpdateDefinitionsView();
            EditorContext.Selection.Grid.ReapplyLastSelection(IsHorizontalActive);
            Services.MessageBus.SelectGridLines(EditorContext.Selection.Grid.SelectedObjects.ToList());
        }

        /// <summary>
        /// An external state change drops any drag or marquee back to Idle.
        /// </summary>
        public override void HandleChangedState()
        {
            base.HandleChangedState();
            State = SelectState.Idle;
            HideDynamicInput();
            Renderer.RefreshAll();
        }

        #endregion

        #region Select objects

        /// <summary>
        /// Selects every model grid line, refreshes the viewport and publishes the result.
        /// </summary>
        private void SelectAll()
        {
            GridSelection.HasSelection();
            GridSelection.Select(this.Project.Model.GridLines, true);
            ActiveViewport?.Renderer.InvalidateEditor();
            ActiveViewport?.Renderer.Grid.RefreshGrid();
            Services.MessageBus.SelectGridLines(EditorContext.Selection.Grid.SelectedObjects.ToList());
        }

        #region Mouse

        /// <summary>
        /// The last selected line is the shared reference for drag start, move preview and commit;
        /// null when nothing is selected.
        /// </summary>
        private GridLineModel GetModelToDrag()
        {
            return EditorContext.Selection.Grid.SelectedObjects.LastOrDefault();
        }

        private bool IsOneDirection()
        {
            return GridSelection.IsInOneDirection;
        }

        /// <summary>
        /// True when two positions along an axis lie within the snapping tolerance of each other.
        /// </summary>
        private static bool IsSameAsSnappedPosition(double first, double second, double tolerance) => !IsBeyondTolerance(first, second, tolerance);

        /// <summary>
        /// True while either Ctrl key is held down.
        /// </summary>
        private bool IsActiveControlKeyDown()
        {
            return Services.MouseAndKeyboard.IsKeyDown(Key.LeftCtrl) || Services.MouseAndKeyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// With Ctrl, hovered lines already selected are removed during a marquee unless the whole
        /// grid is selected, and other hovered lines are added if the selection is empty, or if it
        /// has one direction matching the line. Without Ctrl, the selection is replaced when the
        /// first hovered line differs from the first selected one; an empty hover set with a
        /// selection therefore clears it.
        /// </summary>
        private void SelectHoveredObjectWithOrderedArc()
        {
            if (IsActiveControlKeyDown())
            {
                var selectChanged = false;
                foreach (var grid in EditorContext.Selection.Grid.Hovered)
                {
                    if (EditorContext.Selection.Grid.SelectedObjects.Contains(grid) && this.State == SelectState.Marquee)
                    {
                        if (!GridSelection.AllSelected)
                        {
                            EditorContext.Selection.Grid.RemoveFromSelection(new[] { grid });
                            selectChanged = true;
                        }
                    }
                    else if (!Selection.Grid.Any || Selection.Grid.IsInOneDirection && GridSelection.IsHorizontal == grid.IsHorizontal)
                    {
                        EditorContext.Selection.Grid.Select(grid, true);
                        selectChanged = true;
                    }
                }

                if (selectChanged)
                {
                    Services.MessageBus.SelectGridLines(EditorContext.Selection.Grid.SelectedObjects.ToList());
                }
            }
            else
            {
                if (EditorContext.Selection.Grid.Hovered.FirstOrDefault() != EditorContext.Selection.Grid.SelectedObjects.FirstOrDefault())
                {
                    EditorContext.Selection.Grid.ClearSelection(true);
                    EditorContext.Selection.Grid.Select(EditorContext.Selection.Grid.Hovered, true);
                    Services.MessageBus.SelectGridLines(EditorContext.Selection.Grid.SelectedObjects.ToList());
                }
            }
            ActiveViewport?.Renderer.Grid.RefreshGrid();
        }

        /// <summary>
        /// Takes the X extent from the first horizontal segment and the Y extent from the first
        /// vertical segment. Either falls back to the renderer grid box when that direction has no
        /// segment: a horizontal segment from X -500 to 12000 gives MinX -500 and MaxX 12000.
        /// </summary>
        private void CreateGridBoundaries()
        {
            if (!EditorContext.GridSegments.Any())
            {
                GridBounds = null;
                return;
            }
            var hGrid = EditorContext.GridSegments.FirstOrDefault(a => a.Key.IsHorizontal);
            var vGrid = EditorContext.GridSegments.FirstOrDefault(a => !a.Key.IsHorizontal);

            double gridMinX, gridMinY, gridMaxX, gridMaxY;

            if (hGrid.Key != null && hGrid.Value != null)
            {
                gridMinX = Math.Min(hGrid.Value.StartPoint.X, hGrid.Value.EndPoint.X);
                gridMaxX = Math.Max(hGrid.Value.StartPoint.X, hGrid.Value.EndPoint.X);
            }
            else
            {
                gridMinX = Renderer.Grid.GridBox.MinX;
                gridMaxX = Renderer.Grid.GridBox.MaxX;
            }

            if (vGrid.Key != null && vGrid.Value != null)
            {
                gridMinY = Math.Min(vGrid.Value.StartPoint.Y, vGrid.Value.EndPoint.Y);
                gridMaxY = Math.Max(vGrid.Value.StartPoint.Y, vGrid.Value.EndPoint.Y);
            }
            else
            {
                gridMinY = Renderer.Grid.GridBox.MinY;
                gridMaxY = Renderer.Grid.GridBox.MaxY;
            }

            GridBounds = new BoundingBoxData(new CoreAssets.Infrastructure.Data.Point(gridMinX, gridMinY), new CoreAssets.Infrastructure.Data.Point(gridMaxX, gridMaxY));
        }

        /// <summary>
        /// Returns up to two lines, the nearest horizontal and the nearest vertical strictly within
        /// snap tolerance, and only when the point lies inside the grid bounds. If both are found,
        /// the closer one is kept, and equal distances keep both with vertical first. With
        /// tolerance 50, a horizontal line at 20 and a vertical line at 35 leaves only the
        /// horizontal one.
        /// </summary>
        private List<GridLineModel> GetGridLinesInsideSegmentSelection(Point3D intersection)
        {
            var grids = new List<GridLineModel>(2);
            var bounds = GetGridBoundaries();
            if (intersection != null && bounds is not null && bounds.ContainsPoint2d(intersection.X, intersection.Y))
            {
                double? minHDist = null;
                double? minVDist = null;
                double intersectionX = intersection.X;
                double intersectionY = intersection.Y;

                GridLineModel gridToSelectH = null;
                GridLineModel gridToSelectV = null;

                var snapDistance = EditorContext.Snapping.GetSnapTolerance();
                foreach (var visibleGrid in EditorContext.GridSegments)
                {
                    GridLineModel model = visibleGrid.Key;
                    GridLineSegment gridSegment = visibleGrid.Value;

                    double intersectionPoint = model.IsHorizontal ? intersectionY : intersectionX;
                    // A line's position is read from its segment start point on the axis across
                    // the line.
                    double gridPoint = model.IsHorizontal ? gridSegment.StartPoint.Y : gridSegment.StartPoint.X;
                    double distance = Math.Abs(gridPoint - intersectionPoint);

                    if (model.IsHorizontal && distance < snapDistance)
                    {
                        // Using <= means a later line at the same distance replaces an earlier
                        // one.
                        if (!minHDist.HasValue || distance <= minHDist.Value)
                        {
                            minHDist = distance;
                            gridToSelectH = model;
                        }
                    }
                    if (!model.IsHorizontal && distance < snapDistance)
                    {
                        if (!minVDist.HasValue || distance <= minVDist.Value)
                        {
                            minVDist = distance;
                            gridToSelectV = model;
                        }
                    }
                }

                if (gridToSelectH != null && gridToSelectV != null)
                {
                    if (minHDist < minVDist && minVDist.HasValue && minHDist.HasValue)
                    {
                        gridToSelectV = null;
                    }
                    else if (minHDist > minVDist && minVDist.HasValue && minHDist.HasValue)
                    {
                        gridToSelectH = null;
                    }
                }

                if (gridToSelectV != null)
                {
                    grids.Add(gridToSelectV);
                }
                if (gridToSelectH != null)
                {
                    grids.Add(gridToSelectH);
                }

                return grids;
            }
            return grids;
        }


        /// <summary>
        /// Builds the bounds lazily when the cache was cleared; null only when no grid segments
        /// exist.
        /// </summary>
        private BoundingBoxData GetGridBoundaries()
        {
            if (GridBounds is null)
            {
                CreateGridBoundaries();
            }
            return GridBounds;
        }

        #endregion
        #endregion
    }
}
