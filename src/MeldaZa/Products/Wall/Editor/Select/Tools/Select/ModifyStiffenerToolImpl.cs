/*
 * Lets the user drag one endpoint of the single selected stiffener to a new place on its line,
 * optionally typing an offset distance that extends the end further. SetWorkingValues, run on
 * every overlay draw and by Reset, reloads that stiffener and its two endpoints from the
 * selection. Mouse down snaps to one endpoint and enters Placing; each overlay draw then maps the
 * cursor against the stiffener, stores targetPoint, previews the changed stiffener and records
 * whether it has a non-empty coordinate range. Mouse up snaps again and calls CommitPoint, which
 * opens dynamic input and applies the change in an undoable action through
 * UpdateStiffenerPosition, after which Cancel returns the tool to Idle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using devDept.Eyeshot;
using devDept.Geometry;
using Palettes;
using SelectScopeViewModels;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using Wall.Editor.MoveTool;
using WallUnitsModel;
using Strings = MeldaZa.CoreAssets.Localizer.Strings;
using LinearObjectModel = MeldaZa.Products.Wall.Model.Entities.LinearObjectModel;
using Point = System.Drawing.Point;
using Point3D = devDept.Geometry.Point3D;
using Vector3D = devDept.Geometry.Vector3D;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    /// <summary>
    /// Defines a tool used to modify a stiffener.
    /// </summary>
    internal sealed class ModifyStiffenerToolImpl : MeldaZa.Products.Wall.Editor.Select.Tools.SelectionEditToolBase, EditorContracts.IEditorTool, IMultiToolChild
    {
        #region Fields

        /// <summary>
        /// Snap mode given to GetPointUsedForMotion whenever snapping to the endpoints finds
        /// nothing, both on mouse up and while drawing the preview.
        /// </summary>
        private const SnapMode FallbackSnapMode = (SnapMode)3323;

        /// <summary>
        /// Both endpoints of the selected stiffener, sorted by X then Y; the list is replaced, not
        /// just refilled, by SetWorkingValues.
        /// </summary>
        private List<Point3D> workingPoints = new List<Point3D>();

        private readonly MoveModelTool moveModelTool;

        /// <summary>
        /// The selected model object itself, not a copy; UpdateStiffenerPosition writes the new
        /// endpoints straight into it.
        /// </summary>
        private LinearObjectModel workingStiffener;

        /// <summary>
        /// Offset typed into dynamic input; Cancel resets it to 0.
        /// </summary>
        private double workingOffsetDistance;

        /// <summary>
        /// Endpoint grabbed on mouse down; null means no drag is in progress.
        /// </summary>
        private Point3D workingPoint;

        /// <summary>
        /// Cursor position mapped onto the stiffener during the last preview draw;
        /// CreateStiffenerWithContinuedLength depends on it being set.
        /// </summary>
        private Point3D targetPoint;

        /// <summary>
        /// Set from the last preview draw; UpdateStiffenerPosition refuses to apply the change
        /// while it is false.
        /// </summary>
        private bool offsetIsValid;

        private ToolState state;

        #endregion

        #region Constructors

        public ModifyStiffenerToolImpl(EditorContracts.ToolServices services, MoveModelTool moveModelTool)
            : base(services)
        {
            this.moveModelTool = moveModelTool;
        }

        #endregion

        #region Properties

        public ToolState State
        {
            get => this.state;

            private set => this.state = value;
        }

        public bool IsWorking => this.State != ToolState.Idle;

        #endregion

        #region event handlers

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);

            // Marking the event handled keeps the typed offset for this tool.
            this.workingOffsetDistance = args.Offset;
            args.Handled = true;
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateChange(args);
            this.workingOffsetDistance = args.Offset;
            // Both the editor and the viewports are invalidated so the preview redraws with the
            // new offset.
            this.Editor.Invalidate();
            this.UpdateViewports();
        }

        /// <summary>
        /// Occurs when the dynamic input value is being validated.
        /// </summary>
        /// <param name="args">The <see cref="DynamicInputValueValidationEventArgs"/> instance containing the event data.</param>
        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);
            this.workingOffsetDistance = args.CoordinateX.Value;
            // Only while placing is the candidate stiffener built, and a length error is passed
            // back as the input's error message.
            if (this.State == ToolState.Placing)
            {
                var stiffenerModel = this.CreateStiffenerWithContinuedLength();
                if (!StiffenerGeometryHelper.ValidateStiffenerLength(this.Project, stiffenerModel, out var error))
                {
                    args.ErrorMessage = error;
                }
            }
        }

        /// <inheritdoc/>
        public override bool CommitPoint(Point3D position, bool doubleClick = false)
        {
            var selectedStiffeners = this.EditorContext.Selection.LinearObjects.SelectedObjects;
            // Returns false when the mouse event is not handled, when not exactly one stiffener is
            // selected, or when mouse down never grabbed an endpoint.
            if (!this.HandledMouseEvent(true))
            {
                return false;
            }

            if (selectedStiffeners.Count != 1)
            {
                return false;
            }

            if (this.workingPoint == null)
            {
                return false;
            }

            if (this.workingPoint != null)
            {
                base.CommitPoint(position, doubleClick);
                this.State = ToolState.Placing;
                this.StartDynamicInput(Strings.StringSpecifyOffsetDistance, true, false, false);

                // A release exactly on the grabbed endpoint means the cursor did not move, so
                // dynamic input is opened directly and the tool cancels unless the user commits a
                // value.
                if (this.workingPoints.Contains(position) && position == this.workingPoint)
                {
                    var defaultCursorPositon = new Point3D(0, 0);
                    var state = this.Editor.DynamicInput.OpenInputDirectly(defaultCursorPositon);
                    if (state != DynamicInputResultState.Commited)
                    {
                        this.Cancel();
                        return false;
                    }
                }

                // Feeds the committed position to dynamic input so it reflects the final drag
                // point.
                this.Editor.DynamicInput.HandleEditorMousePositionChanged(position);
            }

            // On failure the method returns before Cancel, so the tool stays in Placing.
            if (!this.ModifyStiffenerPosition())
            {
                return false;
            }

            this.Services.MessageBus.InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs.Default);
            this.Cancel();
            return true;
        }

        protected override bool TryHandleMouseButton(MouseButtonEventArgs eventArgs)
        {
            // The base result is copied into Handled, and mouse down returns early whenever it is
            // true.
            eventArgs.Handled = base.TryHandleMouseButton(eventArgs);
            return eventArgs.Handled;
        }

        public override void Cancel()
        {
            base.Cancel();
            this.State = ToolState.Idle;
            this.workingOffsetDistance = 0;
            this.workingPoint = null;
            this.targetPoint = null;
            // Validity is reset to true so a new drag starts valid until the next preview draw
            // recomputes it.
            this.offsetIsValid = true;
            this.workingPoints.Clear();
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            this.HideDynamicInput();
            this.Services.Renderer.StiffenersRenderer.Refresh();
        }

        /// <summary>
        /// Reloads the stiffener and endpoints from the selection without changing State or the
        /// grabbed point.
        /// </summary>
        public void Reset()
        {
            this.SetWorkingValues();
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if (!this.HandledMouseEvent(true) || args.ChangedButton != MouseButton.Left || !this.CanExecuteCommand())
            {
                return;
            }

            // Snaps against the two endpoints within the snap tolerance; with no match the
            // fallback snap mode decides the position.
            var point = this.EditorContext.Snapping.PerformSnap(this.workingPoints, planePosition, this.EditorContext.Snapping.GetSnapTolerance());

            planePosition = point ?? this.GetPointUsedForMotion(FallbackSnapMode, planePosition);

            this.CommitPoint(planePosition);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            if (this.TryHandleMouseButton(args) || !this.CanExecuteCommand() || args.ChangedButton != MouseButton.Left || !this.HandledMouseEvent(true))
            {
                return;
            }

            // Only a snap onto one of the endpoints yields a point; a click elsewhere leaves
            // workingPoint null and State unchanged.
            var snappedPoint = this.EditorContext.Snapping.PerformSnap(this.workingPoints, planePosition, this.EditorContext.Snapping.GetSnapTolerance());
            planePosition = snappedPoint;
            this.workingPoint = planePosition;
            if (this.workingPoint == null)
            {
                return;
            }

            this.State = ToolState.Placing;
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Keeps dynamic input from following the insertion point, then invalidates the
            // viewports so the overlay redraws the preview.
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            if (this.HandledMouseEvent(false) && this.CanExecuteCommand())
            {
                this.UpdateViewports();
            }
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (planePosition == null || !this.CanExecuteCommand() || !this.HandledMouseEvent(true))
            {
                return;
            }

            // Working values are refreshed on every draw, so a selection change is picked up
            // before anything is drawn.
            this.SetWorkingValues();

            var snapped = this.EditorContext.Snapping.PerformSnap(this.workingPoints, planePosition, this.EditorContext.Snapping.GetSnapTolerance());

            this.Editor.renderContext.SetLineSizeExt(1f);
            this.Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            // Before a drag, grips are drawn at both endpoints when exactly one stiffener is
            // selected, plus a marker where the cursor would snap.
            if (this.workingPoint == null)
            {
                if (this.Selection.LinearObjects.NoOfSelectedObjects == 1)
                {
                    this.RenderGrips(this.workingPoints.ToArray());
                }

                var tempSnapped = this.EditorContext.Snapping.PerformSnap(this.workingPoints, planePosition, this.EditorContext.Snapping.GetSnapTolerance());
                if (tempSnapped != null)
                {
                    this.DrawSnapPoint(tempSnapped, true);
                }
            }
            else if (this.workingPoint != null && this.workingStiffener != null)
            {
                this.DrawPoint(this.workingPoint, System.Drawing.Color.Yellow, 5f, null);
                planePosition = snapped ?? this.GetPointUsedForMotion(FallbackSnapMode, planePosition);
                // The cursor, snapped or not, is passed through GetPointUsedForMotion's fallback
                // and then GetPointAtCoordinate against the stiffener before use.
                planePosition = Converter.ConvertD3D(DefinitionsHelper.GetPointAtCoordinate(this.workingStiffener, planePosition.X, planePosition.Y), 0);
                var dir = planePosition - this.workingPoint;
                this.targetPoint = new Point3D(this.workingPoint.X + dir.X, this.workingPoint.Y + dir.Y);
                // Picks the endpoint that was not grabbed; this branch runs only with
                // workingStiffener set, which means SetWorkingValues stored exactly two points.
                var otherStiffenerpPoint = this.workingPoints[0] == this.workingPoint ? this.workingPoints[1] : this.workingPoints[0];
                var stiffener = new LinearObjectModel((MeldaZa.Products.Wall.Model.Entities.ILinearObjectDefinition)this.workingStiffener)
                {
                    StartPoint = Converter.ConvertI2D(otherStiffenerpPoint),
                    EndPoint = Converter.ConvertI2D(planePosition)
                };
                DefinitionsHelper.NormalizeDirection(stiffener);
                // A stiffener whose coordinate range is empty marks the offset invalid, which
                // blocks the later update.
                var isWitdhValid = !DefinitionsHelper.GetCoordinateRange(stiffener).IsEmpty();
                this.offsetIsValid = isWitdhValid;
                StiffenerGeometryHelper.DrawStiffeners(this.EditorContext, new[] { stiffener }, HighlightMode.Preview, null);
                this.RenderGrips(planePosition, otherStiffenerpPoint);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Create stiffener with the desired position where it should be offset.
        /// </summary>
        /// <returns>newly made stiffener.</returns>
        private LinearObjectModel CreateStiffenerWithContinuedLength()
        {
            // Builds a copy from the stiffener's definition running from the fixed endpoint to
            // targetPoint moved by the offset. Example: fixed end (0,0), drag from (5,0) to (4,0),
            // offset 2 gives direction (-2,0) and a new end at (2,0).
            var direction = this.GetOffsetDirection(this.targetPoint, this.workingOffsetDistance);
            var otherStiffenerPoint = this.workingPoints[0] == this.workingPoint ? this.workingPoints[1] : this.workingPoints[0];
            var stiffenerModel = new LinearObjectModel((MeldaZa.Products.Wall.Model.Entities.ILinearObjectDefinition)this.workingStiffener);
            stiffenerModel.StartPoint = Converter.ConvertI2D(otherStiffenerPoint);
            stiffenerModel.EndPoint = Converter.ConvertI2D(this.targetPoint + direction);
            DefinitionsHelper.NormalizeDirection(stiffenerModel);
            return stiffenerModel;
        }

        /// <summary>
        /// Gets offset direction based on offset distance and working point.
        /// </summary>
        /// <param name="point">working point.</param>
        /// <param name="distance">offset distance.</param>
        /// <returns>Direction as vector.</returns>
        private Vector3D GetOffsetDirection(Point3D point, double distance)
        {
            // When the cursor moved, the direction is the unit drag vector scaled by the distance,
            // e.g. drag (3,4) with distance 10 gives (6,8). With no movement, it follows the
            // stiffener's own orientation instead.
            var direction = new Vector3D();
            var start = this.workingStiffener.StartPoint;
            var end = this.workingStiffener.EndPoint;
            // Start and end are read before this normalization, and the line-equation branch below
            // uses those earlier values.
            DefinitionsHelper.NormalizeDirection(this.workingStiffener);
            if (this.targetPoint != this.workingPoint)
            {
                var dragX = this.targetPoint.X - this.workingPoint.X;
                var dragY = this.targetPoint.Y - this.workingPoint.Y;
                var dragLength = System.Math.Sqrt((dragX * dragX) + (dragY * dragY));
                direction.X = dragLength > 0 ? dragX / dragLength * distance : 0;
                direction.Y = dragLength > 0 ? dragY / dragLength * distance : 0;
            }
            else
            {
                if (DefinitionsHelper.IsVertical(this.workingStiffener))
                {
                    direction.X = 0;
                    // For a vertical stiffener, a target within 0.001 of the start's Y gets
                    // -distance, any other gets +distance; with distance 2 and target at the start
                    // this yields (0,-2).
                    direction.Y = System.Math.Abs(this.workingStiffener.StartPoint.Y - this.targetPoint.Y) <= 1e-3 ? -distance : distance;
                }
                else if (DefinitionsHelper.IsHorizontal(this.workingStiffener))
                {
                    // Same rule along X for a horizontal stiffener.
                    direction.X = System.Math.Abs(this.workingStiffener.StartPoint.X - this.targetPoint.X) <= 1e-3 ? -distance : distance;
                    direction.Y = 0;
                }
                else
                {
                    var lineSegment = new GeometryCalculations.LineEquation(start, end);
                    var vector = lineSegment.GetDirectionComponent();
                    vector = CoreAssets.Infrastructure.Data.Vector.Multiply(vector, distance);
                    direction.X = vector.X;
                    direction.Y = vector.Y;
                }
            }

            return direction;
        }

        /// <summary>
        /// Modify stiffeners position based on offset distance, offset direction and working point.
        /// </summary>
        /// <returns>True, If the new stiffener has respected stiffener restriction.</returns>
        private bool ModifyStiffenerPosition()
        {
            // Nothing changed when there is no offset and the target is still the grabbed point,
            // so that counts as success with no undo step.
            if (this.workingOffsetDistance == 0 && this.targetPoint == this.workingPoint)
            {
                return true;
            }

            if (this.workingStiffener == null)
            {
                return true;
            }

            // The result of UpdateStiffenerPosition is what CommitPoint receives.
            return this.Services.Editor.RunUndoableAction(this.UpdateStiffenerPosition);
        }

        /// <summary>
        /// Update viewports.
        /// </summary>
        private void UpdateViewports()
        {
            this.Viewports.Invalidate();
        }

        /// <summary>
        /// Set working values based on different conditions.
        /// </summary>
        private void SetWorkingValues()
        {
            // Starts from an empty state, so with no selection or several selected stiffeners both
            // workingStiffener and the points stay empty.
            this.workingPoints.Clear();
            this.workingStiffener = null;
            var list = this.EditorContext?.Selection.LinearObjects.SelectedObjects.ToList();
            if (list?.Count != 1)
            {
                return;
            }

            this.workingStiffener = list[0];
            this.workingPoints.Add(Converter.ConvertD3D(list[0].StartPoint, 0));
            this.workingPoints.Add(Converter.ConvertD3D(list[0].EndPoint, 0));

            // Sorting by X then Y makes the order of workingPoints independent of which end is
            // stored as start.
            this.workingPoints = this.workingPoints
                .OrderBy(x => x.X)
                .ThenBy(x => x.Y)
                .ToList();
        }

        /// <summary>
        /// Check if the selected stiffener satisfy the condition, Selection mode was not active,
        /// only one stiffener was selected and also the move tool was not enabled.
        /// </summary>
        /// <returns>true, based on the condition applied.</returns>
        private bool CanExecuteCommand()
        {
            var isEnabled = this.moveModelTool.IsEnabled;
            // Fails unless linear objects are the only selected kind, exactly one is selected and
            // the move tool is off; any active drag is cancelled then.
            if (!this.EditorContext.Selection.State.LinearObjects.OnlySelected || this.EditorContext.Selection.LinearObjects.NoOfSelectedObjects != 1 || isEnabled)
            {
                if (this.State != ToolState.Idle)
                {
                    this.Cancel();
                }

                return false;
            }

            var stiffener = this.EditorContext.Selection.LinearObjects.SelectedObjects.LastOrDefault();
            return stiffener != null;
        }

        /// <summary>
        /// Render stiffeners and workingpoint or grips based on the given points.
        /// </summary>
        /// <param name="points">.</param>
        private void RenderGrips(params Point3D[] points)
        {
            // Grips cannot be drawn without a selection, so the tool cancels instead.
            if (!this.EditorContext.Selection.LinearObjects.SelectedObjects.Any())
            {
                this.Cancel();
                return;
            }

            foreach (var point in points)
            {
                // The grabbed endpoint is drawn highlighted and the other one plain.
                var isWorkingPoint = point == this.workingPoint;
                this.DrawSnapPoint(point, isWorkingPoint);
            }
        }

        private bool UpdateStiffenerPosition()
        {
            // Checks run before any change: the preview's validity, then the project's length rule
            // for the candidate stiffener.
            if (!this.offsetIsValid)
            {
                return false;
            }

            var stiffenerModel = this.CreateStiffenerWithContinuedLength();
            var canOffsetStiffener = StiffenerGeometryHelper.ValidateStiffenerLength(this.Project, stiffenerModel, out _);
            if (canOffsetStiffener == false)
            {
                return false;
            }

            // The selected model object is changed in place, then passed to MoveLinearObjects.
            this.workingStiffener.StartPoint = stiffenerModel.StartPoint;
            this.workingStiffener.EndPoint = stiffenerModel.EndPoint;
            MoveObjectsHelper.MoveLinearObjects(this.EditorContext.ProjectContext, new List<LinearObjectModel> { this.workingStiffener }, default(CoreAssets.Infrastructure.Data.Point), out _);
            // Extents are checked after the change; a failure returns false and skips the refresh
            // steps below.
            if (!this.Services.ExtentsValidation.Validate(true, true))
            {
                return false;
            }

            // Snapping cache, stiffener rendering, editor state and the extruded view are
            // refreshed so the new endpoints show up and can be snapped to.
            this.Services.SnappingCache.UpdateFromModelArgs(this.Project);
            this.Services.Renderer.StiffenersRenderer.Refresh();
            SelectToolHelper.ResetEditorState(this.EditorContext);
            ((CustomEntities.ViewportRenderer)this.Services.Renderer).RenderExtruded(CustomEntities.RenderMode.Default);
            return true;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Defines the modify stiffener tool states.
        /// </summary>
        internal enum ToolState
        {
            /// <summary>
            /// The tool has been enabled, but no modification has been performed yet.
            /// </summary>
            Idle = 0,

            /// <summary>
            /// The end point of the stiffener is being placed.
            /// </summary>
            Placing = 1
        }

        #endregion
    }
}
