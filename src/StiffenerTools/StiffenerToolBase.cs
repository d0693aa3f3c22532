/*
 * Places a stiffener as an orthogonal two-point line. The tool is either Inactive, waiting for a
 * start point, or Placing, with the start fixed and the end pending. The first commit, from a
 * mouse down or dynamic input, stores the start and switches to Placing. Mouse moves and typed
 * input then update a preview StiffenerEntity. A mouse up past the drag threshold, or a committed
 * typed length, adds a LinearObjectModel to the project inside an undoable action and cancels the
 * tool. Reset returns to Inactive and removes the preview; it runs on activation, deactivation,
 * cancel and state changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using App.Diagrams;
using CursorTools;
using CustomEntities;
using EditorSupport;
using EditorContracts;
using Palettes;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace StiffenerTools
{
    internal abstract class StiffenerToolBase : EditorToolBase
    {
        private readonly ILayerVisibility _layerVisibility;
        /// <summary>
        /// Start of the stiffener while Placing, with Z set to LabelOffsetLarge; null while
        /// Inactive.
        /// </summary>
        private Point3D _tempStartPoint;
        /// <summary>
        /// End point taken from dynamic input; it is set only around one ComputeTemporaryPoint
        /// call, so mouse-driven previews use the orthogonally snapped mouse position instead.
        /// </summary>
        private Point3D _temporaryPoint;
        private StiffenerToolState _inputCollectMode;
        /// <summary>
        /// Preview entity, created on the first Placing update and removed from the editor by
        /// Reset.
        /// </summary>
        private StiffenerEntity _stiffenerEntity;
        /// <summary>
        /// True when Escape went down while Inactive; the matching key up then clears the
        /// selection.
        /// </summary>
        private bool _toolActicated;
        /// <summary>
        /// Last unsnapped mouse position, used to pick the axis of a typed length; it is cleared
        /// when the start is committed, so a length typed before any mouse move runs horizontally.
        /// </summary>
        private Point3D _mousePlanePosition;
        private StiffenerDefinitionModel _stiffenerDefinition;
        protected StiffenerToolBase(ToolServices toolServices, ILayerVisibility layerVisibility) :base(toolServices)
        {
            _layerVisibility = layerVisibility;
            ForceOrthoDisabled = true;
        }

        protected StiffenerDefinitionModel StiffenerDefinition
        {
            get => _stiffenerDefinition;
            set => _stiffenerDefinition = value;
        }

        public override void Cancel()
        {
            // Reset runs before base.Cancel so the preview entity and state are gone before the
            // base cancels.
            Reset();
            base.Cancel();
            Services.SnappingCache.TemporaryPoints.Clear();

        }

        public override void OnActivated()
        {
            base.OnActivated();
            Reset();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Reset();
            HideDynamicInput();
            // Redraws so the removed preview no longer shows.
            Renderer.DrawAll();
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            var point = args.Point;
            if (_inputCollectMode == StiffenerToolState.Placing)
            {
                // While Placing, the typed value is a length from the start, not a coordinate; a
                // start at (100, 50) with the mouse to its right and an offset of 30 gives (130,
                // 50).
                point = GetEndPointFromDistance(args.Offset);
            }

            args.Handled = CommitPoint(point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Dynamic input follows the insertion point while typing; mouse moves set this back to
            // false.
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            var point = args.Point;
            if (_inputCollectMode == StiffenerToolState.Placing)
            {
                point = GetEndPointFromDistance(args.Offset);
            }

            _temporaryPoint = point;
            // The typed end is placed in _temporaryPoint so ComputeTemporaryPoint uses it as given
            // instead of snapping it orthogonally, and it is cleared right after so later mouse
            // moves do not reuse it.
            ComputeTemporaryPoint(point);
            _temporaryPoint = null;
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = SnapPoint(SnapMode.Zoom, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            // Validation applies only while Placing with a start point, where CoordinateX carries
            // the typed length; a length failing the stiffener length check sets the error message
            // shown by dynamic input.
            if (_inputCollectMode == StiffenerToolState.Placing && _tempStartPoint != null)
            {
                if (args.CoordinateX.HasValue)
                {
                    var endPoint = GetEndPointFromDistance(args.CoordinateX.Value);
                    var linearObject = new LinearObjectModel(Converter.ConvertI2D(_tempStartPoint), Converter.ConvertI2D(endPoint));
                    if (!StiffenerGeometryHelper.ValidateStiffenerLength(Project, linearObject, out var errorMessage))
                    {
                        args.ErrorMessage = errorMessage;
                    }
                }
            }

            base.HandleDynamicInputCoordinateValidation(args);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            if (ShouldHandleMouseEvent(true) && !ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                // Mouse down only commits the start point; the end comes from mouse up or dynamic
                // input.
                if (_inputCollectMode == StiffenerToolState.Inactive)
                {
                    planePosition = SnapPoint(SnapMode.Zoom, planePosition);
                    CommitPoint(planePosition, false);
                }
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            if (ShouldHandleMouseEvent(true) && !ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = SnapPoint(SnapMode.Zoom, planePosition);
                // The drag threshold keeps the mouse up of the same click that placed the start
                // from committing an end at that very point.
                if (_inputCollectMode == StiffenerToolState.Placing && ExceedsDragThreshold(_tempStartPoint, planePosition))
                {
                    planePosition = SnapToOrthogonal(planePosition);
                    CommitPoint(planePosition, false);
                }
            }
        }

        protected override bool ConsumeMouseButton(MouseButtonEventArgs args)
        {
            // Marks the event handled while Placing; the return value still comes from the base
            // implementation.
            args.Handled = _inputCollectMode == StiffenerToolState.Placing;
            return base.ConsumeMouseButton(args);
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            if (!ShouldHandleMouseEvent(false))
            {
                return;
            }

            // The raw position is kept before snapping, since GetEndPointFromDistance compares the
            // actual mouse offset against the start.
            _mousePlanePosition = planePosition;
            _temporaryPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            planePosition = SnapPoint(SnapMode.Zoom, planePosition);
            ComputeTemporaryPoint(planePosition);
        }

        public override bool CommitPoint(Point3D point, bool fromDynamicInput = false)
        {
            if (_inputCollectMode == StiffenerToolState.Inactive)
            {
                // Sets Z on the passed point itself and keeps that same object as the start.
                point.Z = DrawingConstants.LabelOffsetLarge;
                _tempStartPoint = point;
                _inputCollectMode = StiffenerToolState.Placing;
                base.CommitPoint(point, fromDynamicInput);
                Editor.DynamicInput.Config.OrthogonalOrientation = System.Windows.Controls.Orientation.Horizontal;
                SetCommandStatus(Strings.StringSpecifyLength, true, false, true);
                // Moves dynamic input to the start and clears the stored mouse position, so a
                // length typed next runs horizontally until the mouse moves.
                Editor.DynamicInput.HandleEditorMousePositionChanged(point);
                _mousePlanePosition = null;
                return true;
            }

            // When IsLayerLocked(1) returns false, the tool resets, redraws and reports false
            // without placing anything.
            if (!_layerVisibility.IsLayerLocked(1))
            {
                Reset();
                Renderer.DrawAll();
                return false;
            }

            // If the undoable action reports false, for example because CommitStiffener found an
            // empty coordinate range, this returns true without the base commit and the tool stays
            // in Placing.
            if (_inputCollectMode == StiffenerToolState.Placing && !Services.Editor.RunUndoableAction(() => CommitStiffener(point)))
            {
                return true;
            }

            return base.CommitPoint(point, fromDynamicInput);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (!ShouldHandleMouseEvent(false))
            {
                return;
            }

            SnapOverlayPoint(SnapMode.Zoom, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
            // _temporaryPoint is set only while an update runs, so this marker draws only if the
            // overlay is drawn during that window.
            if (_temporaryPoint != null && _inputCollectMode == StiffenerToolState.Inactive)
            {
                DrawPoint(_temporaryPoint);
            }
        }

        public override void HandleChangedState()
        {
            base.HandleChangedState();
            Reset();
            Renderer.DrawAll();
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            base.HandleKeyDown(args);
            // Recomputed on every key down, so any other key pressed in between stops the next
            // Escape key up from clearing the selection.
            _toolActicated = args.Key == Key.Escape && _inputCollectMode == StiffenerToolState.Inactive;
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            base.HandleKeyUp(args);
            // Escape while Inactive clears the selection; an Escape that began during placement
            // does not.
            if (args.Key == Key.Escape && _toolActicated)
            {
                Services.MessageBus.ClearSelection();
            }
        }

        /// <summary>
        /// Needs a start point. The axis is the one with the larger mouse offset from the start,
        /// and a tie or a missing mouse position selects horizontal only in the missing case; a
        /// start (0, 0), mouse (3, 10) and distance 5 give (0, 5), and a negative distance goes
        /// left or down.
        /// </summary>
        private Point3D GetEndPointFromDistance(double distance)
        {
            var horizontal = true;
            if (_mousePlanePosition != null)
            {
                horizontal = Math.Abs(_mousePlanePosition.X - _tempStartPoint.X) > Math.Abs(_mousePlanePosition.Y - _tempStartPoint.Y);
            }

            var endPoint = (Point3D)_tempStartPoint.Clone();
            if (horizontal)
            {
                endPoint.X += distance;
            }
            else
            {
                endPoint.Y += distance;
            }

            return endPoint;
        }

        private void ComputeTemporaryPoint(Point3D point)
        {
            if (_inputCollectMode == StiffenerToolState.Placing)
            {
                // Without a typed end, the mouse point is snapped onto the start's horizontal or
                // vertical line.
                var endPoint = _temporaryPoint ?? SnapToOrthogonal(point);
                // When the end compares equal to the start, the preview is neither updated nor
                // redrawn.
                if (_tempStartPoint == endPoint)
                {
                    return;
                }

                // A null definition is drawn at the smaller offset with the null stiffener
                // material.
                var z = StiffenerDefinition == null ? DrawingConstants.LabelOffsetSmall : DrawingConstants.LabelOffsetLarge;
                if (_stiffenerEntity == null)
                {
                    // The stiffeners renderer is prepared once, before the preview entity is
                    // created and added.
                    Services.Renderer.StiffenersRenderer.Prepare();
                    var width = LoadRenderExtensions.StiffenerPixelWidth(Services.SettingsManager.ObjectsSettings, Services.SettingsManager.GeneralSettings);
                    _stiffenerEntity = new StiffenerEntity((EyeshotEditor)Editor,
                        new Point3D(_tempStartPoint.X, _tempStartPoint.Y, z),
                        new Point3D(endPoint.X, endPoint.Y, z),
                        width)
                    {
                        MaterialName = StiffenerDefinition == null ? "NullStiffenersMaterial" : "StiffenersMaterial",
                        EdgesColor = System.Drawing.Color.Black,
                        WireframeColor = System.Drawing.Color.Black,
                        ColorMethod = colorMethodType.byLayer,
                        EdgeStyle = devDept.Geometry.Entities.GMesh.edgeStyleType.Free,
                        VisualOrder = z
                    };
                    Editor.Entities.Add(_stiffenerEntity);
                }
                else
                {
                    _stiffenerEntity.StartPoint = new Point3D(_tempStartPoint.X, _tempStartPoint.Y, z);
                    _stiffenerEntity.EndPoint = new Point3D(endPoint.X, endPoint.Y, z);
                    _stiffenerEntity.Update();
                }
            }

            // Runs in both states, so mouse moves while Inactive also redraw the scene.
            Renderer.DrawAll();
        }

        private Point3D SnapToOrthogonal(Point3D point)
        {
            // The axis with the larger offset from the start wins and a tie picks vertical; a
            // start (10, 10) and point (25, 12) give (25, 10) with Z at LabelOffsetLarge.
            if (Math.Abs(point.X - _tempStartPoint.X) > Math.Abs(point.Y - _tempStartPoint.Y))
            {
                return new Point3D(point.X, _tempStartPoint.Y, DrawingConstants.LabelOffsetLarge);
            }

            return new Point3D(_tempStartPoint.X, point.Y, DrawingConstants.LabelOffsetLarge);
        }

        private void Reset()
        {
            // The input point is taken before the state is cleared, falling back to the editor's
            // plane position when no input point exists.
            var inputPoint = LastInputPoint ?? Editor.PlanePosition;
            _mousePlanePosition = null;
            _inputCollectMode = StiffenerToolState.Inactive;
            _tempStartPoint = null;
            _temporaryPoint = null;
            SetCommandStatus(Strings.StringSpecifyStartPoint, true, false, true);
            Editor.DynamicInput.SetInputValue(inputPoint);
            Editor.DynamicInput.Config.OrthogonalOrientation = System.Windows.Controls.Orientation.Horizontal;
            if (_stiffenerEntity != null)
            {
                Editor.Entities.Remove(_stiffenerEntity);
                _stiffenerEntity = null;
            }
        }

        private bool CommitStiffener(Point3D endPoint)
        {
            var linearObject = new LinearObjectModel(Converter.ConvertI2D(_tempStartPoint), Converter.ConvertI2D(endPoint));
            linearObject.LinearObjectAssignments.StiffenerDefinition = StiffenerDefinition;
            // A stiffener with an empty coordinate range is not added, and the false result leaves
            // the tool in Placing.
            if (DefinitionsHelper.GetCoordinateRange(linearObject).IsEmpty())
            {
                return false;
            }

            // The id is taken from the model just before the object is added, so every committed
            // stiffener gets the next id.
            linearObject.LinearObjectAssignments.Id = Project.Model.GetNextLinearObjectId();
            Project.Model.LinearObjects.Add(linearObject);
            WallModelHelper.ApplyDefinitionChanges(Project);
            // Called with a default-valued point, and its output list is discarded.
            MoveObjectsHelper.MoveLinearObjects(Project, new List<LinearObjectModel> { linearObject },
                default(MeldaZa.CoreAssets.Infrastructure.Data.Point), out List<LinearObjectModel> _);
            // The geometry reset, snapping cache update and redraws run inside one render scope.
            using (Renderer.BeginRenderScope())
            {
                WallModelHelper.ResetGeometryState(Project.Model, Renderer);
                Services.SnappingCache.UpdateFromModelArgs(Project);
                Renderer.UpdateAll();
                if (linearObject.LinearObjectAssignments.StiffenerDefinition != null)
                {
                    Renderer.StiffenersRenderer.Refresh();
                }

                Renderer.DrawAll();
            }

            // Cancel resets to Inactive, removes the preview and clears temporary snap points, so
            // the tool is ready for the next stiffener.
            Cancel();
            Services.ExtentsValidation.Validate(true, true);
            return true;
        }

        /// <summary>
        /// Inactive waits for a start point; Placing has a start and waits for the end.
        /// </summary>
        private enum StiffenerToolState
        {
            Inactive = 0,
            Placing = 1
        }
    }
}
