/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar
{
	public interface IRibbonToolbarButton
	{
	}
}
