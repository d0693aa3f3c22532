/*
 * Builds SelectionSet contents from the editor's current view: a whole-model selection, a per-kind
 * selection for the select menu, a box selection and a click selection. Every instance method
 * reads render options, model and snapping through the shared EditorContext2 on each call, so
 * switching a Show flag changes what the next call returns. Box and click tests work in screen
 * pixels via WorldToScreen. Rendered plate regions are mapped back to model shapes by matching
 * PlateId and PlateType.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Diagrams;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Region = devDept.Eyeshot.Entities.Region;
using EditorSupport;
using Palettes;
using StiffenerEditing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using WallSelectionHelpers;

namespace MeldaZa.Products.Wall.Editor.Select.Core
{
    internal sealed class ObjectsSelector
    {
        /// <summary>
        /// The only dependency; render options, editor, project, snapping and snapping cache are
        /// all fetched from it on demand and never cached here.
        /// </summary>
        private readonly EditorContext2 context;

        public WallRenderOptions RenderOptions
        {
            get
            {
                return context.RenderOptions;
            }
        }

        /// <summary>
        /// IncludePlates, IncludeNodes and IncludeLinearObjects mirror the view's Show toggles, so
        /// a hidden kind cannot be picked by full, box or click selection.
        /// </summary>
        internal bool IncludePlates
        {
            get
            {
                return RenderOptions.ShowPlates;
            }
        }

        internal bool IncludeNodes
        {
            get
            {
                return RenderOptions.ShowNodes;
            }
        }

        internal bool IncludeGrid
        {
            get
            {
                return RenderOptions.ShowGrid;
            }
        }

        internal bool IncludeLinearObjects
        {
            get
            {
                return RenderOptions.ShowStiffeners;
            }
        }

        private MeldaZa.Products.Wall.Editor.Core.WallEditor Editor
        {
            get
            {
                return context.Editor;
            }
        }

        internal IWallProjectContext Project
        {
            get
            {
                return context.ProjectContext;
            }
        }

        public ObjectsSelector(EditorContext2 editorContext)
        {
            context = editorContext;
        }

        /// <summary>
        /// Nodes and shapes come straight from the model, but linear objects come from the
        /// stiffener entities drawn on the stiffeners layer, so a linear object without a drawn
        /// entity is left out.
        /// </summary>
        public SelectionSet CreateFullSelection()
        {
            SelectionSet selection = new SelectionSet();
            if (IncludeNodes)
            {
                selection.Nodes.AddRange(Project.Model.Nodes);
            }

            if (IncludeLinearObjects)
            {
                // This is a hard cast: a stiffener entity whose EntityData is another type throws
                // InvalidCastException here, whereas SelectAtPoint uses 'as' and skips such
                // entities.
                selection.LinearObjects.AddRange(Editor.Entities
                                                       .Where(entity => string.Equals(entity.LayerName, LayerNames.StiffenersLayer))
                                                       .OfType<StiffenerEntity>()
                                                       .Select(stiffener => (LinearObjectModel)stiffener.EntityData));
            }

            if (IncludePlates)
            {
                // Takes every shape with no PlateType filter, openings included.
                selection.Slabs.AddRange(Project.Model.Shapes);
            }

            return selection;
        }

        /// <summary>
        /// Every object of the model of one kind of the context menu's select items; restraints
        /// are the supported or sprung nodes and the supported lines, pressures the plates with
        /// uniform area loads and area loads the plates with linear area loads.
        /// </summary>
        internal static SelectionSet CreateSelection(WallModel model, SelectScopeViewModels.ProjectSettings kind)
        {
            SelectionSet selection = new SelectionSet();
            // Static and independent of render options, so hidden kinds are still selected; a kind
            // not handled by the switch yields an empty set.
            switch (kind)
            {
                case SelectScopeViewModels.ProjectSettings.All:
                    selection.Nodes.AddRange(model.Nodes);
                    selection.LinearObjects.AddRange(model.LinearObjects);
                    selection.Slabs.AddRange(model.Shapes);
                    break;
                case SelectScopeViewModels.ProjectSettings.Nodes:
                    selection.Nodes.AddRange(model.Nodes);
                    break;
                case SelectScopeViewModels.ProjectSettings.Plates:
                    selection.Slabs.AddRange(model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Solid));
                    break;
                case SelectScopeViewModels.ProjectSettings.Openings:
                    selection.Slabs.AddRange(model.Shapes.Where(shape => shape.Assignments.PlateType == ShapeType.Opening));
                    break;
                case SelectScopeViewModels.ProjectSettings.Restraints:
                    selection.Nodes.AddRange(model.Nodes.Where(node => node.Assignments.SupportDefinition != null || node.Assignments.SpringDefinition != null));
                    selection.LinearObjects.AddRange(model.LinearObjects.Where(line => line.LinearObjectAssignments.SupportDefinition != null));
                    break;
                case SelectScopeViewModels.ProjectSettings.PointLoads:
                    selection.Nodes.AddRange(model.Nodes.Where(node => node.Assignments.HasPointLoads()));
                    break;
                case SelectScopeViewModels.ProjectSettings.LineLoads:
                    selection.LinearObjects.AddRange(model.LinearObjects.Where(line => line.LinearObjectAssignments.UniformLineLoadsAssignments.Any()));
                    break;
                case SelectScopeViewModels.ProjectSettings.Pressures:
                    selection.Slabs.AddRange(model.Shapes.Where(shape => shape.Assignments.UniformAreaLoads.Any()));
                    break;
                case SelectScopeViewModels.ProjectSettings.AreaLoads:
                    selection.Slabs.AddRange(model.Shapes.Where(shape => shape.Assignments.LinearAreaLoads.Any()));
                    break;
            }

            return selection;
        }

        /// <summary>
        /// An object is picked only if its projected end points or corners all lie inside the
        /// rectangle; partial overlap is not enough. Nodes come from the snapping cache's
        /// NodePoints, not from the model, so the result depends on that cache being current.
        /// </summary>
        public SelectionSet SelectInRectangle(RectangleF rectangle)
        {
            var nodePoints = context.SnappingCache.NodePoints;
            var result = new SelectionSet();
            if (IncludeLinearObjects)
            {
                var linearObjects = context.ProjectContext.Model.LinearObjects;
                // Both end points are converted with ConvertD3D(0.0) before projection; a line
                // with either end outside the box is skipped.
                result.LinearObjects.AddRange(from linearObject in linearObjects
                                              where IsInRectangle(linearObject.StartPoint.ConvertD3D(0.0), linearObject.EndPoint.ConvertD3D(0.0), rectangle)
                                              select linearObject);
            }

            if (IncludeNodes)
            {
                // A node is a single point, so it is passed as both start and end.
                result.Nodes.AddRange(from node in nodePoints
                                      where IsInRectangle(node.Node.Point, node.Node.Point, rectangle)
                                      select node.Node);
            }

            if (IncludePlates)
            {
                List<Region> renderedPlates = Editor.RenderedPlates;
                foreach (var entity in renderedPlates)
                {
                    // BoxMin and BoxMax are the region's bounding-box corners, so both projected
                    // corners must fall inside the rectangle.
                    if (IsInRectangle(entity.BoxMin, entity.BoxMax, rectangle))
                    {
                        var plate = (Plate)entity.EntityData;
                        // The rendered Plate is matched to a model shape by PlateId and PlateType
                        // together; a plate with no matching shape is dropped silently.
                        var shape = Project.Model.Shapes.FirstOrDefault(s => s.Assignments.PlateId == plate.Assignments.PlateId && s.Assignments.PlateType == plate.Assignments.PlateType);
                        if (shape != null)
                        {
                            result.Slabs.Add(shape);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each kind is tried only while the result is still empty: a node first, then the first
        /// stiffener hit, then the topmost plate, so at most one object is returned. A node in
        /// excludedNodes (null means none) is not picked, and the click falls through to lines and
        /// plates.
        /// </summary>
        public SelectionSet SelectAtPoint(Point3D point, ISet<NodeModel> excludedNodes)
        {
            var result = new SelectionSet();
            // The node lookup uses the raw click point, before SnapSelectionPoint moves it; the
            // line and plate tests use the snapped point.
            var nodeByPoint = FindSnappedNode(point);
            point = SnapSelectionPoint(point);
            if (IncludeNodes && !result.HasAnyItems() && nodeByPoint != null && (excludedNodes == null || !excludedNodes.Contains(nodeByPoint)))
            {
                result.Nodes.Add(nodeByPoint);
            }

            if (IncludeLinearObjects && !result.HasAnyItems())
            {
                // Stiffener hit testing takes a screen point; when stiffeners overlap, the first
                // hit in entity order wins.
                var screenPoint = Editor.WorldToScreen(point);
                var linearObjectModel = (from linearObject in Editor.Entities
                                                                   .Where(entity => string.Equals(entity.LayerName, LayerNames.StiffenersLayer))
                                                                   .OfType<StiffenerEntity>()
                                                                   .Select(stiffener => stiffener.EntityData as LinearObjectModel)
                                         where linearObject != null && StiffenerGeometryHelper.IsPointInStiffener(context, linearObject, screenPoint)
                                         select linearObject).FirstOrDefault();
                if (linearObjectModel != null)
                {
                    result.LinearObjects.Add(linearObjectModel);
                }
            }

            if (IncludePlates && !result.HasAnyItems())
            {
                var point2D = new Point2D(point.X, point.Y);
                // A region matches if the point is inside it or within 0.01 of its contour, so a
                // click on a shared edge can match both neighbours and the ordering below decides.
                var list = Editor.RenderedPlates.Where(region => region.IsPointInside(point2D) || region.IsPointOnContour(point, 0.01)).ToList();
                // Descending on a bool puts openings first, then higher Order wins; e.g. a solid
                // plate with Order 5 under an opening with Order 1 yields the opening.
                var plate = (from region in list
                             select (Plate)region.EntityData into candidate
                             orderby candidate.Assignments.PlateType == ShapeType.Opening descending, candidate.Assignments.Order descending
                             select candidate).FirstOrDefault();
                if (plate != null)
                {
                    var shape = Project.Model.Shapes.FirstOrDefault(s => s.Assignments.PlateId == plate.Assignments.PlateId && s.Assignments.PlateType == plate.Assignments.PlateType);
                    if (shape != null)
                    {
                        result.Slabs.Add(shape);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Snaps the point to the cached node positions within the current snap tolerance, then
        /// looks up the model node at the snapped position; the caller treats null as no node.
        /// </summary>
        private NodeModel FindSnappedNode(Point3D point)
        {
            var tolerance = context.Snapping.GetSnapTolerance();
            var snappedPoint = context.Snapping.PerformSnap(context.SnappingCache.Nodes, point, tolerance);
            var node = WallModelHelper.FindNodeAt(Project.Model, snappedPoint);
            return node;
        }

        /// <summary>
        /// Both points are truncated to whole pixels. RectangleF.Contains includes the left and top
        /// edges but not the right and bottom, so with X=10 and Width=100 a screen x of 109.7
        /// becomes 109 and counts, while 110 does not.
        /// </summary>
        private bool IsInRectangle(Point3D start, Point3D end, RectangleF rectangle)
        {
            var screenStart = Editor.WorldToScreen(start);
            var screenEnd = Editor.WorldToScreen(end);
            return rectangle.Contains(new Point((int)screenStart.X, (int)screenStart.Y)) && rectangle.Contains(new Point((int)screenEnd.X, (int)screenEnd.Y));
        }

        /// <summary>
        /// Uses SnapSelectPoint mode; when SnapPoint2D returns null, the click point is used
        /// unchanged.
        /// </summary>
        private Point3D SnapSelectionPoint(Point3D point)
        {
            var result = context.Snapping.SnapPoint2D(context.RenderOptions, SnapMode.SnapSelectPoint, point);
            return result?.SnappedPoint ?? point;
        }
    }
}
