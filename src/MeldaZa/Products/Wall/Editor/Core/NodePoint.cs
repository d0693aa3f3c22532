/*
 * A Point3D tied to a wall node, taking the node's X and Y location and holding optional pile and
 * column outlines. Equality and hashing depend on Node alone, and coordinates are not compared, so
 * two instances at the same coordinates with different nodes are not equal.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.Products.Wall.Model.Entities;
using devDept.Geometry;

namespace MeldaZa.Products.Wall.Editor.Core;

internal sealed class NodePoint : Point3D
{
	private readonly NodeModel node;

	private EyeshotPolygon pileGeometry;

	private EyeshotPolygon columnGeometry;

	public NodeModel Node => node;

	public EyeshotPolygon PileGeometry
	{
		get
		{
			return pileGeometry;
		}
		set
		{
			pileGeometry = value;
		}
	}

	public EyeshotPolygon ColumnGeometry
	{
		get
		{
			return columnGeometry;
		}
		set
		{
			columnGeometry = value;
		}
	}

	public NodePoint(NodeModel node)
	{
		this.node = node;
		X = node.Location.X;
		Y = node.Location.Y;
	}

	public override bool Equals(object obj)
	{
		NodePoint nodePoint = obj as NodePoint;
		if ((Point3D)nodePoint != (Point3D)null)
		{
			return Node == nodePoint.Node;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Node.GetHashCode();
	}
}
