/*
 * Editor tool that takes a reference point and moves the selected nodes and linear objects onto
 * the line through it. Enabling starts dynamic input, and a snapped mouse click or a typed
 * coordinate reaches CommitPoint, which runs Align. Align edits the model inside one undoable
 * action, then refreshes geometry, selection, rendering and listeners. A successful alignment
 * cancels the tool's input.
 */
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model;
using SelectScopeViewModels;
using DataPoint = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point = System.Drawing.Point;

namespace Wall.Editor.MoveTool
{
    /// <summary>
    /// Aligns the selected nodes and stiffeners on the vertical (or, with Horizontal, the
    /// horizontal) line through a reference point picked in the editor.
    /// </summary>
    internal abstract class AlignmentToolBase : SelectionEditToolBase, IEditorTool, IChildWallEditorTool
    {
        /// <summary>
        /// Used after a successful alignment to bring the selection state in line with the changed
        /// model.
        /// </summary>
        private readonly SelectStateInvalidator selectionStateInvalidator;
        private bool isEnabled;

        protected AlignmentToolBase(ToolServices services, SelectStateInvalidator selectionStateInvalidator)
            : base(services)
        {
            this.selectionStateInvalidator = selectionStateInvalidator;
        }

        /// <summary>
        /// True aligns on a horizontal line (same Y), false on a vertical line (same X).
        /// </summary>
        protected bool Horizontal { get; set; }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                // Setting the same value again neither restarts nor hides the dynamic input.
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                if (isEnabled)
                {
                    // Turning the tool on prompts for the reference object through dynamic input.
                    StartDynamicInput(Strings.StringSelectReferenceObject, true, false, true);
                }
                else
                {
                    HideDynamicInput();
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            HideDynamicInput();
            // Also runs after each successful alignment, so the prompt closes and the context menu
            // is requested for this tool.
            Services.MessageBus.ShowContextMenu(this);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            // Skips the click when the base took the button or HandledMouseEvent(true) declines
            // it; otherwise the point is snapped with object snap before it is committed.
            if (TryHandleMouseButton(args) || !HandledMouseEvent(true))
            {
                return;
            }

            CommitPoint(GetPointUsedForMotion(SnapMode.AllWithObjectSnap, planePosition));
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Repaints on each move so the overlay's snap marker follows the cursor.
            Editor?.Invalidate();
        }

        public override void HandleDrawOverlay(devDept.Eyeshot.Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (HandledMouseEvent(false))
            {
                // Uses the same snap mode as the mouse down, so the marker shows the point a click
                // would commit.
                DrawSnapPoint(GetPointUsedForMotion(SnapMode.AllWithObjectSnap, planePosition));
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Typed coordinates are committed without snapping; Handled reports whether the
            // alignment succeeded.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override bool CommitPoint(Point3D point, bool fromCoordinateInput = false)
        {
            if (!base.CommitPoint(point, fromCoordinateInput) || !HandledMouseEvent(true))
            {
                return false;
            }

            // Only a successful alignment ends the input; a failed one leaves the tool waiting for
            // another point.
            AlignResult result = Align(point);
            if (result.Success)
            {
                Cancel();
            }

            return result.Success;
        }

        /// <summary>
        /// Moves every selected node, and every selected stiffener as a whole, onto the line
        /// through the reference point, in one undoable step.
        /// </summary>
        private AlignResult Align(Point3D reference)
        {
            var result = new AlignResult();
            // Taken as lists so the emptiness check and the loops use the same items.
            var nodes = Selection.Nodes.SelectedObjects.ToList();
            var linearObjects = Selection.LinearObjects.SelectedObjects.ToList();
            if (!nodes.Any() && !linearObjects.Any())
            {
                result.NoObjectToAlign = true;
                return result;
            }

            Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
            result.Success = Services.Editor.RunUndoableAction(() =>
            {
                foreach (var node in nodes)
                {
                    // Vertical case: a reference of (5, 2) moves node (1, 7) to (5, 7), so only
                    // one coordinate changes.
                    node.Location = Horizontal ? new DataPoint(node.Location.X, reference.Y) : new DataPoint(reference.X, node.Location.Y);
                }

                foreach (var linearObject in linearObjects)
                {
                    // A linear object is shifted by the offset of its start point, so only the
                    // start lands on the line. For example, start (1, 0), end (3, 4) and reference
                    // X 5 give dx 4, start (5, 0) and end (7, 4).
                    double dx = Horizontal ? 0 : reference.X - linearObject.StartPoint.X;
                    double dy = Horizontal ? reference.Y - linearObject.StartPoint.Y : 0;
                    linearObject.StartPoint = new DataPoint(linearObject.StartPoint.X + dx, linearObject.StartPoint.Y + dy);
                    linearObject.EndPoint = new DataPoint(linearObject.EndPoint.X + dx, linearObject.EndPoint.Y + dy);
                }

                // Failing extents validation returns false from the action, which makes Success
                // false and skips the refresh below.
                if (!Services.ExtentsValidation.Validate(true, true))
                {
                    return false;
                }

                // Rounding, the snapping cache rebuild and the editor reset all run inside the
                // undoable step.
                WallModelHelper.RoundAllCoordinates(Project);
                EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
                SelectToolHelper.ResetEditorState(EditorContext);
                return true;
            });
            result.EditError = !result.Success;
            if (!result.Success)
            {
                return result;
            }

            // After success, geometry state resets before the selection sync and render. The bus
            // is then told of the node move, the analytical model rebuild and the toolbar refresh.
            WallModelHelper.ResetGeometryState(Project.Model, Renderer);
            selectionStateInvalidator.SynchronizeSelection(EditorContext, false, true);
            ((ViewportRenderer)Renderer).RenderView(true, false, true);
            Services.MessageBus.OnEditorNodeMoved();
            Services.MessageBus.RebuildAnalyticalModel();
            Services.MessageBus.RefreshToolbar();
            return result;
        }
    }
}
