/*
 * Translates the selected nodes, linear objects and shapes of a wall model by one vector as a
 * single undoable action. MoveObjects runs the steps in a fixed order: shapes are offset, then
 * linear objects are moved and any other object they now overlap is split around them, then nodes
 * are moved or merged into nodes already at their new spot. The bounds validator runs only after
 * all three steps. Rounding, the snapping-cache update and the selection refresh happen only when
 * validation passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using EditorSupport;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using WallUnitsModel;
using WallValidation;

namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
    internal static class MoveObjectsHelper
    {
        public static bool MoveObjects(EditorContext2 editorContext, EditorService editingServices, IBoundsValidator extentsValidation, List<NodeModel> nodes, List<LinearObjectModel> linearObjects, List<ShapeModel> shapes, Point vector)
        {
            var response = editingServices.RunUndoableAction(() =>
            {
                MoveShapes(editorContext, shapes, vector);

                MoveLinearObjects(editorContext.ProjectContext, linearObjects, vector, out var modifiedLinearObjects);
                MergeCoincidentNodes(editorContext, nodes, vector);

                // Validation sees the fully moved model; on failure the lambda returns false
                // before coordinates are rounded or the snapping cache and selection are
                // refreshed, and that false is what MoveObjects returns.
                if (extentsValidation.Validate(true, true) == false)
                {
                    return false;
                }

                WallModelHelper.RoundAllCoordinates(editorContext.ProjectContext);
                editorContext.Snapping.Cache.UpdateFromModelArgs(editorContext.ProjectContext);
                editorContext.Selection.ClearExcludedTypes();
                editorContext.Selection.State.UpdateSelection();
                SelectToolHelper.ResetEditorState(editorContext);

                return true;
            });
            return response;
        }

        /// <summary>
        /// Returns a map from each moved node to the node that represents it afterwards: either a
        /// node it was merged into, or itself. Example: moving a node at (0,0) by (5,0) onto a
        /// non-moving node at (5,0) copies its assignments to that node, removes it from the model
        /// and maps it to that node.
        /// </summary>
        public static IDictionary<NodeModel, NodeModel> MergeCoincidentNodes(EditorContext2 editorContext, List<NodeModel> nodes, Point vector)
        {
            var originalNodes = new Dictionary<NodeModel, NodeModel>();

            var wallModel = editorContext.ProjectContext.Model;
            List<NodeModel> modifiedNodes = new List<NodeModel>();
            foreach (var modelNode in nodes)
            {
                var newLocation = new Point(modelNode.Location.X + vector.X, modelNode.Location.Y + vector.Y);
                var mergeTarget = WallModelHelper.QueryNodesAt(wallModel.Nodes, newLocation.X, newLocation.Y).FirstOrDefault();

                // Nodes in the moving set are never merge targets because they move as well; only
                // the first node found at the new location is considered.
                if (mergeTarget != null && !nodes.Contains(mergeTarget))
                {
                    mergeTarget.Assignments.CopyFrom(modelNode.Assignments);
                    wallModel.Nodes.Remove(modelNode);
                    modifiedNodes.Add(modelNode);
                    modifiedNodes.Add(mergeTarget);
                    originalNodes[modelNode] = mergeTarget;
                }
                else
                {
                    modelNode.Location = newLocation;
                    originalNodes[modelNode] = modelNode;
                }
            }
            // Only merged pairs are added here, both the removed node and its target; nodes that
            // were simply moved are not passed.
            editorContext.Selection.Nodes.AddToSelection(modifiedNodes, true);
            return originalNodes;
        }

        private static IEnumerable<Tuple<Point, Point>> CalculateSegments(ILinearObjectDefinition original, ILinearObjectDefinition movedObject)
        {
            var intervals = DefinitionsHelper.GetCoordinateRange(original).DisjointIntervals(DefinitionsHelper.GetCoordinateRange(movedObject));
            // Intervals shorter than 0.0001 are dropped as empty; each remaining interval's ends
            // are turned back into points on the original object, so every piece lies on its line.
            foreach (var r in intervals.Where(r => Math.Abs(r.Start - r.End) >= 0.0001))
            {
                yield return new Tuple<Point, Point>(
                    DefinitionsHelper.GetPointAtCoordinate(original, r.Start),
                    DefinitionsHelper.GetPointAtCoordinate(original, r.End));
            }
        }
        /// <summary>
        /// Rebuilds the model's linear object list: objects not being moved come first, followed by
        /// each moved object and the pieces cut from any object it lands on. An overlapped object
        /// is removed whole and replaced by the segments from CalculateSegments, each a copy of it
        /// with a new id. modifiedObjects collects pieces cut from objects that were themselves
        /// moving or already cut.
        /// </summary>
        public static void MoveLinearObjects(IWallProjectContext projectContext, IList<LinearObjectModel> movedObjects, Point vector, out List<LinearObjectModel> modifiedObjects)
        {
            modifiedObjects = new List<LinearObjectModel>();
            var allModels = projectContext.Model.LinearObjects.Except(movedObjects).ToList();
            allModels.ForEach(DefinitionsHelper.NormalizeDirection);
            // Ids are handed out sequentially from this one value: if it is 12 and two pieces are
            // cut, they get 12 and 13.
            var id = projectContext.Model.GetNextLinearObjectId();
            foreach (var movedObject in movedObjects)
            {
                movedObject.StartPoint += vector;
                movedObject.EndPoint += vector;
                DefinitionsHelper.NormalizeDirection(movedObject);
                var overlappingModels = allModels.Where(other => DefinitionsHelper.IsSameLocation(other, movedObject)).ToList();
                // Each moved object is added before the next one is processed, so a later moved
                // object can cut an earlier one.
                allModels.Add(movedObject);
                if (!overlappingModels.Any())
                {
                    continue;
                }

                foreach (var originalObject in overlappingModels)
                {
                    DefinitionsHelper.NormalizeDirection(originalObject);
                    allModels.Remove(originalObject);

                    var newModels = CalculateSegments(originalObject, movedObject).ToList();

                    foreach (var segment in newModels)
                    {
                        var newModel = new LinearObjectModel(originalObject)
                        {
                            LinearObjectAssignments = {Id = id++},
                            StartPoint = segment.Item1,
                            EndPoint = segment.Item2
                        };

                        DefinitionsHelper.NormalizeDirection(newModel);

                        if (movedObjects.Contains(originalObject) || modifiedObjects.Contains(originalObject))
                        {
                            modifiedObjects.Add(newModel);
                        }

                        allModels.Add(newModel);
                    }
                }
            }

            projectContext.Model.LinearObjects.Clear();
            projectContext.Model.LinearObjects.AddRange(allModels);
        }


        private static void MoveShapes(EditorContext2 editorContext, List<ShapeModel> selectedShapes, Point vector)
        {
            WallPlatesHelper.OffsetAllShapes(editorContext, selectedShapes, vector);

            editorContext.ModelContext.Geometry.AddShape(selectedShapes, null);
        }
    }
}
