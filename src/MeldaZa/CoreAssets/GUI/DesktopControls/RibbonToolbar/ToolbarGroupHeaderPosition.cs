/*
 * Names the two places a toolbar group header can sit: left or bottom.
 */
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar
{
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Toolbar")]
	public enum ToolbarGroupHeaderPosition
	{
		Left,
		Bottom
	}
}
