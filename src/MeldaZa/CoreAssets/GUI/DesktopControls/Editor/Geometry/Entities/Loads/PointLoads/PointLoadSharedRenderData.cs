/*
 * Settings shared by every point load in one render pass. The two maxima divide each component to
 * give its arrow length factor.
 */
using System.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads
{
	public sealed class PointLoadSharedRenderData
	{
		public double Scale { get; set; }
		public double NodeSizeOffset { get; set; }
		public bool Is2D { get; set; }
		public double MaxAbsForceValue { get; set; }
		public double MaxAbsMomentValue { get; set; }
		public Color ForceColor { get; set; }
		public Color MomentColor { get; set; }
		public double VisualOrder { get; set; }
	}
}
