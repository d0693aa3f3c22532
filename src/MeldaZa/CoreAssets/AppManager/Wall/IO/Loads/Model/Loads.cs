using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;

/// <summary>
/// Represents the complete loads data structure containing load cases and point assignments.
/// </summary>
public sealed class Loads
{
	private LoadCases loadCases;

	private List<Point> points;

	private List<LoadAssignment> pointLoads;

	/// <summary>
	/// Gets or sets the load cases definition.
	/// </summary>
	public LoadCases LoadCases
	{
		get
		{
			return loadCases;
		}
		set
		{
			loadCases = value;
		}
	}

	/// <summary>
	/// Gets or sets the collection of load points.
	/// </summary>
	public List<Point> Points
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}

	/// <summary>
	/// Gets or sets the collection of point load assignments.
	/// </summary>
	public List<LoadAssignment> PointLoads
	{
		get
		{
			return pointLoads;
		}
		set
		{
			pointLoads = value;
		}
	}
}
