using System.Collections.Generic;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	/// <summary>
	/// Holds the points and segments the cursor can snap to; an ISnappingPointsUpdater fills them.
	/// </summary>
	public interface ISnappingProvider
	{
		List<SnappingPointData> SnappingPointData { get; }

		List<SnappingSegmentData> SnappingSegmentData { get; }
	}
}
