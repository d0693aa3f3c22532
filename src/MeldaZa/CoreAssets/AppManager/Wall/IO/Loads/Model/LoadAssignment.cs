using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;

/// <summary>
/// Represents a load assignment to a point.
/// </summary>
public sealed class LoadAssignment
{
	/// <summary>
	/// Must match a Point.PointNumber. There may be at most one assignment per case label for each
	/// point.
	/// </summary>
	private int pointNumber;

	/// <summary>
	/// Compared ordinally and without trimming against LoadCaseDefinition.Label.
	/// </summary>
	private string caseLabel;

	private double px;

	private double py;

	private double pz;

	private double ez;

	private double mx;

	private double my;

	private double mz;

	/// <summary>
	/// Location in the source file, used when reporting errors for this assignment.
	/// </summary>
	private Position filePosition;

	/// <summary>
	/// Gets or sets the point number.
	/// </summary>
	public int PointNumber
	{
		get
		{
			return pointNumber;
		}
		set
		{
			pointNumber = value;
		}
	}

	/// <summary>
	/// Gets or sets the load case label.
	/// </summary>
	public string CaseLabel
	{
		get
		{
			return caseLabel;
		}
		set
		{
			caseLabel = value;
		}
	}

	/// <summary>
	/// Gets or sets the force in X direction.
	/// </summary>
	public double Px
	{
		get
		{
			return px;
		}
		set
		{
			px = value;
		}
	}

	/// <summary>
	/// Gets or sets the force in Y direction.
	/// </summary>
	public double Py
	{
		get
		{
			return py;
		}
		set
		{
			py = value;
		}
	}

	/// <summary>
	/// Gets or sets the force in Z direction.
	/// </summary>
	public double Pz
	{
		get
		{
			return pz;
		}
		set
		{
			pz = value;
		}
	}

	public double Ez
	{
		get
		{
			return ez;
		}
		set
		{
			ez = value;
		}
	}

	/// <summary>
	/// Gets or sets the moment around X axis.
	/// </summary>
	public double Mx
	{
		get
		{
			return mx;
		}
		set
		{
			mx = value;
		}
	}

	/// <summary>
	/// Gets or sets the moment around Y axis.
	/// </summary>
	public double My
	{
		get
		{
			return my;
		}
		set
		{
			my = value;
		}
	}

	/// <summary>
	/// Gets or sets the moment around Z axis.
	/// </summary>
	public double Mz
	{
		get
		{
			return mz;
		}
		set
		{
			mz = value;
		}
	}

	/// <summary>
	/// Gets or sets the file position of the assignment.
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
