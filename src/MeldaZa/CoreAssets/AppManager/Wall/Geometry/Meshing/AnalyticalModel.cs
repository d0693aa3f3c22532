namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

using System;
using System.Collections.Generic;
using System.Linq;
using App.WallModelValidation;
using global::Helpers;
using MeshGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

/// <summary>
/// The analytical model is created from an assumed mesh grid and one or more shape outlines.
/// It consists of a 2D matrix of elements that construct the entire geometry.
/// The model's lines are also represented by <see cref="LinearMeshElement"/>s.
/// </summary>
public sealed class AnalyticalModel
{
	#region Constants

	public const double DistanceTolerance = 0.0002;

	#endregion
	#region Fields

	private readonly Dictionary<int, MeshElement> elementsById = new Dictionary<int, MeshElement>();
	private readonly Dictionary<int, MeshJoint> jointsById = new Dictionary<int, MeshJoint>();
	private readonly Dictionary<int, Dictionary<int, MeshJoint>> jointsByRowColumn = new Dictionary<int, Dictionary<int, MeshJoint>>();
	private readonly Dictionary<int, LinearMeshElement> linearMeshElementsById = new Dictionary<int, LinearMeshElement>();
	private readonly ReadOnlyHashSet<int> stiffenerRelatedJoints = new ReadOnlyHashSet<int>();
	private readonly ReadOnlyHashSet<int> plateRelatedJoints = new ReadOnlyHashSet<int>();
	private readonly List<MeshElement> sortedElements = new List<MeshElement>(); // Elements with shapes, ordered by ID

	#endregion
	#region Properties

	public static int MaxSupportedNumberOfElements => WallLimits.Instance.MaxSupportedNumberOfElements;
	public static int MaxSupportedNumberOfJoints => WallLimits.Instance.MaxSupportedNumberOfJoints;

	public MeshElement[] Elements { get; }

	public List<LinearMeshElement> StiffenerElements { get; } = new List<LinearMeshElement>();

	public List<LinearMeshElement> LinearElements { get; } = new List<LinearMeshElement>();

	public GridLines2 Lines { get; }

	public List<MeshJoint> Joints { get; } = new List<MeshJoint>();

	public List<InnerLine> InnerLines { get; } = new List<InnerLine>();

	public List<InnerLine> Outlines { get; } = new List<InnerLine>();

	public int NumberOfElements {get; set;}

	public double? MaxAspectRatio {get; set;}

	public double? MaxElementSize { get; set; }

	public double? MinElementSize { get; set; }

	public IReadOnlyHashSet<int> StiffenerRelatedJoints => stiffenerRelatedJoints;
	public IReadOnlyHashSet<int> PlateRelatedJoints => plateRelatedJoints;

	#endregion
	#region Constructor

	public AnalyticalModel()
	{
		Elements = Array.Empty<MeshElement>();
		Lines = new GridLines2(0);
	}

	public AnalyticalModel(MeshElement[] elements, GridLines2 lines)
	{
		this.Elements = elements ?? throw new ArgumentNullException(nameof(elements));
		this.Lines = lines ?? throw new ArgumentNullException(nameof(lines));
	}

	#endregion
	#region Public methods

	internal void AddJoint(MeshJoint joint)
	{
		Joints.Add(joint);
	}

	/// <summary>
	/// Execute some prep steps after the model has been built.
	/// </summary>
	internal void BuildIndexes()
	{
		elementsById.Clear();
		plateRelatedJoints.Clear();
		sortedElements.Clear();
		// Only elements that have both a Shape and a ModelShape are indexed, so FindElement
		// returns null for elements that exist in Elements but carry no shape.
		sortedElements.AddRange(Elements.Where(e => e is { Shape: not null, ModelShape: not null }).OrderBy(e => e.Id));
		foreach (var mesh in sortedElements)
		{
			// Dictionary.Add throws if two shaped elements share an Id, so element IDs must be
			// unique among shaped elements.
			elementsById.Add(mesh.Id, mesh);
			plateRelatedJoints.Add(mesh.BottomLeftJoint.JointId);
			plateRelatedJoints.Add(mesh.BottomRightJoint.JointId);
			plateRelatedJoints.Add(mesh.TopRightJoint.JointId);
			plateRelatedJoints.Add(mesh.TopLeftJoint.JointId);
		}

		jointsById.Clear();
		// Joint IDs must be unique, or indexing fails. Joints added after this call are not found
		// by ID until BuildIndexes runs again.
		jointsById.AddByKey(Joints, j => j.JointId);

		jointsByRowColumn.Clear();
		// Joints are grouped by Row, then keyed by Column. ToDictionary throws if two joints share
		// the same row and column.
		foreach (var group in Joints.GroupBy(j => j.Row).ToList())
		{
			jointsByRowColumn[group.Key] = group.ToDictionary(j => j.Column);
		}

		linearMeshElementsById.Clear();
		linearMeshElementsById.AddByKey(StiffenerElements, e => e.Id);

		// Unlike the other indexes, this set is never cleared here, so calling BuildIndexes again
		// keeps the joint IDs from earlier calls.
		stiffenerRelatedJoints.AddRange(StiffenerElements.Select(j => j.StartJoint.JointId));
		stiffenerRelatedJoints.AddRange(StiffenerElements.Select(j => j.EndJoint.JointId));
	}

	/// <summary>
	/// Find the joint near a given xy location.
	/// </summary>
	public MeshJoint? GetJointAt(double x, double y)
	{
		var jointNum = GetJointIdAt(x, y);
		return GetJoint(jointNum);
	}

	/// <summary>
	/// Find the joint near a given xy location.
	/// </summary>
	public MeshJoint? FindJointAt(double x, double y)
	{
		var nearOrDefault = FindJointIdAt(x, y);
		if (nearOrDefault == null) { return null; }

		return GetJoint(nearOrDefault.Value);
	}

	/// <summary>
	/// Find the stiffener at a given index.
	/// </summary>
	public LinearMeshElement? GetStiffenerElement(int index) => linearMeshElementsById.GetValue(index);

	/// <summary>
	/// Find the joint at a given index.
	/// Return null if the joint could not be found.
	/// </summary>
	public MeshJoint? FindJoint(int index) => jointsById.GetValue(index);

	/// <summary>
	/// Find the joint at a given index.
	/// Throw an exception if the joint could not be found.
	/// </summary>
	public MeshJoint GetJoint(int index)
	{
		var joint = jointsById.GetValue(index);
		if (joint == null)
		{
			throw new AnalyticalModelException($"Joint at index ({index}) could not be found".ToText(),
				AnalyticalModelExceptionCode.JointNotFound);
		}

		return joint;
	}

	/// <summary>
	/// Find the element at a given row,column.
	/// Return null if the element could not be found.
	/// </summary>
	public MeshElement? GetElementAt(int column, int row) => Elements.ElementAtOrDefault(row * Lines.CountX + column);

	/// <summary>
	/// Find the element at a given index.
	/// Return null if the element could not be found.
	/// </summary>
	public MeshElement? FindElement(int index) => elementsById.GetValue(index);

	/// <summary>
	/// This exposes the live list, which BuildIndexes rebuilds in place, so callers see it change
	/// after a rebuild.
	/// </summary>
	public IReadOnlyList<MeshElement> GetSortedElements() => sortedElements;

	/// <summary>
	/// Find the id of the joint nearest to a given x, y location on the XY plane.
	/// Throw an exception if the joint could not be found.
	/// </summary>
	/// <param name="x">The x coordinate at which the joint lies</param>
	/// <param name="y">The y coordinate at which the joint lies</param>
	/// <returns>The id of the joint witch location closest to the given x, y location</returns>
	public int GetJointIdAt(double x, double y)
	{
		var jointId = FindJointIdAt(x, y);
		if (jointId == null)
		{
			throw new AnalyticalModelException($"Joint at ({x:F3}, {y:F3}) could not be found".ToText(),
				AnalyticalModelExceptionCode.JointNotFound);
		}

		return jointId.Value;
	}

	public int? FindJointIdAt(double x, double y)
	{
		// This is a linear scan that returns the first joint in Joints order within
		// DistanceTolerance on both axes, not necessarily the closest one. Each axis is checked on
		// its own, so the match region is a square of half-width 0.0002, not a circle.
		return Joints.FirstOrDefault(j => IsNear(j.Location.X, x) && IsNear(j.Location.Y, y))?.JointId;
	}

	/// <summary>
	/// Find the id of the joint near a given x, y location within a given tolerance.
	/// Return null if the joint could not be found.
	/// <param name="x">The x coordinate at which the joint lies</param>
	/// <param name="y">The y coordinate at which the joint lies</param>
	/// <param name="tolerance">The maximum distance along each axis</param>
	/// <returns>The id of the joint witch location closest to the given x, y location</returns>
	/// </summary>
	public int? FindJointIdWithTolerance(double x, double y, double tolerance)
	{
		// Only the query point is rounded. Joint locations are compared as stored, and a match
		// again takes the first joint in list order within tolerance.
		x = MeshMath.RoundToPrecision(x);
		y = MeshMath.RoundToPrecision(y);

		return Joints.FirstOrDefault(j => IsNear(j.Location.X, x, tolerance) && IsNear(j.Location.Y, y, tolerance))?.JointId;
	}

	public int? FindJointIdAtNode(INode node)
	{
		// A null node gives null, the same result as a location with no joint.
		if (node == null) { return null; }

		return FindJointIdAt(node.Location.X, node.Location.Y);
	}

	public MeshJoint? FindJointByRowColumn(int row, int column)
	{
		if (jointsByRowColumn.TryGetValue(row, out var rowDict) && rowDict.TryGetValue(column, out var joint))
		{
			return joint;
		}

		return null;
	}

	public MeshJoint? GetAdjacentJoint(int jointId, bool leftToRight)
	{
		var joint = FindJoint(jointId);
		if (joint == null)
		{
			// An unknown starting joint throws, while a missing neighbour returns null.
			throw new AnalyticalModelException($"Joint ({jointId}) could not be found".ToText(),
				AnalyticalModelExceptionCode.JointNotFound);
		}

		var row = joint.Row;
		var column = joint.Column;
		if (leftToRight)
		{
			// Moving left to right steps to the next column. Otherwise the step is to the next
			// row. Null is returned when no joint sits there, for example at the grid edge.
			column++;
		}
		else
		{
			row++;
		}

		return FindJointByRowColumn(row, column);
	}

	/// <summary>
	/// The bound is inclusive, so a difference exactly equal to tol counts as near.
	/// </summary>
	private bool IsNear(double v1, double v2, double tol = DistanceTolerance)
	{
		return Math.Abs(v1 - v2) <= tol;
	}

	#endregion
}
