/*
 * Refreshes a snapping provider's points, either from the whole main model or from a set of grid
 * line definitions.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface ISnappingPointsUpdater
	{
		void UpdateModelSnappingPoints(ISnappingProvider snappingProvider, IMainModel mainModel);

		void UpdateGridSnappingPoints(ISnappingProvider snappingProvider, IEnumerable<GridLineDefinitionModel> gridLines);
	}
}
