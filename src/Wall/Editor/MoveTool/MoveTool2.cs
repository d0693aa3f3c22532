/*
 * Implements a two-stage point tool over the current selection. The first committed point becomes
 * the base, and a second point from a click, a mouse release or typed dynamic input becomes the
 * target. The selected nodes, linear objects and slabs are then copied by the displacement between
 * the two points inside an undoable action, after which renderers redraw and the load editors are
 * synchronized. Every incoming point is snapped with the same snap modes relative to the base
 * point. The stage, base point and last typed point are shared across handlers, and Reset returns
 * them to the base stage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model.Entities;

namespace Wall.Editor.MoveTool
{
    internal sealed class MoveTool2 : SelectionEditToolBase, EditorContracts.IEditorTool, IChildWallEditorTool, ModelCopyTool
    {
        /// <summary>
        /// Snap mode flags passed to every GetPointUsedForMotion call in this class.
        /// </summary>
        private const App.Diagrams.SnapMode MoveSnapModes = (App.Diagrams.SnapMode)7419;

        private readonly SelectScopeViewModels.SelectStateInvalidator selectStateInvalidator;
        private readonly EditorSupport.ILayerVisibility layerVisibility;
        private readonly EditorSupport.EditorService editorService;
        private bool isEnabled;
        /// <summary>
        /// Null until the first point is committed, and again after each Reset.
        /// </summary>
        private devDept.Geometry.Point3D basePoint;
        /// <summary>
        /// Last point from dynamic input; mouse movement clears it so the overlay falls back to the
        /// mouse position.
        /// </summary>
        private devDept.Geometry.Point3D dynamicInputPoint;
        private MoveStage stage;

        public MoveTool2(EditorContracts.ToolServices toolServices, SelectScopeViewModels.SelectStateInvalidator selectStateInvalidator, EditorSupport.ILayerVisibility layerVisibility, EditorSupport.EditorService editorService) : base(toolServices)
        {
            this.selectStateInvalidator = selectStateInvalidator;
            this.layerVisibility = layerVisibility;
            this.editorService = editorService;
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                // Acts only on a real change: enabling prompts for the base point, while disabling
                // resets without showing the context menu and hides dynamic input.
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    if (this.isEnabled)
                    {
                        Services.GuiController.SetApplicationTitle(Strings.StringMoveToolSpecifyStartPoint);
                        this.StartDynamicInput(Strings.StringSpecifyBasePoint, value, false, true);
                        return;
                    }
                    this.Reset(false);
                    this.HideDynamicInput();
                }
            }
        }

        public bool CopyObjects(devDept.Geometry.Point3D origin, devDept.Geometry.Point3D target, List<NodeModel> nodes, List<LinearObjectModel> linearObjects, List<ShapeModel> slabs, bool fromDynamicInput)
        {
            // CopyState carries the arguments so the undoable action can be a parameterless
            // Func<bool>.
            CopyState state = new CopyState();
            state.tool = this;
            state.nodes = nodes;
            state.linearObjects = linearObjects;
            state.slabs = slabs;
            // The target is snapped relative to the stored basePoint, not to the origin argument;
            // TryFinishMove passes basePoint as origin, so the two agree there.
            target = this.GetPointUsedForMotion(MoveSnapModes, target, this.basePoint);
            // A move that does not clear the tolerance returns false before any edit is committed
            // or the model is touched.
            if (!this.IsMoveValid(origin, target, fromDynamicInput))
            {
                return false;
            }
            Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
            // The displacement is target minus origin, converted to a 2D point; for origin (1,2,0)
            // and target (4,6,0), the difference (3,4,0) is what gets converted.
            state.displacement = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertI2D(target - origin);
            // If the copy or the extents check inside TryCopy fails, the method returns false and
            // no redraw or notification happens.
            if (!this.editorService.RunUndoableAction(new System.Func<bool>(state.TryCopy)))
            {
                return false;
            }
            // All redraws and message bus notifications run in one render scope, with selection
            // synchronization first.
            using (((CustomEntities.ViewportRenderer)this.Renderer).BeginRenderScope())
            {
                this.selectStateInvalidator.SynchronizeSelection(this.EditorContext, false, true);
                this.Services.MessageBus.OnEditorNodeMoved();
                this.Services.MessageBus.RebuildAnalyticalModel();
                this.Renderer.NodesRenderer.Render();
                this.Renderer.StiffenersRenderer.Render();
                this.Renderer.UpdateAll();
                ((CustomEntities.ViewportRenderer)this.Renderer).RenderExtruded(CustomEntities.RenderMode.Default);
                this.ActiveViewport.Renderer.SlabsRenderer.Render();
                this.ActiveViewport.Renderer.StiffenersRenderer.Refresh();
                this.ActiveViewport.Renderer.InvalidateEditor();
                this.Services.MessageBus.OnEditorNodesSelectionChanged();
                this.Services.MessageBus.InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs.Default);
                this.Services.MessageBus.RefreshToolbar();
            }
            return true;
        }

        public override void Cancel()
        {
            base.Cancel();
            // The context menu is shown only when cancelling in the base stage; cancelling in the
            // target stage just returns to the base stage.
            bool notifyCancelled = this.stage == MoveStage.SpecifyBase;
            this.Reset(notifyCancelled);
        }

        public override bool CommitPoint(devDept.Geometry.Point3D point, bool fromDynamicInput = false)
        {
            // Points are ignored, returning false with no state change, unless the mouse event is
            // handled and something is selected.
            if (this.HandledMouseEvent(true) && this.HasSelection())
            {
                if (this.stage == MoveStage.SpecifyBase)
                {
                    // The base is stored as received; mouse input is snapped by HandleMouseDown
                    // before it reaches here.
                    this.basePoint = point;
                    this.stage = MoveStage.SpecifyTarget;
                    Services.GuiController.SetApplicationTitle(Strings.StringMoveToolSpecifyEndPoint);
                    base.CommitPoint(point, fromDynamicInput);
                    // After the base is set, dynamic input switches to a relative translation
                    // prompt.
                    this.StartRelativeDynamicInput(Strings.StringSpecifyTranslation, true, false, true);
                    this.Editor.DynamicInput.HandleEditorMousePositionChanged(point);
                    return true;
                }
                else
                {
                    return this.TryFinishMove(point, fromDynamicInput);
                }
            }
            return false;
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // The coordinate counts as handled exactly when CommitPoint accepts it.
            args.Handled = this.CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Typed coordinates make dynamic input follow the insertion point; HandleMouseMove
            // turns this off again.
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            this.dynamicInputPoint = args.Point;
            ((devDept.Eyeshot.Workspace)this.Editor).Invalidate();
            this.RequestRedraw();
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, devDept.Geometry.Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            // Buttons the base class handles stop here; the override below marks every button
            // event handled either way.
            if (this.TryHandleMouseButton(args))
            {
                return;
            }
            // During the base stage basePoint is null, so the point is snapped with a null base.
            planePosition = this.GetPointUsedForMotion(MoveSnapModes, planePosition, this.basePoint);
            this.CommitPoint(planePosition);
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, devDept.Geometry.Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            // Releasing the mouse also tries to finish. A click sets the base on press, then the
            // release near that point fails the tolerance check and the tool waits for a second
            // click. A drag beyond the tolerance completes on release when the layer checks pass.
            if (this.HandledMouseEvent(true) && this.HasSelection())
            {
                planePosition = this.GetPointUsedForMotion(MoveSnapModes, planePosition, this.basePoint);
                this.TryFinishMove(planePosition);
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, devDept.Geometry.Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            this.dynamicInputPoint = null;
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            if (!this.HandledMouseEvent(false))
            {
                return;
            }
            // The snapped point is discarded here; the overlay snaps the mouse position again when
            // it draws.
            this.GetPointUsedForMotion(MoveSnapModes, planePosition, this.basePoint);
            this.RequestRedraw();
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            // Typed input is snapped the same way as mouse input, relative to the base point.
            args.SnappedPoint = this.GetPointUsedForMotion(MoveSnapModes, args.InputPoint, this.basePoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, System.Drawing.Point screenPosition, devDept.Geometry.Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            planePosition = this.GetPointUsedForMotion(MoveSnapModes, planePosition, this.basePoint);
            this.Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
            // In the target stage the preview draws the selection markers shifted by the offset
            // and a dashed line from the base, using the typed point when one exists.
            if (this.stage == MoveStage.SpecifyTarget)
            {
                devDept.Geometry.Point3D offset = (this.dynamicInputPoint ?? planePosition) - this.basePoint;
                MeldaZa.Products.Wall.Editor.Select.MatsModelDisplayHelper.DrawSelectionMarkers(this.EditorContext, offset);
                this.DrawDashLine(this.basePoint, this.dynamicInputPoint ?? planePosition);
            }
            // In the base stage only a typed point gets a snap marker.
            if (this.dynamicInputPoint != null && this.stage == MoveStage.SpecifyBase)
            {
                this.DrawSnapPoint(this.dynamicInputPoint);
            }
        }

        protected override bool TryHandleMouseButton(MouseButtonEventArgs args)
        {
            bool result = base.TryHandleMouseButton(args);
            // Every mouse button event is marked handled, whatever the base class returned.
            args.Handled = true;
            return result;
        }

        private void Reset(bool notifyCancelled)
        {
            // Reset restarts the base point prompt and clears both points; the final Invalidate
            // removes any preview.
            this.stage = MoveStage.SpecifyBase;
            this.dynamicInputPoint = null;
            this.basePoint = null;
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            this.StartDynamicInput(Strings.StringSpecifyBasePoint, true, false, true);
            this.ResetDynamicInput();
            if (notifyCancelled)
            {
                this.Services.MessageBus.ShowContextMenu(this);
            }
            ((devDept.Eyeshot.Workspace)this.Editor).Invalidate();
        }

        private void RequestRedraw()
        {
            ((CustomEntities.ViewportRenderer)this.Renderer).InvalidateEditor();
        }

        private bool IsMoveValid(devDept.Geometry.Point3D origin, devDept.Geometry.Point3D target, bool fromDynamicInput)
        {
            // Typed coordinates use a zero tolerance, while mouse points must move beyond the
            // editor's snap tolerance.
            double snappingTolerance = fromDynamicInput ? 0d : this.EditorContext.Snapping.GetSnapTolerance();
            if (!IsBeyondTolerance(origin, target, snappingTolerance))
            {
                return false;
            }
            return true;
        }

        private bool TryFinishMove(devDept.Geometry.Point3D target, bool fromDynamicInput = false)
        {
            if (this.stage != MoveStage.SpecifyTarget)
            {
                return false;
            }
            // Nodes are counted once each via Distinct; linear objects are counted as they stand.
            int numberOfUniqueSelectedNodes = this.EditorContext.Selection.Nodes.SelectedObjects.Distinct<NodeModel>().Count<NodeModel>();
            int numberOfSelectedLinearObjects = this.EditorContext.Selection.LinearObjects.SelectedObjects.Count;
            // Both layer visibility checks, given these counts, must return true; otherwise the
            // tool resets and reports the point unhandled.
            if (this.layerVisibility.IsLayerVisible(numberOfUniqueSelectedNodes) && this.layerVisibility.IsLayerLocked(numberOfSelectedLinearObjects))
            {
                if (!CopyObjects(this.basePoint, target, this.EditorContext.Selection.Nodes.SelectedObjects.ToList<NodeModel>(), this.EditorContext.Selection.LinearObjects.SelectedObjects.ToList<LinearObjectModel>(), this.EditorContext.Selection.Slabs.SelectedObjects.ToList<ShapeModel>(), fromDynamicInput))
                {
                    // On a failed copy the stage stays at target; typed input reports handled,
                    // while a mouse point reports unhandled.
                    return fromDynamicInput;
                }
                // A successful copy returns to the base stage and clears the title before Reset,
                // which shows no context menu.
                this.stage = MoveStage.SpecifyBase;
                Services.GuiController.SetApplicationTitle(string.Empty);
                this.Reset(false);
                return true;
            }
            this.Reset(false);
            return false;
        }

        private bool HasSelection()
        {
            SelectionManager selection = this.EditorContext.Selection;
            // Any selected slab, node or linear object counts.
            return selection.Slabs.Any || selection.Nodes.Any || selection.LinearObjects.Any;
        }

        private sealed class CopyState
        {
            public MoveTool2 tool;
            public List<NodeModel> nodes;
            public List<LinearObjectModel> linearObjects;
            public List<ShapeModel> slabs;
            public MeldaZa.CoreAssets.Infrastructure.Data.Point displacement;

            public CopyState()
            {
            }

            internal bool TryCopy()
            {
                // The && skips extents validation when the copy itself fails; the action succeeds
                // only if both pass.
                return CopyObjectsHelper.CopyObjects(this.tool.EditorContext, this.nodes, this.linearObjects, this.slabs, this.displacement) && this.tool.Services.ExtentsValidation.Validate(true, true);
            }
        }

        private enum MoveStage
        {
            SpecifyBase,
            SpecifyTarget
        }
    }
}
