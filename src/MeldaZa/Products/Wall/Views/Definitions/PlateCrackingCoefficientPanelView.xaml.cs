using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The plate cracking coefficients panel of the definitions window: the grid the definitions are edited in.
	/// </summary>
	public sealed partial class PlateCrackingCoefficientPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, PlateCrackingCoefficientView
	{
		public PlateCrackingCoefficientPanelView()
		{
			InitializeComponent();
		}

		public BaseGridControl DefinitionGrid => PlateCrackingCoefficientsGrid;
	}
}
