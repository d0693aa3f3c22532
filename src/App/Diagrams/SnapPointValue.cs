/*
 * Interpolates a value linearly along a snapping line, using the given point's distance from the
 * line's start. For example, start value 10, end value 30, line length 4 and a point 1 from the
 * start give 10 + 20 / 4 * 1 = 15.
 */
using devDept.Geometry;
using EditorSupport;

namespace App.Diagrams;

internal sealed class SnapPointValue
{
	private LinearElementSnappingLine snapItem;

	private Point3D point;

	public LinearElementSnappingLine SnapItem
	{
		get
		{
			return snapItem;
		}
		set
		{
			snapItem = value;
		}
	}

	public Point3D Point
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
		}
	}

	public SnapPointValue(LinearElementSnappingLine snapItem, Point3D point)
	{
		SnapItem = snapItem;
		Point = point;
	}

	public double GetValueAtPoint()
	{
		return SnapItem.StartValue + (SnapItem.EndValue - SnapItem.StartValue) / SnapItem.StartPoint.DistanceTo(SnapItem.EndPoint) * SnapItem.StartPoint.DistanceTo(Point);
	}

	/// <summary>
	/// Measures distances with Point2D.Distance, so only X and Y count, whereas GetValueAtPoint
	/// uses DistanceTo.
	/// </summary>
	public double GetValueAtPoint2D()
	{
		return SnapItem.StartValue + (SnapItem.EndValue - SnapItem.StartValue) / Point2D.Distance(SnapItem.StartPoint, SnapItem.EndPoint) * Point2D.Distance(SnapItem.StartPoint, Point);
	}

	public Vector3D GetVectorAtPoint()
	{
		return SnapItem.StartVectorValue + (SnapItem.EndVectorValue - SnapItem.StartVectorValue) / Point2D.Distance(SnapItem.StartPoint, SnapItem.EndPoint) * Point2D.Distance(SnapItem.StartPoint, Point);
	}
}
