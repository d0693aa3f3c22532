/*
 * Code-behind for the reinforcement panel view: the constructor builds its controls from XAML, and
 * DefinitionGrid exposes the resulting reinforcement grid as a BaseGridControl.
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
	///     Interaction logic for ReinforcementPanelView.xaml
	/// </summary>
	public sealed partial class ReinforcementPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, IReinforcementPanel
	{
		#region Constructors

		public ReinforcementPanelView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Because the property is expression-bodied, it returns ReinforcementGrid as it is
		/// currently set rather than a value captured at construction.
		/// </summary>
		public BaseGridControl DefinitionGrid => ReinforcementGrid;

		#endregion
	}
}
