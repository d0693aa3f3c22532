/*
 * Central model holding shapes, nodes, linear objects and grid line definitions in observable
 * collections, with add, remove, clear and lookup operations. It also computes model bounds and
 * prepares snapping points, edges and key points from its content. Notification suspension is
 * inherited, so bulk edits can sit between SuspendNotifications and ResumeNotifications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;

public interface IMainModel : ISuspendNotifications
{
	event EventHandler ShapesChanged;

	IObservableCollection<ShapeDataModel> Shapes { get; }

	IObservableCollection<NodeModel> Nodes { get; }

	IObservableCollection<LinearObject> LinearObjects { get; }

	IObservableCollection<GridLineDefinitionModel> GridLines { get; }

	BoundingBoxData WorkspaceBoundingBoxData { get; }

	/// <summary>
	/// Raising ShapesChanged is exposed as a public method, which is why CA1030 is suppressed.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
	void RaiseShapesChanged();

	void Clear();

	void ClearShapes();

	void ClearLinearObjects();

	void ClearGridLineDefinitions();

	void AddLinearObject(LinearObject linearObject);

	void RemoveLinearObject(LinearObject linearObject);

	void AddLinearObjects(IEnumerable<LinearObject> linearObjects);

	/// <summary>
	/// Checks by two points rather than by object reference.
	/// </summary>
	bool ContainsLinearObject(Point point1, Point point2);

	void ClearNodes();

	void AddNode(NodeModel node);

	void AddNodes(IEnumerable<NodeModel> newNodes);

	void RemoveNode(NodeModel nodeModel);

	void RemoveNodes(IEnumerable<NodeModel> nodesToRemove);

	bool ContainsNode(Point point);

	void AddShape(ShapeDataModel newShape);

	void AddShapes(IEnumerable<ShapeDataModel> newShapes);

	void RemoveShape(ShapeDataModel existingShape);

	/// <summary>
	/// Returns a count of shapes for a point, not the shapes themselves.
	/// </summary>
	int GetNumberOfShapesWithPoint(Point logicalPoint);

	IList<SegmentData> GetSegmentsWithCollinearPoint(Point point);

	/// <summary>
	/// Computes bounds on demand, separately from the WorkspaceBoundingBoxData property.
	/// </summary>
	BoundingBoxData CalculateModelBounds();

	IList<SnappingPointData> PrepareAllModelSnapPoints();

	IList<SnappingPointData> PrepareReinforcementBarSnapPoints();

	IList<SnappingSegmentData> PrepareAllModelEdges();

	IList<SnappingPointData> PrepareAllAdditionalKeyPoints();

	void AddGridLineDefinition(GridLineDefinitionModel gridLineDefinition);

	/// <summary>
	/// Inserts at a given index, so grid line order matters; MoveGridLineDefinition also
	/// repositions by index.
	/// </summary>
	void InsertGridLineDefinition(GridLineDefinitionModel gridLineDefinition, int index);

	void AddGridLineDefinitions(IEnumerable<GridLineDefinitionModel> gridLineDefinitions);

	void RemoveGridLineDefinition(GridLineDefinitionModel gridLineDefinition);

	bool ContainsGridLineDefinition(GridLineDefinitionModel gridLineDefinition);

	GridLineDefinitionModel GetGridLineDefinition(SegmentData segment);

	void MoveGridLineDefinition(GridLineDefinitionModel gridLineDefinition, int index);

	/// <summary>
	/// The new definition comes first and the old one second, the reverse of IOrderedSet.Replace.
	/// </summary>
	void ReplaceGridLineDefinition(GridLineDefinitionModel newGridLineDefinition, GridLineDefinitionModel oldGridLineDefinition);
}
