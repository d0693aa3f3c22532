/*
 * Runs an interactive two-step move: the first committed point sets a base point, and the second
 * ends the move and shifts the selected nodes, linear objects and slabs by the vector between the
 * two points. Points come from mouse clicks, a press-and-release drag, or typed dynamic-input
 * coordinates, and all of them pass through CommitPoint or FinishEdit. The _state field drives the
 * title prompts, the overlay preview and whether a commit starts or ends a move. ResetState
 * returns the tool to Idle and restarts the base-point prompt while the tool is enabled. After a
 * successful move the renderers are refreshed and the message bus is told to rebuild the
 * analytical model.
 */
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Select;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model;
using Point = System.Drawing.Point;
using DataPoint = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace Wall.Editor.MoveTool
{
    internal sealed class MoveObjectsTool : SelectionEditToolBase, IEditorTool, IChildWallEditorTool, MoveModelTool
    {
        private enum MoveState
        {
            Idle,
            BasePointSet
        }

        private bool _isEnabled;
        private Point3D _startPoint;
        private Point3D _endPoint;
        private Point3D _mousePosition;
        private MoveState _state = MoveState.Idle;

        public MoveObjectsTool(ToolServices services)
            : base(services)
        {
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Setting the same value is ignored, so dynamic input is neither restarted nor
                // hidden twice.
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;

                if (_isEnabled)
                {
                    Services.GuiController.SetApplicationTitle(Strings.StringMoveToolSpecifyStartPoint);
                    StartDynamicInput(Strings.StringSpecifyBasePoint, value, false, true);
                }
                else
                {
                    // Disabling resets without notifying, so no context menu is shown.
                    ResetState(false);
                    HideDynamicInput();
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            // The context menu is shown only when cancel arrives with no base point pending;
            // cancelling a pending move just returns to base-point selection.
            bool notify = _state == MoveState.Idle;
            ResetState(notify);
        }

        public override bool CommitPoint(Point3D point3D, bool fromDynamicInput = false)
        {
            // Commits are ignored unless the mouse event is handled and at least one node, slab or
            // linear object is selected.
            if (HandledMouseEvent(true) && CheckIfMovingModelObjectsExits())
            {
                if (_state == MoveState.Idle)
                {
                    // Start and end both take the base point, so the preview begins with a
                    // zero-length offset.
                    _startPoint = point3D;
                    _endPoint = point3D;
                    _state = MoveState.BasePointSet;
                    Services.GuiController.SetApplicationTitle(Strings.StringMoveToolSpecifyEndPoint);

                    base.CommitPoint(point3D, fromDynamicInput);

                    StartRelativeDynamicInput(Strings.StringSpecifyTranslation, true, false, true);
                    Editor.DynamicInput.HandleEditorMousePositionChanged(point3D);

                    return true;
                }

                // Typed coordinates reach FinishEdit with useMouseDrag true, so IsValidMove
                // applies zero tolerance to them, while clicks use the snap tolerance.
                return FinishEdit(point3D, fromDynamicInput);
            }

            return false;
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            // _mousePosition holds the typed dynamic-input point; HandleMouseMove clears it, so
            // the overlay falls back to the snapped cursor position.
            _mousePosition = args.Point;
            Editor.Invalidate();
            UpdateDisplayedCoordinates(args.Point);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // TryHandleMouseButton marks every button event handled; when it reports a zoom
            // request, no point is committed.
            if (TryHandleMouseButton(args))
            {
                return;
            }

            var position = GetPointUsedForMotion(SnapMode.GhostDraw, planePosition, _startPoint);
            CommitPoint(position, false);
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            // A release after a press lets a drag finish the move; if the release point fails
            // IsValidMove against the snap tolerance, the tool stays in BasePointSet and waits for
            // a second click.
            if (HandledMouseEvent(true) && CheckIfMovingModelObjectsExits())
            {
                var position = GetPointUsedForMotion(SnapMode.GhostDraw, planePosition, _startPoint);
                FinishEdit(position, false);
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            _mousePosition = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            if (!HandledMouseEvent(false))
            {
                return;
            }

            var position = GetPointUsedForMotion(SnapMode.GhostDraw, planePosition, _startPoint);
            UpdateDisplayedCoordinates(position);
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = GetPointUsedForMotion(SnapMode.GhostDraw, args.InputPoint, _startPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            var snappedPointToPlane = GetPointUsedForMotion(SnapMode.GhostDraw, planePosition, _startPoint);

            Services.GuiController.StatusBar.UpdateCoordinates(snappedPointToPlane);

            if (_state == MoveState.BasePointSet)
            {
                // The preview offset uses the typed point when there is one, otherwise the snapped
                // cursor; for example, base (2,3) and cursor (7,3) draw the markers shifted by
                // (5,0).
                Point3D dragVector = (_mousePosition ?? snappedPointToPlane) - _startPoint;
                MatsModelDisplayHelper.DrawSelectionMarkers(EditorContext, dragVector);
                DrawDashLine(_startPoint, _mousePosition ?? snappedPointToPlane);
            }

            // While Idle, a typed base-point candidate is drawn as a snap point.
            if (_mousePosition != null && _state == MoveState.Idle)
            {
                DrawSnapPoint(_mousePosition);
            }
        }

        protected override bool TryHandleMouseButton(MouseButtonEventArgs a)
        {
            bool isZoomRequested = base.TryHandleMouseButton(a);
            a.Handled = true;

            return isZoomRequested;
        }

        private void ResetState(bool notify)
        {
            _state = MoveState.Idle;
            _mousePosition = null;
            _startPoint = null;
            _endPoint = null;

            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            // When called from the IsEnabled setter on disable, the flag is already false, so the
            // base-point prompt is not restarted.
            if (IsEnabled)
            {
                StartDynamicInput(Strings.StringSpecifyBasePoint, true, false, true);
            }

            ResetDynamicInput();

            if (notify)
            {
                Services.MessageBus.ShowContextMenu(this);
            }

            Editor.Invalidate();
        }

        private void UpdateDisplayedCoordinates(Point3D position3D)
        {
            // Only a pending move tracks the end point; while Idle the call just invalidates the
            // editor.
            if (_state == MoveState.BasePointSet)
            {
                _endPoint = position3D;
            }

            ((ViewportRenderer)Renderer).InvalidateEditor();
        }

        private bool IsValidMove(Point3D destinationPoint, bool useMouseDrag)
        {
            // Zero epsilon applies to typed coordinates and the snap tolerance to mouse points; in
            // either case a base point must already be set.
            double epsilon = useMouseDrag ? 0 : EditorContext.Snapping.GetSnapTolerance();
            return _state == MoveState.BasePointSet && IsBeyondTolerance(_startPoint, destinationPoint, epsilon);
        }

        private bool FinishEdit(Point3D newPoint, bool useMouseDrag = false)
        {
            if (!IsValidMove(newPoint, useMouseDrag))
            {
                return false;
            }

            // Any edit still open in the application is committed or cancelled before the model is
            // changed.
            Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();

            // The offset runs from the base point to the committed point.
            var vector = Converter.ConvertI2D(newPoint - _startPoint);

            vector = NtsGeometryHelper.RoundCoordinate(vector);

            _endPoint = newPoint;
            WallModelHelper.ApplyDefinitionChanges(Project);
            MoveObjects(vector);
            // The tool returns to Idle and true is returned even when the helper rejected the
            // move; in that case MoveObjects skips its refresh and its ResetState call.
            _state = MoveState.Idle;
            Services.GuiController.SetApplicationTitle(string.Empty);
            return true;
        }

        private void MoveObjects(DataPoint p)
        {
            // Selected slabs are passed as the helper's shapes, and each selection is taken as a
            // snapshot with ToList.
            var operationSucceeded = MoveObjectsHelper.MoveObjects(EditorContext, Services.Editor, Services.ExtentsValidation, Selection.Nodes.SelectedObjects.ToList(), Selection.LinearObjects.SelectedObjects.ToList(), Selection.Slabs.SelectedObjects.ToList(), p);

            // When the helper returns false, as after a failed bounds check, nothing is refreshed
            // or announced and the state is not reset here.
            if (!operationSucceeded)
            {
                return;
            }

            WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);

            RefreshModelAfterEdit();
            Services.MessageBus.OnEditorNodeMoved();
            Services.MessageBus.RebuildAnalyticalModel();
            ResetState(false);
        }

        private void RefreshModelAfterEdit()
        {
            // All renderer updates run inside one render scope.
            using (((ViewportRenderer)Renderer).BeginRenderScope())
            {
                // refresh nodes
                Renderer.NodesRenderer.Render();
                Renderer.RestraintsRenderer.Render();
                Renderer.UpdateAll();

                // refresh all selected objects in general
                ((ViewportRenderer)Renderer).RenderExtruded(RenderMode.Update);

                // refresh stiffeners.
                ActiveViewport.Renderer.StiffenersRenderer.Refresh();

                // refresh slabs meshes
                ActiveViewport.Renderer.SlabsRenderer.Render();

                // show changes
                ActiveViewport.Renderer.InvalidateEditor();
            }
        }

        private bool CheckIfMovingModelObjectsExits()
        {
            var selectionManager = EditorContext.Selection;

            // True when any node, slab or linear object is selected; both commits and mouse-up
            // moves require it.
            return selectionManager.Nodes.Any || selectionManager.Slabs.Any || selectionManager.LinearObjects.Any;
        }
    }
}
