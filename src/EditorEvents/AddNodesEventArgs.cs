/*
 * Carries a request to add several nodes at once: how they are laid out, how many there are and
 * the spacing between them. The values are set once in the constructor and are only read
 * afterwards; none of them is checked.
 */
using System;
using MeldaZa.Products.Wall.Editor.Nodes;

namespace EditorEvents
{
	internal sealed class AddNodesEventArgs : EventArgs
	{
		public AddNodesEventArgs(MultipleNodesType pointsType, int numberOfPoints, double pointsSpacing)
		{
			this.addType = pointsType;
			this.nodesCount = numberOfPoints;
			this.nodesSpacing = pointsSpacing;
		}

		public MultipleNodesType AddType
		{
			get
			{
				return this.addType;
			}
		}

		public int NodesCount
		{
			get
			{
				return this.nodesCount;
			}
		}

		public double NodesSpacing
		{
			get
			{
				return this.nodesSpacing;
			}
		}

		private readonly MultipleNodesType addType;

		private readonly int nodesCount;

		private readonly double nodesSpacing;
	}
}
