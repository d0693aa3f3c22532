using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
using Views2;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The stiffener definitions panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class StiffenerPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, Views2.StiffenerPanelView2
	{
		public StiffenerPanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => StiffenerGrid;
	}
}
