/*
 * Applies the uniform area load to plate shapes. The target is either the topmost solid shape
 * under a click or every shape whose projected bounding-box corners lie inside a dragged screen
 * rectangle. A left press records the press positions, and moving past the drag threshold enters
 * Dragging. The overlay draw stores the selection rectangle, and the left release collects the
 * shapes and hands them to ApplyLoad. ApplyLoad runs the context's ApplyLoadsToSelection as one
 * undoable action and re-renders uniform area loads. The mouse handlers and the overlay do nothing
 * while no load case is selected.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using App.AreaLoadEditing;
using App.Diagrams;
using devDept.Eyeshot;
using devDept.Geometry;
using LoadEditorTools;
using EditorContracts;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core.Tools;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Resources;
using BoundingBoxData = MeldaZa.CoreAssets.Geometry.Data.BoundingBoxData;
using DataPoint = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using ShapeType = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.ShapeType;

namespace MeldaZa.Products.Wall.Editor.Loads.Tools
{
    internal sealed class UniformAreaLoadTool : BaseToolWithCustomCursor, IEditorTool, IPlacementTool, IUniformAreaLoadTool
    {
        private readonly AreaLoadEditorContext uniformAreaLoadContext;

        private Point3D canvasMouseDown;
        private Point screenMouseDown;
        private RectangleF selectionRectangle;

        private AreaLoadPhase areaLoadState;

        private readonly IAreaLoadPanel panel;

        public UniformAreaLoadTool(ToolServices services, IAreaLoadPanel panel, UniformAreaLoadSettings uniformAreaLoadContext)
            : base(services)
        {
            // The context and the panel are both required, and a null for either throws at
            // construction.
            this.uniformAreaLoadContext = uniformAreaLoadContext ?? throw new System.ArgumentNullException(nameof(uniformAreaLoadContext));
            this.panel = panel ?? throw new System.ArgumentNullException(nameof(panel));
        }

        public IAreaLoadPanel Panel => panel;

        public override void OnActivated()
        {
            base.OnActivated();
            SetCommandStatus(Strings.StringSpecifyPlate, true, true, false);
        }

        public override void Cancel()
        {
            base.Cancel();
            ResetPhase();
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            if ((IsLoadCaseSelected() == false) || (ShouldHandleMouseEvent(true) == false) || IsMouseEventHandled(args))
            {
                return;
            }

            if (args.ChangedButton == MouseButton.Left)
            {
                // Reset on each left press so that a rectangle left over from an earlier drag
                // cannot select shapes.
                selectionRectangle = default(RectangleF);
                if (areaLoadState == AreaLoadPhase.Dragging)
                {
                    ResetCustomCursor();
                    return;
                }

                if (areaLoadState == AreaLoadPhase.Idle)
                {
                    canvasMouseDown = planePosition;
                    screenMouseDown = screenPosition;
                }
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);

            if ((IsLoadCaseSelected() == false) || (ShouldHandleMouseEvent(true) == false) || IsMouseEventHandled(args))
            {
                return;
            }

            if (args.ChangedButton == MouseButton.Left)
            {
                var shapesToLoad = new List<ShapeModel>();
                var shapes = Project.Model.Shapes;

                if (areaLoadState == AreaLoadPhase.Idle)
                {
                    // The hit test uses the press position, not the release position. If no press
                    // was recorded, canvasMouseDown is null and FindShapeAt returns null.
                    var shape = FindShapeAt(shapes, canvasMouseDown);
                    if (shape != null)
                    {
                        shapesToLoad.Add(shape);
                    }
                }

                // A drag released under the threshold selects nothing. The state does not change
                // between these two checks, so at most one branch adds shapes.
                if ((areaLoadState == AreaLoadPhase.Dragging) && ExceedsDragThreshold(canvasMouseDown, planePosition))
                {
                    var shapesInArea = FindShapesInArea(shapes, selectionRectangle);
                    shapesToLoad.AddRange(shapesInArea);
                }

                // ApplyLoad ignores an empty list, so a click on empty space or inside an opening
                // records no undo step.
                ApplyLoad(shapesToLoad);
                ResetPhase();
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

            if ((IsLoadCaseSelected() == false) || (ShouldHandleMouseEvent(false) == false))
            {
                return;
            }

            if (areaLoadState == AreaLoadPhase.Idle)
            {
                // Dragging starts only once a press exists and the pointer has passed the drag
                // threshold. Smaller movement leaves the release as a click.
                if ((canvasMouseDown != null) && ExceedsDragThreshold(canvasMouseDown, planePosition))
                {
                    areaLoadState = AreaLoadPhase.Dragging;
                }

                Viewports.InvalidateAll();
                return;
            }

            if ((areaLoadState == AreaLoadPhase.Dragging) && ExceedsDragThreshold(canvasMouseDown, planePosition))
            {
                Viewports.InvalidateAll();
            }
        }

        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            if ((IsLoadCaseSelected() == false) || (ShouldHandleMouseEvent(false) == false))
            {
                return;
            }

            planePosition = ApplyOrthoLock(SnapMode.Default, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            if (areaLoadState == AreaLoadPhase.Dragging)
            {
                // The rectangle is kept for HandleMouseUp, so the shapes selected match what was
                // last drawn.
                selectionRectangle = RectangleSelectionHelper.DrawSelectionRectangle(screenMouseDown, screenPosition, Editor, Editor.renderContext, Renderer);
            }
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            // While the context disables keyboard events, the base key handler is skipped too.
            if (uniformAreaLoadContext.DisableKeyboardEvents)
            {
                return;
            }

            base.HandleKeyDown(args);
            // Escape clears the selection only in Idle and has no effect here during a drag.
            if (args.Key == Key.Escape && (areaLoadState == AreaLoadPhase.Idle))
            {
                Services.MessageBus.ClearSelection();
            }
        }

        protected override void UpdateCursor()
        {
            SetCustomCursorData(WallResources.Black_Arrow_Add_CursorData);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            ResetCustomCursor();
            Cancel();
        }

        private void ResetPhase()
        {
            canvasMouseDown = null;
            areaLoadState = AreaLoadPhase.Idle;
        }

        private bool IsLoadCaseSelected()
        {
            var loadCase = Services.LoadsContext.SelectedLoadCase?.Case;
            return !string.IsNullOrWhiteSpace(loadCase);
        }

        private ShapeModel FindShapeAt(List<ShapeModel> shapes, Point3D point)
        {
            if (point == null)
            {
                return null;
            }

            var location = new DataPoint(point.X, point.Y);
            // An opening that contains the point blocks the hit, even when a solid shape also
            // contains it.
            if (shapes.Any(shape => shape.Assignments.PlateType == ShapeType.Opening && shape.ContainsPoint(location)))
            {
                return null;
            }

            // Among solid shapes containing the point, the highest Assignments.Order wins. For
            // example, overlapping solids with Order 1 and 3 give the Order 3 shape, and ties keep
            // the earlier shape in list order.
            return shapes
                .Where(shape => shape.Assignments.PlateType == ShapeType.Solid && shape.ContainsPoint(location))
                .OrderByDescending(shape => shape.Assignments.Order)
                .FirstOrDefault();
        }

        private List<ShapeModel> FindShapesInArea(List<ShapeModel> shapes, RectangleF area)
        {
            // Each shape in the list is tested, whatever its PlateType.
            return shapes.Where(shape => IsShapeInArea(shape, area)).ToList();
        }

        private BoundingBoxData GetBoundingBox(ShapeModel shape)
        {
            var points = shape.GetPoints();
            return new BoundingBoxData(points);
        }

        private bool IsShapeInArea(ShapeModel shape, RectangleF area)
        {
            var boundingBox = GetBoundingBox(shape);
            // Only the TopLeft and BottomRight corners of the bounding box are projected to
            // screen, and the shape counts only when both land inside the rectangle.
            var topLeft = Editor.WorldToScreen(Converter.ConvertD3D(boundingBox.TopLeft, 0d));
            var bottomRight = Editor.WorldToScreen(Converter.ConvertD3D(boundingBox.BottomRight, 0d));
            // Screen coordinates are truncated to whole pixels before the containment test. For
            // example, 10.7 becomes 10.
            var topLeftScreen = new Point((int)topLeft.X, (int)topLeft.Y);
            var bottomRightScreen = new Point((int)bottomRight.X, (int)bottomRight.Y);
            return area.Contains((PointF)topLeftScreen) && area.Contains((PointF)bottomRightScreen);
        }

        private void ApplyLoad(List<ShapeModel> shapes)
        {
            if (shapes.Any() == false)
            {
                return;
            }

            Services.Editor.RunUndoableAction(() => uniformAreaLoadContext.ApplyLoadsToSelection(shapes));
            InvalidateAreaLoadRenderers();
        }

        private void InvalidateAreaLoadRenderers()
        {
            // Only the uniform area load layer is re-rendered before the full redraw.
            using (Renderer.BeginRenderScope())
            {
                Renderer.UniformAreaLoadsRenderer.Render();
                Renderer.DrawAll();
            }
        }

        private enum AreaLoadPhase
        {
            /// <summary>
            /// Idle covers both the state with no press and a press still under the threshold.
            /// Dragging lasts until the left release or a reset.
            /// </summary>
            Idle = 0,
            Dragging = 1,
        }
    }
}
