using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
using Views2;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The concrete definitions panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class ConcretePanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, Views2.ConcretePanelView2
	{
		public ConcretePanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => ConcreteGrid;
	}
}
