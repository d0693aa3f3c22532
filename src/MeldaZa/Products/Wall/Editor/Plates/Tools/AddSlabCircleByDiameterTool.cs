/*
 * Lets the user draw a circular slab by picking the two ends of its diameter, by clicks or typed
 * dynamic-input values. In Idle a committed point becomes the first diameter end and the tool
 * moves to AwaitingSecondPoint; the next accepted point goes to _EndSlab, which takes the midpoint
 * as centre and half the distance as radius, approximates the circle with a regular polygon and
 * adds it as a plate inside an undoable action. Mouse moves and typed coordinates only drive the
 * preview in HandleDrawOverlay. IsEnabled switches the tool between prompting for a start point
 * and cancelling, and the slab definition and type come from the message bus event subscribed in
 * the constructor.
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
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// AddSlabCircleByDiameterTool class.
    /// </summary>
    internal sealed class AddSlabCircleByDiameterTool : EditorToolBase, IEditorTool, IToggleableTool, IToolbarHost, IChildWallEditorTool
    {
        /// <summary>
        /// AwaitingSecondPoint means _diameterFirstPoint holds the first end and the next accepted
        /// point closes the diameter.
        /// </summary>
        private enum CircleToolStage
        {
            Idle,
            AwaitingSecondPoint
        }

        private Point3D _diameterFirstPoint;
        /// <summary>
        /// Typed second end from dynamic input; it overrides the mouse in the preview and is
        /// cleared by every mouse move and by a finished slab.
        /// </summary>
        private Point3D _diameterSecondPoint;
        /// <summary>
        /// Both stay at their defaults until the first SlabSelectionChanged event arrives; _EndSlab
        /// passes them unchanged to AddPlateShape.
        /// </summary>
        private PlateDefinitionModel _slabData;
        private ShapeType _slabType;
        private CircleToolStage _state;
        private bool _isEnabled;
        private bool _escapeWasPressed;
        private ToolWrapper _wrapper;
        private ToolbarControl _toolbar;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddSlabCircleByDiameterTool" /> class.
        /// </summary>
        /// <param name="services">WallApp services.</param>
        public AddSlabCircleByDiameterTool(ToolServices services)
            : base(services)
        {
            Services.MessageBus.SlabSelectionChanged += _OnSelectedSlabChanged;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tool is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                // Only a real change acts: turning on shows the start prompt and turning off runs
                // Cancel, while setting the same value again does nothing.
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    if (value)
                    {
                        ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
                    }
                    else
                    {
                        Cancel();
                    }
                }
            }
        }

        public ToolWrapper Wrapper
        {
            get
            {
                return _wrapper;
            }
            set
            {
                _wrapper = value;
            }
        }
        public ToolbarControl Toolbar
        {
            get
            {
                return _toolbar;
            }
            set
            {
                _toolbar = value;
            }
        }


        /// <summary>
        /// Cancels this tool.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            // Cancel keeps the first end, but the next committed point in Idle replaces it.
            _state = CircleToolStage.Idle;
            _diameterSecondPoint = null;
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            Editor.Invalidate();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            // Deactivation clears both ends and hides dynamic input, so reactivation starts with
            // no points.
            _state = CircleToolStage.Idle;
            _diameterFirstPoint = null;
            _diameterSecondPoint = null;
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
            _escapeWasPressed = args.Key == Key.Escape && _state == CircleToolStage.Idle;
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
            // Clicks and typed points both pass this gate; when it fails nothing changes and false
            // is returned.
            if (!HandledMouseEvent(true))
            {
                return false;
            }

            if (_state == CircleToolStage.Idle)
            {
                _diameterFirstPoint = point;
                _state = CircleToolStage.AwaitingSecondPoint;
                base.CommitPoint(point, force);
                ShowDynamicInput(Strings.StringSpecifySecondPoint, true, false, true);
                // In Relative mode the typed second point is an offset from the first end, which
                // HandleDynamicInputCoordinateValidation adds back before checking.
                Editor.DynamicInput.Config.Mode = DynamicInputMode.Relative;

                Editor.DynamicInput.HandleEditorMousePositionChanged(point);

                return true;
            }
            else
            {
                // Second stage: _EndSlab adds the plate, or cancels if the undoable action fails,
                // and returns true either way.
                return _EndSlab(point);
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);

            // Typed points are committed with force set to true; the commit result becomes
            // args.Handled.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            // The typed point becomes the preview's second end until the next mouse move.
            _diameterSecondPoint = args.Point;
            Editor.Invalidate();
            _ShowTooltipEditorVisibilityIfNotDynamicInput();
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);

            if (_state == CircleToolStage.AwaitingSecondPoint && args.FinalPoint is object)
            {
                // FinalPoint is added to the first end as an offset; example: first end (2,3) with
                // offset (0,0) gives (2,3), a zero diameter, which gets the invalid-geometry
                // message, while any other result returns without one.
                Point3D finalPoint = _diameterFirstPoint + args.FinalPoint;

                if (finalPoint != _diameterFirstPoint)
                {
                    return;
                }

                args.ErrorMessage = Strings.StringInvalidGeometry;
            }
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // Mouse down commits in either stage, so in the second stage it reaches _EndSlab
            // through CommitPoint whenever ConsumeMouseButton returns false.
            if (!ConsumeMouseButton(args) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = SnapPoint(SnapMode.Default, planePosition);

                // In the second stage a point not beyond snap tolerance of the first end is
                // ignored.
                if ((_state == CircleToolStage.AwaitingSecondPoint) && !_ValuesAreAcceptable(planePosition))
                {
                    return;
                }

                CommitPoint(planePosition);
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = SnapPoint(SnapMode.Default, planePosition);

                // The same check makes the release of the click that placed the first end return
                // early, because it lands within tolerance of that end.
                if ((_state == CircleToolStage.AwaitingSecondPoint) && !_ValuesAreAcceptable(planePosition))
                {
                    return;
                }

                // In Idle _EndSlab returns false and does nothing, so only a release in the second
                // stage can finish the slab.
                _EndSlab(planePosition);
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            // Every move drops a typed second end, so the preview goes back to the mouse.
            _diameterSecondPoint = null;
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
            // The point is only snapped; this tool applies no Ctrl constraint.
            args.SnappedPoint = SnapPoint(SnapMode.Default, args.InputPoint);

            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            //Make sure the mouse is within the display area, and that the tool is in the correct state
            if (planePosition == null || !HandledMouseEvent(false) || Editor.IsCameraSetSideways())
            {
                return;
            }

            planePosition = SnapOverlayPoint(SnapMode.Default, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            if (_state == CircleToolStage.AwaitingSecondPoint)
            {
                // The diameter runs from the first end to the typed point or the snapped mouse;
                // example: ends (0,0) and (6,8) give distance 10, radius 5 and centre (3,4).
                Point3D mousePosition = _diameterSecondPoint ?? planePosition;
                double radius = Math.Abs(_diameterFirstPoint.DistanceTo(mousePosition)) / 2;
                Point3D centerPoint = _diameterFirstPoint + ((mousePosition - _diameterFirstPoint) / 2);
                // The preview takes its vertex count from the editor's rendering setting, while
                // _EndSlab uses the solver's segment count, so the preview and the stored outline
                // can differ in vertex count.
                Point3D[] pts = EyeshotHelper.ConstructRegularPolygon(
                    centerPoint,
                    radius,
                    EditorContext.Settings.NumberOfPointInCircleRendering,
                    0,
                    useEqualArea: true).ToArray();

                WallPlatesHelper.RenderPlateOutlines(pts, EditorContext, HighlightMode.Preview, _slabType);
                DrawRadius(_diameterFirstPoint, _diameterSecondPoint ?? planePosition);
            }

            // In Idle a typed point stays drawn as a marker until the next mouse move.
            if (_diameterSecondPoint is object && _state == CircleToolStage.Idle)
            {
                DrawPoint(_diameterSecondPoint);
            }
        }

        protected override bool ConsumeMouseButton(MouseButtonEventArgs a)
        {
            // Marks the event handled during the second stage before the base class decides;
            // HandleMouseDown commits only when the result is false.
            a.Handled = _state == CircleToolStage.AwaitingSecondPoint;
            return base.ConsumeMouseButton(a);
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

        private bool _EndSlab(Point3D point)
        {
            if (_state == CircleToolStage.AwaitingSecondPoint)
            {
                // Same centre and radius derivation as the preview, from the first end and the
                // committed point.
                double radius = Math.Abs(_diameterFirstPoint.DistanceTo(point)) / 2;
                Point3D centerPoint = _diameterFirstPoint + ((point - _diameterFirstPoint) / 2);

                // Vertices use the solver's segment count and are converted to the model's point
                // type for the polygon.
                var pts = EyeshotHelper
                    .ConstructRegularPolygon(
                        centerPoint,
                        radius,
                        Project.Model.SolverOptions.NumberOfSegmentsInCircle,
                        0,
                        useEqualArea: true)
                    .Select(p => Converter.ConvertI3D(p)).ToList();

                // The stored shape keeps the centre and radius alongside the polygon.
                var shape = new ShapeModel(new PolygonData(pts), Converter.ConvertI2D(centerPoint), radius);

                // The plate is added before the extents check, and only a passing check updates
                // the snapping cache and editor geometry; a failing check cancels the tool, which
                // keeps the first end, and still returns true.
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
                // Success returns to Idle, clears the typed second end so no marker is left, and
                // refreshes the renderer by update, rebuild, then draw before resetting the
                // model's geometry state.
                _state = CircleToolStage.Idle;
                ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
                _diameterSecondPoint = null;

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
                // The last viewport is repainted only when dynamic input is off.
                Viewports.TryRepaintLastViewport();
            }
        }

        private bool _ValuesAreAcceptable(Point3D secondPoint)
        {
            // Distance is checked on the two points together with the current snap tolerance, not
            // per axis as for rectangles; callers reach this only in the second stage, when
            // _diameterFirstPoint is set.
            return IsBeyondTolerance(_diameterFirstPoint, secondPoint, EditorContext.Snapping.GetSnapTolerance());
        }
    }
}
