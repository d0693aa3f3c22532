namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;

/// <summary>
/// Represents a load point.
/// </summary>
public sealed class Point
{
	/// <summary>
	/// Must be unique among the points. Assignments refer to a point by this number.
	/// </summary>
	private int pointNumber;

	private double x;

	private double y;

	/// <summary>
	/// Location in the source file, used when reporting errors for this point.
	/// </summary>
	private MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Position filePosition;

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
	/// Gets or sets the X coordinate.
	/// </summary>
	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	/// <summary>
	/// Gets or sets the Y coordinate.
	/// </summary>
	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	/// <summary>
	/// Gets or sets the file position of the point.
	/// </summary>
	public MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Position FilePosition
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
