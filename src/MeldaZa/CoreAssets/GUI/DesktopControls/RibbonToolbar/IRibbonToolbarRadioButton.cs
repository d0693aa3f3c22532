/*
 * Adds a settable group name and checked state to a ribbon button.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar
{
	public interface IRibbonToolbarRadioButton : IRibbonToolbarButton
	{
		string GroupName { get; set; }

		bool IsChecked { get; set; }
	}
}
