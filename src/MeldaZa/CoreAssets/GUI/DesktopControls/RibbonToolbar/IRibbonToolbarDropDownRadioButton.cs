/*
 * Combines the button and radio-button contracts, adding enumerable child radio buttons and a
 * settable selected child.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.RibbonToolbar
{
	public interface IRibbonToolbarDropDownRadioButton : IRibbonToolbarButton, IRibbonToolbarRadioButton
	{
		IEnumerable<IRibbonToolbarRadioButton> ChildButtons { get; }

		IRibbonToolbarRadioButton SelectedButton { get; set; }
	}
}
