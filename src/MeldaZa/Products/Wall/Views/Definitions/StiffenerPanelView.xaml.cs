using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The stiffener definitions panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class StiffenerPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, StiffenerPanelView2
	{
		public StiffenerPanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => StiffenerGrid;
	}
}
