/*
 * Holds a model's shapes, grid lines, nodes and linear objects in observable collections, and
 * offers methods to add, remove, query and clear them, plus snap point, edge and bounds
 * calculations built over all four. Grid lines are stored twice: in an ordered list and in a
 * dictionary keyed by their line segment, and every grid line method that adds, inserts, removes,
 * replaces or clears updates both. The bulk add and remove methods send each item through the
 * single-item method inside one update scope on the target collection. Any change to the shape
 * collection raises ShapesChanged, and notifications for all four collections can be suspended and
 * resumed together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using GeometryCalculations;
using MeldaZa.CoreAssets.BusinessObject.Codes.CodeHelpers;
using MeldaZa.CoreAssets.BusinessObject.Concrete.Designers;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Model.Interfaces;
using MeldaZa.CoreAssets.Model.Interfaces.Models.Slab;
using MeldaZa.CoreAssets.Model.Interfaces.Models.Wall;
using MeldaZa.CoreAssets.Models;
using MeldaZa.CoreAssets.Models.Interfaces;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Messages.Warnings;
using Guard = CoreUtilities.Guard;

namespace MeldaZa.CoreAssets.GUI.Framework.Model
{
    public abstract class BaseMainModel : MementoUndoableBase, ISuspendNotifications, IMainModel
    {
        /// <summary>
        /// The only collection with its own CollectionChanged handler, which forwards every change
        /// to ShapesChanged.
        /// </summary>
        private readonly CustomObservableCollection<ShapeDataModel> shapes;
        private readonly CustomObservableCollection<GridLineDefinitionModel> gridLines;
        /// <summary>
        /// Mirrors gridLines for lookup by segment; Dictionary.Add throws on a segment key that is
        /// already present, so two definitions with equal segments cannot both be added.
        /// </summary>
        private readonly Dictionary<SegmentData, GridLineDefinitionModel> gridLineDefinitionsDictionary;
        private readonly CustomObservableCollection<NodeModel> nodes;
        private readonly CustomObservableCollection<LinearObject> linearObjets;

        /// <summary>
        /// Undo is switched off while the collections are created and passed to ObserveCollection,
        /// and is switched back on only after all four are registered.
        /// </summary>
        protected BaseMainModel(IUndoManager undoManager) : base(undoManager)
        {
            UndoEnabled = false;

            shapes = new CustomObservableCollection<ShapeDataModel>();
            // The handler is attached before the collection is handed to ObserveCollection, so it
            // is in place before anything else can touch it.
            shapes.CollectionChanged += Shapes_CollectionChanged;
            ObserveCollection(shapes);
            gridLines = new CustomObservableCollection<GridLineDefinitionModel>();
            ObserveCollection(gridLines);
            gridLineDefinitionsDictionary = new Dictionary<SegmentData, GridLineDefinitionModel>();
            nodes = new CustomObservableCollection<NodeModel>();
            ObserveCollection(nodes);
            linearObjets = new CustomObservableCollection<LinearObject>();
            ObserveCollection(linearObjets);

            UndoEnabled = true;
        }

        /// <summary>
        /// Ignores the kind of change; adds, removes, replacements and resets all raise the same
        /// event with no details.
        /// </summary>
        private void Shapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseShapesChanged();
        }

        #region Events

        public event EventHandler ShapesChanged;

        #endregion

        #region Event Invocators

        public void RaiseShapesChanged()
        {
            OnShapesChanged();
        }

        #endregion

        #region Event Callbacks

        /// <summary>
        /// Virtual so derived models can hook in; with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnShapesChanged()
        {
            if (ShapesChanged != null)
            {
                ShapesChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Model Properties

        public IObservableCollection<ShapeDataModel> Shapes
        {
            get
            {
                return shapes;
            }
        }

        public IObservableCollection<NodeModel> Nodes
        {
            get
            {
                return nodes;
            }
        }

        public IObservableCollection<LinearObject> LinearObjects
        {
            get
            {
                return linearObjets;
            }
        }

        public IObservableCollection<GridLineDefinitionModel> GridLines
        {
            get
            {
                return gridLines;
            }
        }

        public abstract BoundingBoxData WorkspaceBoundingBoxData { get; }

        #endregion

        /// <summary>
        /// Clears shapes, then grid lines, then linear objects, then nodes; each step unsubscribes
        /// the items' events before removing them.
        /// </summary>
        public virtual void Clear()
        {
            ClearShapes();
            ClearGridLineDefinitions();
            ClearLinearObjects();
            ClearNodes();
        }

        public virtual void ClearShapes()
        {
            // Events are unsubscribed while the items are still reachable, since Clear drops the
            // references.
            shapes.ForEach(item => item.UnsubscribeAllEvents());
            shapes.Clear();
        }

        public virtual void ClearLinearObjects()
        {
            linearObjets.ForEach(item => item.UnsubscribeAllEvents());
            linearObjets.Clear();
        }

        public virtual void ClearGridLineDefinitions()
        {
            gridLines.ForEach(item => item.UnsubscribeAllEvents());     
            gridLines.Clear();
            // Cleared together with the list so the segment lookup never returns a definition that
            // is no longer in the model.
            gridLineDefinitionsDictionary.Clear();
        }

        public void ClearNodes()
        {
            nodes.ForEach(item => item.UnsubscribeAllEvents());
            nodes.Clear();
        }

        #region Node
        
        public void AddNode(NodeModel node)
        {
            Guard.RequireNotNull(node, "node", Component.GUI, "{342A0ACD-1051-4C07-B779-F2A2682E7F79}");

            nodes.Add(node);
        }

        public void AddNodes(IEnumerable<NodeModel> newNodes)
        {
            Guard.RequireNotNull(newNodes, "newNodes", Component.GUI, "{C536AE33-B73D-41FF-A9F1-834625A65B65}");

            // Each node goes through AddNode, so the null check runs per item; the whole batch
            // runs inside one update scope.
            PerformBulkOperation(nodes, AddNode, newNodes);
        }

        public void RemoveNode(NodeModel nodeModel)
        {
            Guard.RequireNotNull(nodeModel, "node", Component.GUI, "{E09F6A66-1EE9-42A8-B5C2-4F99C41BE670}");

            // Events are unsubscribed even when the node is not in the collection, in which case
            // Remove does nothing.
            nodeModel.UnsubscribeAllEvents();
            nodes.Remove(nodeModel);
        }

        public void RemoveNodes(IEnumerable<NodeModel> nodesToRemove)
        {
            Guard.RequireNotNull(nodesToRemove, "nodesToRemove", Component.GUI, "{247FCBB5-5330-4061-ABFA-55C816F26A17}");

            PerformBulkOperation(nodes, RemoveNode, nodesToRemove);
        }

        public bool ContainsNode(Point point)
        {
            // Matches by proximity, using the tolerance of PointsConverter.ArePointsNear, not by
            // exact coordinates.
            return nodes.Any(node => PointsConverter.ArePointsNear(node.Location, point));
        }
        #endregion

        #region GridLineDefinitions

        public void AddGridLineDefinition(GridLineDefinitionModel gridLineDefinition)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.GUIFramework, "{4382560B-BC02-4755-AA00-C9E31B3F849E}");

            gridLines.Add(gridLineDefinition);
            // The list is updated first, so a duplicate segment throws here after the definition
            // is already in gridLines.
            gridLineDefinitionsDictionary.Add(gridLineDefinition.GridLineData.LineSegment, gridLineDefinition);
        }

        public void InsertGridLineDefinition(GridLineDefinitionModel gridLineDefinition, int index)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.GUIFramework, "{254B2F42-296C-4F12-B9F3-CDFAE7FC57BB}");

            // Places the definition at the given position in the list; the dictionary has no
            // order, so it is simply added.
            gridLines.Insert(index, gridLineDefinition);
            gridLineDefinitionsDictionary.Add(gridLineDefinition.GridLineData.LineSegment, gridLineDefinition);
        }

        public void AddGridLineDefinitions(IEnumerable<GridLineDefinitionModel> gridLineDefinitions)
        {
            Guard.RequireNotNull(gridLineDefinitions, "gridLines", Component.GUI, "{CD19299D-4EDB-476B-8201-1C0FD84DEC79}");

            PerformBulkOperation(gridLines, AddGridLineDefinition, gridLineDefinitions);
        }

        public void RemoveGridLineDefinition(GridLineDefinitionModel gridLineDefinition)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.GUIFramework, "{990F50F2-AA26-4115-BE99-5F190D6039E7}");

            gridLineDefinition.UnsubscribeAllEvents();
            gridLines.Remove(gridLineDefinition);
            // Removes the key by the definition's current segment, which must match the one it was
            // registered under.
            gridLineDefinitionsDictionary.Remove(gridLineDefinition.GridLineData.LineSegment);
        }

        public bool ContainsGridLineDefinition(GridLineDefinitionModel gridLineDefinition)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.GUI, "{4195D8A1-974E-496B-B43B-02782A033A43}");
            // The definition itself is skipped by reference, so this is true only when another
            // item IsEqual to it; a definition that is already in the list does not count against
            // itself.
            return gridLines.Any(item => ReferenceEquals(item, gridLineDefinition) == false && gridLineDefinition.IsEqual(item));
        }
        
        public GridLineDefinitionModel GetGridLineDefinition(SegmentData segment)
        {
            Guard.RequireNotNull(segment, "segment", Component.GUI, "{D5D62F23-AF24-45CB-93DC-CF35E3477765}");
            // The dictionary gives the exact-key match; on a miss, a linear scan compares segments
            // with ShapeSegmentHelper.AreSegmentsEqual, and null comes back when neither finds
            // one.
            return gridLineDefinitionsDictionary.GetValue(segment) ?? GridLines.FirstOrDefault(item => ShapeSegmentHelper.AreSegmentsEqual(item.GridLineData.LineSegment, segment));
        }

        public void MoveGridLineDefinition(GridLineDefinitionModel gridLineDefinition, int index)
        {
            Guard.RequireNotNull(gridLineDefinition, "gridLineDefinition", Component.GUI, "{36C8F86A-2851-412B-AADA-1B3401D95057}");

            // Only the list order changes; the dictionary needs no update because the segment is
            // unchanged.
            gridLines.MoveItem(index, gridLineDefinition);
        }

        public void ReplaceGridLineDefinition(GridLineDefinitionModel newGridLineDefinition, GridLineDefinitionModel oldGridLineDefinition)
        {
            Guard.RequireNotNull(newGridLineDefinition, "newGridLineDefinition", Component.GUIFramework, "{D45F42B6-D306-45CB-8EE2-65837E7A7D6C}");
            Guard.RequireNotNull(oldGridLineDefinition, "oldGridLineDefinition", Component.GUIFramework, "{999D0EEF-46BF-4C54-8E84-CE9140787596}");

            // The old definition must be in the list: IndexOf returns -1 otherwise and the indexer
            // below throws.
            oldGridLineDefinition.UnsubscribeAllEvents();
            var oldIndex = gridLines.IndexOf(oldGridLineDefinition);
            // Assigning by index keeps the new definition at the old one's position instead of
            // appending it.
            gridLines[oldIndex] = newGridLineDefinition;
            gridLineDefinitionsDictionary.Remove(oldGridLineDefinition.GridLineData.LineSegment);
            gridLineDefinitionsDictionary.Add(newGridLineDefinition.GridLineData.LineSegment, newGridLineDefinition);
        }

        #endregion

        #region Common

        /// <summary>
        /// Does nothing when any argument is null or the sequence is empty. The sequence is
        /// materialized once, and used as is if it is already an ICollection, so a lazy query is
        /// not evaluated twice by Any and foreach. For example, a query yielding three nodes
        /// becomes a three-element array, and AddNode runs three times inside one update scope.
        /// </summary>
        protected static void PerformBulkOperation<T>(CustomObservableCollection<T> collection, Action<T> action, IEnumerable<T> items)
        {
            if (collection != null && action != null && items != null)
            {
                var enumeratedItems = items as ICollection<T> ?? items.ToArray();
                if (enumeratedItems.Any() == false)
                {
                    // Returning before the scope is created means an empty batch opens no update
                    // scope on the collection.
                    return;
                }

                // Disposing the scope ends the batch when the loop finishes or an action throws.
                using (new ObservableCollectionUpdateScope(collection))
                {
                    foreach (T item in enumeratedItems)
                    {
                        action(item);
                    }
                }
            }
        }
        #endregion

        #region Linear Objects

        public void AddLinearObject(LinearObject linearObject)
        {
            Guard.RequireNotNull(linearObject, "linearObject", Component.GUI, "{874FD03C-77CE-415B-942F-0AE4C9E1BF3A}");

            linearObjets.Add(linearObject);
        }

        public void RemoveLinearObject(LinearObject linearObject)
        {
            Guard.RequireNotNull(linearObject, "linearObject", Component.GUI, "{467D9AC6-D20F-4B74-9F71-E4325051747C}");

            // Same order as the other removes: unsubscribe first, then drop from the collection.
            linearObject.UnsubscribeAllEvents();
            linearObjets.Remove(linearObject);
        }

        public void AddLinearObjects(IEnumerable<LinearObject> linearObjects)
        {
            Guard.RequireNotNull(linearObjects, "linearObjects", Component.GUI, "{3A9CFCAA-FA08-4514-8C2A-92AB1DF82598}");

            PerformBulkOperation(linearObjets, AddLinearObject, linearObjects);
        }

        public bool ContainsLinearObject(Point point1, Point point2)
        {
            // Direction is ignored: an object from A to B matches a query with (A, B) or (B, A),
            // each end compared with the same nearness tolerance.
            return linearObjets.Any(item => (PointsConverter.ArePointsNear(item.StartPoint, point1) && PointsConverter.ArePointsNear(item.EndPoint, point2)) || (PointsConverter.ArePointsNear(item.StartPoint, point2) && PointsConverter.ArePointsNear(item.EndPoint, point1)));
        }

        #endregion

        public void AddShape(ShapeDataModel newShape)
        {
            Guard.RequireNotNull(newShape, "newShape", Component.GUI, "{B37BF800-F667-45BB-8DB0-41A04DC25185}");

            shapes.Add(newShape);
        }

        public void AddShapes(IEnumerable<ShapeDataModel> newShapes)
        {
            Guard.RequireNotNull(newShapes, "newShapes", Component.GUI, "{461C140B-EEAF-4ED4-841E-4AD2E86B19CE}");

            PerformBulkOperation(shapes, AddShape, newShapes);
        }

        public void RemoveShape(ShapeDataModel existingShape)
        {
            Guard.RequireNotNull(existingShape, "existingShape", Component.GUI, "{931CAC6A-AD06-4B83-A8AC-BC574B3A606F}");

            existingShape.UnsubscribeAllEvents();
            shapes.Remove(existingShape);
        }

        public int GetNumberOfShapesWithPoint(Point logicalPoint)
        {
            // Counts shapes, not points: a shape with several polygon points near logicalPoint
            // adds one to the total.
            return Shapes.Count(item => item.Polygons.Any(polygon => polygon.Points2D.Any(polygonPoint => PointsConverter.ArePointsNear(polygonPoint, logicalPoint))));
        }

        public IList<SegmentData> GetSegmentsWithCollinearPoint(Point point)
        {
            // Collects shape polygon segments and linear object segments that pass through the
            // point; Union drops duplicates according to SegmentData's equality.
            return shapes.SelectMany(shape => shape.Polygons.SelectMany(polygon => polygon.Segments.Where(segment => SegmentGeometry.IsPointOnSegment(segment, point)))).Union(LinearObjects.Where(item => SegmentGeometry.IsPointOnSegment(item.Segment, point)).Select(item => item.Segment)).ToList();
        }

        public virtual BoundingBoxData CalculateModelBounds()
        {
           var snapPoints = PrepareAllModelSnapPoints();
           // Returns null when the model has no snap points; otherwise the box is built from the
           // coordinates of every snap point.
           return snapPoints.Count < 1 ? null : new BoundingBoxData(snapPoints.Select(item => item.Point).ToList());
        }
        
        public virtual IList<SnappingPointData> PrepareAllModelSnapPoints()
        {
            // Combines shape snap points, the locations of nodes of type Free only, and both ends
            // of each linear object, each tagged with its origin; Union removes duplicate entries.
            return shapes.SelectMany(shape => shape.GetSnapPoints()).Select(item => new SnappingPointData(item, SnapDataOrigin.ShapePoint)).Union(nodes.Where(item => item.NodeType == NodeType.Free).Select(item => new SnappingPointData(item.Location, SnapDataOrigin.NodePoint))).Union(linearObjets.SelectMany(item => new[] { new SnappingPointData(item.StartPoint, SnapDataOrigin.LinearObjectPoint), new SnappingPointData(item.EndPoint, SnapDataOrigin.LinearObjectPoint) })).ToList();
        }

        public virtual IList<SnappingSegmentData> PrepareAllModelEdges()
        {
            // The capacity of 100 is only an initial size; the list grows as needed.
            var edges = new List<SnappingSegmentData>(100);
            foreach (LinearObject linearObject in this.linearObjets)
            {
                // SourceObject keeps a link from each edge back to its linear object.
                edges.Add(new SnappingSegmentData(linearObject.Segment, SnapDataOrigin.LinearObjectPoint) { SourceObject = linearObject });
            }

            // Only shapes that are ShapeData instances are passed on; other ShapeDataModel types
            // contribute no edges.
            SnappingSegmentCollector.AddAllShapeSegments(edges, shapes.OfType<ShapeData>().ToList());

            return edges;
        }

        /// <summary>
        /// The base model has no additional key points and returns a new empty list; derived models
        /// may override.
        /// </summary>
        public virtual IList<SnappingPointData> PrepareAllAdditionalKeyPoints()
        {
            return new List<SnappingPointData>();
        }

        /// <summary>
        /// Returns a new empty list in the base model; derived models may supply bar snap points.
        /// </summary>
        public virtual IList<SnappingPointData> PrepareReinforcementBarSnapPoints()
        {
            return new List<SnappingPointData>();
        }

        /// <summary>
        /// Suspends all four collections; each call should be matched by ResumeNotifications.
        /// </summary>
        public virtual void SuspendNotifications()
        {
            gridLines.SuspendNotifications();
            shapes.SuspendNotifications();
            nodes.SuspendNotifications();
            linearObjets.SuspendNotifications();
        }

        public virtual void ResumeNotifications()
        {
            // Resumes the collections in the same order in which SuspendNotifications suspended
            // them.
            gridLines.ResumeNotifications();
            shapes.ResumeNotifications();
            nodes.ResumeNotifications();
            linearObjets.ResumeNotifications();
        }
    }
}
