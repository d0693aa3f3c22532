/*
 * Offsets one edge of a selected slab outline by dragging a grip or typing a translation. While
 * idle, each overlay pass checks the selection, reloads the corners and draws a grip at every edge
 * midpoint. A mouse press near a grip sets edgeIndex and the start point, which puts the tool to
 * work. Mouse moves update the current point and preview outline. A left release or typed
 * coordinate commits through CommitPoint inside an undoable action. Cancel, or losing the
 * selection, returns the tool to idle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using devDept.Geometry;
using EditorContracts;
using Palettes;
using SelectScopeViewModels;
using Wall.Editor.MoveTool;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using static devDept.Eyeshot.Workspace;
using Point = System.Drawing.Point;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    /// <summary>
    /// Lets the user pick an edge of the single selected non-circular slab outline by the grip at
    /// its middle and move it parallel to itself: both corners of the edge shift along the edge
    /// normal by the dragged distance.
    /// </summary>
    internal class OffsetSlabEdgeToolImpl : SelectionEditToolBase, IEditorTool, IMultiToolChild
    {
        /// <summary>
        /// While this move tool is enabled no polygon is found, so this tool shows no grips and
        /// stops any drag.
        /// </summary>
        private readonly MoveModelTool moveModelTool;
        /// <summary>
        /// The outline's distinct corners, without the closing repeat, so the last edge wraps back
        /// to corner 0 by modulo.
        /// </summary>
        private readonly List<Point3D> corners = new List<Point3D>();
        /// <summary>
        /// The first polygon of the selected shape, reloaded on every check; null when the
        /// selection does not qualify.
        /// </summary>
        private PolygonData polygon;
        /// <summary>
        /// -1 means idle; otherwise the index of the dragged edge.
        /// </summary>
        private int edgeIndex = -1;
        private Point3D startPoint;
        private Point3D currentPoint;

        public OffsetSlabEdgeToolImpl(ToolServices services, MoveModelTool moveModelTool)
            : base(services)
        {
            this.moveModelTool = moveModelTool;
        }

        public bool IsWorking => edgeIndex >= 0;

        public void Reset()
        {
            corners.Clear();
            if (UpdateSelectedPolygon())
            {
                corners.AddRange(polygon.Points2D.Select(p => new Point3D(p.X, p.Y)));
                // A square stored with five points, the first repeated last, becomes four corners
                // and four edges.
                if (corners.Count > 1 && corners.First() == corners.Last())
                {
                    corners.RemoveAt(corners.Count - 1);
                }
            }
        }

        public override void Cancel()
        {
            edgeIndex = -1;
            startPoint = null;
            currentPoint = null;
            HideDynamicInput();
            base.Cancel();
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            if (TryHandleMouseButton(args) || !HandledMouseEvent(true))
            {
                return;
            }

            // Corners are reloaded before the hit test so they match the current outline.
            Reset();
            var midpoints = GetEdgeMidpoints();
            double tolerance = EditorContext.Snapping.GetSnapTolerance();
            // The first midpoint within snap tolerance of the pointer, taken on the plane, picks
            // the edge; with none in reach the tool stays idle.
            int index = midpoints.FindIndex(p => !IsBeyondTolerance(p, new Point3D(planePosition.X, planePosition.Y), tolerance));
            if (index < 0)
            {
                return;
            }

            edgeIndex = index;
            startPoint = midpoints[index];
            currentPoint = startPoint;
            // Dynamic input is relative and anchored at the grip, so typed values count from the
            // edge midpoint.
            StartRelativeDynamicInput(Strings.StringSpecifyTranslation, true, false, true);
            Editor.DynamicInput.Config.LastInputPoint = startPoint;
            args.Handled = true;
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            if (IsWorking && HandledMouseEvent(false))
            {
                currentPoint = GetPointUsedForMotion(SnapMode.Default, planePosition, startPoint);
                Viewports.Invalidate();
            }
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            if (IsWorking && args.ChangedButton == MouseButton.Left && HandledMouseEvent(true))
            {
                CommitPoint(GetPointUsedForMotion(SnapMode.Default, planePosition, startPoint));
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            if (IsWorking)
            {
                args.Handled = CommitPoint(args.Point, true);
            }
        }

        public override void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            // The selection is checked on every redraw; losing it cancels a running drag.
            if (!UpdateSelectedPolygon() || !HandledMouseEvent(false))
            {
                return;
            }

            if (!IsWorking)
            {
                Reset();
                DrawPoints(GetEdgeMidpoints(), DrawingConstants.SelectedColor, 7f);
                return;
            }

            List<Point3D> outline = GetOffsetOutline(currentPoint);
            // An invalid preview is still drawn, in the invalid highlight; committing it would
            // cancel the drag.
            HighlightMode mode = WallModelHelper.IsValidPolygon(outline) ? HighlightMode.Valid : HighlightMode.Invalid;
            WallPlatesHelper.RenderPlateOutlines(outline, EditorContext, mode, ShapeType.Solid);
            DrawDashLine(startPoint, currentPoint);
        }

        public override bool CommitPoint(Point3D point, bool fromCoordinateInput = false)
        {
            if (!base.CommitPoint(point, fromCoordinateInput) || !IsWorking)
            {
                return false;
            }

            List<Point3D> outline = GetOffsetOutline(point);
            if (!WallModelHelper.IsValidPolygon(outline))
            {
                // An invalid outline ends the drag and leaves the slab unchanged.
                Cancel();
                return false;
            }

            bool applied = Services.Editor.RunUndoableAction(delegate
            {
                ShapeModel shapeModel = EditorContext.Selection.Slabs.SelectedObjects.First();
                shapeModel.ResetToPolygon();
                // The new outline, closing corner included, is written into the polygon taken from
                // the shape.
                polygon.SetPoints(outline.Select(p => MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertI2D(p)));
                // A failed extents check makes the action report false before the caches and
                // geometry are updated.
                if (!Services.ExtentsValidation.Validate(true, true))
                {
                    return false;
                }

                Services.SnappingCache.UpdateFromModelArgs(Project);
                EditorContext.ModelContext.Geometry.AddShape(EditorContext.Selection.Slabs.SelectedObjects, null);
                SelectToolHelper.ResetEditorState(EditorContext);
                return true;
            });
            // On success the slabs are redrawn, the analytical model rebuilt and the tool returned
            // to idle; on failure the drag stays active.
            if (applied)
            {
                Renderer.SlabsRenderer.Render();
                ((ViewportRenderer)Renderer).InvalidateEditor();
                Services.MessageBus.RebuildAnalyticalModel();
                Cancel();
            }

            return applied;
        }

        /// <summary>
        /// The middle of each edge of the outline, edge i running from corner i to corner i + 1.
        /// </summary>
        private List<Point3D> GetEdgeMidpoints()
        {
            return corners.Select((p, i) =>
            {
                // With four corners, edge 3 runs from corner 3 back to corner 0.
                Point3D next = corners[(i + 1) % corners.Count];
                return new Point3D((p.X + next.X) / 2, (p.Y + next.Y) / 2);
            }).ToList();
        }

        /// <summary>
        /// The closed outline with the picked edge moved along its normal by the part of the
        /// pointer's displacement that lies on the normal.
        /// </summary>
        private List<Point3D> GetOffsetOutline(Point3D point)
        {
            var list = corners.Select(p => new Point3D(p.X, p.Y)).ToList();
            // The bound check keeps an edgeIndex from indexing past corners that Reset has
            // reloaded with fewer entries.
            if (IsWorking && point != null && edgeIndex < list.Count)
            {
                int next = (edgeIndex + 1) % list.Count;
                double ex = list[next].X - list[edgeIndex].X;
                double ey = list[next].Y - list[edgeIndex].Y;
                double length = System.Math.Sqrt(ex * ex + ey * ey);
                // A zero-length edge has no normal and is left in place.
                if (length > 0)
                {
                    // The unit normal is the edge turned a quarter turn counter-clockwise, and
                    // only the pointer's displacement along it counts. Edge (0,0)-(4,0) gives
                    // normal (0,1). A drag from (2,0) to (3,2) gives distance 2, and the edge
                    // moves to (0,2)-(4,2).
                    double nx = -ey / length;
                    double ny = ex / length;
                    double distance = (point.X - startPoint.X) * nx + (point.Y - startPoint.Y) * ny;
                    foreach (int i in new[] { edgeIndex, next })
                    {
                        list[i] = new Point3D(list[i].X + nx * distance, list[i].Y + ny * distance);
                    }
                }
            }

            if (list.Any())
            {
                // The first corner is repeated so the outline is closed for validation, drawing
                // and the stored polygon.
                list.Add(list.First());
            }

            return list;
        }

        private bool UpdateSelectedPolygon()
        {
            polygon = null;
            // A polygon is taken only when the move tool is off, only slabs are selected and
            // exactly one is.
            if (EditorContext != null && !moveModelTool.IsEnabled && EditorContext.Selection.State.Slabs.OnlySelected &&
                EditorContext.Selection.Slabs.NoOfSelectedObjects == 1)
            {
                ShapeModel shapeModel = EditorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                // Circular slabs get no grips.
                if (shapeModel != null && shapeModel.PolygonType != PolygonType.Circle)
                {
                    polygon = shapeModel.GetPolygon(0);
                }
            }

            if (polygon == null && IsWorking)
            {
                Cancel();
            }

            return polygon != null;
        }
    }
}
