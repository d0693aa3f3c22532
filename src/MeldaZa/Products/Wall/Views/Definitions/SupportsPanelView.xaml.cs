using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The support definitions panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class SupportsPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, ISupportsPanelView
	{
		public SupportsPanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => SupportsGrid;
	}
}
