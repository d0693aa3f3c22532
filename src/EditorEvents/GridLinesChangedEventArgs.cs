/*
 * Carries the current list of grid lines with a grid-line change event.
 */
using System;
using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities;

namespace EditorEvents
{
	internal sealed class GridLinesChangedEventArgs : EventArgs
	{
		public GridLinesChangedEventArgs(IReadOnlyList<GridLineModel> gridLines)
		{
			// A null list is rejected at construction, so handlers can read GridLines without a
			// null check.
			this.gridLines = (gridLines ?? throw new ArgumentNullException(nameof(gridLines)));
		}

		public IReadOnlyList<GridLineModel> GridLines
		{
			get
			{
				return this.gridLines;
			}
		}

		private readonly IReadOnlyList<GridLineModel> gridLines;
	}
}
