/*
 * Moves the selected grid lines in two picks: the first pick, by mouse or typed coordinate,
 * records a base point and switches from Idle to Active, and the second pick applies the
 * translation. Horizontal lines take the Y component of the base-to-target vector and vertical
 * lines take the X component, both through GetOffsetLocation. While Active, the overlay draws
 * preview lines at the target positions. Move rejects targets that would land on an unselected
 * line of the same direction, applies the new locations inside an undoable action, then resets to
 * Idle and calls Cancel. A press-drag-release over a one-direction selection also completes the
 * move on mouse-up.
 */
namespace MeldaZa.Products.Wall.Editor.Grid.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Input;
    using global::App.Diagrams;
    using devDept.Geometry;
    using GeometryCalculations;
    using EditorContracts;
    using Palettes;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.CoreAssets.GUI.Framework.Collections;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.Products.Wall.Editor.API;
    using MeldaZa.Products.Wall.Editor.Select.Core;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Model.Entities;   

    /// <summary>
    /// Shared state lives in the three point fields and the phase. The mouse, dynamic-input and
    /// overlay handlers all read and write it, so their relative order decides which point a move
    /// uses.
    /// </summary>
    internal sealed class MoveGridLineTool
        : EditorToolBase
        , IEditorTool
        , IChildWallEditorTool
        , MoveGridLineTool2
    {
        /// <summary>
        /// Base point from the first pick. Every translation is measured from it.
        /// </summary>
        private Point3D moveStartBasePoint;
        /// <summary>
        /// Current target point. The overlay rewrites it on each draw from the typed or snapped
        /// position, and Move sets it to the committed point before applying offsets.
        /// </summary>
        private Point3D moveStartPoint;
        /// <summary>
        /// Last typed dynamic-input coordinate. While set, it overrides the mouse position in the
        /// overlay, and each mouse move clears it.
        /// </summary>
        private Point3D hoverPoint;
        private bool isEnabled;
        /// <summary>
        /// Idle waits for the base point. Active waits for the target point.
        /// </summary>
        private MovePhase state = MovePhase.Idle;

        public MoveGridLineTool(ToolServices services)
            : base(services)
        {
        }

        private enum MovePhase
        {
            Idle = 0,
            Active = 1,
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // Acts only on a real change, so setting the same value twice neither re-prompts
                // nor resets the tool.
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;

                    // On enable, the X/Y input fields are limited to the axes the current
                    // selection can move along. On disable, the phase and hover point are reset
                    // and the input is hidden.
                    if (this.isEnabled)
                    {
                        this.Services.GuiController.StatusBar.Message.Value = Strings.StringMoveToolSpecifyStartPoint;
                        this.SetFormatSettingPrompt(Strings.StringSpecifyBasePoint, value, promptLock: false);
                        this.SetDefaultDynamicInputGridValuesEnable();
                    }
                    else
                    {
                        this.EnableTool();
                        this.HideDynamicInput();
                    }
                }
            }
        }

        private GridSelectionManager GridSelection
        {
            get { return this.EditorContext.Selection.Grid; }
        }

        /// <summary>
        /// Returns the tool to Idle with no hover point before asking the message bus to show the
        /// context menu for this tool.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            this.EnableTool();
            this.Services.MessageBus.ShowContextMenu(this);
        }

        /// <summary>
        /// Shared entry for mouse clicks and committed typed coordinates. It needs a handled mouse
        /// event and a non-empty grid selection, and returns false otherwise. The selection
        /// snapshot is taken up front and passed to Move.
        /// </summary>
        public bool CreateAtPoint(Point3D p, bool promptLock = false)
        {
            var gridLines = this.EditorContext.Selection.Grid.SelectedObjects.ToList();
            if (this.HandledMouseEvent() && this.GridSelection.Any)
            {
                // First pick: base and target both start at p, so the initial offset is zero until
                // the overlay or a typed value moves the target.
                if (this.state == MovePhase.Idle)
                {
                    this.moveStartBasePoint = p;
                    this.moveStartPoint = p;
                    this.state = MovePhase.Active;

                    // Change the status bar prompt to second prompt
                    this.Services.GuiController.StatusBar.Message.Value = Strings.StringMoveToolSpecifyEndPoint;

                    base.CommitPoint(p, promptLock);
                    this.ShowDynamicInput(Strings.StringSpecifyTranslation, true, false, true);
                    // Anchors the dynamic input at the base point so the translation values that
                    // follow are typed relative to it.
                    this.Editor.DynamicInput.HandleEditorMousePositionChanged(p);
                    this.SetDefaultDynamicInputGridValuesEnable();
                    this.Editor.Invalidate();
                    return true;
                }
                else
                {
                    // Second pick: the result of Move reports whether the point was accepted.
                    return this.Move(gridLines, p, promptLock);
                }
            }

            return false;
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // promptLock true makes IsPointMovable use zero tolerance for typed coordinates.
            args.Handled = this.CreateAtPoint(args.Point, promptLock: true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Lets the dynamic input follow the typed point. HandleMouseMove turns this back off
            // as soon as the mouse moves.
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            // Storing the typed point makes the next overlay draw use it instead of the snapped
            // mouse position.
            this.hoverPoint = args.Point;
            this.Editor.Invalidate();
            this.UpdateRenders(args.Point);
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            base.HandleDynamicInputCoordinateSnapRequested(args);
            // Typed points snap with the same modes as mouse clicks, so both input paths resolve
            // to the same candidate points.
            args.SnappedPoint = this.SnapPoint(SnapMode.Ex_GridDenoterToolClickSnaps | SnapMode.EndPoint, args.InputPoint);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // Right-clicks never create or move anything. The overridden IsMouseRightButton also
            // marks the event handled.
            if (this.IsMouseRightButton(args))
            {
                return;
            }

            planePosition = this.SnapPoint(SnapMode.Ex_GridDenoterToolClickSnaps | SnapMode.EndPoint, planePosition);
            this.CreateAtPoint(planePosition);
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // Clearing the typed point hands control back to the mouse, so the overlay resumes
            // snapping the cursor.
            this.hoverPoint = null;
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            if (!this.HandledMouseEvent(showMessage: false))
            {
                return;
            }

            // While Active, the relevant coordinate is compared with the base point within snap
            // tolerance: Y for horizontal selections, X for vertical ones, full distance for mixed
            // ones.
            if (this.state == MovePhase.Active && this.EditorContext.Selection.Grid.SelectedObjects.Any())
            {
                var onSnap = false;
                var tol = this.EditorContext.Snapping.GetSnapTolerance();

                if (this.GridSelection.IsHorizontal)
                {
                    onSnap = this.Equals(this.moveStartBasePoint.Y, planePosition.Y, tol);
                }
                else if (this.GridSelection.IsVertical)
                {
                    onSnap = this.Equals(this.moveStartBasePoint.X, planePosition.X, tol);
                }
                else
                {
                    onSnap = this.Equals(this.moveStartBasePoint, planePosition, tol);
                }

                // If the cursor is away from the base point, the dynamic input is re-anchored at
                // the base point so it keeps showing values relative to it.
                if (!onSnap)
                {
                    this.Editor.DynamicInput.HandleEditorMousePositionChanged(this.moveStartBasePoint);
                }
            }

            this.UpdateRenders(planePosition);
        }

        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            var selectedGridLines = this.EditorContext.Selection.Grid.SelectedObjects;

            // Typed coordinate wins over the snapped cursor. The result becomes the move target
            // used by previews and by GetOffsetLocation.
            this.moveStartPoint = this.hoverPoint ?? this.SnapOverlayPoint(SnapMode.Ex_GridDenoterToolClickSnaps | SnapMode.EndPoint, planePosition);
            this.Services.GuiController.StatusBar.UpdateCoordinates(this.moveStartPoint);

            if (this.state == MovePhase.Active && selectedGridLines.Count > 0)
            {
                // offset keeps the value of the last previewed line and labels the base-to-target
                // line drawn after the loop.
                var offset = default(double);
                var translationVectorX = this.moveStartPoint.X - this.moveStartBasePoint.X;
                var translationVectorY = this.moveStartPoint.Y - this.moveStartBasePoint.Y;
                var tol = this.EditorContext.Snapping.GetSnapTolerance();
                // Mixed-direction selections draw previews whenever the cursor is beyond tolerance
                // on either axis, even when a line's own offset is within tolerance.
                var overrideSnaps = !this.GridSelection.IsInOneDirection && (Math.Abs(translationVectorX) > tol || Math.Abs(translationVectorY) > tol);
                foreach (var gridLine in selectedGridLines)
                {
                    var offsetLoc = this.GetOffsetLocation(gridLine);
                    if (offsetLoc != null)
                    {
                        // A line is previewed only if its target location differs beyond
                        // tolerance, or when overrideSnaps is set.
                        if (IsBeyondTolerance(gridLine.Location, offsetLoc.Value, tol) || overrideSnaps)
                        {
                            offset = offsetLoc.Value - gridLine.Location;
                            // Works on a model copy so the preview never changes the real line
                            // before the move is committed.
                            var gl = (GridLineModel)gridLine.ModelCopy();
                            gl.Location = offsetLoc.Value;

                            MeldaZa.CoreAssets.Geometry.Data.SegmentData renderData = this.Renderer.Grid.GetSegment(gl);
                            // For mixed selections, each preview segment is also shifted along its
                            // own length. Horizontal lines shift by the X delta and vertical lines
                            // by the Y delta, so the preview follows the cursor on both axes.
                            if (!this.GridSelection.IsInOneDirection)
                            {
                                renderData = gridLine.IsHorizontal ? renderData.Translate(translationVectorX, 0, 0) : renderData.Translate(0, translationVectorY, 0);
                            }

                            if (renderData != null)
                            {
                                var endpoints = this.Editor.GetSegmentEnds(renderData);

                                if (endpoints != null)
                                {
                                    this.Editor.renderContext.SetColorWireframe(DrawingConstants.GridLinePreviewColor, false);
                                    this.Editor.renderContext.SetLineSizeExt(2);
                                    this.Editor.renderContext.DrawLine(endpoints.Item1, endpoints.Item2);
                                }
                            }
                        }
                    }
                }

                this.DrawBaseAndTranslationLine(this.moveStartBasePoint, this.moveStartPoint, offset);
            }

            // In Idle with a typed coordinate, only a marker for the prospective base point is
            // drawn.
            if (this.hoverPoint != null && this.state == MovePhase.Idle)
            {
                this.DrawPoint(this.hoverPoint);
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            var gridLines = this.EditorContext.Selection.Grid.SelectedObjects.ToList();

            // Supports press-drag-release for one-direction selections. In Idle, IsPointMovable
            // returns false, so a release without a prior base pick moves nothing.
            if (this.HandledMouseEvent() && gridLines.Count >= 1 && (gridLines.All(g => g.IsHorizontal) || gridLines.All(g => !g.IsHorizontal)))
            {
                planePosition = this.SnapPoint(SnapMode.Ex_GridDenoterToolClickSnaps | SnapMode.EndPoint, planePosition);
                this.Move(gridLines, planePosition, false);
            }
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);

            if (this.state == MovePhase.Active && args.FinalPoint != null)
            {
                this.IsPointMovable(this.EditorContext.Selection.Grid.SelectedObjects, args.FinalPoint, true);
            }
        }

        protected override bool IsMouseRightButton(MouseButtonEventArgs args)
        {
            var result = base.IsMouseRightButton(args);
            args.Handled = true;
            return result;
        }

        /// <summary>
        /// Shared reset used by Cancel and by disabling. It returns to base-point entry with no
        /// typed hover point.
        /// </summary>
        private void EnableTool()
        {
            this.state = MovePhase.Idle;
            this.hoverPoint = null;
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            this.SetFormatSettingPrompt(Strings.StringSpecifyBasePoint, true, promptLock: false);
        }

        /// <summary>
        /// Previews depend on the live target, so the renderer is refreshed on every input change
        /// while Active.
        /// </summary>
        private void UpdateRenders(Point3D p)
        {
            if (this.state == MovePhase.Active)
            {
                this.Renderer.RefreshAll();
            }
        }

        private void SetDefaultDynamicInputGridValuesEnable()
        {
            if (this.GridSelection.Any)
            {
                // Example: all-vertical lines move only in X, so X is enabled and Y disabled. For
                // a mixed selection both are enabled.
                this.Editor.DynamicInput.Config.XValue.Enabled = this.GridSelection.IsVertical || !this.GridSelection.IsInOneDirection;
                this.Editor.DynamicInput.Config.YValue.Enabled = this.GridSelection.IsHorizontal || !this.GridSelection.IsInOneDirection;
            }
        }

        private void UpdateGridLinePosition(GridLineModel gridLine, double newPosition)
        {
            // Moves smaller than the snap tolerance are dropped and only the view is refreshed, so
            // the line keeps its exact location.
            if (IsBeyondTolerance(newPosition, gridLine.Location, this.EditorContext.Snapping.GetSnapTolerance()))
            {
                gridLine.Location = newPosition;

                // After the location changes, the line is re-added to the model and the order of
                // lines in its direction is recomputed.
                WallModelHelper.AddGridLine(this.EditorContext.ProjectContext.Model, gridLine, true);
                WallGridHelper.UpdateGridLineOrder(this.EditorContext.ProjectContext.Model, gridLine.IsHorizontal);
            }
            else
            {
                this.Renderer.RefreshAll();
            }
        }

        /// <summary>
        /// Example: base (10,5) and target (13,9) move a horizontal line at 2 to 6 and a vertical
        /// line at 7 to 10. If either point is null, the offset stays zero and the current location
        /// is returned. The result is null only for a null line.
        /// </summary>
        private double? GetOffsetLocation(GridLineModel gridLine)
        {
            if (gridLine == null)
            {
                return null;
            }
           
            var offset = default(double);
            if (this.moveStartPoint != null && this.moveStartBasePoint != null)
            {
                offset = gridLine.IsHorizontal ? this.moveStartPoint.Y - this.moveStartBasePoint.Y : this.moveStartPoint.X - this.moveStartBasePoint.X;
            }

            return gridLine.Location + offset;
        }

        /// <summary>
        /// Returns false when IsPointMovable rejects the point or when a target location clashes
        /// with an unselected line.
        /// </summary>
        private bool Move(IReadOnlyCollection<GridLineModel> objects, Point3D point, bool promptLock)
        {
            if (!this.IsPointMovable(objects, point, promptLock))
            {
                return false;
            }

            // geom starts as every model grid line minus the selection, so selected lines are not
            // compared with their own old positions.
            var geom = HashHelpers.ToOrderedSet(this.Project.Model.GridLines);
            geom.ExceptWith(objects);

            if (geom.Any(gridLine => objects.Any(selected =>
            {
                var newLoc = this.GetOffsetLocation(selected);
                if (!newLoc.HasValue)
                {
                    return false;
                }

                // A clash means same direction and locations within 0.01. Example: an unselected
                // vertical line at 100 blocks a selected vertical line whose target is 100.005.
                return gridLine.IsHorizontal == selected.IsHorizontal && Math.Abs(gridLine.Location - newLoc.Value) <= 0.01;
            })))
            {
                return false;
            }

            this.moveStartPoint = point;

            var result = this.Services.Editor.RunUndoableAction(() =>
            {
                foreach (GridLineModel gridLine in objects)
                {
                    var location = this.GetOffsetLocation(gridLine);
                    // Each line moved in this loop is added to geom with its updated location. A
                    // later selected line of the same direction whose target lies within 0.01 of
                    // it is therefore skipped, so two selected lines never merge.
                    if (location.HasValue && !geom.Any(gl => gl.IsHorizontal == gridLine.IsHorizontal && Math.Abs(gl.Location - location.Value) <= 0.01))
                    {
                        geom.Add(gridLine);
                        this.UpdateGridLinePosition(gridLine, location.Value);
                    }
                }

                // After all lines move, extents are revalidated and the snapping cache is rebuilt
                // from the project, so later snaps see the new locations.
                this.Services.ExtentsValidation.Validate(true, true);
                this.EditorContext.SnappingCache.UpdateFromModelArgs(this.Project);
                return true;
            });

            if (result)
            {
                this.state = MovePhase.Idle;
                this.Services.GuiController.StatusBar.Message.Value = string.Empty;

                this.Renderer.DrawAll();
                // Cancel returns the tool to base-point entry for the next move and shows the
                // context menu.
                this.Cancel();
                return true;
            }

            return true;
        }

        private bool IsPointMovable(IEnumerable<GridLineModel> gridLines, Point3D point, bool promptLock)
        {
            // One-direction selections are movable only while Active, and only if the coordinate
            // along the move axis differs from the base point's (Y for horizontal lines, X for
            // vertical).
            if (this.Selection.Grid.IsInOneDirection)
            {
                if (this.state == MovePhase.Active)
                {
                    return gridLines.FirstOrDefault().IsHorizontal
                        ? !CoordinateComparer.AreEqual(this.moveStartBasePoint.Y, point.Y)
                        : !CoordinateComparer.AreEqual(this.moveStartBasePoint.X, point.X);
                }

                return false;
            }

            // A typed coordinate (promptLock) must differ from the base point at all. A mouse pick
            // must lie farther from it than the snapping tolerance.
            var tol = promptLock ? 0 : this.EditorContext.Snapping.GetSnapTolerance();
            return !this.Equals(this.moveStartBasePoint, point, tol);
        }

        /// <summary>
        /// Shows the dynamic input with a prompt for an absolute point, or hides it when disabled.
        /// </summary>
        private void SetFormatSettingPrompt(string prompt, bool enable, bool promptLock)
        {
            this.ShowDynamicInput(prompt, true, false, enable);
        }

        /// <summary>
        /// True when two coordinates lie within the tolerance of each other.
        /// </summary>
        private bool Equals(double first, double second, double tolerance) => !IsBeyondTolerance(first, second, tolerance);

        /// <summary>
        /// True when two points lie within the tolerance of each other.
        /// </summary>
        private bool Equals(Point3D first, Point3D second, double tolerance)
        {
            // Null on either side counts as not equal. For mixed selections, IsPointMovable
            // therefore accepts a point whenever the base point is null.
            return first != null && second != null && first.DistanceTo(second) <= tolerance;
        }
    }
    
}
