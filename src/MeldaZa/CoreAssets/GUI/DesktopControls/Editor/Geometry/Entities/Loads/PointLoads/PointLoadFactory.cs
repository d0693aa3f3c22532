/*
 * Turns point-load data into drawable entities. For each load it collects force and moment arrows
 * from the geometry factory and wraps them in one screen-size-invariant group at the load's
 * position. The plural method repeats this for many loads that share one set of settings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using devDept.Eyeshot.Entities;

using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads
{
	public sealed class PointLoadFactory
	{
		private readonly EyeshotEditor editor;
		private readonly PointLoadGeometryFactory geometryFactory;

		public PointLoadFactory(EyeshotEditor editor, PointLoadGeometryFactory geometryFactory)
		{
			this.editor = editor;
			this.geometryFactory = geometryFactory;
		}

		public IEnumerable<Entity> GetPointLoadEntities(PointLoadSharedRenderData sharedRenderData,
			PointLoadRenderData renderData)
		{
			// Arrows are keyed by color so each set draws in its own color. An empty set is left
			// out, so a load with no components still yields a group, with an empty map.
			var newArrows = new Dictionary<Color, List<InvariantScreenSizeGeometry>>();

			var forceArrows = geometryFactory.GetForceArrows(sharedRenderData, renderData).ToList();
			if (forceArrows.Any())
			{
				newArrows.Add(sharedRenderData.ForceColor, forceArrows);
			}

			var momentArrows = geometryFactory.GetMomentArrows(sharedRenderData, renderData).ToList();
			if (momentArrows.Any())
			{
				newArrows.Add(sharedRenderData.MomentColor, momentArrows);
			}
			
			yield return new InvariantScreenSizeGeometryGroup(renderData.Position, editor, newArrows)
			{
				VisualOrder = sharedRenderData.VisualOrder
			};
		}

		public IEnumerable<Entity> GetPointLoadsEntities(PointLoadSharedRenderData sharedRenderData,
			IEnumerable<PointLoadRenderData> renderData)
		{
			// Each load gives exactly one group, so the result has one entity per input item.
			return renderData.SelectMany(x => GetPointLoadEntities(sharedRenderData, x));
		}
	}
}
