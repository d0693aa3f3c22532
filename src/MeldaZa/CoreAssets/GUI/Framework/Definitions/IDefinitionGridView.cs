/*
 * Grid-based view contract exposing its current grid control and an active flag.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;

namespace MeldaZa.CoreAssets.GUI.Framework.Definitions
{
	public interface IDefinitionGridView : IView
	{
		IGridControl CurrentGridControl { get; }

		bool IsActive { get; set; }
	}
}
