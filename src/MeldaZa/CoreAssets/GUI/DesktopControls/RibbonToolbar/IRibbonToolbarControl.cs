/*
 * Lets a ribbon toolbar control expose a settable controller object.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar;

public interface IRibbonToolbarControl
{
	IRibbonToolbarController Controller { get; set; }
}
