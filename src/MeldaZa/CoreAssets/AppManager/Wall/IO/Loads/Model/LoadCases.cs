using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;

/// <summary>
/// Represents the collection of load case definitions and self weight flag.
/// </summary>
public sealed class LoadCases
{
	private bool selfWeight;

	private List<LoadCaseDefinition> definitions;

	/// <summary>
	/// Gets or sets a value indicating whether self weight is applied.
	/// </summary>
	public bool SelfWeight
	{
		get
		{
			return selfWeight;
		}
		set
		{
			selfWeight = value;
		}
	}

	/// <summary>
	/// Gets or sets the collection of load case definitions.
	/// </summary>
	public List<LoadCaseDefinition> Definitions
	{
		get
		{
			return definitions;
		}
		set
		{
			definitions = value;
		}
	}
}
