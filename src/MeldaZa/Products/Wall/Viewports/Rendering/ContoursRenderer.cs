/*
 * Builds the contour result display in the wall editor. Render clears the previous run, reads the
 * selected contour item and its drawing data, and fills two entity lists: one for the flat view
 * and one for a 3D view of vertically deformed results. A DeformedContourProjector, created when
 * data and a length unit are available, moves mesh vertices, contour lines, inner lines and
 * stiffeners by their displacement values. UpdateVisibleEntities then syncs one list onto the
 * contours layer, choosing by deformation mode and, in the vertical case, by camera position.
 * Camera, mouse and view-fit events rerun that choice, and Dispose detaches them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using App.Diagrams;
using App.Geometry;
using ContourEngine;
using CustomEntities;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using EditorSupport;
using Palettes;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Results.Contours;

namespace MeldaZa.Products.Wall.Viewports.Rendering;

internal sealed class ContoursRenderer : BaseRenderer, IDisposable, ContoursRendererBase
{
    private readonly ISolverController _solverResults;
    private readonly EditorMessage _gridRenderer;

    /// <summary>
    /// Entities for the flat view and for the 3D view. With vertical deformation the 3D list holds
    /// the lifted copies, and UpdateVisibleEntities swaps between the two lists in the editor.
    /// </summary>
    private readonly List<Entity> _entities2D = new();
    private readonly List<Entity> _entities3D = new();
    /// <summary>
    /// These record which list was last synced, so repeated updates do not add the same list again.
    /// Clear resets both so that the next run's lists are added.
    /// </summary>
    private bool _entities2DShown;
    private bool _entities3DShown;
    /// <summary>
    /// True between CameraMoveBegin and CameraMoveEnd. OnMouseMove refreshes the visible list only
    /// while this is set.
    /// </summary>
    private bool _isCameraMoving;
    /// <summary>
    /// Deformation mode for the current run, set in Render. _showDeformed needs the deformed option
    /// and an item that allows deforming. The two direction flags only check the option, so the
    /// code reads them together with _showDeformed.
    /// </summary>
    private bool _showDeformed;
    private bool _deformInPlane;
    private bool _deformVertical;

    public ContoursRenderer(
        IWallProjectContext projectContext,
        EditorContext2 editorContext,
        ISolverController solverResults,
        EditorMessage gridRendered)
        : base(projectContext, editorContext, null)
    {
        _solverResults = solverResults;
        _gridRenderer = gridRendered;
        // These handlers let the 2D/3D choice follow the camera. Dispose must be called to detach
        // them.
        Editor.CameraMoveBegin += OnCameraMoveBegin;
        Editor.CameraMoveEnd += OnCameraMoveEnd;
        Editor.MouseMove += OnMouseMove;
        editorContext.Editor.ViewFitted += OnViewFitted;
    }

    /// <summary>
    /// Set by AddContourMeshes and nulled by Clear. Mesh3D stays null unless the result is shown
    /// with vertical deformation. Each mesh's EntityData holds its element map.
    /// </summary>
    public CustomMeshEntity Mesh3D { get; private set; }
    public CustomMeshEntity Mesh2D { get; private set; }

    /// <summary>
    /// Removes both entity sets from the editor and resets the shown flags. Without the reset,
    /// UpdateVisibleEntities would treat the new lists as already synced and would not add them.
    /// _deformVertical is not reset here; Render sets it again before it is read.
    /// </summary>
    public void Clear()
    {
        // Entities are removed from the editor before the lists are emptied. Once the lists are
        // cleared, RemoveMatching would have nothing to match, and the old entities would stay in
        // the view.
        Editor.Entities.RemoveMatching(_entities2D);
        Editor.Entities.RemoveMatching(_entities3D);
        _entities2D.Clear();
        _entities3D.Clear();
        Mesh2D = null;
        Mesh3D = null;
        _entities2DShown = false;
        _entities3DShown = false;
        _showDeformed = false;
        _deformInPlane = false;
    }

    public void Render()
    {
        // The layer is created first, because the entity lists are later synced onto it by name.
        EnsureContoursLayer();
        Clear();

        var analyticalModel = _solverResults.AnalyticalModel;
        var drawingData = EditorContext.Contours.Data as ContoursDrawingData;
        // When this is false, only Clear has effect, so the contour view is left empty.
        var showContours = Options.ShowContours && Model != null;
        var selectedItem = EditorContext.Contours.SelectedItem as ContourTreeItem;

        if (showContours)
        {
            // A support direction draws nothing. Clear has already run, so the view ends
            // up empty and the snap items from the last run stay in place.
            if (selectedItem?.DeformationDirection == PointAxis.Support)
            {
                return;
            }

            // Snap items are rebuilt from scratch on every run that gets past the support check.
            // AddStiffeners is the only code here that refills them.
            EditorContext.Contours.StiffenerElementsSnapItems.Clear();
            // The deformed display needs both the option and an item that allows deforming. Normal
            // and tangential directions move points in the plane, and vertical moves them out of
            // it.
            _showDeformed = Options.ContoursShowDeformed && selectedItem?.AllowDeforming == true;

            _deformInPlane = Options.ContoursShowDeformed &&
                  selectedItem?.DeformationDirection is PointAxis.Normal or PointAxis.Tangential;

            _deformVertical = Options.ContoursShowDeformed && selectedItem?.DeformationDirection == PointAxis.Vertical;

            // Without drawing data or a selected item, the factor stays neutral at 1.0.
            double directionFactor = drawingData == null || selectedItem == null ? 1.0 : DeformedContourProjector.GetDirectionFactor(selectedItem.DeformationDirection);

            // The unit is looked up only for an item that allows deforming. A null item or one
            // that forbids deforming gives a null unit, and that leaves the deformer null.
            LengthUnit? lengthUnit =
                selectedItem is { AllowDeforming: true } ? (LengthUnit?)selectedItem.FindUnit() : null;

            var units = ProjectContext.Model.Units.DimensionStructure;

            // A null deformer is passed on everywhere below. The helpers then either skip their
            // deformed branch or build flat points.
            var deformer = drawingData == null || lengthUnit == null
                ? null
                : new DeformedContourProjector(drawingData.DisplacementMinValue, drawingData.DisplacementMaxValue,
                    CalculateScaleFactor(_gridRenderer.SmartGridBox, 0.045), Options, directionFactor,
                    lengthUnit.Value, units);

            // Contour meshes and lines need a selected item and at least one drawing element.
            // Otherwise the plain analytical mesh is drawn, but only when no item is selected or
            // the item is a header. A non-header item without elements gets no mesh at all.
            if (selectedItem != null && drawingData != null && drawingData.Elements.Any())
            {
                AddContourMeshes(drawingData, deformer);
                AddContourLines(drawingData, deformer, selectedItem.DeformationDirection);
            }
            else if (selectedItem is not { IsHeader: false })
            {
                AddAnalyticalMesh(analyticalModel);
            }

            // Stored in the contours context even when it is null, so other code sees the deformer
            // of the latest run.
            EditorContext.Contours.CurrentDeformer = deformer;
            AddInnerLines(deformer, drawingData, analyticalModel, selectedItem);

            if (Options.ShowStiffeners && analyticalModel != null && selectedItem != null && drawingData != null)
            {
                // Stiffeners need the option, a model, a selected item and drawing data all
                // together.
                AddStiffeners(deformer, analyticalModel, drawingData, selectedItem);
            }

            // Syncs the freshly built lists. The shown flags were reset by Clear, so the current
            // list is always added here.
            UpdateVisibleEntities();
        }
    }

    public void Dispose()
    {
        Editor.CameraMoveBegin -= OnCameraMoveBegin;
        Editor.CameraMoveEnd -= OnCameraMoveEnd;
        Editor.MouseMove -= OnMouseMove;
        EditorContext.Editor.ViewFitted -= OnViewFitted;
    }

    private void OnViewFitted(object sender, EventArgs e)
    {
        // Fitting the view can move the camera into or out of its default position, which flips
        // the 2D/3D choice for vertical deformation.
        UpdateVisibleEntities();
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        // Re-evaluating while the camera moves lets the view switch between the flat and 3D lists
        // during a drag, not only when it ends.
        if (_isCameraMoving)
        {
            UpdateVisibleEntities();
        }
    }

    private void OnCameraMoveBegin(object sender, Workspace.CameraMoveEventArgs e)
    {
        _isCameraMoving = true;
    }

    private void OnCameraMoveEnd(object sender, Workspace.CameraMoveEventArgs e)
    {
        // The flag is cleared before the update, so later mouse moves stop triggering refreshes.
        _isCameraMoving = false;
        UpdateVisibleEntities();
    }

    private void AddStiffeners(
        IPointMover pointMover, AnalyticalModel analyticalModel,
        ContoursDrawingData drawingData, ContourTreeItem selectedItem)
    {
        // Stiffener lines are lifted by this offset so they sit above the contour mesh and lines.
        double zOffset = DrawingConstants.LabelOffsetLarge;

        // Deformed branch. Each element is moved using the cached values at its two joints. An
        // element is skipped if either joint has no cached value.
        if (_showDeformed && pointMover != null && drawingData != null)
        {
            foreach (var element in analyticalModel.StiffenerElements)
            {
                // Z starts at 0 so the mover works on flat points. The lift is added only after
                // moving.
                var startPoint = element.StartPoint.ConvertD3D(0.0);
                var endPoint = element.EndPoint.ConvertD3D(0.0);
                if (drawingData.StiffenerNodeValuesCache.TryGetValue(element.StartJoint.JointId, out var startValue) &&
                    drawingData.StiffenerNodeValuesCache.TryGetValue(element.EndJoint.JointId, out var endValue))
                {
                    pointMover.MovePoint(startPoint, startValue, selectedItem.DeformationDirection);
                    pointMover.MovePoint(endPoint, endValue, selectedItem.DeformationDirection);
                    startPoint.Z += zOffset;
                    endPoint.Z += zOffset;
                    // Vertical case: the 2D list gets the undeformed line at the lifted height,
                    // and the 3D list gets the moved line. The snapping line uses the moved points
                    // and is attached to the 3D entity as its EntityData.
                    if (_deformVertical)
                    {
                        var customLineEntity = CreateStiffenerLine(element.StartPoint.ConvertD3D(zOffset), element.EndPoint.ConvertD3D(zOffset));
                        _entities2D.Add(customLineEntity);
                        customLineEntity = CreateStiffenerLine(startPoint, endPoint);
                        _entities3D.Add(customLineEntity);
                        var snappingLine = new LinearElementSnappingLine(element, startPoint, endPoint, startValue, endValue);
                        EditorContext.Contours.StiffenerElementsSnapItems.Add(snappingLine);
                        customLineEntity.EntityData = snappingLine;
                    }
                    else if (_deformInPlane)
                    {
                        // In-plane case: one moved line serves both lists. For any other
                        // direction, no line is added for the element.
                        var customLineEntity = CreateStiffenerLine(startPoint, endPoint);
                        EditorContext.Contours.StiffenerElementsSnapItems.Add(
                            new LinearElementSnappingLine(element, startPoint, endPoint, startValue, endValue));

                        _entities2D.Add(customLineEntity);
                        _entities3D.Add(customLineEntity);
                    }
                }
            }

            return;
        }

        if (drawingData == null)
        {
            return;
        }

        // Undeformed branch: every stiffener gets a lifted line in both lists. A snap item is
        // added only when both joint values are cached, and it uses the line entity's own end
        // points.
        foreach (var stiffenerElement in analyticalModel.StiffenerElements)
        {
            var customLineEntity = CreateStiffenerLine(stiffenerElement.StartPoint.ConvertD3D(zOffset),
                stiffenerElement.EndPoint.ConvertD3D(zOffset));
            _entities2D.Add(customLineEntity);
            _entities3D.Add(customLineEntity);
            if (drawingData.StiffenerNodeValuesCache.TryGetValue(stiffenerElement.StartJoint.JointId, out var startValue) &&
                drawingData.StiffenerNodeValuesCache.TryGetValue(stiffenerElement.EndJoint.JointId, out var endValue))
                EditorContext.Contours.StiffenerElementsSnapItems.Add(new LinearElementSnappingLine(stiffenerElement,
                    customLineEntity.StartPoint, customLineEntity.EndPoint, startValue, endValue));
        }
    }

    private void EnsureContoursLayer()
    {
        if (!LayerExists(LayerNames.ContoursLayer))
        {
            GetOrCreateLayer(LayerNames.ContoursLayer);
        }
    }

    private void AddAnalyticalMesh(AnalyticalModel analyticalModel)
    {
        // Builds the mesh directly from the analytical model. A null result just leaves the mesh
        // out, and the outlines are still added.
        var customMeshEntity = AnalyticalModelRenderer.BuildMeshEntity(analyticalModel, Model, Settings, false);
        if (customMeshEntity != null)
        {
            _entities2D.Add(customMeshEntity);
        }

        AddOutlines(analyticalModel);
    }

    private void AddOutlines(AnalyticalModel analyticalModel)
    {
        foreach (var outline in analyticalModel.Outlines)
        {
            var customLinearPath =
                new CustomLinearPath(outline.Points.ToArray())
                {
                    Color = Color.Black,
                    ColorMethod = colorMethodType.byEntity
                };
            // Outlines are lifted to seven times the base offset, and VisualOrder is given the
            // same value.
            customLinearPath.Translate(0.0, 0.0, DrawingConstants.ActualZOffset * 7.0);
            customLinearPath.VisualOrder = DrawingConstants.ActualZOffset * 7.0;
            _entities2D.Add(customLinearPath);
        }
    }

    private void AddContourLines(
        ContoursDrawingData drawingData, IPointMover pointMover,
        PointAxis deformationDirection)
    {
        foreach (var element in drawingData.Lines)
        {
            // Deformed branch. Elements without nodal values are skipped. Deformed lines go to the
            // 3D list for vertical deformation and to the 2D list otherwise.
            if (_showDeformed && Options.ContoursShowDeformed)
            {
                var meshElement = element.Element;
                var collection = _deformVertical ? _entities3D : _entities2D;
                var dictionary = drawingData.ElementNodalValues;
                if (!dictionary.TryGetValue(meshElement.Id, out var cornerValues) || cornerValues == null)
                {
                    continue;
                }

                var x = element.StartPoint.X;
                var y = element.StartPoint.Y;
                var startPoint = new Point3D(x, y);
                x = element.EndPoint.X;
                y = element.EndPoint.Y;
                var endPoint = new Point3D(x, y);
                // The midpoint is taken from the flat points before any move. For example, start
                // (0,0) and end (2,0) give (1,0). Each of the three points is then moved by the
                // value interpolated at its own XY, so the path can bend in the middle.
                var midPoint = startPoint + (endPoint - startPoint) / 2.0;
                pointMover.MovePoint(startPoint,
                    ElementInterpolator.InterpolateAtXY(meshElement, cornerValues, startPoint.X,
                        startPoint.Y), deformationDirection);

                pointMover.MovePoint(endPoint,
                    ElementInterpolator.InterpolateAtXY(meshElement, cornerValues,
                        endPoint.X, endPoint.Y), deformationDirection);

                pointMover.MovePoint(midPoint,
                    ElementInterpolator.InterpolateAtXY(meshElement, cornerValues,
                        midPoint.X, midPoint.Y), deformationDirection);

                var source = new List<Point3D> { startPoint, midPoint, endPoint };
                var customLinearPath = new CustomLinearPath(source)
                {
                    Color = element.Color,
                    ColorMethod = colorMethodType.byEntity
                };
                // Deformed lines are lifted slightly above text spacing, and VisualOrder matches
                // that lift.
                customLinearPath.Translate(0.0, 0.0, DrawingConstants.TextSpacing + 0.001);
                customLinearPath.VisualOrder = DrawingConstants.TextSpacing + 0.001;
                collection.Add(customLinearPath);
            }

            // A flat copy is drawn when there is no deformation, and also with vertical
            // deformation so the 2D list has lines for the default camera view. In-plane and other
            // deformed modes get no flat copy.
            if (_showDeformed && _deformVertical || !_showDeformed)
            {
                var flatSource = new List<Point3D>
                {
                    new(element.StartPoint.X, element.StartPoint.Y),
                    new(element.EndPoint.X, element.EndPoint.Y)
                };

                var customLinearPath =
                    new CustomLinearPath(flatSource) { Color = element.Color, ColorMethod = colorMethodType.byEntity };
                customLinearPath.Translate(0.0, 0.0, DrawingConstants.ActualZOffset);
                customLinearPath.VisualOrder = DrawingConstants.ActualZOffset;
                _entities2D.Add(customLinearPath);
            }
        }
    }

    private void AddContourMeshes(ContoursDrawingData drawingData, IPointMover pointMover)
    {
        // Sizes follow fan triangulation, where n points give n - 2 triangles. For example,
        // elements with 3 and 4 points need 7 vertices and 1 + 2 = 3 triangles.
        var vertexCount = drawingData.Elements.Sum(element => element.Points.Length);
        var triangleCount = drawingData.Elements.Sum(element => element.Points.Length - 2);
        var mesh2D = CustomEntityFactory.CreateCustomMesh(triangleCount, vertexCount);
        // Both meshes are sized from the same counts. The 3D mesh exists only for vertical
        // deformation.
        var mesh3D = _showDeformed && _deformVertical ? CustomEntityFactory.CreateCustomMesh(triangleCount, vertexCount) : null;
        var vertexOffset3D = 0;
        var vertexOffset2D = 0;
        var triangleIndex3D = 0;
        var triangleIndex2D = 0;
        var elementMap2D = new Dictionary<int, int>();
        var elementMap3D = new Dictionary<int, int>();
        foreach (var element in drawingData.Elements)
        {
            // Vertex offsets advance by each element's point count, and the returned triangle
            // index is carried into the next call, so the elements fill the shared buffers one
            // after another.
            if (_showDeformed && mesh3D != null)
            {
                var points = GetElementPoints(pointMover, element, Options);
                triangleIndex3D = CustomEntityFactory.AppendFanTriangles(points, mesh3D, vertexOffset3D, element, triangleIndex3D, elementMap3D, null);
                vertexOffset3D += points.Length;
            }

            // The 2D mesh uses deformed points only for in-plane deformation. Otherwise it always
            // gets flat points, because GetElementPoints with a null mover does not move them.
            if (_showDeformed && _deformInPlane)
            {
                var deformedPoints = GetElementPoints(pointMover, element, Options);
                triangleIndex2D = CustomEntityFactory.AppendFanTriangles(deformedPoints, mesh2D, vertexOffset2D, element, triangleIndex2D, elementMap2D, null);
                vertexOffset2D += deformedPoints.Length;
            }
            else
            {
                var flatPoints = GetElementPoints(null, element, Options);
                triangleIndex2D = CustomEntityFactory.AppendFanTriangles(flatPoints, mesh2D, vertexOffset2D, element, triangleIndex2D, elementMap2D, null);
                vertexOffset2D += flatPoints.Length;
            }
        }

        Mesh2D = mesh2D;
        Mesh3D = mesh3D;
        // The element maps filled during triangulation are kept as EntityData on each mesh.
        mesh2D.EntityData = elementMap2D;
        _entities2D.Add(mesh2D);
        if (mesh3D == null)
        {
            return;
        }

        mesh3D.EntityData = elementMap3D;
        _entities3D.Add(mesh3D);
    }

    private void UpdateVisibleEntities(bool invalidate = true)
    {
        // With contours turned off, the update removes everything instead of syncing.
        if (!Options.ShowContours)
        {
            Clear();
        }
        else
        {
            // Undeformed and in-plane results always use the 2D list. This path returns before
            // Invalidate, so it does not repaint the editor itself.
            if (_showDeformed && _deformInPlane || !_showDeformed)
            {
                if (!_entities2DShown)
                {
                    Editor.Entities.RemoveMatching(_entities3D);
                    SyncEntities(_entities2D, LayerNames.ContoursLayer);
                    _entities2DShown = true;
                    _entities3DShown = false;
                }

                return;
            }

            // The remaining case is a deformed result that is not in-plane. In the default camera
            // position the flat list is shown, and any other camera position shows the 3D list.
            // RemoveMatching runs on every call, but syncing happens only when the choice changes.
            if (EditorContext.Editor.IsCameraInDefaultPosition())
            {
                Editor.Entities.RemoveMatching(_entities3D);
                if (!_entities2DShown)
                {
                    SyncEntities(_entities2D, LayerNames.ContoursLayer);
                    _entities2DShown = true;
                    _entities3DShown = false;
                }
            }
            else
            {
                Editor.Entities.RemoveMatching(_entities2D);
                if (!_entities3DShown)
                {
                    SyncEntities(_entities3D, LayerNames.ContoursLayer);
                    _entities3DShown = true;
                    _entities2DShown = false;
                }
            }

            if (invalidate)
            {
                Editor.Invalidate();
            }
        }
    }

    private void AddInnerLines(
        IPointMover pointMover, ContoursDrawingData drawingData,
        AnalyticalModel analyticalModel, ContourTreeItem selectedItem)
    {
        if (analyticalModel == null)
        {
            return;
        }

        // Null or header items draw inner lines in the selection color, and result items draw them
        // in the translucent guide color.
        Color color = selectedItem == null || selectedItem.IsHeader ? DrawingConstants.SelectionColor : DrawingConstants.GuideColorAlpha;
        bool contoursShowElements = Options.ContoursShowElements;
        foreach (var innerLine in analyticalModel.InnerLines)
        {
            var list = _deformVertical ? _entities3D : _entities2D;
            // Each point is looked up by its flat XY in the displacement cache. If any point is
            // missing, the whole deformed line is dropped rather than drawn partly moved.
            if (_showDeformed && drawingData != null && pointMover != null && contoursShowElements)
            {
                var points = new Point3D[innerLine.Points.Count];
                var allMoved = true;
                for (var index = 0; index < innerLine.Points.Count; index++)
                {
                    var point = innerLine.Points[index];
                    var movedPoint = new Point3D(point.X, point.Y);
                    if (!drawingData.ElementDisplacementValuesCache.TryGetValue(movedPoint, out var displacement) || selectedItem == null)
                    {
                        allMoved = false;
                        break;
                    }

                    pointMover.MovePoint(movedPoint, displacement, selectedItem.DeformationDirection);
                    // Vertically moved points get an extra lift so that the line stays above the
                    // deformed surface.
                    if (selectedItem.DeformationDirection == PointAxis.Vertical)
                    {
                        movedPoint.Z += DrawingConstants.TextSpacing;
                    }

                    points[index] = movedPoint;
                }

                if (allMoved)
                {
                    list.Add(CustomEntityFactory.CreateCustomLinearPath(points, color, 1));
                }
            }

            // Original-shape guides always go to the 3D list. They go to the 2D list only when the
            // deformed display is also on.
            if (Options.ContoursShowOriginalShape)
            {
                // Each path gets copies rather than the model's own point objects.
                var originalPoints = innerLine.Points.Select(linePoint => (Point3D)linePoint.Clone()).ToList();
                _entities3D.Add(CustomEntityFactory.CreateCustomLinearPath(originalPoints, DrawingConstants.GuideColor, 3));
            }

            if (Options.ContoursShowOriginalShape && Options.ContoursShowDeformed)
            {
                var originalPoints = innerLine.Points.Select(linePoint => (Point3D)linePoint.Clone()).ToList();
                _entities2D.Add(CustomEntityFactory.CreateCustomLinearPath(originalPoints, DrawingConstants.GuideColor, 3));
            }

            // Undeformed element lines are drawn only when elements are shown and the result is
            // either undeformed or vertically deformed.
            if (!contoursShowElements || _showDeformed && !_deformVertical)
            {
                continue;
            }

            var elementPoints = innerLine.Points.Select(linePoint => (Point3D)linePoint.Clone()).ToList();
            _entities2D.Add(CustomEntityFactory.CreateCustomLinearPath(elementPoints, color, 1));
        }

        // Linear objects with a non-blank stiffener label are drawn as guide lines at text-spacing
        // height, using the same list rules as the inner-line guides.
        if (Options.ContoursShowOriginalShape)
        {
            _entities3D.AddRange(from linearObject in Model.LinearObjects
                where !string.IsNullOrWhiteSpace(linearObject.LinearObjectAssignments.StiffenerLabel)
                select CustomEntityFactory.CreateCustomLinearPath(new List<Point3D>
                {
                    linearObject.StartPoint.ConvertD3D(DrawingConstants.TextSpacing), linearObject.EndPoint.ConvertD3D(DrawingConstants.TextSpacing)
                }, DrawingConstants.GuideColor, 3));
        }

        if (Options.ContoursShowOriginalShape && Options.ContoursShowDeformed)
        {
            _entities2D.AddRange(from linearObject in Model.LinearObjects
                where !string.IsNullOrWhiteSpace(linearObject.LinearObjectAssignments.StiffenerLabel)
                select CustomEntityFactory.CreateCustomLinearPath(new List<Point3D>
                {
                    linearObject.StartPoint.ConvertD3D(DrawingConstants.TextSpacing), linearObject.EndPoint.ConvertD3D(DrawingConstants.TextSpacing)
                }, DrawingConstants.GuideColor, 3));
        }
    }

    private Point3D[] GetElementPoints(
        IPointMover pointMover, DrawingElement element,
        WallRenderOptions options)
    {
        var points = new Point3D[element.Points.Length];
        // The selected item is read again from the context rather than passed in.
        var selectedItem = EditorContext.Contours.SelectedItem as ContourTreeItem;
        // Points are moved only when the item allows deforming, a mover exists, the option is on,
        // and the point and value arrays have equal length. Otherwise the flat copies are
        // returned.
        var canDeform = selectedItem != null &&
                   pointMover != null && element.Points.Length == element.PointValues.Length && options.ContoursShowDeformed &&
                   selectedItem.AllowDeforming;

        for (var i = 0; i < element.Points.Length; i++)
        {
            var point = element.Points[i];
            // The X and Y of each point are copied into a new point, so the element's own points
            // are never moved.
            var flatPoint = new Point3D(point.X, point.Y);
            if (canDeform)
            {
                pointMover.MovePoint(flatPoint, element.DisplacementValues[i], selectedItem.DeformationDirection);
            }

            points[i] = flatPoint;
        }

        return points;
    }

    private CustomLineEntity CreateStiffenerLine(Point3D startPoint, Point3D endPoint)
    {
        // Color and width come from the objects settings at the time the line is created.
        return new CustomLineEntity(startPoint, endPoint)
        {
            ColorMethod = colorMethodType.byEntity,
            Color = Settings.ObjectsSettings.ContourStiffenersColor.Convert(),
            LineWeight = (float)Settings.ObjectsSettings.ContourStiffenersWidth,
            LineWeightMethod = colorMethodType.byEntity
        };
    }
}
