/*
 * Lets the user draw a rectangular slab from two opposite corners, given by clicks, by
 * press-drag-release or by typed dynamic-input values. The tool is a two-stage machine: in Idle a
 * committed point becomes the first corner and the tool moves to AwaitingSecondPoint, and the next
 * accepted point goes to _EndPlate, which adds the plate inside an undoable action and returns to
 * Idle. Mouse moves and typed coordinates only update the live preview drawn in HandleDrawOverlay.
 * While either Ctrl key is held, the second corner is pulled onto a square by
 * _UseOrthoToDeterminePosition. The slab definition and type come from the message bus event
 * subscribed in the constructor.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using SlabTools;
using CursorTools;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.AppManager.Wall;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    internal sealed class AddRectangleSlabTool : EditorToolBase, IEditorTool, IRectangleToolHost
    {
        /// <summary>
        /// Idle waits for the first corner; AwaitingSecondPoint means _firstPoint is set and the
        /// next accepted point finishes the rectangle.
        /// </summary>
        private enum RectangleToolStage
        {
            Idle,
            AwaitingSecondPoint
        }

        /// <summary>
        /// Set by CommitPoint in Idle; read by the preview, the size checks, the square constraint
        /// and _EndPlate while the second corner is awaited.
        /// </summary>
        private Point3D _firstPoint;
        /// <summary>
        /// Latest point typed through dynamic input; when set it wins over the mouse position in
        /// the preview, and every mouse move sets it back to null.
        /// </summary>
        private Point3D _secondPoint;
        /// <summary>
        /// Both stay at their defaults until the first SlabSelectionChanged event arrives;
        /// _EndPlate passes them unchanged to AddPlateShape.
        /// </summary>
        private PlateDefinitionModel _slabData;
        private ShapeType _slabType;
        private RectangleToolStage _state;
        /// <summary>
        /// True only when the latest key down was Escape in Idle; read on key up to decide whether
        /// to clear the selection.
        /// </summary>
        private bool _escapeWasPressed;

        public AddRectangleSlabTool(ToolServices services)
            : base(services)
        {
            // From here on, every slab selection on the bus updates the definition and type used
            // by the preview and by _EndPlate.
            Services.MessageBus.SlabSelectionChanged += _OnSelectedSlabChanged;
        }

        public override void Cancel()
        {
            base.Cancel();
            // Dropping back to Idle keeps _firstPoint, but the next committed point overwrites it
            // and any mouse move in Idle clears it.
            _state = RectangleToolStage.Idle;

            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            _secondPoint = null;

            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);

            Editor.Invalidate();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Ortho stays forced off for as long as the tool is active; OnDeactivated sets it back
            // to false.
            ForceOrthoDisabled = true;

            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            ForceOrthoDisabled = false;

            // Unlike Cancel, deactivation also forgets the first corner and hides dynamic input,
            // so reactivation starts from Idle with no corners.
            _state = RectangleToolStage.Idle;
            _firstPoint = null;
            _secondPoint = null;

            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            HideDynamicInput();
            Editor.Invalidate();
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            base.HandleKeyDown(args);

            // We can't simply look if prompt is Enabled and _state == Idle
            // because pressing Esc in this state would cancel a tool and deselect all.
            // We do not want deselecting all to happen when the Esc that exits a tool
            // was pressed while a dropdown is open.
            _escapeWasPressed = args.Key == Key.Escape && _state == RectangleToolStage.Idle;
        }

        public override void HandleKeyUp(KeyEventArgs args)
        {
            base.HandleKeyUp(args);

            // In Revit-like fashion, after a tool was deactivated with Esc,
            // Cancel it and deselect all.
            if (args.Key == Key.Escape && _escapeWasPressed)
            {
                Services.MessageBus.ClearSelection();
            }
        }

        public override bool CommitPoint(Point3D point, bool force = false)
        {
            // Clicks and typed points both pass this gate; when HandledMouseEvent(true) fails
            // nothing changes and false is returned, which for typed input becomes args.Handled.
            if (!HandledMouseEvent(true))
            {
                return false;
            }

            if (_state == RectangleToolStage.Idle)
            {
                // The stage switches before the base commit runs, so the base sees the tool
                // already waiting for the second corner.
                _firstPoint = point;
                _state = RectangleToolStage.AwaitingSecondPoint;

                base.CommitPoint(point, force);
                ShowDynamicInput(Strings.StringSpecifyDimensions, true, false, true);
                // RelativeRectangle mode also selects the ValidateCoordinate branch in
                // HandleDynamicInputCoordinateValidation, so typed values are checked that way
                // from here on.
                Editor.DynamicInput.Config.Mode = DynamicInputMode.RelativeRectangle;

                // Moves dynamic input to the committed corner at once instead of waiting for the
                // next mouse move.
                Editor.DynamicInput.HandleEditorMousePositionChanged(point);

                return true;
            }
            else
            {
                // Second stage: _EndPlate builds and adds the plate and returns true, also when
                // the undoable action fails and the tool is cancelled.
                return _EndPlate(point);
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);

            // Typed coordinates are committed with force set to true; the commit result tells the
            // input box whether the value was taken.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Typed values make the input follow the insertion point and become the preview's
            // second corner; HandleMouseMove undoes both on the next move.
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);

            _secondPoint = args.Point;

            Editor.Invalidate();
            _ShowTooltipEditorVisibilityIfNotDynamicInput();
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if (!ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                // With Ctrl held and a first corner known, the click is squared before it is
                // snapped; example: first (0,0), click (10,4) gives (4,4).
                planePosition = _ShouldSetCameraSideways() && _firstPoint is object ? SnapPoint(SnapMode.Default, _UseOrthoToDeterminePosition(planePosition)) : SnapPoint(SnapMode.Default, planePosition);

                // A click within snap tolerance of the first corner in X or in Y returns here,
                // because _ValuesAreAcceptable is true only when the two points differ on both
                // axes.
                if (_state == RectangleToolStage.AwaitingSecondPoint && !_ValuesAreAcceptable(planePosition))
                {
                    return;
                }

                // Mouse down only commits the first corner; the second corner is taken on mouse
                // up, so both click-click and press-drag-release draw a rectangle.
                if (_state != RectangleToolStage.AwaitingSecondPoint && args.ChangedButton != MouseButton.Middle)
                {
                    CommitPoint(planePosition);
                }
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                // Here the point is snapped before squaring, the reverse of HandleMouseDown.
                planePosition = SnapPoint(SnapMode.Default, planePosition);

                // This check also makes the release of the click that set the first corner return
                // early, because it lands within snap tolerance of that corner.
                if (_state == RectangleToolStage.AwaitingSecondPoint && !_ValuesAreAcceptable(planePosition))
                {
                    return;
                }

                if (_ShouldSetCameraSideways())
                {
                    // In Idle _EndPlate returns false without effect, so a release places a plate
                    // only while the second corner is awaited.
                    _EndPlate(_UseOrthoToDeterminePosition(planePosition));
                }
                else
                {
                    _EndPlate(planePosition);
                }
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // Squares the mouse position in place while Ctrl is held during the second stage.
            if (_ShouldSetCameraSideways() && _firstPoint is object && _state == RectangleToolStage.AwaitingSecondPoint)
            {
                planePosition = _UseOrthoToDeterminePosition(planePosition);
            }

            // In Idle the first corner is forgotten on every move, which clears a corner left
            // behind by Cancel.
            if (_state != RectangleToolStage.AwaitingSecondPoint)
            {
                _firstPoint = null;
            }

            // Any mouse move drops a typed second corner, so the preview goes back to following
            // the mouse.
            _secondPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            if (!HandledMouseEvent(false))
            {
                return;
            }

            SnapPoint(SnapMode.Default, planePosition);

            _ShowTooltipEditorVisibilityIfNotDynamicInput();

        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            // Snaps first and squares afterwards while Ctrl is held; with no first corner yet, the
            // square step returns the point unchanged.
            args.SnappedPoint = SnapPoint(SnapMode.Default, args.InputPoint);

            if (_ShouldSetCameraSideways())
            {
                args.SnappedPoint = _UseOrthoToDeterminePosition(args.SnappedPoint);
            }

            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            //Make sure the mouse is within the display area, and that the tool is in the correct state
            if (planePosition is object && HandledMouseEvent(false) && !Editor.IsCameraSetSideways())
            {
                // Same snap-then-square order as the dynamic-input snap and the mouse-up path, so
                // the preview and status bar show the corner a release would use.
                planePosition = _ShouldSetCameraSideways() ? _UseOrthoToDeterminePosition(SnapOverlayPoint(SnapMode.Default, planePosition)) : SnapOverlayPoint(SnapMode.Default, planePosition);

                Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

                if (_state == RectangleToolStage.AwaitingSecondPoint)
                {
                    // The preview's second corner is the typed point when one exists, else the
                    // snapped mouse position.
                    Point3D[] pts = WallPlatesHelper.GetRectangleCorners(_firstPoint, _secondPoint ?? planePosition, true);

                    WallPlatesHelper.RenderPlateOutlines(pts, EditorContext, HighlightMode.Preview, _slabType);
                    DrawRadius(_firstPoint, _secondPoint ?? planePosition);
                }

                // In Idle a typed point is still drawn as a marker until a mouse move clears it.
                if (_secondPoint is object && _state == RectangleToolStage.Idle)
                {
                    DrawPoint(_secondPoint);
                }
            }
        }

        protected override bool ConsumeMouseButton(MouseButtonEventArgs a)
        {
            // Marks the button event handled during the second stage, then leaves the result to
            // the base class; HandleMouseDown commits only when this returns false.
            a.Handled = _state == RectangleToolStage.AwaitingSecondPoint;
            return base.ConsumeMouseButton(a);
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);

            // Only the coordinate being edited is validated, X or Y according to CoordinateType; a
            // missing value produces no message.
            double? coordValue = args.CoordinateType == DynamicInputCoordinateType.CoordinateX ? args.CoordinateX : args.CoordinateY;

            if (!coordValue.HasValue)
            {
                return;
            }

            // The mode becomes RelativeRectangle when CommitPoint takes the first corner; before
            // that the common coordinate check applies.
            if (Editor.DynamicInput.Config.Mode == MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.DynamicInputMode.RelativeRectangle)
            {
                Services.Validators.PlateValidator.ValidateCoordinate(coordValue.Value, true, out string errorMessage);
                args.ErrorMessage = errorMessage;
            }
            else
            {
                Services.Validators.PlateValidator.ValidateCommonCoordinate(coordValue.Value, out string errorMessage);
                args.ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// Listen to all slab selection events.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void _OnSelectedSlabChanged(object sender, SlabTypeChangedEventArgs e)
        {
            _slabData = e.Slab;
            _slabType = e.SlabType;
        }

        private bool _EndPlate(Point3D point)
        {
            if (_state == RectangleToolStage.AwaitingSecondPoint)
            {
                var vertices = WallPlatesHelper.GetRectangleCorners(_firstPoint, point, false);
                var coreVertices = vertices.Select(x => Converter.ConvertI3D(x));

                // The shape keeps the first corner as its reference point plus absolute side
                // lengths; example: first (2,5), point (-1,1) gives width 3 and height 4,
                // whichever way the drag went.
                var shape = new ShapeModel(new PolygonData(coreVertices), Converter.ConvertI2D(_firstPoint), Math.Abs(_firstPoint.X - point.X), Math.Abs(_firstPoint.Y - point.Y));

                // The plate is added to the model before extents are validated, and only a passing
                // check updates the snapping cache and editor geometry; on failure the tool is
                // cancelled and still reports true.
                if (!Services.Editor.RunUndoableAction(() =>
                {
                    WallPlatesHelper.AddPlateShape(EditorContext.ProjectContext.Model, shape, _slabData, _slabType);

                    if (!Services.ExtentsValidation.Validate(true, true))
                    {
                        return false;
                    }
                    EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                    EditorContext.ModelContext.Geometry.AddShape(shape);
                    return true;
                }))
                {
                    Cancel();
                    return true;
                }
                // Success returns to Idle for the next rectangle and refreshes the renderer by
                // update, rebuild, then draw before resetting the model's geometry state;
                // _secondPoint is left as it is, so a typed corner shows as a marker until the
                // mouse moves.
                _state = RectangleToolStage.Idle;
                ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);

                //Redraw display
                Renderer.UpdateAll();
                Renderer.RebuildAll();
                Renderer.DrawAll();
                WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);

                return true;
            }
            else
            {
                return false;
            }
        }

        private void _ShowTooltipEditorVisibilityIfNotDynamicInput()
        {
            //Only show editor when Dynamic Input is not enabled
            if (!EditorContext.Settings.DynamicInput.Enabled)
            {
                // The last viewport is repainted only when dynamic input is off; with it on,
                // nothing is repainted here.
                Viewports.TryRepaintLastViewport();
            }
        }

        private bool _ValuesAreAcceptable(Point3D secondPoint)
        {
            // Both coordinates must differ by more than the snap tolerance, so a corner on the
            // first corner's row or column, which would give a zero-size side, is refused too.
            return IsBeyondTolerance(_firstPoint.X, secondPoint.X, EditorContext.Snapping.GetSnapTolerance()) && IsBeyondTolerance(_firstPoint.Y, secondPoint.Y, EditorContext.Snapping.GetSnapTolerance());
        }

        /// <summary>
        /// Moves the second corner onto a diagonal from the first, so the rectangle becomes a
        /// square whose side is the smaller of the two deltas; with Ctrl released or either point
        /// null, the point comes back unchanged.
        /// </summary>
        private Point3D _UseOrthoToDeterminePosition(Point3D secondPoint)
        {
            Point3D firstPoint = _firstPoint;

            if (_ShouldSetCameraSideways() && firstPoint != null && secondPoint != null)
            {
                double deltax = secondPoint.X - firstPoint.X, deltay = secondPoint.Y - firstPoint.Y, x = firstPoint.X, y = firstPoint.Y;

                // Larger X delta: first (0,0), second (10,4) gives x = 0 + 4 and y = 4, so (4,4).
                if (Math.Abs(deltax) > Math.Abs(deltay))
                {
                    x += Math.Sign(deltax) * Math.Abs(deltay);
                    y = secondPoint.Y;
                }
                else
                {
                    // Larger or equal Y delta: first (0,0), second (3,-7) gives y = 0 - 3 and x =
                    // 3, so (3,-3).
                    y += Math.Sign(deltay) * Math.Abs(deltax);
                    x = secondPoint.X;
                }

                // The caller's point object is changed in place and then returned.
                secondPoint.X = x;
                secondPoint.Y = y;

                return secondPoint;
            }

            return secondPoint;
        }

        private bool _ShouldSetCameraSideways()
        {
            // True while either Ctrl key is down; every squaring branch in this tool depends on
            // it.
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }
    }
}
