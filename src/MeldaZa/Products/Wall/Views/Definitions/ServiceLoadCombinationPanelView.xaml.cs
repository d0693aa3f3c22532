/*
 * Code-behind for the service load combination panel, which derives from
 * BaseLoadCombinationPanelView rather than BaseDefinitionView: the constructor loads the XAML and
 * then has the base create default columns, and the load-case column check and update go to the
 * base unchanged.
 */
using System.Windows;
using Telerik.Windows.Controls.GridView;
using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using System.Collections.Generic;
using Color = System.Windows.Media.Color;
using System.Reactive.Linq;
using VisualTree;
using WallInfrastructure;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     Interaction logic for ServiceLoadCombinationPanelView.xaml
	/// </summary>
	public sealed partial class ServiceLoadCombinationPanelView : BaseLoadCombinationPanelView, IDockLayoutHost, IPanelView, IDefinitionView, ILoadCombinationPanelView
	{
		#region Constructors

		public ServiceLoadCombinationPanelView()
		{
			// This must come first, because ServiceLoadCombinationGrid, which DefinitionGrid
			// returns, is assigned while the XAML loads and is null before this call.
			InitializeComponent();
			CreateDefaultColumns();
		}

		#endregion

		#region Properties

		public override BaseGridControl DefinitionGrid => ServiceLoadCombinationGrid;

		#endregion

		#region MyRegion

		/// <summary>
		/// Returns the base class's answer for these load case definitions, adding no rule of its
		/// own.
		/// </summary>
		public override bool CheckIfShouldUpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
		{
			return base.CheckIfShouldUpdateColumns(loadCaseDefinitions);
		}

		public override void UpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
		{
			base.UpdateColumns(loadCaseDefinitions);
		}

		#endregion
	}
}
