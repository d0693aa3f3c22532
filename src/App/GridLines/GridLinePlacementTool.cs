/*
 * Places grid lines one at a time, either vertical or horizontal. Each line goes at a snapped and
 * rounded cursor coordinate on left click, or at a coordinate committed through dynamic input.
 * Mouse moves snap the cursor and update the status bar. The overlay pass draws a preview line
 * spanning the grid box joined with the model bounds. While dynamic input is being edited,
 * drawPoint holds the typed point so the preview follows it instead of the cursor. Every add is
 * checked for duplicates and the per-direction limit, takes the next free label, and runs as one
 * undoable action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CursorTools;
using devDept.Eyeshot;
using devDept.Geometry;
using GeometryCalculations;
using EditorContracts;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using Point = System.Drawing.Point;

namespace App.GridLines
{
    internal sealed class GridLinePlacementTool : EditorToolBase, IEditorTool, IGridLineTool
    {
        /// <summary>
        /// True means each new line runs along X at a fixed Y, so Y is the stored coordinate; false
        /// means a fixed X.
        /// </summary>
        private bool horizontal;
        /// <summary>
        /// Point typed in dynamic input, or null when the cursor drives the preview; cleared on
        /// mouse move, cancel and deactivation.
        /// </summary>
        private Point3D drawPoint;
        /// <summary>
        /// Supplies GridLinesPerDirection, the cap checked in ValidateNewGridLine.
        /// </summary>
        private readonly IWallLimits wallLimits;

        public GridLinePlacementTool(ToolServices services, IWallLimits wallLimits) : base(services)
        {
            this.wallLimits = wallLimits;
        }

        public bool Horizontal
        {
            get { return horizontal; }
            set
            {
                // The dynamic input fields are only reconfigured on a real change, so repeated
                // sets with the same direction do nothing.
                if (horizontal != value)
                {
                    horizontal = value;
                    UpdateDynamicInput();
                }
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            // Any mouse move drops a typed point, handing the preview back to the cursor.
            drawPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            // Over visual objects the move stops here: no repaint, snapping, status update or base
            // handling.
            if (Editor.IsMouseWithinVisualObjects())
            {
                return;
            }

            Editor.PaintBackBufferAndSwapBuffers();
            
            // The snapped position is what the status bar shows and what the base handler
            // receives.
            planePosition = SnapPoint(SnapMode.GridLinePlacement, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            base.HandleMouseMove(args, screenPosition, planePosition);
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            // No preview is drawn without a plane position or when HandledMouseEvent(false)
            // returns false.
            if (planePosition == null || !HandledMouseEvent(false))
            {
                return;
            }

            planePosition = SnapOverlayPoint(SnapMode.GridLinePlacement, planePosition);

            // A typed point wins over the snapped cursor, and only a typed point also gets a
            // marker.
            DrawPreview(drawPoint ?? planePosition);
            if (drawPoint != null)
                DrawPoint(drawPoint);
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            // The base handler has already run; a right click then cancels and is marked handled.
            if (args.ChangedButton == MouseButton.Right)
            {
                args.Handled = true;
                Cancel();
                return;
            }

            if (args.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Same over-visual-objects guard as on mouse move, plus HandledMouseEvent(true).
            if (!Editor.IsMouseWithinVisualObjects() && HandledMouseEvent(true))
            {
                planePosition = SnapPoint(SnapMode.GridLinePlacement, planePosition);

                // Only one coordinate matters; e.g. a vertical tool with snapped point (3.2, 7.5)
                // stores 3.2.
                var value = Horizontal ? planePosition.Y : planePosition.X;
                // Rounding happens before AddGridLine, so the duplicate check compares the rounded
                // value.
                value = NtsGeometryHelper.RoundCoordinate(value);
                AddGridLine(value);
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            // Cancelling also shows the context menu for this tool.
            Services.MessageBus.ShowContextMenu(this);
            drawPoint = null;
            Viewports.Renderer.Grid.RefreshGrid();
        }

        public override void OnActivated()
        {
            base.OnActivated();
            ShowDynamicInput(Strings.StringSpecifyInsertionPoint, true, false, true);
            // Applies the current direction to the dynamic input fields after they are shown.
            UpdateDynamicInput();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            drawPoint = null;
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            // An empty prompt with the second flag false takes the dynamic input prompt down.
            ShowDynamicInput(string.Empty, false, false, true);
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Unlike the click path, the committed coordinate is used as given, without snapping
            // or rounding.
            AddGridLine(Horizontal ? args.Point.Y : args.Point.X);
            args.Handled = true;
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Set before the base call so dynamic input follows the insertion point while the
            // value is edited.
            Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);
            drawPoint = args.Point;
            // Invalidate makes the overlay redraw at the new typed point.
            Editor.Invalidate();
        }

        private void UpdateDynamicInput()
        {
            // Only the field for the stored coordinate is editable: X for vertical lines, Y for
            // horizontal ones.
            Editor.DynamicInput.Config.XValue.Enabled = !Horizontal;
            Editor.DynamicInput.Config.YValue.Enabled = Horizontal;
        }

        private void DrawPreview(Point3D position)
        {
            // SmartGridBox is preferred over VirtualGridBox; the union with the model bounds lets
            // the preview span both.
            var grids = Renderer.Grid.SmartGridBox ?? Renderer.Grid.VirtualGridBox;
            grids = grids.GetUnionBoundingBox(Project.Model.BoundingBox.ToBoundingBoxData());

            // E.g. horizontal at Y=5 with a box X range of -10..40 draws from (-10,5) to (40,5).
            var note1 = Horizontal ? new Point3D(grids.MinX, position.Y) : new Point3D(position.X, grids.MinY);
            var note2 = Horizontal ? new Point3D(grids.MaxX, position.Y) : new Point3D(position.X, grids.MaxY);

            Editor.renderContext.SetColorWireframe(DrawingConstants.GridLinePreviewColor, false);
            Editor.renderContext.SetLineSizeExt(DrawingConstants.GridLinePreviewLineWidth);
            Editor.renderContext.DrawLine(Editor.WorldToScreen(note1), Editor.WorldToScreen(note2));
        }

        private void AddGridLine(double value)
        {
            // Only lines of the current direction take part in the duplicate check and labelling.
            var grids = Project.Model.GridLines.Where(p => p.IsHorizontal == Horizontal).ToList();

            // A rejected value returns silently, with no message and no redraw.
            if (!ValidateNewGridLine(value, grids))
                return;

            var ordersAndTypes = EditorContext.ProjectContext.Model.ModelInfo;
            var labelOrderAndType = Horizontal ? ordersAndTypes.HorizontalLabelOrderAndType : ordersAndTypes.VerticalLabelOrderAndType;

            var existingLabels = WallGridHelper.GetLabels(grids);
            // The label comes from the same-direction labels and the order and type rules in
            // ModelInfo for that direction.
            var label = AssignmentsHelper.GetNextAvailableLabel(existingLabels, labelOrderAndType);

            // The add, the reorder and the snapping cache refresh form one undo step, and
            // reordering must follow the add.
            Services.Editor.RunUndoableAction(() =>
            {
                WallModelHelper.AddGridLine(Project.Model, new GridLineModel(value, 0, Horizontal, label), true);
                WallGridHelper.UpdateGridLineOrder(Project.Model, Horizontal);
                EditorContext.Snapping.Cache.UpdateFromModelArgs(Project);
            });

            // Redrawing happens outside the undoable action.
            Renderer.DrawAll();
            Renderer.Grid.RefreshGrid();
        }

        private bool ValidateNewGridLine(double value, List<GridLineModel> allGrids)
        {
            // The duplicate check uses CoordinateComparer tolerance rather than exact equality.
            var doesNotExistGridLine = !allGrids.Any(p => CoordinateComparer.AreEqual(p.Location, value));
            // The count is read from the model, not the passed list; e.g. with a limit of 20 and
            // 20 lines, 20 < 20 fails and the add is rejected.
            var doesNotExceedLimit = EditorContext.ProjectContext.Model.GridLines.Count(p => p.IsHorizontal == Horizontal) < wallLimits.GridLinesPerDirection;
            return doesNotExistGridLine && doesNotExceedLimit;
        }

    }
}
