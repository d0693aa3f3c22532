/*
 * Carries a zone's id together with its group and shape colors and a color index.
 */
using System.Drawing;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
	public sealed class ZoneInfo
	{
		public int Id { get; set; }
		public Color GroupColor { get; set; }
		public Color ShapeColor { get; set; }
		public int ColorIndex { get; set; }
	}
}
