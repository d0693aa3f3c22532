/*
 * Settings shared by every area load in one render pass; the two offsets order polygons and
 * arrows.
 */
using System.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads
{
	public sealed class UniformAreaLoadSharedRenderData
	{
		public bool Is2D { get; set; }
		public double PolygonLayerOffset { get; set; }
		public double ArrowsLayerOffset { get; set; }
		public double Scale { get; set; }
		public string MaterialName { get; set; }
		public Color WireframeColor { get; set; }
		public double MaxAbsWzForceValue { get; set; }
	}
}
