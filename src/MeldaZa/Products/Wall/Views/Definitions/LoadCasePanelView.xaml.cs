using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The load cases panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class LoadCasePanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, DefinitionEditorArgs
	{
		public LoadCasePanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => LoadCaseGrid;
	}
}
