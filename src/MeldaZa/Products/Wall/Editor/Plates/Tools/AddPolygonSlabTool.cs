/*
 * Collects plate outline vertices from clicks and typed coordinates, previews them, and turns a
 * closed outline into a plate shape in the wall model. Mouse and dynamic-input points both go
 * through CommitPoint. It decides between adding a vertex, ignoring a repeat and closing. Enter
 * also closes, and Escape starts over. The plate definition and type come from the last slab
 * selection message and are read only when closing. ClosePolygon checks the outline, adds it in
 * one undoable action and clears the vertices for the next plate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using devDept.Geometry;
using EditorContracts;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using static devDept.Eyeshot.Workspace;

namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// Polygon plate tool: each click (or typed point) adds a vertex; clicking the first vertex
    /// again, or pressing Enter, closes the outline and adds the plate in one undoable step. A
    /// self-intersecting outline is refused and the vertices are kept, so the user can go on.
    /// </summary>
    internal sealed class AddPolygonSlabTool : EditorToolBase, IPolygonSlabTool
    {
        /// <summary>
        /// Vertices placed so far, in click order and built from X and Y only; the outline stays
        /// open, with the first vertex not repeated at the end.
        /// </summary>
        private readonly List<Point3D> _points = new List<Point3D>();
        /// <summary>
        /// Definition and type of the next plate, replaced by each slab selection message; before
        /// any message they hold null and the default ShapeType, and AddPlateShape then adds no
        /// definition.
        /// </summary>
        private PlateDefinitionModel _slabData;
        private ShapeType _slabType;

        public AddPolygonSlabTool(ToolServices services)
            : base(services)
        {
            Services.MessageBus.SlabSelectionChanged += (sender, e) =>
            {
                _slabData = e.Slab;
                _slabType = e.SlabType;
            };
        }

        public override void OnActivated()
        {
            base.OnActivated();
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            _points.Clear();
            HideDynamicInput();
            Editor?.Invalidate();
        }

        public override void Cancel()
        {
            base.Cancel();
            // Cancelling drops the vertices but keeps the tool active, back at the start-point
            // prompt.
            _points.Clear();
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            Editor?.Invalidate();
        }

        /// <summary>
        /// A point on the first vertex (within snap tolerance) closes the outline once it has three
        /// vertices; a point on the last vertex is ignored.
        /// </summary>
        public override bool CommitPoint(Point3D point, bool fromDynamicInput = false)
        {
            if (point == null || !HandledMouseEvent(true))
            {
                return false;
            }

            // Without snapping the tolerance is zero, so only an exact hit on a vertex counts.
            // Closing needs three vertices: with (0,0), (4,0), (4,3), a point on (0,0) closes.
            // With only two vertices, a point on the first one is added as a third vertex.
            double tolerance = Snapping?.GetSnapTolerance() ?? 0d;
            if (_points.Count >= 3 && !IsBeyondTolerance(_points[0], point, tolerance))
            {
                return ClosePolygon();
            }

            // A repeat of the last vertex, such as a second click in place, adds nothing and
            // returns false so the event stays unhandled.
            if (_points.Count > 0 && !IsBeyondTolerance(_points[_points.Count - 1], point, tolerance))
            {
                return false;
            }

            base.CommitPoint(point, fromDynamicInput);
            _points.Add(new Point3D(point.X, point.Y));
            ShowDynamicInput(Strings.StringSpecifySecondPoint, true, false, true);
            Editor.DynamicInput.HandleEditorMousePositionChanged(point);
            return true;
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            // Only left-button releases place points, and they are snapped first, so the closing
            // test compares snapped positions.
            if (args.ChangedButton == MouseButton.Left && planePosition != null && HandledMouseEvent(false))
            {
                CommitPoint(SnapPoint(SnapMode.Default, planePosition));
            }
        }

        public override void HandleKeyDown(KeyEventArgs args)
        {
            base.HandleKeyDown(args);
            // Enter with fewer than three vertices is not handled here; otherwise it counts as
            // handled when ClosePolygon returns true.
            if (args.Key == Key.Enter && _points.Count >= 3)
            {
                args.Handled = ClosePolygon();
            }
            else if (args.Key == Key.Escape)
            {
                Cancel();
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Typed coordinates take the same path as clicks and are marked handled only when
            // accepted.
            args.Handled = CommitPoint(args.Point, true);
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            args.SnappedPoint = SnapPoint(SnapMode.Default, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        /// <summary>
        /// Draws the vertices placed so far and the rubber band to the pointer.
        /// </summary>
        public override void HandleDrawOverlay(DrawSceneParams data, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            if (planePosition == null || _points.Count == 0 || !HandledMouseEvent(false))
            {
                return;
            }

            // The pointer is snapped as a click would be, so the rubber band ends where the next
            // vertex would go.
            planePosition = SnapOverlayPoint(SnapMode.Default, planePosition);
            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);
            WallPlatesHelper.DrawPointsWireframe(_points.Concat(new[] { planePosition }), EditorContext);
            // The first vertex is marked on its own as the point to click to close.
            DrawPoint(_points[0]);
        }

        private bool ClosePolygon()
        {
            // A rejected outline keeps its vertices and returns false, so Enter stays unhandled
            // and the user can go on placing points.
            if (!WallModelHelper.IsValidPolygon(_points))
            {
                Services.GuiController.StatusBar.Message.Value = Strings.StringInvalidGeometry;
                return false;
            }

            var shape = new ShapeModel(new PolygonData(_points.Select(Converter.ConvertI3D)));
            // The model change, extents check, snapping cache and scene geometry form one undoable
            // action; when the extents check fails the action reports false before the cache and
            // geometry are touched.
            bool added = Services.Editor.RunUndoableAction(() =>
            {
                WallPlatesHelper.AddPlateShape(EditorContext.ProjectContext.Model, shape, _slabData, _slabType);
                if (!Services.ExtentsValidation.Validate(true, true))
                {
                    return false;
                }

                EditorContext.SnappingCache.UpdateFromModelArgs(Project);
                EditorContext.ModelContext.Geometry.AddShape(shape);
                return true;
            });

            // The vertices are cleared whether or not the action succeeded, and true is returned
            // either way, so a failed extents check still ends this outline.
            _points.Clear();
            ShowDynamicInput(Strings.StringSpecifyStartPoint, true, false, true);
            if (added)
            {
                WallModelHelper.ResetGeometryState(Project.Model, Services.Renderer);
            }

            return true;
        }
    }
}
