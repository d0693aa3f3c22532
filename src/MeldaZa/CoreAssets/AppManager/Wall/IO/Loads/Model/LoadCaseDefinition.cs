using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;

/// <summary>
/// Represents a load case definition.
/// </summary>
public sealed class LoadCaseDefinition
{
	private LoadCaseType loadCaseType;

	/// <summary>
	/// A blank label is allowed. When more than one definition is blank, assignment uniqueness
	/// stops being checked and the per-point case count is enforced instead.
	/// </summary>
	private string label;

	/// <summary>
	/// Location in the source file, used when reporting errors for this definition.
	/// </summary>
	private Position filePosition;

	/// <summary>
	/// Gets or sets the type of load case.
	/// </summary>
	public LoadCaseType LoadCaseType
	{
		get
		{
			return loadCaseType;
		}
		set
		{
			loadCaseType = value;
		}
	}

	/// <summary>
	/// Gets or sets the label of the load case.
	/// </summary>
	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	/// <summary>
	/// Gets or sets the file position of the definition.
	/// </summary>
	public Position FilePosition
	{
		get
		{
			return filePosition;
		}
		set
		{
			filePosition = value;
		}
	}
}
