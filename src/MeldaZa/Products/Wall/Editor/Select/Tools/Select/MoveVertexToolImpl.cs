/*
 * Lets the user drag one vertex of the single selected slab polygon to a new position, or type its
 * offset through dynamic input, and stores the result as an undoable edit. Reset copies the
 * polygon's points into a sorted, de-duplicated snap list and an ordered vertex list. Mouse down
 * snaps to the nearest vertex and moves the state from Idle to VertexPicked. The state becomes
 * Dragging once the snapped cursor matches the start point or a dynamic input value is committed.
 * GetTranslatedVertices builds both the preview outline and the committed outline from the stored
 * vertices and the current point, and CommitPoint rejects outlines that fail IsValidPolygon or
 * extents validation.
 */
using App.Diagrams;
using CustomEntities;
using EditorContracts;
using Palettes;
using SelectScopeViewModels;
using Wall.Editor.MoveTool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static devDept.Eyeshot.Workspace;
using devDept.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using Point3D = devDept.Geometry.Point3D;
using Point = System.Drawing.Point;
using DataPoint = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using DataPoint3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    internal sealed class MoveVertexToolImpl : MeldaZa.Products.Wall.Editor.Select.Tools.SelectionEditToolBase, IEditorTool, IMultiToolChild
    {
        /// <summary>
        /// Idle while hovering, VertexPicked after a vertex is grabbed on mouse down, and Dragging
        /// once movement or dynamic input starts; every state other than Idle counts as working.
        /// </summary>
        private VertexToolState state;

        /// <summary>
        /// Position of the grabbed vertex in vertices, found with IndexOf, so a closing point equal
        /// to the first one yields 0; Cancel sets it to -1.
        /// </summary>
        private int vertexIndex;

        /// <summary>
        /// Outline 0 of the single selected slab, refreshed by UpdateSelectedPolygon and set to
        /// null when the selection no longer qualifies.
        /// </summary>
        private PolygonData polygon;

        /// <summary>
        ///     The snapped mouse down position
        /// </summary>
        private Point3D startPoint;

        /// <summary>
        ///     The current mouse position during mouse move
        /// </summary>
        private Point3D currentPoint;

        /// <summary>
        ///     The move model tool
        /// </summary>
        private readonly MoveModelTool moveModelTool;

        /// <summary>
        /// Polygon points sorted by X then Y with consecutive duplicates removed, so a closing
        /// point that repeats the first vertex lands next to it and is dropped; used only for
        /// nearest-vertex lookup.
        /// </summary>
        private readonly List<DataPoint> snapPoints = new List<DataPoint>();

        /// <summary>
        /// Polygon points in their original order at Z 0, the base list that GetTranslatedVertices
        /// copies and edits.
        /// </summary>
        private readonly List<Point3D> vertices = new List<Point3D>();

        public MoveVertexToolImpl(ToolServices services, MoveModelTool moveModelTool) : base(services)
        {
            this.moveModelTool = moveModelTool;
        }

        /// <summary>
        /// Read by MultiToolManager to order its children and to decide when to stop passing an
        /// event on.
        /// </summary>
        public bool IsWorking
        {
            get
            {
                return state != VertexToolState.Idle;
            }
        }

        /// <summary>
        /// Rebuilds both caches from the current selection; when no single non-circle slab
        /// qualifies they stay empty, so nearest-point lookups find nothing.
        /// </summary>
        public void Reset()
        {
            snapPoints.Clear();
            vertices.Clear();
            if (UpdateSelectedPolygon())
            {
                snapPoints.AddRange(polygon.Points2D.OrderBy((DataPoint a) => a.X).ThenBy((DataPoint a) => a.Y));
                snapPoints.RemoveConsecutiveDuplicates();
                // Z is fixed at 0 so these points can be matched by IndexOf against the Point3D
                // built from a snap point's X and Y in HandleMouseDown.
                vertices.AddRange(polygon.Points2D.Select((DataPoint a) => Converter.ConvertD3D(a, 0d)));
            }
        }

        public override void Cancel()
        {
            vertexIndex = -1;
            state = VertexToolState.Idle;
            startPoint = null;
            currentPoint = null;
            ((ViewportRenderer)Services.Renderer).InvalidateEditor();
            HideDynamicInput();
            base.Cancel();
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);
            // Acts on left clicks only, and only when the base class did not already consume the
            // button.
            if (!TryHandleMouseButton(args) && HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                if (!UpdateSelectedPolygon())
                {
                    return;
                }

                // Re-reading the vertices here makes the lookup below match the polygon as it is
                // now, not as it was at the last reset.
                Reset();
                DataPoint? point3D = snapPoints.GetNearestPoint(
                    new DataPoint(planePosition.X, planePosition.Y), EditorContext.Snapping.GetSnapTolerance());
                // If no snap point is returned the tool cancels; a returned point that is not
                // found in vertices leaves the state unchanged.
                if (point3D.HasValue)
                {
                    planePosition = new Point3D(point3D.Value.X, point3D.Value.Y);
                    vertexIndex = vertices.IndexOf(planePosition);
                    if (vertexIndex >= 0)
                    {
                        startPoint = planePosition;
                        state = VertexToolState.VertexPicked;
                        // The last input point is the grabbed vertex, so dynamic input measures
                        // its relative offset from there.
                        StartRelativeDynamicInput(Strings.StringSpecifyTranslation, true, true, true);
                        Editor.DynamicInput.Config.LastInputPoint = planePosition;
                        return;
                    }
                }
                else
                {
                    Cancel();
                }

                return;
            }
        }

        public override void HandleMouseMove(MouseEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            if (!HandledMouseEvent(false))
            {
                return;
            }

            // While idle the cursor only hovers: currentPoint becomes the nearest vertex, or null
            // when none is returned, and the overlay highlights it.
            if (state == VertexToolState.Idle)
            {
                DataPoint? point3D = snapPoints.GetNearestPoint(
                    new DataPoint(planePosition.X, planePosition.Y), EditorContext.Snapping.GetSnapTolerance());
                currentPoint = point3D.HasValue ? new Point3D(point3D.Value.X, point3D.Value.Y) : null;
                planePosition = currentPoint ?? planePosition;
            }
            else
            {
                // Once a vertex is grabbed, the cursor follows default snapping instead of vertex
                // snapping.
                planePosition = SnapPoint(SnapMode.Default, planePosition);
                currentPoint = planePosition;
            }

            // Reaching the start point switches to Dragging; in Idle startPoint is null (only
            // HandleMouseDown sets it, and Cancel clears it), so the state cannot change here.
            if (ArePointsEqual(planePosition, startPoint))
            {
                state = VertexToolState.Dragging;
            }

            Viewports.Invalidate();
        }

        public override void HandleMouseUp(MouseButtonEventArgs args, Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseUp(args, screenPosition, planePosition);
            if (HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                // The grid-snapped position decides whether the button went up on the start point;
                // if so, the default-snapped position is committed, which changes the model only
                // in the Dragging state.
                planePosition = SnapPoint(SnapMode.Default, planePosition);
                Point3D point3D = SnapPoint(SnapMode.SnappingGrid, planePosition);
                if (ArePointsEqual(point3D, startPoint))
                {
                    CommitPoint(planePosition, false);
                    return;
                }

                // Otherwise the offset is requested through dynamic input opened straight away;
                // any result other than Commited cancels the edit, and the input is hidden either
                // way.
                StartRelativeDynamicInput(Strings.StringSpecifyTranslation, true, false, true);
                Editor.DynamicInput.Config.LastInputPoint = planePosition;
                if (Editor.DynamicInput.OpenInputDirectly(new Point3D()) != DynamicInputResultState.Commited)
                {
                    Cancel();
                }

                HideDynamicInput();
                return;
            }
        }

        public override void HandleDrawOverlay(DrawSceneParams data, Point screenPosition, Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);
            // Nothing is drawn unless exactly one qualifying slab is selected.
            if (UpdateSelectedPolygon() && HandledMouseEvent(true))
            {
                // currentPoint replaces the grabbed vertex, so the markers follow the drag.
                List<Point3D> list = GetTranslatedVertices(currentPoint);
                // Two passes, a larger point in the selected colour and then a smaller fill drawn
                // after it, give each vertex an outlined marker.
                DrawPoints(list, DrawingConstants.SelectedColor, 7.0f);
                DrawPoints(list, DrawingConstants.HighlightFillColor, 5.0f);
                if (state != VertexToolState.Idle)
                {
                    DrawSnapPoint(SnapPoint(SnapMode.Default, planePosition));
                    // The outline is tinted with the same IsValidPolygon check that CommitPoint
                    // applies, so a shape that would be rejected shows as invalid before release.
                    HighlightMode material = WallModelHelper.IsValidPolygon(list) ? HighlightMode.Valid : HighlightMode.Invalid;
                    WallPlatesHelper.RenderPlateOutlines(list, EditorContext, material, ShapeType.Solid);
                }
                else
                {
                    // In Idle only the hovered vertex is marked; currentPoint may be null when no
                    // vertex is near.
                    DrawPoint(currentPoint, DrawingConstants.NewColor, 5.0f, null);
                }

                if (state == VertexToolState.Dragging)
                {
                    // Dashed line from the grabbed vertex to its current position.
                    DrawDashLine(startPoint, currentPoint);
                    return;
                }

                return;
            }
        }

        public override bool CommitPoint(Point3D point, bool isDynamicInput = false)
        {
            bool flag = base.CommitPoint(point, isDynamicInput);
            // Only the Dragging state changes the model; a commit in VertexPicked or Idle just
            // returns the base result.
            if (state == VertexToolState.Dragging)
            {
                List<Point3D> list = GetTranslatedVertices(point);
                // An invalid outline cancels the whole edit and leaves the model untouched.
                if (!WallModelHelper.IsValidPolygon(list))
                {
                    Cancel();
                    return false;
                }

                // When RunUndoableAction returns false, the method returns false without Cancel,
                // so the tool stays in Dragging.
                if (!this.Services.Editor.RunUndoableAction(delegate
                {
                    ShapeModel shapeModel = EditorContext.Selection.Slabs.SelectedObjects.First();
                    shapeModel.ResetToPolygon();
                    polygon.SetPoints(list.Select((Point3D a) => MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertI2D(a)));
                    if (!Services.ExtentsValidation.Validate(true, true))
                    {
                        return false;
                    }
                    // After the points change, the snapping cache, model geometry and editor state
                    // are refreshed, and then the viewports are redrawn inside one render scope.
                    Services.SnappingCache.UpdateFromModelArgs(Project);
                    EditorContext.ModelContext.Geometry.AddShape(
                        EditorContext.Selection.Slabs.SelectedObjects, null);
                    SelectToolHelper.ResetEditorState(EditorContext);
                    using (((ViewportRenderer)Services.Viewports.Renderer).BeginRenderScope())
                    {
                        Services.Viewports.Renderer.UpdateAll();
                        ((ViewportRenderer)Renderer).RenderExtruded(RenderMode.Default);
                        Services.Viewports.ActiveEditor.Renderer.SlabsRenderer.Render();
                    }
                    return true;
                }))
                {
                    return false;
                }

                // A successful edit ends with Cancel, which returns the tool to Idle.
                Cancel();
            }

            return flag;
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Forcing Dragging lets CommitPoint apply the typed point even if the mouse never
            // moved.
            state = VertexToolState.Dragging;
            currentPoint = args.Point;
            CommitPoint(currentPoint, true);
            args.Handled = true;
        }

        public override void HandleDynamicInputCoordinateValidation(DynamicInputValueValidationEventArgs args)
        {
            base.HandleDynamicInputCoordinateValidation(args);
            if (state != VertexToolState.Idle)
            {
                // The typed value is an offset from the last input point set on mouse down or up;
                // for example, last input (100,50) plus final (20,0) gives (120,50), and a missing
                // final value means no offset.
                Point3D point3D = this.Editor.DynamicInput.Config.LastInputPoint + (args.FinalPoint ?? new Point3D());
                List<Point3D> list = GetTranslatedVertices(point3D);
                bool flag = WallModelHelper.IsValidPolygon(list);
                currentPoint = point3D;
                if (!flag)
                {
                    // The error message blocks the value, and the editor is redrawn so the preview
                    // follows the typed point.
                    args.ErrorMessage = Strings.StringInvalidGeometry;
                    ((ViewportRenderer)Renderer).InvalidateEditor();
                }
            }
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            // The snapped point is filled in before the base handler runs, so the base handler
            // sees the default-snapped value.
            args.SnappedPoint = SnapPoint(SnapMode.Default, args.InputPoint);
            base.HandleDynamicInputCoordinateSnapRequested(args);
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateChange(args);
            if (state != VertexToolState.Idle)
            {
                currentPoint = args.Point;
                Viewports.Invalidate();
            }
        }

        /// <summary>
        /// Copies the base result into args.Handled so a consumed button is also marked handled on
        /// the event.
        /// </summary>
        protected override bool TryHandleMouseButton(MouseButtonEventArgs args)
        {
            args.Handled = base.TryHandleMouseButton(args);
            return args.Handled;
        }

        /// <summary>
        /// True when both points are given and lie at the same X and Y.
        /// </summary>
        private static bool ArePointsEqual(Point3D first, Point3D second)
        {
            return first != null && second != null && first.X == second.X && first.Y == second.Y;
        }

        /// <summary>
        /// Example: A,B,C,D,A opens to A,B,C,D; moving B (index 1) onto C gives A,C,C,D, the
        /// duplicate is removed to leave A,C,D, and closing the ring yields A,C,D,A.
        /// </summary>
        private List<Point3D> GetTranslatedVertices(Point3D point)
        {
            List<Point3D> list = vertices.ToList<Point3D>();
            // A ring whose last point equals its first is opened first, so that vertexIndex and
            // the neighbour checks work on distinct vertices.
            if (list.Count > 1 && list.First<Point3D>() == list.Last<Point3D>())
            {
                list.RemoveAt(list.Count - 1);
            }

            if (state != VertexToolState.Idle && point != null)
            {
                list[vertexIndex] = point;
                // A grabbed vertex dropped onto its next or previous neighbour is merged away
                // instead of leaving a zero-length edge.
                if (list[list.NextIndex<Point3D>(vertexIndex)] == point)
                {
                    list.RemoveAt(vertexIndex);
                }
                else if (list[list.PreviousIndex<Point3D>(vertexIndex)] == point)
                {
                    list.RemoveAt(vertexIndex);
                }
            }

            // An empty list stays empty instead of gaining a closing point.
            if (list.Any())
            {
                list.Add(list.First());
            }

            return list;
        }

        /// <summary>
        /// Returns true only with a non-null context, slabs as the only selected kind, exactly one
        /// selected slab, the move model tool disabled, and a non-circle slab whose first polygon
        /// is not null.
        /// </summary>
        private bool UpdateSelectedPolygon()
        {
            // A null context returns false without touching polygon or state.
            if (EditorContext == null)
            {
                return false;
            }

            bool flag = moveModelTool.IsEnabled;
            if (EditorContext.Selection.State.Slabs.OnlySelected && EditorContext.Selection.Slabs.NoOfSelectedObjects == 1 &&
                !flag)
            {
                ShapeModel shapeModel = EditorContext.Selection.Slabs.SelectedObjects.FirstOrDefault();
                if (shapeModel != null && shapeModel.PolygonType != PolygonType.Circle)
                {
                    polygon = shapeModel.GetPolygon(0);
                    if (polygon != null)
                    {
                        return true;
                    }
                }
            }

            polygon = null;
            // Losing the qualifying selection in the middle of an edit cancels that edit.
            if (state != VertexToolState.Idle)
            {
                Cancel();
            }

            return false;
        }

        private enum VertexToolState
        {
            Idle,
            VertexPicked,
            Dragging
        }
    }
}
