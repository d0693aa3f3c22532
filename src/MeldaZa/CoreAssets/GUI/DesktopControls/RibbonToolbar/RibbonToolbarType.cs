/*
 * Lists five ribbon toolbar layouts by size and orientation; the large size comes only horizontal,
 * with no vertical member.
 */
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar;

[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Toolbar")]
public enum RibbonToolbarType
{
	SmallHorizontal,
	SmallVertical,
	MediumHorizontal,
	MediumVertical,
	LargeHorizontal,
}
