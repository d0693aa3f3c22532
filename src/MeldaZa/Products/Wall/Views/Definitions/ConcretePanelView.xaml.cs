using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The concrete definitions panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class ConcretePanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, ConcretePanelView2
	{
		public ConcretePanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => ConcreteGrid;
	}
}
