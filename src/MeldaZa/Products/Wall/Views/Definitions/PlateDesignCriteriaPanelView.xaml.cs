/*
 * Code-behind for a panel view that shows plate design criteria in a grid: the constructor loads
 * the XAML markup, and the DefinitionGrid property hands out the grid that markup declares.
 */
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
using Color = System.Windows.Media.Color;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     Interaction logic for PlateDesignCriteriaPanelView.xaml
	/// </summary>
	public sealed partial class PlateDesignCriteriaPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, PlateDesignCriteriaPanelView2
	{
		#region Constructors

		public PlateDesignCriteriaPanelView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the XAML-named PlateDesignCriteriaGrid, which is null until InitializeComponent
		/// has run.
		/// </summary>
		public BaseGridControl DefinitionGrid => PlateDesignCriteriaGrid;

		#endregion
	}
}
