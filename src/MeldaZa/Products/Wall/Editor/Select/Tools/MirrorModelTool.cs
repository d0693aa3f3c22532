/*
 * Mirrors the selected plates, nodes and linear objects of a wall model across a line the user
 * picks with two points, given by mouse clicks or typed dynamic-input coordinates. The tool moves
 * through a small state: Idle waits for the first point, SettingStart keeps it while the overlay
 * previews the mirrored outlines, nodes and linear objects and a dashed line to the cursor, and
 * the next commit switches to SettingEnd and calls MirrorObjects. MirrorObjects runs one undoable
 * action that adds mirrored copies to the model, validates extents, rounds coordinates and
 * refreshes snapping, selection and geometry. Cleanup returns the tool to Idle and prompts for the
 * first point again while the tool stays enabled.
 */
using EditorContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using Failures;
using SelectScopeViewModels;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using Wall.Editor.MoveTool;
using WallUnitsModel;
using devDept.Eyeshot;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;

namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
    /// <summary>
    /// Keeps the mirror line between commits; Cleanup resets both points to null and the step to
    /// Idle together.
    /// </summary>
    internal sealed class MirrorModelTool : SelectionEditToolBase, IEditorTool, IChildWallEditorTool, MirrorModelTool2
    {
        private readonly EditorService _editorService;
        private readonly SelectStateInvalidator _contextsSelectStateInvalidator;
        private bool _isEnabled;
         
        /// <summary>
        /// Code meaning of the values: SettingStart is entered once the first point is stored and
        /// means the end point is awaited; SettingEnd is set only just before MirrorObjects runs.
        /// </summary>
        private enum MirrorStep
        {
            Idle = 0,
            SettingStart = 1,
            SettingEnd = 2
        }

        private MirrorStep _state;
        private Point3D _firstPoint;
        /// <summary>
        /// Set by the second commit, and also by each typed dynamic-input coordinate during
        /// SettingStart, so the overlay can preview a typed end point instead of the cursor.
        /// </summary>
        private Point3D _secondPoint;
         
        public MirrorModelTool(ToolServices services, EditorService editorService, 
            SelectStateInvalidator contextsSelectStateInvalidator) : base(services)
        {
            _editorService = editorService;
            _contextsSelectStateInvalidator = contextsSelectStateInvalidator;
        }

        /// <summary>
        /// Setting the current value again does nothing. Turning the tool on prompts for the
        /// mirror-line start. Turning it off resets the state without showing the context menu and
        /// hides dynamic input.
        /// </summary>
        public bool IsEnabled
        {
            get => this._isEnabled;
            set
            {
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    if (this._isEnabled)
                    {
                        StartDynamicInput(Strings.StringSpecifyMirrorLineStart, true, false, true);
                    }
                    else
                    {
                        this.Cleanup(false);
                        this.HideDynamicInput();
                    }
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            // The context menu is shown only when nothing was picked yet; cancelling after the
            // first point just returns to Idle.
            bool fire = this._state == MirrorStep.Idle;
            this.Cleanup(fire);
        }

        protected override bool TryHandleMouseButton(MouseButtonEventArgs args)
        {
            bool handled = base.TryHandleMouseButton(args);
            // Every mouse button event is marked handled whatever the base returned, so the routed
            // event is not treated as unhandled further on; the caller still gets the base result.
            args.Handled = true;
            return handled;
        }

        /// <summary>
        /// Points are accepted only when the mouse event check passes and something is selected.
        /// Idle stores the start point, SettingStart stores the end point and mirrors, and
        /// SettingEnd returns true without doing anything. False means the point was ignored.
        /// </summary>
        public override bool CommitPoint(Point3D point, bool noAutomaticSnap = false)
        {
            base.CommitPoint(point, noAutomaticSnap);

            if (this.HandledMouseEvent(true) && this.InputEnabled())
            {
                if (this._state == MirrorStep.Idle)
                {
                    this._firstPoint = point;
                    this._secondPoint = null;
                    this._state = MirrorStep.SettingStart;
                    this.StartDynamicInput(Strings.StringSpecifyMirrorLineEnd, true, false, true);
                    // Dynamic input stops following the insertion point and is handed the first
                    // point as the mouse position, so its fields start from the line start.
                    this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
                    this.Editor.DynamicInput.HandleEditorMousePositionChanged(point);
                    return true;
                }
                else if (this._state == MirrorStep.SettingStart)
                {
                    this._secondPoint = point;
                    this._state = MirrorStep.SettingEnd;

                    // The step stays SettingEnd until MirrorObjects resets it through Cleanup.
                    return MirrorObjects();
                }

                return true;
            }

            return false;
        }

        public override void HandleMouseDown(MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseDown(args, screenPosition, planePosition);

            // Only left clicks that TryHandleMouseButton did not report as handled are snapped and
            // committed.
            if (!TryHandleMouseButton(args) && HandledMouseEvent(true) && args.ChangedButton == MouseButton.Left)
            {
                planePosition = GetPointUsedForMotion(SnapMode.Default,
                    planePosition);
                CommitPoint(planePosition);
                return;
            }
        }


        public override void HandleMouseMove(MouseEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);
            // Without active dynamic input nothing else triggers a redraw, so each move
            // invalidates the editor to keep the preview under the cursor.
            if (!Editor.DynamicInput.Config.EnabledAndActive)
            {
                this.Editor.Invalidate();
            }
        }


        public override void HandleDrawOverlay(Workspace.DrawSceneParams data, System.Drawing.Point screenPosition,
            Point3D planePosition)
        {
            base.HandleDrawOverlay(data, screenPosition, planePosition);

            // The snapped cursor is shown in the status bar before any typed end point replaces it
            // for the preview.
            planePosition = GetPointUsedForMotion(SnapMode.Default,
                planePosition);

            Services.GuiController.StatusBar.UpdateCoordinates(planePosition);

            // A typed end point wins over the cursor: after entering a coordinate, the preview
            // stays on that point while the mouse moves.
            planePosition = this._secondPoint ?? planePosition;

            if (this._state == MirrorStep.SettingStart)
            {
                // The same value is passed to every MirrorPointByLine call, here and in the
                // commit, so preview and result use identical input.
                var averageDimension = GetAverageShapeDimension();
                // OrderByDescending on a bool puts true first, so Solid plates are rendered before
                // the other plate types.
                var selectedRectangles = EditorContext.Selection.Slabs.SelectedInNaturalOrder
                    .OrderByDescending(x => x.Assignments.PlateType == ShapeType.Solid).ToList();
                foreach (var selectedRectangle in selectedRectangles)
                {
                    var points = WallPlatesHelper.GetShapeOutlinePoints(Settings, selectedRectangle, null);
                    points = points.Select(v => NtsGeometryHelper.MirrorPointByLine(v, this._firstPoint, planePosition, averageDimension)).ToList();
                    // A plate is drawn only if every vertex mirrored; one null vertex skips the
                    // whole outline.
                    if (points.All(v => v != null))
                    {
                        WallPlatesHelper.RenderPlateOutlines(points, EditorContext, HighlightMode.ExtentOutline,
                            selectedRectangle.Assignments.PlateType);
                    }
                }

                //draw nodes
                var nodes = EditorContext.Selection.Nodes.SelectedObjects;
                // The array has the size of the selection. Entries whose mirror failed (the cursor
                // still on the first point) stay null and are left out of the draw call.
                Point3D[] mirroredNodes = new Point3D[nodes.Count];
                for (int i = 0; i < nodes.Count; i++)
                {
                    var node = nodes[i];
                    var point = node.Point;
                    var newPoint = NtsGeometryHelper.MirrorPointByLine(point, this._firstPoint, planePosition, averageDimension);
                    if (newPoint != null)
                    {
                        mirroredNodes[i] = newPoint;
                    }
                }

                MatsModelDisplayHelper.DrawPoints(EditorContext, mirroredNodes.Where(p => p != null).ToArray());


                //draw linear objects
                if (ShouldMirrorLinearObjects(planePosition))
                {
                    // Reached only when ShouldMirrorLinearObjects accepts the line, which is the
                    // same test the commit uses, so the preview shows linear objects exactly when
                    // they would be mirrored.
                    var linearObjects = EditorContext.Selection.LinearObjects.SelectedObjects;
                    var linearObjectsMirrored = new List<LinearObjectModel>();
                    foreach (var linearObject in linearObjects)
                    {
                        var startPointNew = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(linearObject.StartPoint, 0),
                            this._firstPoint, planePosition, averageDimension);
                        var endPointNew = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(linearObject.EndPoint, 0),
                            this._firstPoint, planePosition, averageDimension);
                        if (startPointNew != null && endPointNew != null)
                        {
                            // The temporary model copies the definition and is used only for
                            // drawing; it is never added to the project.
                            var linearObjectFake = new LinearObjectModel((ILinearObjectDefinition)linearObject);
                            linearObjectFake.StartPoint = Converter.ConvertI2D(startPointNew);
                            linearObjectFake.EndPoint = Converter.ConvertI2D(endPointNew);
                            linearObjectsMirrored.Add(linearObjectFake);
                        }
                    }

                    StiffenerGeometryHelper.DrawStiffeners(EditorContext, linearObjectsMirrored, HighlightMode.ExtentOutline, null);
                }

                // Drawn from the start point to the typed end point or the snapped cursor.
                DrawDashLine(this._firstPoint, planePosition);
            }
        }

        public override void HandleDynamicInputCoordinateChange(DynamicInputCoordinateEventArgs args)
        {
            // Following is turned back on before the base handler runs, undoing the switch-off
            // made when the first point was committed.
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = true;
            base.HandleDynamicInputCoordinateChange(args);

            if (this._state == MirrorStep.Idle)
            {
                this._firstPoint = null;
                this._secondPoint = null;
            }
            else if (this._state == MirrorStep.SettingStart)
            {
                // The typed point becomes the preview end point, and the editor is invalidated so
                // the overlay redraws without mouse movement.
                this._secondPoint = args.Point;
                ((ViewportRenderer)Renderer).InvalidateEditor();
            }
        }

        public override void HandleDynamicInputCoordinateCommited(DynamicInputCoordinateEventArgs args)
        {
            base.HandleDynamicInputCoordinateCommited(args);
            // Typed coordinates take the same path as clicks, with automatic snapping turned off.
            CommitPoint(args.Point, true);
            args.Handled = true;
        }

        public override void HandleDynamicInputCoordinateSnapRequested(DynamicInputCoordinateSnapEventArgs args)
        {
            base.HandleDynamicInputCoordinateSnapRequested(args);
            // Snap requests from dynamic input use the same default snap mode as mouse motion.
            args.SnappedPoint = GetPointUsedForMotion(SnapMode.Default, args.InputPoint);
        }

        /// <summary>
        /// Accepts the line from the start point to the given point when it is vertical, horizontal
        /// or at a multiple of 45 degrees. For a start of (0,0): (3,3) gives 45 degrees and passes,
        /// (3,1) gives about 18.43 degrees and fails. Coinciding points fall through to atan2(0,0),
        /// which is 0, and so also return true.
        /// </summary>
        private bool ShouldMirrorLinearObjects(Point3D planePosition)
        {
            // A difference of at most zero means exactly equal coordinates; only exact axis
            // alignment takes these shortcuts.
            if (Math.Abs(this._firstPoint.X - planePosition.X) <= 0)
            {
                if (planePosition.Y != this._firstPoint.Y) return true;
            }
            else if (Math.Abs(this._firstPoint.Y - planePosition.Y) <= 0)
            {
                if (planePosition.X != this._firstPoint.X) return true;
            }

            // Atan2 yields an angle in the range -180 to 180 degrees.
            var atan = GeometryHelper.RadiansToDegrees(
                Math.Atan2(planePosition.Y - this._firstPoint.Y, planePosition.X - this._firstPoint.X));
            atan = Math.Round(atan, 4);
            // The C# remainder keeps the dividend's sign, so the absolute value also accepts
            // negative angles: -135 % 45 is -0, which passes.
            if (Math.Abs(atan % 45) <= 0.001) return true;

            return false;
        }

        /// <summary>
        /// The state is reset before the first-point prompt is restarted, and only while the tool
        /// is enabled. ResetDynamicInput runs afterwards in both cases. The context menu is shown
        /// only when fire is set, and the final invalidate clears the preview.
        /// </summary>
        private void Cleanup(bool fire)
        {
            this._state = MirrorStep.Idle;
            this._firstPoint = null;
            this._secondPoint = null;
            this.Editor.DynamicInput.ShouldFollowInsertionPoint = false;
            if (IsEnabled)
            {
                StartDynamicInput(Strings.StringSpecifyMirrorLineStart, true, false, true);
            }

            ResetDynamicInput();

            if (fire)
            {
                this.Services.MessageBus.ShowContextMenu(this);
            }

            this.Editor.Invalidate();
        }

        private bool MirrorObjects()
        {
            // Pending edits elsewhere in the application are committed or cancelled before the
            // model is changed.
            this.Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
            // Work is done if plates are selected, if nodes are selected, or if linear objects are
            // selected and the line passes the angle test.
            if (EditorContext.Selection.Slabs.SelectedInNaturalOrder.Any() ||
                (this.Selection.LinearObjects.SelectedObjects.Any() && ShouldMirrorLinearObjects(this._secondPoint)) ||
                this.EditorContext.Selection.Nodes.SelectedObjects.Any())
            {
                if (!this._editorService.RunUndoableAction(delegate
                {
                    var averageDimension = GetAverageShapeDimension();
                    // The three results are stored separately, so all three mirror steps run even
                    // when an earlier one reports no change.
                    bool shapesResult = MirrorShapes(averageDimension);
                    bool nodesResult = MirrorNodes(averageDimension);
                    bool objectsResult = MirrorLinearObjects(averageDimension);
                    
                    // Extent validation runs after all additions; on failure the action reports
                    // false and the later refresh steps are skipped.
                    if(!Services.ExtentsValidation.Validate(true, true))
                    {
                        return false;
                    }

                    // Coordinates are rounded first, then the snapping cache, selection managers,
                    // selection state and rendered geometry are rebuilt from the updated model.
                    WallModelHelper.RoundAllCoordinates(Project);
                    this.EditorContext.Snapping.Cache.UpdateFromModelArgs(this.EditorContext.ProjectContext);
                    this.EditorContext.Selection.ResetAllManagers();
                    this.EditorContext.Selection.State.UpdateSelection();
                    Services.RenderingContext.Geometry.RebuildGeometries();
                    SelectToolHelper.ResetEditorState(this.EditorContext);
                    // True if any of the three steps reported a change.
                    return shapesResult || nodesResult || objectsResult;
                }))
                {
                    this.Cleanup(false);
                    return true;
                }
            }

            // Reached when nothing qualified or the undoable action reported false: the views and
            // selection are refreshed and the tool still cleans up and returns true.
            this._state = MirrorStep.Idle;

            this.Services.MessageBus.OnEditorSelectionChanged();
            this.Services.MessageBus.RefreshToolbar();
            this.Services.MessageBus.OnEditorNodesSelectionChanged();
            this.Services.MessageBus.InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs.Default);

            this._contextsSelectStateInvalidator.SynchronizeSelection(EditorContext, false, true);
            ((ViewportRenderer)this.Renderer).RenderView(true, true, true);

            this.Cleanup(false);

            return true;
        }

        /// <summary>
        /// A null mirror result becomes a localized GeometryOperationException, so no null
        /// coordinate is written into a model.
        /// </summary>
        private static void ThrowIfPointIsNull(Point3D point)
        {
            if (point == null)
            {
                throw new GeometryOperationException("Could not mirror point".Localize(), Component.GUI);
            }
        }

        /// <summary>
        /// Each selected shape is cloned, mirrored and added with a new plate id; the originals
        /// stay in the model. The selection is then replaced by the clones. The result tells
        /// whether any shape was selected.
        /// </summary>
        private bool MirrorShapes(double averageDimension)
        {
            var movedModels = new List<ShapeModel>();
            var selectedModels = EditorContext.Selection.Slabs.SelectedInNaturalOrder;
            foreach (ShapeModel sourceObject in selectedModels)
            {
                ShapeModel newObject = sourceObject.Clone();

                // For a circle only the centre is mirrored, because a circle is its own mirror
                // image. The outline is rebuilt with the solver's segment count. A circle clone
                // without a centre or radius is added unmirrored.
                if (newObject.PolygonType == PolygonType.Circle)
                {
                    if (newObject.CircleCenter != null)
                    {
                        if (newObject.CircleRadius != null)
                        {
                            Point3D newPoint = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(newObject.CircleCenter.Value, 0),
                                this._firstPoint, this._secondPoint, averageDimension);
                            ThrowIfPointIsNull(newPoint);
                            var points = GeometryHelper.CreateRegularPolygon3D(Converter.ConvertI3D(newPoint),
                                newObject.CircleRadius.Value,
                                Project.Model.SolverOptions.NumberOfSegmentsInCircle, 0, true);
                            newObject.SetCircleCenter(Converter.ConvertI2D(newPoint));
                            newObject.SetPolygons(new PolygonData(points, CoreAssets.Infrastructure.PolygonType.Circle));
                        }
                    }
                }
                else
                {
                    // Non-circular shapes are reset to plain polygons, and every vertex of every
                    // polygon is mirrored.
                    newObject.ResetToPolygon();
                    var polygons = newObject.Polygons.ToList();
                    for (int i = 0; i < polygons.Count; i++)
                    {
                        var previousPolygon = polygons[i];
                        var points = previousPolygon.Points3D.ToList();
                        for (int j = 0; j < points.Count; j++)
                        {
                            var newPoint = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(points[j]),
                                this._firstPoint, this._secondPoint, averageDimension);
                            ThrowIfPointIsNull(newPoint);
                            points[j] = Converter.ConvertI3D(newPoint);
                        }

                        polygons[i] = new PolygonData(points, previousPolygon.PolygonType);
                    }

                    newObject.SetPolygons(polygons);
                }
                this.EditorContext.ProjectContext.Model.Shapes.Add(newObject);
                newObject.Assignments.PlateId = this.Project.Model.GetNextPlateId();
                movedModels.Add(newObject);
            }

            this.EditorContext.Selection.Slabs.ClearSelection();
            this.EditorContext.Selection.Slabs.AddToSelection(movedModels, true);

            return selectedModels.Any();
        }

        private bool MirrorLinearObjects(double averageDimension)
        {
            // When the line fails the angle test no linear object is touched and false is
            // returned.
            if (!ShouldMirrorLinearObjects(this._secondPoint))
            {
                return false;
            }
            var linearObjects = new List<LinearObjectModel>();
            var uselessLinesToRemove = new List<LinearObjectModel>();
            var selectedObjects = this.Selection.LinearObjects.SelectedObjects;

            bool changed = false;
            foreach (var sourceObject in selectedObjects)
            {
                var newObject = new LinearObjectModel((ILinearObjectDefinition)sourceObject);
                var startPoint = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(sourceObject.StartPoint, 0),
                    this._firstPoint, this._secondPoint, averageDimension);
                var endPoint = NtsGeometryHelper.MirrorPointByLine(Converter.ConvertD3D(sourceObject.EndPoint, 0),
                    this._firstPoint, this._secondPoint, averageDimension);
                ThrowIfPointIsNull(startPoint);
                ThrowIfPointIsNull(endPoint);

                // Nearly vertical results within 0.001 are made exactly vertical and ordered
                // bottom to top. Example: (2,5)-(2.0004,1) becomes start (2.0004,1) and end
                // (2.0004,5).
                if (Math.Abs(startPoint.X - endPoint.X) <= 0.001)
                {
                    startPoint.X = endPoint.X;
                    if (startPoint.Y > endPoint.Y)
                    {
                        //swap
                        var x = endPoint;
                        endPoint = startPoint;
                        startPoint = x;
                    }
                }

                // Nearly horizontal results within 0.001 are made exactly horizontal and ordered
                // left to right.
                if (Math.Abs(endPoint.Y - startPoint.Y) <= 0.001)
                {
                    startPoint.Y = endPoint.Y;
                    if (startPoint.X > endPoint.X)
                    {
                        //swap
                        var x = endPoint;
                        endPoint = startPoint;
                        startPoint = x;
                    }
                }

                // If the normalized mirror equals the original, no copy is made and the original
                // is kept. Example: (0,0)-(4,0) mirrored about x=2 gives (4,0)-(0,0), which the
                // swap turns back into (0,0)-(4,0).
                if (Point.Equals(Converter.ConvertI2D(startPoint), newObject.StartPoint) &&
                    Point.Equals(Converter.ConvertI2D(endPoint), newObject.EndPoint))
                {
                    linearObjects.Add(sourceObject);
                    continue;
                }
                changed = true;
                newObject.StartPoint = Converter.ConvertI2D(startPoint);
                newObject.EndPoint = Converter.ConvertI2D(endPoint);
                // Only changed copies get a fresh id and are added to the model.
                newObject.LinearObjectAssignments.Id = this.Project.Model.GetNextLinearObjectId();
                this.Project.Model.LinearObjects.Add(newObject);
                linearObjects.Add(newObject);
            }
            // Runs over both the kept originals and the new copies; the returned list is not used
            // here.
            MoveObjectsHelper.MoveLinearObjects(Project, linearObjects, new Point(), out var newOneDimensionalObjects);
            this.EditorContext.Selection.LinearObjects.ClearSelection();
            this.EditorContext.Selection.LinearObjects.RemoveFromSelection(uselessLinesToRemove);
            // The selection ends up holding the kept originals plus the new copies.
            this.EditorContext.Selection.LinearObjects.AddToSelection(linearObjects, true);
            return changed;
        }

        /// <summary>
        /// Each selected node is mirrored and looked up in the model at its new position. A node
        /// lying on the mirror line finds itself and is kept. Otherwise a clone with a new id is
        /// added, either at the mirrored point or, if another node sits there, in place of that
        /// node, which is removed.
        /// </summary>
        private bool MirrorNodes(double averageDimension)
        {
            var objects = new List<NodeModel>();
            var uselessNodesToRemove = new List<NodeModel>();
            var selectedObjects = this.EditorContext.Selection.Nodes.SelectedObjects.ToList();

            bool changed = false;
            foreach (var sourceObject in selectedObjects)
            {
                NodeModel cloneNode = sourceObject.Clone();
                var newPoint = NtsGeometryHelper.MirrorPointByLine(cloneNode.Point,
                    this._firstPoint, this._secondPoint, averageDimension);
                ThrowIfPointIsNull(newPoint);
                NodeModel node = WallModelHelper.FindNodeAt(this.EditorContext.ProjectContext.Model, newPoint);

                if (ReferenceEquals(node, sourceObject))
                {
                    objects.Add(node);
                }
                else
                {
                    changed = true;
                    if (node == null)
                    {
                        cloneNode.Location = Converter.ConvertI2D(newPoint);
                    }
                    else
                    {
                        // The node already at the target is replaced: the clone takes its exact
                        // location, and both are removed from the selection.
                        this.EditorContext.ProjectContext.Model.Nodes.Remove(node);
                        cloneNode.Location = node.Location;
                        uselessNodesToRemove.Add(cloneNode);
                        uselessNodesToRemove.Add(node);
                    }
                    cloneNode.Id = this.Project.Model.GetNextNodeId();
                    this.EditorContext.ProjectContext.Model.Nodes.Add(cloneNode);
                    objects.Add(cloneNode);
                }
            }
            this.EditorContext.Selection.Nodes.ClearSelection();
            this.EditorContext.Selection.Nodes.RemoveFromSelection(uselessNodesToRemove);
            this.EditorContext.Selection.Nodes.AddToSelection(objects, true);
            // True if at least one clone was added.
            return changed;
        }

        /// <summary>
        /// Uses the bounding box of the whole model, not only the selection: every shape vertex,
        /// node location and linear-object endpoint. It returns the larger side rather than a mean;
        /// points spanning 10 by 4 give 10.
        /// </summary>
        private double GetAverageShapeDimension()
        {
            var allpoints = this.EditorContext.ProjectContext.Model.Shapes.SelectMany(x => x.Polygons.SelectMany(y => y.Points2D)).ToList();
            allpoints.AddRange(this.EditorContext.ProjectContext.Model.Nodes.Select(x => x.Location));
            allpoints.AddRange(this.EditorContext.ProjectContext.Model.LinearObjects.Select(x => x.StartPoint));
            allpoints.AddRange(this.EditorContext.ProjectContext.Model.LinearObjects.Select(x => x.EndPoint));
            var boundingBox = new BoundingBoxData(allpoints);

            return Math.Max(boundingBox.Width, boundingBox.Height);
        }

        /// <summary>
        /// CommitPoint ignores points unless at least one node, linear object or slab is selected.
        /// </summary>
        private bool InputEnabled()
        {
            return (this.Selection.Nodes.Any || this.Selection.LinearObjects.Any || this.Selection.Slabs.Any);
        }
    }
}
