using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     The ultimate load combinations panel: one column per load case, as in the service panel.
	/// </summary>
	public sealed partial class UltimateLoadCombinationPanelView : BaseLoadCombinationPanelView, IDockLayoutHost, IPanelView, IDefinitionView, IDefinitionView2
	{
		public UltimateLoadCombinationPanelView()
		{
			InitializeComponent();
			// The grid exists only after InitializeComponent, and the columns are made on it.
			CreateDefaultColumns();
		}

		public override BaseGridControl DefinitionGrid => UltimateLoadCombinationGrid;
	}
}
