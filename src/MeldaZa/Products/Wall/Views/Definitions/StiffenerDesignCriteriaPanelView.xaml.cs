using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The stiffener design criteria panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class StiffenerDesignCriteriaPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, StiffenerDesignCriteriaPanelView2
	{
		public StiffenerDesignCriteriaPanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => StiffenerDesignCriteriaGrid;
	}
}
