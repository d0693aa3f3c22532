/*
 * Lets the user split the selected slabs with a two-click line. The first committed point, from a
 * mouse click or typed dynamic input, becomes the line start and moves the tool from Idle to
 * AwaitingEnd. The next distinct point becomes the end and triggers TrySplit. Mouse moves and
 * typed coordinates keep _definingEnd and a dashed preview following the cursor, snapped to end
 * points. TrySplit splits every selected slab the segment lies inside, within one undoable action,
 * and FinishSplitting replaces each split slab with its pieces. Clear returns the tool to Idle
 * after a split, cancel, deactivation or loss of the slab selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using devDept.Graphics;
using Helpers;
using EditorContracts;
using Palettes;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model.Entities;
using Wall.Editor.MoveTool;

namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
    internal sealed class SplitSlabsTool : SelectionEditToolBase, IEditorTool, IChildWallEditorTool, LineTool
    {
        /// <summary>
        /// Used after a split to resynchronize the selection state with the editor context.
        /// </summary>
        private readonly SelectStateInvalidator _selectionStateInvalidator;
        private bool _isEnabled;
        /// <summary>
        /// _definingStart and _definingEnd hold the split line in plane coordinates. Both are null
        /// after Clear and are set from the first committed point; after that, _definingEnd tracks
        /// the cursor until the second commit.
        /// </summary>
        private Point3D _definingStart;
        private Point3D _definingEnd;
        private SplitStep _state;
        /// <summary>
        /// True when the last left-button press committed a point, in which case HandleMouseUp
        /// commits nothing, so one click is not applied twice. Early returns in HandleMouseDown
        /// leave it unchanged.
        /// </summary>
        private bool _mouseDownSet;

        public SplitSlabsTool(ToolServices services, SelectStateInvalidator selectStateInvalidator)
        : base(services)
        {
            _selectionStateInvalidator = selectStateInvalidator;
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Acts only on a real change. Enabling prompts for the line start through dynamic
                // input; disabling resets to Idle and hides the input.
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    if (_isEnabled)
                    {
                        StartDynamicInput(MeldaZa.CoreAssets.Localizer.Strings.StringSpecifySplitLineStart, value, false, true);
                        return;
                    }
                    
                    Clear(shouldCleanup: false);
                    HideDynamicInput();
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            // Cancelling with no line in progress also hides dynamic input and shows the context
            // menu. Cancelling after the start was set only drops the half-drawn line and keeps
            // prompting for a new start.
            var wasIdle = _state == SplitStep.Idle;

            Clear(wasIdle);
        }

        public override void OnDeactivated()
        {
            Clear(shouldCleanup: false);
            base.OnDeactivated();
        }

        public override void HandleDynamicInputCoordinateCommited(
             DynamicInputCoordinateEventArgs args)
        {
            // Typed coordinates commit with validation skipped, and the base handler sees the
            // event only when this tool accepted the point.
            args.Handled = CommitPoint(args.Point, true);
            if (args.Handled)
                base.HandleDynamicInputCoordinateCommited(args);
        }

        public override void HandleDynamicInputCoordinateChange(
            DynamicInputCoordinateEventArgs args)
        {
            // Typed input drives the insertion point here, whereas HandleMouseMove turns following
            // off so the cursor drives it.
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            Editor.Invalidate();
            UpdateLine(args.Point);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // A press ends here when TryHandleMouseButton reports it, when this tool does not take
            // the mouse event, or when it is not the left button.
            if (TryHandleMouseButton(args) || !HandledMouseEvent(true) || args.ChangedButton != MouseButton.Left)
                return;

            planePosition = GetPointUsedForMotion(SnapMode.EndPoint, planePosition);
            // ShouldSnap is true only when the point lies beyond snap tolerance of the start, so a
            // second click landing near the start is ignored instead of making a very short split
            // line.
            if (_state == SplitStep.AwaitingEnd && !ShouldSnap(planePosition))
                return;
            
            var pointProcessed = CommitPoint(planePosition);
            _mouseDownSet = pointProcessed;
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            var slabsSelected = EditorContext.Selection.Slabs.SelectedObjects;

            // The release commits only when the matching press did not, for example after a press
            // that CommitPoint rejected. With no slab selected, nothing happens.
            if (!HandledMouseEvent(true) || slabsSelected.Count < 1 || args.ChangedButton != MouseButton.Left
                || _mouseDownSet)
                return;

            planePosition = GetPointUsedForMotion(SnapMode.EndPoint, planePosition);

            if (_state == SplitStep.AwaitingEnd && !ShouldSnap(planePosition))
                return;

            CommitPoint(planePosition);
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            if (!HandledMouseEvent(false) || !EditorContext.Selection.Slabs.SelectedObjects.Any())
            {
                // Losing mouse handling or the slab selection aborts any line in progress, hides
                // dynamic input and shows the context menu.
                Clear(shouldCleanup: true);
                return;
            }

            planePosition = GetPointUsedForMotion(SnapMode.EndPoint, planePosition);

            Editor.Invalidate();
            UpdateLine(planePosition);
        }
        
        /// <summary>
        /// Handles the dynamic input coordinate snap requested.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void HandleDynamicInputCoordinateSnapRequested(
             DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = GetPointUsedForMotion(SnapMode.EndPoint, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        /// <summary>
        /// Handles the draw overlay.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="screenPosition">The screen position.</param>
        /// <param name="planePosition">The plane position.</param>
        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            planePosition = GetPointUsedForMotion(SnapMode.EndPoint, planePosition);

            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
            
            // The dashed preview runs from the stored start to the snapped cursor position of this
            // frame.
            if(_state == SplitStep.AwaitingEnd && EditorContext.Selection.Slabs.SelectedObjects.Count > 0)
                DrawDashLine(_definingStart, planePosition);
        }

        /// <summary>
        /// Returns false and changes nothing when this tool does not take the mouse event or no
        /// slab is selected.
        /// </summary>
        public override bool CommitPoint(Point3D point, bool skipValidation = false)
        {
            var selectedShapes = EditorContext.Selection.Slabs.SelectedObjects;

            if (HandledMouseEvent(true)
                 && selectedShapes.Count >= 1)
            {
                // For the first point, start and end are separate copies of it, so later updates
                // to _definingEnd leave the start in place.
                if (_state == SplitStep.Idle)
                {
                    _definingStart = new Point3D(point.X, point.Y, point.Z);
                    _definingEnd = new Point3D(point.X, point.Y, point.Z);
                    _state = SplitStep.AwaitingEnd;
                    Services.GuiController.SetApplicationTitle(MeldaZa.CoreAssets.Localizer.Strings.StringMoveToolSpecifyEndPoint);

                    base.CommitPoint(point, skipValidation);
                    StartDynamicInput(MeldaZa.CoreAssets.Localizer.Strings.StringSpecifySplitLineEnd, true, false, true);
                    Editor.DynamicInput.HandleEditorMousePositionChanged(point);

                    return true;
                }

                _definingEnd = point;

                // A zero-length line is rejected and the tool stays in AwaitingEnd.
                if (_definingStart == _definingEnd)
                    return false;

                // Pending edits elsewhere in the application are finished before the model is
                // changed.
                Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();

                // Only X and Y are kept; the split runs in the plane.
                var splitLineStart = new Point(_definingStart.X, _definingStart.Y);
                var splitLineEnd = new Point(_definingEnd.X, _definingEnd.Y);

                // When TrySplit returns false because no selected slab contains the segment, the
                // state is left as is, so the user can pick another end point.
                if (TrySplit(splitLineStart, splitLineEnd))
                {
                    base.CommitPoint(point, skipValidation);
                    Clear(shouldCleanup: false);

                    Services.MessageBus.RefreshToolbar();
                    return true;
                }

            }
            return false;
        }

        protected override bool TryHandleMouseButton(MouseButtonEventArgs args)
        {
            var canceledClickRight = base.TryHandleMouseButton(args);
            // The event is always marked handled, whatever the base returned; the base result
            // alone decides the return value.
            args.Handled = true;

            return canceledClickRight; 
        }
        
        private void Clear(bool shouldCleanup)
        {
            _state = SplitStep.Idle;
            _definingStart = null;
            _definingEnd = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;

            // While the tool is still enabled, the prompt restarts at the line start so the next
            // click begins a new line.
            if (IsEnabled)
                StartDynamicInput(MeldaZa.CoreAssets.Localizer.Strings.StringSpecifySplitLineStart, true, false, true);

            ResetDynamicInput();
            if (shouldCleanup)
            {
                HideDynamicInput();
                Services.MessageBus.ShowContextMenu(this);
            }

            Editor.Invalidate();
        }
        
        private bool ShouldSnap(Point3D position)
        {
            return IsBeyondTolerance(_definingStart, position, EditorContext.Snapping.GetSnapTolerance());
        }

        private void UpdateLine(Point3D point)
        {
            if (_state == SplitStep.AwaitingEnd)
            {
                _definingEnd = point;
                ((ViewportRenderer)Renderer).InvalidateEditor();
            }
        }
        
        private void FinishSplitting(ShapeModel original, IList<ShapeModel> splittedSlabs)
        {
            // Pieces take the original's assignments before plates are added, because
            // AddPlateShape reads PlateDefinition and PlateType from them.
            splittedSlabs.ForEach(s => s.Assignments.CopyFrom(original.Assignments));
            splittedSlabs.ForEach(s => WallPlatesHelper.AddPlateShape(Project.Model, s, s.Assignments.PlateDefinition, s.Assignments.PlateType));
            RemoveFromModel(EditorContext, new List<ShapeModel> { original });

            var order = original.Assignments.Order;

            // Example: original Order 3 split into 3 pieces. Every other shape with Order 3 or
            // more moves up by 2 (a shape at 4 becomes 6), and the pieces take 3, 4 and 5. The
            // query runs in the next line, before the pieces get new orders, and Except keeps the
            // pieces out of the shift.
            var otherShapes = Project.Model.Shapes.Except(splittedSlabs).Where(s => s.Assignments.Order >= order);

            otherShapes.ForEach(s => s.Assignments.Order += splittedSlabs.Count - 1);
            splittedSlabs.ForEachIndexed((s, i) => s.Assignments.Order = order + i);

            EditorContext.Selection.Slabs.Select(original, true);
            EditorContext.Selection.Slabs.Select(splittedSlabs.ToList(), true);
        }

        private bool TrySplit(Point splitLineStart, Point splitLineEnd)
        {
            var selectedSlabs = EditorContext.Selection.Slabs.SelectedObjects.ToList();
            // Only slabs that the segment lies inside, by IsSegmentInsideShape, are candidates; if
            // none qualify, the method returns false without touching the model.
            var elegibleSlabs = selectedSlabs.Where(s => WallPlatesHelper.IsSegmentInsideShape(s, splitLineStart, splitLineEnd)).ToList();

            if (!elegibleSlabs.Any())
                return false;

            Services.Editor.RunUndoableAction(() =>
            {
                var somethingWasDone = false;

                var ntsHelper = new NtsGeometryHelper();
                foreach (var slab in elegibleSlabs)
                {
                    var result = ntsHelper.Split(slab, new Point(splitLineStart.X, splitLineStart.Y),
                        new Point(splitLineEnd.X, splitLineEnd.Y));
                    // A null result or a single shape means the line did not divide this slab, so
                    // it is left untouched.
                    if (result == null || result.Shapes.Count <= 1) continue;

                    FinishSplitting(slab, result.Shapes.Select(s => new ShapeModel(s.Polygons)).ToList());

                    somethingWasDone = true;
                }

                // Geometry, snapping cache and editor state are rebuilt once, after all slabs are
                // processed, inside the same undoable action.
                EditorContext.ModelContext.Geometry.RebuildGeometries(); 
                EditorContext.SnappingCache.UpdateFromModelArgs(Project); 
                SelectToolHelper.ResetEditorState(EditorContext);
                return somethingWasDone;
            });
            // Afterwards the selection is cleared and resynchronized, and the slab and extruded
            // views are re-rendered so the pieces appear.
            Selection.TryClearSelection();
            Services.MessageBus.RefreshToolbar();
            _selectionStateInvalidator.SynchronizeSelection(EditorContext, false, true);
            Renderer.SlabsRenderer.Render();
            Renderer.UpdateAll();
            ((ViewportRenderer)Renderer).RenderExtruded(RenderMode.Forced);
            // Leaves the tool in Idle. The method returns true once any slab was eligible,
            // whatever the undoable action reported.
            Clear(shouldCleanup: false);

            return true;
        }
        
        private void RemoveFromModel(EditorContext2 editor, List<ShapeModel> shapes)
        {
            ListExtensions.RemoveMatching(editor.ProjectContext.Model.Shapes, shapes);
        }
        
        /// <summary>
        /// Idle waits for the line start; AwaitingEnd has a start and follows the cursor for the
        /// end.
        /// </summary>
        private enum SplitStep
        {
            Idle = 0,
            AwaitingEnd = 1
        }
    }
}
